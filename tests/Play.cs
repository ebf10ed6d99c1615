using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scenes in a temporary copy of Assets/, from a fresh player with a
/// seeded Random, and fails if the player printed an exception.
/// </summary>
public abstract class Play : IDisposable
{
    static readonly string root = findRoot();
    readonly string start = Directory.GetCurrentDirectory();
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "trenn-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter printed = new StringWriter();

    protected Play()
    {
        copy(Path.Combine(root, "Assets"), Path.Combine(folder, "Assets"));
        Directory.SetCurrentDirectory(folder);
        Player.reset();
        Player.output = printed;
        UnityEngine.Random.InitState(7);
        Sound.setState(null);
        Scenes.register();
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(start);
        Directory.Delete(folder, true);
        Assert.Empty(Player.errors);
    }

    static string findRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    static void copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from)) copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    protected static void run(params string[] commands)
    {
        foreach (string command in commands) Player.run(command);
    }

    /// <summary>New Game from the main menu, past the welcome screen.</summary>
    protected static void newGame()
    {
        Player.loadScene("main-menu");
        run("click startNewGame", "wait 0.05", "click startGame");
    }

    protected static GameManager game { get { return UnityEngine.Object.FindObjectOfType<GameManager>(); } }

    protected static UIManager ui { get { return game.uiManager; } }

    protected static SoundManager sound { get { return UnityEngine.Object.FindObjectOfType<SoundManager>(); } }

    protected static bool shown(string name) { return GameObject.Find(name) != null; }

    protected static string text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    protected static float alpha(string name) { return GameObject.Find(name).GetComponent<Graphic>().color.a; }

    /// <summary>Places a business of that type at screen point x, y and names it.</summary>
    protected static BusinessGraphic build(string type, int x, int y, string name)
    {
        run("click displayBuildPanel", "click " + type, "mouse " + x + " " + y, "key Mouse0");
        run("set businessNameInputText " + name, "key Return", "click closeBusinessPanel");
        return UnityEngine.Object.FindObjectsOfType<BusinessGraphic>().Single(b => b.business != null && b.business.name == name);
    }

    /// <summary>Hires the last candidate through the people panel.</summary>
    protected static Person hire()
    {
        Person person = game.availablePeople.Last();
        run("click displayPeoplePanel", "click addPersonToCity", "click closePeoplePanel");
        return person;
    }

    /// <summary>Drags the first unemployed person onto the business at screen point x, y.</summary>
    protected static void employ(int x, int y)
    {
        run("click displayUnemployedPeoplePanel", "click Person(Clone)", "mouse " + x + " " + y, "key Mouse0");
    }

    /// <summary>Leaves only the named event in the list, certain to fire next turn.</summary>
    protected static CityEvent only(string eventName)
    {
        CityEventManager manager = game.cityEventManager;
        manager.cityEvents.RemoveAll(e => e.eventName != eventName);
        foreach (CityEvent cityEvent in manager.cityEvents) cityEvent.chanceOfEvent = 1f;
        return manager.cityEvents.Single();
    }
}
