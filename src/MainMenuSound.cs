/*
 * Runs a coroutine that, whenever the source is silent, plays the first clip in mainMenuMusic and
 * then waits a second before checking again; the list needs at least one clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuSound : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(playMainMenuMusic());
    }

    public List<AudioClip> mainMenuMusic = new List<AudioClip>();

    public AudioSource musicSource = new AudioSource();

    public IEnumerator  playMainMenuMusic() 
    {
        while (true)
        {
            if (!musicSource.isPlaying)
            {
                musicSource.clip = mainMenuMusic[0];
                musicSource.Play();
                yield return new WaitForSeconds(1f);
            }
            yield return null; 
       }
    }
}
