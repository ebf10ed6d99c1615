// ===========================================================================
// 
//	Description & Use
//
//	-Manages background graphics and the pop out screen for businesses
//
// ===========================================================================

using UnityEngine;

/// <summary>
/// Sits on each business sprite. While unbuilt it recomputes buildRestricted every frame and tints
/// itself. Once clicked it opens the black side panel with up to five worker icons placed around
/// it.
/// </summary>
public class BusinessGraphic : MonoBehaviour {

	public string typeToInitialize = "Farm";
	public GameManager gameManager;
	public UIManager uiManager;
	public Business business;
	public SpriteRenderer graphicSprite;
	public Color collidingColor;
	public Color originalColor;
	public bool animatingSell;
	public Color sellingColor;
	public bool built;
	public bool buildRestricted;
	public bool restrictedByCollision;
	public string personIconPrefabName = "Person";
	/// <summary>
	/// Must not exceed the five entries in peopleIconPositions, since each icon index reads its
	/// offset from there.
	/// </summary>
	public int maxIconPositions = 5;
	public PersonGraphic[] peopleIcons;
	public Vector3[] peopleIconPositions = new Vector3[5];

	void Start () {
		findManagers();
		findGraphicSprite();
		findOriginalColor();
	}

	void Update () {
		if(!built){
			// The restriction is computed before the colour so the tint matches this frame's
			// cursor position.
			inNonBuildableArea();
			manageColor();
		}
		// Runs even after building, because selling sets animatingSell on built businesses.
		animateSell();
	}

	void OnMouseUp(){
		handleMouseUp();
	}

	private void handleMouseUp(){
        // The game manager's object as the selection means nothing is selected. The first click
        // selects this business, which makes the next check true, so the same click also opens the
        // panel.
        if (uiManager.selectedGameObject == gameManager.gameObject){
            uiManager.select(this.gameObject);
        }
        if (uiManager.selectedGameObject == this.gameObject){
            flipPanel();
        }
        // Resetting the selection means every later click goes through both steps again.
        uiManager.selectedGameObject = gameManager.gameObject;
        gameManager.currentBusinessGraphic = this;
        gameManager.uiManager.setBusinessPanel(business);
	}

	void OnMouseEnter(){
		if(business != null && business.name != null){
			uiManager.displayTextBox(business.name);
		}
	}

	void OnMouseExit(){
		uiManager.hideTextBox();
	}

	void OnCollisionEnter2D(Collision2D collision){
		if(!built){
			// Any overlap blocks placement until the collision ends; built graphics ignore
			// collisions.
			restrictedByCollision = true;
		}
	}

	void OnCollisionExit2D(Collision2D collision){
		if(!built){
			restrictedByCollision = false;
		}
	}

	private void getRelativePersonIconPositions(){
		// Offsets are relative to the side panel; the icon at index i uses entry i.
		peopleIconPositions[0] = new Vector3(4f, 0f, 0f);
		peopleIconPositions[1] = new Vector3(-4f, 0f, 0f);
		peopleIconPositions[2] = new Vector3(0, -2f, 0f);
		peopleIconPositions[3] = new Vector3(0, 2f, 0f);
		peopleIconPositions[4] = new Vector3(4f, 2f, 0f);
	}

	private PersonGraphic instantiatePersonIcon(int positionIndex){
		// Icons are parented under the town view and stay hidden until updatePeopleIconSpawns
		// shows them.
		GameObject instance = Instantiate(Resources.Load(personIconPrefabName), uiManager.townView.transform) as GameObject;
		instance.GetComponent<Renderer>().sortingLayerName = "UIInfo";
		Vector3 position = new Vector3(uiManager.blackSidePanel.transform.position.x + peopleIconPositions[positionIndex].x, uiManager.blackSidePanel.transform.position.y + peopleIconPositions[positionIndex].y, peopleIconPositions[positionIndex].z);
		instance.transform.position = position;
		instance.SetActive(false);
		return instance.GetComponent<PersonGraphic>();
	}

	public void initializePeopleIcons(){
		// Must run before flipPanel or updatePeopleIconSpawns, which index peopleIcons.
		peopleIcons = new PersonGraphic[maxIconPositions];
		getRelativePersonIconPositions();

		for(int i = 0, max = maxIconPositions; i < max; i++){
			peopleIcons[i] = instantiatePersonIcon(i);
			peopleIcons[i].businessGraphic = this;
			peopleIcons[i].userInterfaceID = uiManager.registerPersonIcon(peopleIcons[i].gameObject);
		}
	}

