/*
 * Keeps one audio player alive across scenes and drives music and UI sounds from shared static
 * state on Sound. Awake removes duplicate instances, initializes Sound's queues and loads volumes
 * from a settings file. Start then launches coroutines that each poll once per frame: one mirrors
 * the string Sound.currentState into currentState, one chooses music for that state, one plays
 * named effects from Sound.queue and one applies queued volume changes. Callers steer it by
 * enqueuing strings or floats on Sound and by setting Sound.currentState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// The names must match the strings in setState and Sound.currentState exactly, because
    /// listenForStateChange compares Sound.currentState with currentState.ToString() every frame.
    /// </summary>
    public enum State
    {
        MainMenu,
        InGame,
        EndingGame,
        MonsterAttack
    }
    
    // Sounds/music
    public List<AudioClip> music = new List<AudioClip>();
    /// <summary>
    /// Only the first clip of battleMusic, lostGameMusic, endGameMusic and mainMenuMusic is played,
    /// so each list needs at least one entry before its state is reached or the index throws.
    /// </summary>
    public List<AudioClip> battleMusic = new List<AudioClip>();
    public List<AudioClip> lostGameMusic = new List<AudioClip>();
    public List<AudioClip> endGameMusic = new List<AudioClip>();
    public List<AudioClip> mainMenuMusic = new List<AudioClip>();

    // UI sounds
    public AudioClip clickSound;
    public AudioClip personSwapSound;
    public AudioClip farmBuild;
    public AudioClip weaponMakerBuild;
    public AudioClip hotelBuild;
    public AudioClip stableBuild;
    public AudioClip restaurantBuild;
    public AudioClip turnSummaryToggle;
    public AudioClip sellBusiness;
    
    // AudioComponents
    public AudioSource musicSource = new AudioSource();
    public AudioSource FXSource = new AudioSource();

    // Music tracking
    public int currentTrack = 0;

    // State machine
    public State currentState;
    
    /// <summary>
    /// Defaults hold only until Awake reads the settings file. manageMusic and playSound copy these
    /// fields into a source's volume when they start a clip.
    /// </summary>
    public float musicVolume = 0.5f;
    public float soundFXVolume = 0.5f;

    void Awake() {
        // The count includes this object, so a count above one means another manager already
        // exists, such as one kept by DontDestroyOnLoad from an earlier scene. The newcomer
        // destroys itself and returns before initializing queues or reading settings.
        int numSoundManagers = FindObjectsOfType(GetType()).Length;

        if (numSoundManagers > 1)
        {
            Destroy(gameObject);
            return;
        }

        Sound.initializeQueues();
        DontDestroyOnLoad(gameObject);
        currentState = State.MainMenu;
        setVolumeLevelsFromSettings();
    }

    void Start() {
        // This handles setting the current state correctly
        StartCoroutine(listenForStateChange());

        // Manage music independently
        if (music.Count > 0 || mainMenuMusic.Count > 0)
        {
            // manageMusic starts only if music or mainMenuMusic has clips. If both are empty, no
            // music plays in any state, battle and ending music included.
            StartCoroutine(manageMusic());
        }

        // Manager UI sounds
        StartCoroutine(manageSoundQueue());

        // Handle volume changes
        StartCoroutine(manageVolumeEvents());
    }

    public void setVolumeLevelsFromSettings()
    {
        // The path is built from the working directory at run time. The file holds at least two
        // comma-separated numbers: music volume, then effects volume. They are parsed with the
        // invariant culture, so the decimal separator is a period, and "0.8,0.3" gives musicVolume
        // 0.8 and soundFXVolume 0.3. A missing file, fewer than two values or a non-numeric value
        // throws.
        string path = System.IO.Directory.GetCurrentDirectory() + "/Assets/Resources/sound_settings.csv";
        var settingsString = System.IO.File.ReadAllText(path);    
        string[] settingsStringValues = settingsString.Split(','); 
        string settingsStringFirstValue = settingsStringValues[0];
        string settingsStringSecondValue = settingsStringValues[1];
        float musicVolumeLevelFromSettingsFile = float.Parse(settingsStringFirstValue, System.Globalization.CultureInfo.InvariantCulture);
        float soundFXVolumeLevelFromSettingsFile = float.Parse(settingsStringSecondValue, System.Globalization.CultureInfo.InvariantCulture);
        // Only the fields change here; the sources pick up the new values when a clip is next
        // started.
        musicVolume = musicVolumeLevelFromSettingsFile;
        soundFXVolume = soundFXVolumeLevelFromSettingsFile;
    }

    // Handles updating in-flight volume changes from the options menu in the main menu
    public IEnumerator manageVolumeEvents()
    {
        // Each pass applies at most one music update and one effects update, yielding after each,
        // so a backlog of n updates takes at least n frames. Each value is peeked, written to both
        // the field and the live source, and only then dequeued. The field matters because later
        // plays reset the source volume from it.
        while (true)
        {
            if (Sound.musicVolumeUpdateQueue.Count > 0)
            {
                float updatedVolumeLevel = (float) Sound.musicVolumeUpdateQueue.Peek();
                musicVolume = updatedVolumeLevel;
                musicSource.volume = updatedVolumeLevel;
                Sound.musicVolumeUpdateQueue.Dequeue();
                yield return null;
            }
            if (Sound.soundFXVolumeUpdateQueue.Count > 0)
            {
                float updatedSoundFXVolumeLevel = (float) Sound.soundFXVolumeUpdateQueue.Peek();
                FXSource.volume = updatedSoundFXVolumeLevel;
                soundFXVolume = updatedSoundFXVolumeLevel;
                Sound.soundFXVolumeUpdateQueue.Dequeue();
                yield return null;
            }
            yield return null;
        }
    }

    public IEnumerator manageMusic() {
        // The switch enters one case, whose inner loop spins until currentState changes. The break
        // then returns to this loop, which picks the new case. Every inner pass yields, so a state
        // change made by listenForStateChange is seen within a frame.
        while (true) {
            switch(currentState) {
                case State.MainMenu:
                    // Every once in a while, check to make sure we're 
                    // still supposed to be at menu and play menu sounds
                    while (currentState == State.MainMenu) {
                        // Play main menu
                        if(!musicSource.isPlaying) {
                            // The menu clip is started whenever the source is idle, so it restarts
                            // on a later check after it ends. After starting it, the loop waits
                            // one second.
                            musicSource.clip = mainMenuMusic[0];
                            musicSource.volume = musicVolume;
                            musicSource.Play();
                            yield return new WaitForSeconds(1);
                        // Transition from vordo + dead king to main menu
                        } else if (musicSource.isPlaying && musicSource.clip != mainMenuMusic[0]) {
                            
                            float swapSpeed = 2000f;
                            float currentMusicVolume = musicSource.volume;

                            while(musicSource.volume > 0f) {
                                musicSource.volume -= currentMusicVolume * Time.deltaTime / swapSpeed;
                            }


                            // After the fade loop, the source is stopped and given the menu clip
                            // but not played. On the next pass isPlaying is false, so the first
                            // branch starts the clip at musicVolume.
                            musicSource.Stop();
                            musicSource.volume = 0f;
                            musicSource.clip = mainMenuMusic[0];

                            while(musicSource.volume < currentMusicVolume) {
                                musicSource.volume += currentMusicVolume * Time.deltaTime / swapSpeed;
                            }
                            
                            yield return null;
                        
                        }
                        yield return null;
                    }
                    yield return null;
                    break;
                case State.InGame:
                    // Every once in a while, check to make sure we're 
                    // still supposed to be ingame and maybe even play new songs
                    while (currentState == State.InGame) {
                        // If game lost, stop what we're doing and go to lost game sound
                        if (Sound.musicQueue.Count > 0 && (string) Sound.musicQueue.Peek() == "lostGame") {
                            // Game-over requests are only peeked here, not dequeued. The same
                            // entry is still at the front after the switch to EndingGame, and that
                            // case consumes it and picks the track.
                            Sound.currentState = "EndingGame";
                            yield return null;
                        // If game won, stop what we're doing and go to lost game sound
                        } else if (Sound.musicQueue.Count > 0 && (string) Sound.musicQueue.Peek() == "endGame") {
                            Sound.currentState = "EndingGame";
                            yield return null;
                        // Transition to new track if it doesn't exist
                        } else if (musicSource.isPlaying && musicSource.clip != music[currentTrack]) {
                            if(music[currentTrack] == null) {
                                currentTrack = 0;
                            }
                            float swapSpeed = 2000f;
                            float currentMusicVolume = musicSource.volume;

                            while(musicSource.volume > 0f) {
                                musicSource.volume -= currentMusicVolume * Time.deltaTime / swapSpeed;
                            }


                            musicSource.Stop();
                            // The clip is assigned but not played. The next pass therefore finds
                            // the source idle and takes the final branch, which advances
                            // currentTrack before playing.
                            musicSource.clip = music[currentTrack];

                            while(musicSource.volume < currentMusicVolume) {
                                musicSource.volume += currentMusicVolume * Time.deltaTime / swapSpeed;
                            }
                        // Keep playing if it's playing
                        } else if (musicSource.isPlaying && musicSource.clip == music[currentTrack]) {
                            yield return new WaitForSeconds(1);
                        // No song in progress, play the next song
                        } else {
                            // currentTrack is advanced before playing and wraps past the end: with
                            // three tracks, 2 becomes 3 and wraps to 0. Starting from 0, the first
                            // track played on entering InGame is music[1] whenever music has two
                            // or more clips.
                            currentTrack += 1;
                            if(currentTrack > music.Count - 1) {
                                currentTrack = 0;
                            }
                            musicSource.clip = music[currentTrack];
                            musicSource.volume = musicVolume;
                            musicSource.Play();
                            yield return null;
                        }
                        yield return null;
                    }
                    break;
                case State.EndingGame:
                    // Keep playing 
                    while (currentState == State.EndingGame) {
                        // Each matching queue entry stops the current clip and plays the requested
                        // ending clip once. The state stays EndingGame until Sound.currentState is
                        // set to something else. A string at the front of musicQueue that matches
                        // neither branch stays there.
                        if (Sound.musicQueue.Count > 0 && (string) Sound.musicQueue.Peek() == "lostGame") {
                            Sound.musicQueue.Dequeue();
                            musicSource.Stop();
                            musicSource.clip = lostGameMusic[0];
                            musicSource.volume = musicVolume;
                            musicSource.Play();
                            yield return null;
                        } else if (Sound.musicQueue.Count > 0 && (string) Sound.musicQueue.Peek() == "endGame") {
                            Sound.musicQueue.Dequeue();
                            musicSource.Stop();
                            musicSource.clip = endGameMusic[0];
                            musicSource.volume = musicVolume;
                            musicSource.Play();
                            yield return null;
                        }
                        yield return null;
                    }
                    break;
                case State.MonsterAttack:
                    // Transition to monster attack music
                    while (currentState == State.MonsterAttack) {
                        // battleMusic[0] is restarted whenever another clip is set or it has
                        // stopped, so it repeats for as long as the state lasts. Leaving the state
                        // does not stop it.
                        if (musicSource.clip != battleMusic[0] || !musicSource.isPlaying)
                        {
                            musicSource.Stop();
                            musicSource.clip = battleMusic[0];
                            musicSource.volume = musicVolume;
                            musicSource.Play();
                            yield return null;
                        }
                        yield return null;
                    }
                    yield return null;
                    break;
            }
            yield return null;
        }
    }

    public void playSound(AudioClip audioClip) {
        // This removes the front of Sound.queue, so the caller must have peeked a non-empty queue.
        // One FXSource is shared, so a new effect cuts off the one already playing.
        Sound.queue.Dequeue();
        FXSource.clip = audioClip;
        FXSource.volume = soundFXVolume;
        FXSource.Play();
    }

    public IEnumerator manageSoundQueue() {
        while(true) {
            // At most one effect starts per frame. The key at the front selects the clip, and
            // playSound removes that key.
            if (Sound.queue.Count > 0) {
                // Play sounds in the queue
                if (((string) Sound.queue.Peek() == "click")) {
                    playSound(clickSound);
                } else if (((string) Sound.queue.Peek() == "personSwap")) {
                    playSound(personSwapSound);
                } else if (((string) Sound.queue.Peek() == "farmBuild")) {
                    playSound(farmBuild);
                } else if (((string) Sound.queue.Peek() == "stableBuild")) {
                    playSound(stableBuild);
                } else if (((string) Sound.queue.Peek() == "hotelBuild")) {
                    playSound(hotelBuild);
                } else if (((string) Sound.queue.Peek() == "weaponMakerBuild")) {
                    playSound(weaponMakerBuild);
                } else if (((string) Sound.queue.Peek() == "restaurantBuild")) {
                    playSound(restaurantBuild);
                } else if (((string) Sound.queue.Peek() == "turnSummaryToggle")) {
                    playSound(turnSummaryToggle);
                } else if (((string) Sound.queue.Peek() == "sellBusiness")) {
                    playSound(sellBusiness);
                } 
            }
            yield return null;
        }
    }

    public IEnumerator listenForStateChange() {
        while (true) {
            // setState runs every frame while the two strings differ. A string that matches no
            // State name leaves currentState unchanged.
            if (Sound.currentState != currentState.ToString()) {
                setState(Sound.currentState);
            } 
            yield return null;
        } 
    }

    public void setState(string state) {
        if (state == "MainMenu") {
            currentState = State.MainMenu;
        } else if (state == "InGame") {
            currentState = State.InGame;
        } else if (state == "EndingGame") {
            currentState = State.EndingGame;
        } else if (state == "MonsterAttack") {
            currentState = State.MonsterAttack;
        }
    }

}
