/*
 * Static queues through which menu and settings code pass sound names and volumes. Each queue is
 * null until initializeQueues runs, and because the non-generic Queue stores items as object,
 * readers must cast what they take out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public static class Sound
{

    public static Queue queue;

    public static Queue musicQueue;

    public static Queue musicVolumeUpdateQueue;

    public static Queue soundFXVolumeUpdateQueue;

    public static string currentState;

    public static void setState(string state)
    {
        Sound.currentState = state; 
    }

    public static void initializeQueues()
    {
        Sound.queue = new Queue();
        Sound.musicQueue = new Queue();
        Sound.musicVolumeUpdateQueue = new Queue();
        Sound.soundFXVolumeUpdateQueue = new Queue();
    }

}