	private void manageColor(){
		if(buildRestricted){
			graphicSprite.color = collidingColor;
		} else {
			graphicSprite.color = originalColor;
		}
	}

	private void findManagers(){
		// Requires scene objects named exactly GameManager and UIManager.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
	}

	private void findGraphicSprite(){
		graphicSprite = gameObject.GetComponent<SpriteRenderer>();
	}

	private void findOriginalColor(){
		// Taken once at Start so manageColor can restore the sprite after the restricted tint.
		originalColor = graphicSprite.color;
	}

	public void calculateSidePanelPosition(){
		if(business != null){
			Vector3 _mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			_mousePos.z = 0;
			Vector3 relativeMousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
			relativeMousePos.z = 0;
			
			// With the cursor in the left half the panel opens 5 units to its right, and otherwise
			// 5 units to its left, toward the screen centre.
			if(relativeMousePos.x <= .50f){
				uiManager.blackSidePanel.GetComponent<RectTransform>().transform.position = new Vector3(_mousePos.x + 5f, _mousePos.y, 1f);
			} else if (relativeMousePos.x > .50f){
				uiManager.blackSidePanel.GetComponent<RectTransform>().transform.position = new Vector3(_mousePos.x - 5f, _mousePos.y, 1f);
			}
		}
	}

	public void flipPanel(){
		// A blocked placement or an already open panel leaves everything unchanged.
		if(buildRestricted){
			return;
		}

		if(uiManager.blackSidePanel.gameObject.activeSelf){
			return;
		}
		
		uiManager.closeBlackSidePanel(true);

		if(business != null){
			// An unnamed business asks for a name first and returns before the panel or icons are
			// positioned.
			if(business.name == null){
				uiManager.activateBusinessNamePanel();
				return;
			} else {
				uiManager.populateBlackSidePanel(business);
				uiManager.blackSidePanel.SetActive(true);
			}
		}
		
		calculateSidePanelPosition();
		updatePeopleIconSpawns();
		if(business != null){
			uiManager.setBusinessPanel(business);
			gameManager.currentBusiness = business;
		}
	}

	public void setAllIconsInactive(){
		for(int i = 0, max = peopleIcons.Length; i < max; i++){
			peopleIcons[i].gameObject.SetActive(false);
		}
	}

	public void updatePeopleIconSpawns(){
		getRelativePersonIconPositions();	
		if(uiManager.blackSidePanel.gameObject.activeSelf){
			if(business.numberOfWorkers > 0){
				// Shows one icon per worker in list order. This relies on numberOfWorkers matching
				// workers.Count and staying within the icon count.
				for(int i = 0, max = business.numberOfWorkers; i < max; i++){
					Vector3 position = new Vector3(uiManager.blackSidePanel.transform.position.x + peopleIconPositions[i].x, uiManager.blackSidePanel.transform.position.y + peopleIconPositions[i].y, peopleIconPositions[i].z);
					peopleIcons[i].gameObject.SetActive(true);
					peopleIcons[i].transform.position = position;
					peopleIcons[i].startingPosition = position;
					peopleIcons[i].person = business.workers[i];
				}
			}
		} else {
			setAllIconsInactive();
		}
	}

	private void inNonBuildableArea(){
		Vector3 relativeMousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		relativeMousePos.z = 0;
		if(!built){
			// The outer 10% at the left, right and bottom and the top 20% of the viewport are not
			// buildable; for example, a cursor at y = 0.85 is restricted.
			if(relativeMousePos.y < .1f || relativeMousePos.y > .8f || relativeMousePos.x < .1f || relativeMousePos.x > .9f){
				buildRestricted = true;
				return;
			}
		}

		if(restrictedByCollision){
			buildRestricted = true;
			return;
		}
		buildRestricted = false;
	}

	public void animateSell(){
		if(animatingSell){
			Color color = graphicSprite.color;
			// Alpha falls by 2 per second, so starting from 1 it goes below 0.1 in about 0.45 s,
			// and then the object is deactivated.
			color.a -= 2f * Time.deltaTime;
			graphicSprite.color = color;
			if(color.a < .1f){
				animatingSell = false;
				this.gameObject.SetActive(false);
			}
		}
	}

} // BusinessGraphic
