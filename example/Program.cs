// The host's start: registers the scenes and prefabs, loads the intro and hands standard input to
// the player (stubs/UnityEngine).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.register();
        Player.loadScene("intro");
        Player.play(Console.In);
    }
}
