/*
 * Creates a Settings object and reads the game settings file on Awake.
 */
using UnityEngine;

public class GameStart : MonoBehaviour {

    void Awake() {
        var settings = new Settings();
        settings.readGameSettingsFile();
    }
}
