/*
 * Shows this button's displayText in the UIManager text box while the mouse hovers over it and
 * hides the box on exit. The UIManager is found by object name at Start.
 */
using UnityEngine;

public class TopUIBarButton : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
    }

    public string displayText;
    public UIManager uiManager ;

    private void hideTextIfDisabled() {
        if(uiManager.textBoxDisplayText.text == displayText) {
            uiManager.displayTextBox("");
        }
    }

    private void OnMouseEnter() {
        uiManager.displayTextBox(displayText);
    }

    private void OnMouseExit() {
        uiManager.hideTextBox();
    }

}
