/*
 * Loads the main menu scene in the background on Start and holds its activation until
 * secondsToWait of frame time has built up in startTime or any key is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroAnimation : MonoBehaviour {

    public float secondsToWait = 3.0f;
    public float startTime;
    public bool keyDetected;

    void Start() {
        StartCoroutine(waitAndLoad());
    }

    void Update() {
        startTime += Time.deltaTime;
        if (Input.anyKey) {
            keyDetected = true;
        }
    }

    public 	IEnumerator waitAndLoad() {
        AsyncOperation gameLoad = SceneManager.LoadSceneAsync("main-menu");
        gameLoad.allowSceneActivation = false;
        // With scene activation off, the load never reports done, so the loop ends on the timer or
        // a key press.
        while (!gameLoad.isDone && startTime < secondsToWait && !keyDetected) {
            yield return null;
        }
        gameLoad.allowSceneActivation = true;
        yield return null;
    }

}
