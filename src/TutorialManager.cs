/*
 * Hides the welcome screen and shows the town view and the top and bottom bars through UIManager
 * when startGame is called.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public bool doNotShowWelcomeAgain;
    public GameObject welcomeScreen;
    public UIManager uiManager;
    public void startGame()
    {
        welcomeScreen.SetActive(false);
        uiManager.townView.SetActive(true);
        uiManager.TOPBAR.SetActive(true);
        uiManager.BOTTOMBAR.SetActive(true);
    }
}
