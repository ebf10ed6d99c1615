/*
 * Slides the turn summary panel and its background up and down and fades the summary text in and
 * out. Update calls expand and collapse every frame, but each moves only while its flag,
 * expandAnimate or collapseAnimate, is set. Reaching the target clears that flag and updates
 * expanded and collapsed. Awake records the start positions and deactivates the object, so nothing
 * animates until it is activated. Hovering the panel turns off business graphic colliders.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnSummarySlider : MonoBehaviour
{
    public static float MAX = 255f;
    /*
     * Expand
     */
    public Vector3 startingPosition;
    public Vector3 expandedPosition;

    public float animationSpeed = 140f;
    public bool expanded = false;
    public bool expandAnimate = false;
    /// <summary>
    /// The per-frame step in y is MOVEMENT_INCREMENT × deltaTime × animationSpeed: 0.12 × 140 =
    /// 16.8 units a second, about 0.28 per frame at 60 frames a second.
    /// </summary>
    public float MOVEMENT_INCREMENT = 0.12f;
    public Color expandedTurnSummaryTextColor = new Color(MAX, MAX, MAX, MAX);

    /*
     * Collapse
     */
    public bool collapsed = true;
    public bool collapseAnimate = false;
    public Color collapsedTurnSummaryTextColor = new Color(MAX, MAX, MAX, 0f);
    
    public Button button;
    public GameObject bodyBackground;
    public Vector3 bodyBackgroundStartingPosition;
    public UIManager uiManager;
    public Text nextTurnText;
    public Text previousTurnText;

    // Start the object where we need it to be
    void Awake()
    {
        // Used to control how much distance we cover on the way back down
        startingPosition = gameObject.transform.position;
        // The background's start is recorded so collapse can snap it back exactly.
        bodyBackgroundStartingPosition = bodyBackground.transform.position;
        // Establish the place it needs to end up when expanded     
        expandedPosition = new Vector3(startingPosition.x, 0, startingPosition.z);
        // Set color to starting
        uiManager.turnSummaryText.color = collapsedTurnSummaryTextColor;
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        expand();
        collapse();
    }

    private void setBusinessGraphicColliders(bool on) {
        // FindObjectsOfTypeAll also returns inactive objects, and each BusinessGraphic needs a
        // BoxCollider2D. Turning the colliders off while the pointer is over the panel keeps
        // clicks from reaching businesses beneath it.
        var businessGraphics = Resources.FindObjectsOfTypeAll(typeof(BusinessGraphic));
        if( businessGraphics.Length > 0) {
            foreach(var element in businessGraphics) {
                var businessGraphic = (BusinessGraphic) element;
                businessGraphic.gameObject.GetComponent<BoxCollider2D>().enabled = on;
            }
        }
    }
    
    private void OnMouseEnter() {
        setBusinessGraphicColliders(false);
    }
    private void OnMouseExit() {
        setBusinessGraphicColliders(true);
    }

    public void enable() {
        if (button != null)
        {
            button.enabled = true;
        }
    }

    public Color updateAlpha(float alphaChange)
    {
        // Keeps the text's current RGB and adds alphaChange to its alpha.
        float newR = uiManager.turnSummaryText.color.r;
        float newG = uiManager.turnSummaryText.color.g;
        float newB = uiManager.turnSummaryText.color.b;
        float newA = uiManager.turnSummaryText.color.a;
        return new Color(newR, newG, newB, newA + alphaChange);
    }

    public void expand() {
        Vector3 movementVector = new Vector3(0, MOVEMENT_INCREMENT * Time.deltaTime  * animationSpeed, 0);

        // Only y moves. The position comparison and the 0.3 threshold below together stop the
        // motion near the target.
        if (expandAnimate && gameObject.transform.position != expandedPosition) {
            // Move the slider itself
            gameObject.transform.position +=  movementVector;
            // Move the background
            bodyBackground.transform.position += movementVector;
            // Fade the text in
            if (uiManager.turnSummaryText.color.a < MAX) {
                // Fades in by 0.01 of alpha each frame until the end of the animation sets the
                // final color.
                uiManager.turnSummaryText.color = updateAlpha(0.01f);
            }
            // End animation within .3 of the target, or past it after a long frame
            if (gameObject.transform.position.y >= expandedPosition.y - .3f)
            {
                uiManager.turnSummaryText.color = expandedTurnSummaryTextColor;
                nextTurnText.color = expandedTurnSummaryTextColor;
                previousTurnText.color = expandedTurnSummaryTextColor;
                
                expandAnimate = false;
                expanded = true;
                collapsed = false;
                enable();
            }
                
        }
    }

    public void collapse() {
        Vector3 movementVector = new Vector3(0, -1 * MOVEMENT_INCREMENT * Time.deltaTime * animationSpeed, 0);

         if (collapseAnimate && gameObject.transform.position != startingPosition) {
            // Move the slider itself
            gameObject.transform.position +=  movementVector;
            // Move the background
            bodyBackground.transform.position += movementVector;
            // The turn navigation labels are hidden at once, not faded.
            nextTurnText.color = collapsedTurnSummaryTextColor;
            previousTurnText.color = collapsedTurnSummaryTextColor;
            // Fade the text out
            if (uiManager.turnSummaryText.color.a > 0)
            {
                // Subtracting 50 takes alpha to zero or below on the first frame.
                uiManager.turnSummaryText.color = updateAlpha(-50f);
            }
            // End animation within .3 of the start, or past it after a long frame
            if (gameObject.transform.position.y <= startingPosition.y + .3f)
            {
                // Both objects are snapped to their recorded starts, since the last step can stop
                // anywhere within 0.3 or overshoot.
                gameObject.transform.position = startingPosition;
                bodyBackground.transform.position = bodyBackgroundStartingPosition;
                uiManager.turnSummaryText.color = collapsedTurnSummaryTextColor;

                collapseAnimate = false;
                collapsed = true;
                expanded = false;
                // Re-enables the button, if one is assigned, at the end of either animation.
                enable();
            }
        }
    }
}
