/*
 * When a joystick is present, moves the system cursor from the Horizontal and Vertical axes each
 * frame. Start runs the only detection check. Update then reads the current mouse position, adds a
 * rounded axis step once the stick is past a 0.85 dead zone, and sends the result to the operating
 * system through the Windows SetCursorPos call.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Runtime.InteropServices;

public class ControllerControl : MonoBehaviour
{   
    /// <summary>
    /// Set only by detectController and only ever to true; mainMenuControl does nothing while it is
    /// false.
    /// </summary>
    public bool usingController;
    public int mouseX;
    public int mouseY;

    public float newX;
    public float newY;
    public float mouseSensitivity = 0.2f;
    public int mouseXFromInterOp;
    public int mouseYFromInterOp;

    [DllImport("user32.dll")]
    static extern bool SetCursorPos(int X, int Y);

    void Start()
    {
        detectController();	
    }

    // Update is called once per frame
    void Update()
    {
        
        mainMenuControl();
        
    }

    private void writeMousePosition()
    {
        mouseX = Mathf.RoundToInt(Input.mousePosition.x);
        mouseY = Mathf.RoundToInt(Input.mousePosition.y);
    }

    public bool detectController()
    {
        if (Input.GetJoystickNames().Length > 0)
        {
            print("Controller detected");
            usingController = true;
        }
        return usingController;

    }

    private void mainMenuControl()
    {
        if (!usingController)
        {
            return;
        }

        writeMousePosition();


        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

		

		// The step is rounded before use, so the cursor moves only when the step is larger than
		// 0.5 pixels: with sensitivity 0.2, full tilt of 1 and a 60 fps frame, 0.2 × 1 × 0.0167 ≈
		// 0.003, which rounds to 0.
		newX = mouseSensitivity * horizontal * Time.deltaTime;
        newY = mouseSensitivity * vertical * Time.deltaTime;
        bool moved = false;
        int oldX = mouseX;
        int oldY = mouseY;
        if (horizontal > 0.85f || horizontal < -0.85f)
        {
            mouseX += Mathf.RoundToInt(newX);
            moved = true;            
        }
        
        if (vertical > .85f || vertical < -0.85f)
        {
            mouseY += Mathf.RoundToInt(newY);
            moved = true;
        }

        if (moved)
        {
            // The cursor is only reset when the rounded position actually changed. The mouse
            // position counts from the bottom and SetCursorPos from the top of the screen.
            if (mouseY != oldY || mouseX != oldX)
            {
                SetCursorPos(mouseX, Screen.currentResolution.height - mouseY);
            }
        }

        

    }
}
