/*
 * Keeps this help object active only while the static Settings.helpTextEnabled flag is set,
 * checking it every frame, and shows its listed objects while the mouse is over it. They are
 * hidden again on exit and at Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpText : MonoBehaviour {

    public List<GameObject> objectsToHide;

    void Awake() {
        checkHelpText();
        if (gameObject.activeSelf) {  // Make sure the game object is active before we set it inactive
            this.showObjects(false);    
        }
    }

    void Update() {
        checkHelpText();
    }

    public void checkHelpText() {
        if (!Settings.helpTextEnabled) {
            gameObject.SetActive(false);
        } else {
            gameObject.SetActive(true);
        }
    }

    public void showObjects(bool showObjects) {
        for (int i = 0, len = this.objectsToHide.Count; i < len; i++) {
            this.objectsToHide[i].SetActive(showObjects);
        }
    }

    /// <summary>
    /// Unity sends mouse enter and exit only to objects with a collider.
    /// </summary>
    void OnMouseEnter() {
        this.showObjects(true);
    }

    void OnMouseExit() {
        this.showObjects(false);
    }
}
