using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PersonGraphic : MonoBehaviour
{
   public Person person;
   public Vector3 startingPosition;
   public bool readyToMatch;
   public bool dragging;
   public GameManager gameManager;
   public Business collidingBusiness;
   public BusinessGraphic businessGraphic;
   /// <summary>
   /// Each place a person is displayed needs a userInterfaceID equal to that person's index in the
   /// list.
   /// </summary>
   public int userInterfaceID; //Each location the person is displayed must have a userInterfaceID corresponding to its index in list.
   public SpriteRenderer spriteRenderer;
   public Color startingColor;
   public Color matchColor;
   public bool fromUnemployed;

    // Start is called before the first frame update
    void Start()
    {
        dragging = false;
        readyToMatch = false;
        fromUnemployed = false;
        gameManager = FindObjectOfType<GameManager>();
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        this.startingColor = this.spriteRenderer.color;
    }

    // Update is called once per frame
    void Update()
    {
        clickAndDrag();

        updateColor();

        matching();

        escapeMatching();

    }

    private void OnMouseEnter()
    {
        if (person.firstName != null && person.lastName != null)
        {
            gameManager.uiManager.displayTextBox(person.firstName + " " + person.lastName);
        }
        
    }

    private void OnMouseExit()
    {
        gameManager.uiManager.hideTextBox();
    }

    /// <summary>
    /// Dragging starts when the mouse button is released over the person. The drop is then taken in
    /// matching on the next press over a business.
    /// </summary>
    private void OnMouseUp()
    {
        dragging = true;
        gameManager.uiManager.blackSidePanel.SetActive(false);

        if(this.person.status == "Citizen - Unemployed")
        {
            if (gameManager.uiManager.unemployedPeoplePanel.activeSelf) //need to make sure we came from this specific panel
            {
                // Reparenting to the town view keeps the icon visible after the unemployed panel
                // closes.
                this.transform.parent = gameManager.uiManager.townView.transform;
                gameManager.uiManager.unemployedPeopleIcons.Remove(this.gameObject);
                gameManager.uiManager.closeUnemployedPeoplePanel(true); //This is true because we aren't closing the city from the X button, we are closing it because we have entered dragging mode.

                this.fromUnemployed = true;
            }
		}

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        BusinessGraphic businessGraphic = null;

        GameObject gameObject = collision.gameObject;

        if (gameObject.GetComponent<BusinessGraphic>() != null)
        {
            businessGraphic = gameObject.GetComponent<BusinessGraphic>();
        }

        if(businessGraphic != null) // assuming it is a business
        {
            // A full business never arms a match.
            if(businessGraphic.business.numberOfWorkers < businessGraphic.business.maximumNumberOfWorkers)
            {
                readyToMatch = true;
                collidingBusiness = businessGraphic.business;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving any collider cancels the match, even if another business is still touching.
        readyToMatch = false;
    }

    public void clickAndDrag()
    {
        if (dragging)
        {
            Vector3 mousePosition = this.mousePosition();
            this.gameObject.transform.position = new Vector3(mousePosition.x, mousePosition.y, gameObject.transform.position.z);
            gameManager.currentMode = "placingPerson";
        }
    }

    public void matching()
    {
        // A press while touching a business with free slots completes the match.
        if ( readyToMatch && dragging && Input.GetMouseButton(0))
        {
            dragging = false;

            // The old business is captured before matchPersonToBusiness, so the side panel shows
            // the one the person left when they had one.
            Business oldBusiness = this.person.business;

            gameManager.currentBusiness = collidingBusiness;
            gameManager.currentPerson = this.person;
            gameManager.matchPersonToBusiness();

            this.spriteRenderer.color = this.startingColor;

            if (oldBusiness != null)
            {
                gameManager.uiManager.populateBlackSidePanel(oldBusiness);
            }
            else
            {
                gameManager.uiManager.populateBlackSidePanel(this.person.business);
            }

			Sound.queue.Enqueue("personSwap");
			gameManager.uiManager.blackSidePanel.SetActive(false);

            
            //close gameobject out
            this.gameObject.SetActive(false);
            // Icons dragged out of the unemployed panel are destroyed rather than only hidden,
            // since they were already removed from its icon list.
            if (this.fromUnemployed)
            {
                fromUnemployed = false;
                gameManager.uiManager.hideTextBox();
                Destroy(this.gameObject);
            }

            gameManager.currentMode = "ingame";
            
        }
    }

    /// <summary>
    /// Escape only hides the dragged icon and does not return it to where it came from.
    /// </summary>
    public void escapeMatching() //This allows us to cancel a match, so if we accidentally drag someone off the side of the screen, we don't have to worry
    {
        if(Input.GetKeyUp(KeyCode.Escape) && dragging)
        {
            dragging = false;
            readyToMatch = false;
            gameObject.SetActive(false);
            gameManager.currentMode = "ingame";
        }
    }

    public void updateColor()
    {
        if(dragging && readyToMatch)
        {
            spriteRenderer.color = matchColor;
        }
        else
        {
            spriteRenderer.color = this.startingColor;
        }
    }

    public Vector3 mousePosition()
    {
        // With a perspective camera, a z of 0 from mousePosition maps to the camera position.
        // clickAndDrag keeps the object's own z.
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
