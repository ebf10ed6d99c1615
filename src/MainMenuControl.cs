/*
 * Lets a joystick steer an on-screen cursor object in the main menu. Start checks for a connected
 * controller, and Update moves the cursor only when one was found.
 */
using UnityEngine;

public class MainMenuControl : MonoBehaviour
{
    public float mouseSensitivity = 0.2f;

    public bool usingController;
    public GameObject controllerCursor;

    void Start()
    {
        detectController();
        if (usingController)
        {
            controllerCursor.transform.position = Vector3.zero;
        }
    }

    void Update()
    {
        mainMenuControl();
    }

    public bool detectController()
    {
        // This method never resets usingController to false, so once set it stays set.
        if (Input.GetJoystickNames().Length > 0)
        {
            print("Controller detected");
            usingController = true;
            Cursor.visible = false;
        }

        return usingController;
    }

    private void mainMenuControl()
    {
        if (!usingController)
        {
            return;
        }

        float xAxisValue = Input.GetAxis("Horizontal");
        float zAxisValue = Input.GetAxis("Vertical");

        // Movement is scaled per second: a sensitivity of 0.2, a full axis of 1 and a 0.016 s
        // frame move the cursor 0.0032 units.
        float newX = mouseSensitivity * xAxisValue * Time.deltaTime;
        float newY = mouseSensitivity * zAxisValue * Time.deltaTime;
        
        // Readings within 0.05 of zero move nothing on that axis. The Vertical axis moves the
        // cursor along y.
        if(xAxisValue > 0.05f || xAxisValue < -0.05f){
            controllerCursor.transform.position += new Vector3(newX, 0, 0);
        }
        if(zAxisValue > 0.05f || zAxisValue < -0.05f){
            controllerCursor.transform.position += new Vector3(0, newY, 0);
        }
    }
}
