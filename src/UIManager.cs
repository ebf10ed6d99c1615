/*
 * Central MonoBehaviour that holds Inspector references to the game's UI panels and text fields.
 * It writes state from GameManager, DataManager, Business and Person objects into those texts and
 * opens or closes panels in response to button calls. Awake creates the person icon registry;
 * Start then resolves GameManager, finds the EventSystem and every UIPanel in the scene,
 * precomputes 25 unemployed-person positions and loads the business slot sprites, and most display
 * methods depend on that work. switchView is the shared way to open a panel, and a select-rate
 * limiter driven from Update gates select(). Most button handlers enqueue a sound name on
 * Sound.queue before acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// UIManager contains references to all of the UI GameObjects and allows for a unified script
/// to set values in each of their Text components
///
/// UIManager also smartly navigates back and forth between the panels via 'switchView()'
///
public class UIManager : MonoBehaviour
{

    // cap rate at which user can select with the mouse
    private float selectionDelayInMilliseconds = 400;

    /// <summary>
    /// The current selection, written by select() and reset to gameManager.gameObject by
    /// initializeSelected and advanceSelectTime, so the GameManager's object serves as the "nothing
    /// selected" value.
    /// </summary>
    public GameObject selectedGameObject;

	/// <summary>
	/// Milliseconds since the last accepted select(); advanceSelectTime adds Time.deltaTime*1000
	/// each frame until it reaches selectionDelayInMilliseconds. Unless set in the Inspector it
	/// starts at 0, so select() is ignored for the first 400 ms.
	/// </summary>
	public float selectTimeReference;

	/// <summary>
	/// Step used by increaseCashOffer and decreaseCashOffer; with 10, an offer of 25 goes to 15,
	/// then 5, then stays at 5 because 5 - 10 would be negative.
	/// </summary>
	public int offerAmount = 10;

    public GameObject hintPanel;

    public Text hintText;

    public Hint hint;

    public EventSystem inGameEventSystem;

    public GameObject textBoxDisplay;

    public Text textBoxDisplayText;

    /// <summary>
    /// Registry of icons keyed by IDs from registerPersonIcon; it is created in Awake so it exists
    /// before any Start method in the scene tries to register.
    /// </summary>
    public Dictionary < int, GameObject > personIcons;

    /// <summary>
    /// Next ID that registerPersonIcon hands out; it only increases, so IDs are not reused until
    /// initializePersonIcons runs again.
    /// </summary>
    public int currentPersonIconIndex;

    public GameObject cannotAffordPanel;

    public GameObject confirmSellPanel;

    public GameObject endOfGamePanel;

    public GameObject lostGamePanel;

    public GameObject settingsPanel;

    public Text lostGameDescriptionText;

    public Text endOfGameText;

    public GameObject optionsPanel;

    public GameObject townView;

    /// <summary>
    /// Filled by populateBlackSidePanel and closed by closeBlackSidePanel, which switchView calls
    /// on every panel change.
    /// </summary>
    public GameObject blackSidePanel;

    public Text blackSidePanel_nameOfBusiness;

    public Text blackSidePanel_NumberOfWorkers;

    public Text blackSidePanel_GeneralInfo;

    public SpriteRenderer blackSidePanel_BusinessRenderer;

    public Text blackSidePanel_TaxIncomePerTurn;

    public GameObject unemployedPeoplePanel;

    /// <summary>
    /// World positions for unemployed-person icons, computed once in Start; its Length also caps
    /// how many icons populateUnemployedPeoplePanel creates.
    /// </summary>
    public Vector3[] unemployedPeoplePositions;

    /// <summary>
    /// Icons currently on the unemployed panel; each populate destroys and rebuilds them.
    /// </summary>
    public List < GameObject > unemployedPeopleIcons;

    public GameObject peoplePanel;

    /// <summary>
    /// An Inspector value is kept; initializeOfferGraphic only fills this when it is null.
    /// </summary>
    public OfferGraphic offerGraphic;

    public GameObject nextTurnPanel;

    public GameObject turnInfoButton;

    // UI for Next Turn Panel

    public Text incomeGainText;

    public Text populationGainText;

    public Text taxRevenueText;

    public Text expenseText;

    // PEOPLE PANEL

    public Text peoplePanel_NameText;

    public Text peoplePanel_HappinessText;

    public Text peoplePanel_CashText;

    public Text peoplePanel_OfferCashText;

    public GameObject gameManagerObject;

    public GameManager gameManager;

    public SoundManager soundManager;

    public DataManager dataManager;

    public GameObject buildPanel;

    public GameObject expensesPanel;

    public Text expensesPanel_Waste;

    public Text expensesPanel_Water;

    public Text expensesPanel_Military;

    public Text expensesPanel_Infrastructure;

    public Text expensesPanel_Adminstration;

    public Text expensesPanel_Total;

    public GameObject marketHistoryPanel;

    public GameObject marketPanel;

    public GameObject marketPanel_amountToInvestInputField;

    public Text marketPanel_amountToInvestText;    

    public Text marketPanel_amountInvestedText;

    public GameObject marketPanel_stockToSellInputField;

    public Text marketPanel_stockToSellText;   

    public Text marketPanel_rateOfReturn;

    public Sprite addPersonIcon;

    public Sprite businessPersonIcon;

    public GameObject businessNamePanel;

    public GameObject businessNameInputText;

    public GameObject businessPanel;

	public GameObject BP_businessName;

    public GameObject BP_businessType;

    public GameObject BP_incomePerTurn;

    public GameObject BP_taxIncomePerTurn;

    public GameObject BP_businessOwner;

    public GameObject BP_numberOfWorkers;

    public GameObject BP_maxNumberOfWorkers;

    public GameObject BP_personSelectScrollContent;

    /// <summary>
    /// One layout per possible maximum worker count; setWorkerLayoutOnBusinessPanel shows exactly
    /// one of them.
    /// </summary>
    public BusinessInfoPeople BP_OneWorkerLayout;

    public BusinessInfoPeople BP_TwoWorkerLayout;

    public BusinessInfoPeople BP_ThreeWorkerLayout;

    public BusinessInfoPeople BP_FourWorkerLayout;

    public BusinessInfoPeople BP_FiveWorkerLayout;

    public GameObject BOTTOMBAR;

    public GameObject TURN_SUMMARY;

    public Vector3 turnSummaryStartingPosition;

    public Text turnSummaryText;

    public GameObject TURN_SUMMARY_BUTTON;

    public GameObject TOPBAR_businessAndPeopleButton;

    public GameObject TOPBAR;

    public GameObject TOPBAR_currentTurn;

    public GameObject TOPBAR_people;

    public GameObject TOPBAR_cash;

    public GameObject cityEventPanel;

    public Text cityEventTitleText;

    public Text cityEventDescriptionText;

    public GameObject cityEventPanel_decisionOne;

    public GameObject cityEventPanel_decisionTwo;

    public Text cityEventPanel_decisionOneText;

    public Text cityEventPanel_decisionTwoText;

    public GameObject cityEventResultPanel;

    public Text cityEventResultTitleText;

    public Text cityEventResultDescriptionText;

    /// <summary>
    /// Every UIPanel found at Start; switchView and forceDisableAllPanels act only on these.
    /// FindObjectsOfType without arguments skips inactive objects, so panels inactive at Start are
    /// not in this list.
    /// </summary>
    public List < UIPanel > uiPanels;

    public List < BuildOptionGraphic > buildOptionGraphics;

    public bool peoplePanelLoaded = false;

    public int currentPerson = 0;

    /// <summary>
    /// Maps a business's maximum worker count (1 to 5) to the layout that draws its slots.
    /// </summary>
    public Dictionary<int, BusinessInfoPeople> workersToInfoPeople = new Dictionary<int, BusinessInfoPeople>();

    public int peoplePerPage = 3;

    private string openingSpacer = "  ";

    private string tabSpace = "        ";

    private string space = " ";

    private string none = "None";

    /// <summary>
    /// Label prefixes prepended to values by setBusinessPanel, updatePeoplePanelText,
    /// populateMarketPanel and updateExpenseTotal.
    /// </summary>
    private string BUSINESS_NAME_PREFIX = "Business Name: ";

    private string BUSINESS_TYPE_PREFIX = "Business Type: ";

    private string INCOME_PER_TURN_PREFIX = "Business Income Per Turn: ";

    private string TAX_INCOME_PER_TURN_PREFIX = "Tax Income Per Turn: ";

    private string BUSINESS_OWNER_PREFIX = "Owner: ";

    private string NUMBER_OF_WORKERS_PREFIX = "Number of Workers: ";

    private string MAX_NUMBER_OF_WORKERS_PREFIX = "Max Number of Workers: "; 

    private string PERSON_NAME_PREFIX = "Person Name: ";

    private string PERSON_STATUS_PREFIX = "Status: ";

    private string PERSON_CASH_PREFIX = "Cash: ";

    private string PERSON_HAPPINESS_PREFIX = "Happiness: ";

    private string CURRENT_INVESTMENT_PREFIX = "Current Investment: ";

    private string RATE_OF_RETURN_PREFIX = "Rate of Return: ";

    private string TOTAL_PREFIX = "TOTAL: ";

    /// <summary>
    /// Runs before any Start in the scene, so other components can register person icons during
    /// their own Start.
    /// </summary>
    void Awake()
    {
        initializePersonIcons();
    }

    // Use this for initialization
    void Start()
    {
        // GameManager is resolved first because initializeSelected reads it here and
        // advanceSelectTime reads it every frame from Update.
        gameManager = gameManagerObject.GetComponent<GameManager>();
        initializeMainEventSystem();
        // initializeUIPanels ends with switchView(townView), which also calls hideTextBox and
        // closeBlackSidePanel, so textBoxDisplay, blackSidePanel and a UIPanel on townView must
        // all be assigned by now.
        initializeUIPanels();
        // Uses Camera.main, so a camera tagged as main must exist when Start runs.
        initializeUnemployedPeoplePositions(); 
        initializeOfferGraphic();
        initializeSelected(); 
        // Must run before any setBusinessPanel call, since the layout lookup reads this
        // dictionary.
        initializeWorkersToInfoPeople();
        initializeBusinessPanelIcons();
    }

    void Update()
    {
        // Advances the selection lockout timer once per frame.
        advanceSelectTime();
    }

    public void initializeWorkersToInfoPeople()
    {
        // Dictionary.Add throws on a duplicate key, so this method can run only once per component
        // unless the dictionary is cleared first.
        workersToInfoPeople.Add(1, BP_OneWorkerLayout);
        workersToInfoPeople.Add(2, BP_TwoWorkerLayout);
        workersToInfoPeople.Add(3, BP_ThreeWorkerLayout);
        workersToInfoPeople.Add(4, BP_FourWorkerLayout);
        workersToInfoPeople.Add(5, BP_FiveWorkerLayout);
    }

    public void initializeBusinessPanelIcons()
    {
        // Replaces any Inspector-assigned sprites; if a path is not found in a Resources folder,
        // Resources.Load returns null and the field becomes null.
        addPersonIcon = Resources.Load<Sprite>("Sprites/business/business-add-person-icon");
        businessPersonIcon = Resources.Load<Sprite>("Sprites/business/business-person-icon");
    }

    // this should be called every time a new event system is used
    public void initializeMainEventSystem()
    {
        // Cached for the business name panel, which uses it to focus the name input field.
        inGameEventSystem = FindObjectOfType<EventSystem>();
    }

    public void initializePersonIcons()
    {
        // Starts a fresh registry and restarts IDs at 0.
        personIcons = new Dictionary<int, GameObject>();
        currentPersonIconIndex = 0;
    }

    /**
     * Allows for game elements to be able to disable / enable panels
     * by changing the switchView() method to search through a list of
     * uiPanels instead of a static list of references
     *
     */
    public void initializeUIPanels()
    {
        // Rebuilt on every call, so rerunning this drops panels that no longer exist.
        uiPanels = new List < UIPanel > ();
        UIPanel[] foundUIPanels = FindObjectsOfType < UIPanel > ();
        if (foundUIPanels.Length != 0)
        {
            for (int i = 0, n = foundUIPanels.Length; i < n; i++)
            {
                uiPanels.Add(foundUIPanels[i]);
            }
        }
        // Leaves the town view on and turns off every other registered panel not kept by
        // townView's otherPanelsRemainActive list.
        switchView(townView);
    }

    public void initializeOfferGraphic()
    {
        // With several OfferGraphic objects the first array entry is taken, and the order of that
        // array is not specified.
        OfferGraphic[] offerGraphics = FindObjectsOfType < OfferGraphic > ();
        if (offerGraphics.Length != 0 && offerGraphic == null)
        {
            offerGraphic = offerGraphics[0];
        }
    }

    /**
     * Initialize selected Game Object to be the camera 
     * so that initial clicking doesn't toggle anything
     *
     */ 
    public void initializeSelected()
    {
        // Pointing the selection at the GameManager's object means no UI element starts out
        // selected.
        selectedGameObject = gameManager.gameObject;
    }

    /**
     * Allows for the GrumbCounty Narrator to advance time in between clicks
     *
     */
    void advanceSelectTime()
    {
        // While the delay has not passed, time accumulates in milliseconds; at 60 frames per
        // second each frame adds about 16.7, so 400 is reached after about 24 frames.
        if (selectTimeReference < selectionDelayInMilliseconds)
        {
            selectTimeReference = selectTimeReference + Time.deltaTime*1000;
            return;
        }
        // Once the delay is over the selection snaps back to the GameManager's object every frame,
        // so a selection lasts only for the lockout window after select().
        selectedGameObject = gameManager.gameObject;
    }
    /**
     * Allows for the GrumbClikc Narrator to select a GameObject and disable
     * select functionality for a period of time so that they can't select the original
     * selected object
     *
     */
    public void select(GameObject gameObjectToSelect)
    {
        // cap rate at which user can select with the mouse
        if (selectTimeReference < selectionDelayInMilliseconds)
        {
            // Calls during the lockout are dropped outright, not queued.
            return;
        }
        // Resetting the timer to 0 both starts the lockout and keeps this selection alive for the
        // next 400 ms.
        selectedGameObject = gameObjectToSelect;
        selectTimeReference = 0.0f;
    }

    /**
     * Get the world point at 25% to make space for information on the right
     * also rotate the z axis on the vector that is passed
     * start u a row, over, down
     *
     */
    public void initializeUnemployedPeoplePositions()
    {
        // Rebuilt here so later populate calls always have a list to destroy from and add to.
        unemployedPeopleIcons = new List<GameObject>();
        Vector3 x = new Vector3(0.5f, 0.5f, 0.0f);
        Camera.main.ViewportToWorldPoint(x);
        // The first spot is placed one step right of this viewport point, because x is increased
        // by 0.1 before each spot is converted.
        Vector3 viewportPosition = new Vector3(-0.05f, 0.7f, 0.0f);
        int rowLimit = 5, colLimit = 5;
        int totalSpots = rowLimit * colLimit;
        unemployedPeoplePositions = new Vector3[totalSpots];
        // Set initial world point
        Vector3 worldPoint = Camera.main.ViewportToWorldPoint(viewportPosition);
        int posCounter = 0;
        int currentCol = 0;
        // Row length comes from rowSize, not from the nested loops, which only count out rowLimit
        // * colLimit = 25 spots. Tracing the loop, spots 1 to 8 sit at y 0.7 with x from 0.05 to
        // 0.75, spots 9 to 16 sit at y 0.4, spots 17 to 24 at y 0.1, and spot 25 at y -0.2, each
        // row restarting at x 0.05.
        int rowSize = 7;
        int rowCounter = 0;
        float originalX = viewportPosition.x;
        for (int r = 0; r < rowLimit; r++)
        {
            for (int c = 0; c < colLimit; c++)
            {
                float newY = viewportPosition.y;
                // currentCol passes 7 after eight spots, which starts a new row 0.3 viewport units
                // lower and restarts x.
                if (currentCol > rowSize)
                {
                    newY = viewportPosition.y - .3f;
                    rowCounter++;
                    currentCol = 0;
                    // reset the x to the beginning
                    viewportPosition.x = originalX;
                }
                viewportPosition = new Vector3(viewportPosition.x + .1f, newY, viewportPosition.z);
                currentCol++;
                worldPoint = Camera.main.ViewportToWorldPoint(viewportPosition);
                // ViewportToWorldPoint with a z of 0 returns a point at the camera's own depth, so
                // z is forced to 0 to put icons on the world plane.
                worldPoint.z = 0;
                unemployedPeoplePositions[posCounter] = worldPoint;
                posCounter++;
            }
        }
    }

    /**
     * Allows for an easy mechanism to switch to panels
     *
     */
    public void switchView(GameObject panel)
    {
        // automatically close the side panel if we switch a panel
        closeBlackSidePanel(true);
        // Passing true to closeBlackSidePanel above keeps it from queueing a click, and that call
        // also refreshes every BusinessGraphic's people icons on each switch; the text box is
        // hidden so it never outlives a panel change.
        hideTextBox();
        // The target must carry a UIPanel; its panelName identifies it and otherPanelsRemainActive
        // names the panels allowed to stay open.
        string panelName = panel.GetComponent < UIPanel > ().panelName;
        List < string > otherPanelsRemainActive = panel.GetComponent < UIPanel > ().otherPanelsRemainActive;
        for (int i = 0; i < uiPanels.Count; i++)
        {
            // A listed panel stays on only if it is already active; a listed but inactive panel
            // falls through to the else branch and stays off, so switchView never opens any panel
            // besides the target.
            if (uiPanels[i].panelName != panelName &&
                otherPanelsRemainActive.Contains(uiPanels[i].panelName) &&
                uiPanels[i].gameObject.activeSelf) 
            {
                uiPanels[i].gameObject.SetActive(true);
            }
            // keep the current panel open
            else if (uiPanels[i].panelName == panelName)
            {
                // The target is activated only through this list, so a panel missing from uiPanels
                // is not turned on here, and every registered panel sharing the target's name is
                // turned on.
                uiPanels[i].gameObject.SetActive(true);
            }
            // close panels that aren't supposed to stay open
            else
            {
                uiPanels[i].gameObject.SetActive(false);
            }
        }
    }

    public void displayCannotAffordPanel()
    {
        switchView(cannotAffordPanel);
    }

    public void displayConfirmSellPanel()
    {
        switchView(confirmSellPanel);
    }

    /// <summary>
    /// Only switches views; the panel's text and worker slots are written by setBusinessPanel.
    /// </summary>
    public void displayBusinessPanel()
    {
        Sound.queue.Enqueue("click");
        switchView(businessPanel);
    }

    public void displayMarketHistoryPanel()
    {
        Sound.queue.Enqueue("click");
        switchView(marketHistoryPanel);
        // The market bar chart is redrawn each time this panel opens.
        gameManager.market.marketBarChart.draw();
    }

    /// <summary>
    /// Returns every slot of a layout to the clickable add-person state with blank names. Slot 1 is
    /// required, while slots 2 to 5 are null-checked because smaller layouts leave them unassigned.
    /// Each assigned slot image needs a BoxCollider2D and a Button.
    /// </summary>
    public void resetBusinessPeopleIcons(BusinessInfoPeople currentInfoPeople)
    {
        string EMPTY = "";
        currentInfoPeople.personSlot1Image.sprite = addPersonIcon;
        currentInfoPeople.personSlot1Name.text = EMPTY;
        currentInfoPeople.personSlot1Image.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        currentInfoPeople.personSlot1Image.gameObject.GetComponent<Button>().enabled = true;
        if (currentInfoPeople.personSlot2Image != null)
        {
            currentInfoPeople.personSlot2Image.sprite = addPersonIcon;
            currentInfoPeople.personSlot2Image.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            currentInfoPeople.personSlot2Image.gameObject.GetComponent<Button>().enabled = true;
        }
        if (currentInfoPeople.personSlot3Image != null)
        {
            currentInfoPeople.personSlot3Image.sprite = addPersonIcon;
            currentInfoPeople.personSlot3Image.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            currentInfoPeople.personSlot3Image.gameObject.GetComponent<Button>().enabled = true;
        }
        if (currentInfoPeople.personSlot4Image != null)
        {
            currentInfoPeople.personSlot4Image.sprite = addPersonIcon;
            currentInfoPeople.personSlot4Image.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            currentInfoPeople.personSlot4Image.gameObject.GetComponent<Button>().enabled = true;
        }
        if (currentInfoPeople.personSlot5Image != null)
        {
            currentInfoPeople.personSlot5Image.sprite = addPersonIcon;
            currentInfoPeople.personSlot5Image.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            currentInfoPeople.personSlot5Image.gameObject.GetComponent<Button>().enabled = true;
        }
        if (currentInfoPeople.personSlot2Name != null)
        {
            currentInfoPeople.personSlot2Name.text = EMPTY;
        }
        if (currentInfoPeople.personSlot3Name != null)
        {
            currentInfoPeople.personSlot3Name.text = EMPTY;
        }
        if (currentInfoPeople.personSlot4Name != null)
        {
            currentInfoPeople.personSlot4Name.text = EMPTY;
        }
        if (currentInfoPeople.personSlot5Name != null)
        {
            currentInfoPeople.personSlot5Name.text = EMPTY;
        }
    }

    /// <summary>
    /// Draws worker slots for gameManager.currentBusinessGraphic.business: all five layouts are
    /// hidden and then the one matching maximumNumberOfWorkers is shown, with values other than 2
    /// to 5 showing the one-worker layout.
    /// </summary>
    public void setWorkerLayoutOnBusinessPanel()
    {
        BP_OneWorkerLayout.gameObject.SetActive(false);
        BP_TwoWorkerLayout.gameObject.SetActive(false);
        BP_ThreeWorkerLayout.gameObject.SetActive(false);
        BP_FourWorkerLayout.gameObject.SetActive(false);
        BP_FiveWorkerLayout.gameObject.SetActive(false);
        Business business = gameManager.currentBusinessGraphic.business;
        int maxNumberOfWorkers = business.maximumNumberOfWorkers;
        if (maxNumberOfWorkers == 5)
        {
            BP_FiveWorkerLayout.gameObject.SetActive(true);
        }
        else if (maxNumberOfWorkers == 4)
        {
            BP_FourWorkerLayout.gameObject.SetActive(true);
        }
        else if (maxNumberOfWorkers == 3)
        {
            BP_ThreeWorkerLayout.gameObject.SetActive(true);
        }
        else if (maxNumberOfWorkers == 2)
        {
            BP_TwoWorkerLayout.gameObject.SetActive(true);
        }
        else
        {
            BP_OneWorkerLayout.gameObject.SetActive(true);
        }
        BusinessInfoPeople currentInfoPeople;
        // The lookup uses the raw maximum, so maximumNumberOfWorkers must be 1 to 5 for
        // currentInfoPeople to be set before it is used below.
        workersToInfoPeople.TryGetValue(maxNumberOfWorkers, out currentInfoPeople);
        resetBusinessPeopleIcons(currentInfoPeople);
        if (business.workers.Count == 0)
        {
            // The owner marker is hidden for an empty workforce and shown again below whenever an
            // owner exists.
            currentInfoPeople.ownerIcon.SetActive(false);
        }
        string SPACE = " ";
        int workersAdded = 0;
        if (business.owner != null)
        {
            currentInfoPeople.ownerIcon.SetActive(true);
            // Slot 1 always holds the owner. Filled slots lose their collider and button so they
            // can't be clicked to add a person.
            currentInfoPeople.personSlot1Image.sprite = businessPersonIcon;
            currentInfoPeople.personSlot1Name.text = business.owner.firstName + SPACE + business.owner.lastName;
            currentInfoPeople.personSlot1Image.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            currentInfoPeople.personSlot1Image.gameObject.GetComponent<Button>().enabled = false;
        }
        // Slot n (2 to 5) is filled when workers.Count exceeds n - 1. workersAdded steps over the
        // owner if the owner appears in the workers list. Example: workers [A, B, C] with owner A,
        // so slot 2 sees workers[0] == A, moves to index 1 and shows B; the index becomes 2 and
        // slot 3 shows C.
        if (business.workers.Count > 1)
        {
            currentInfoPeople.personSlot2Image.sprite = businessPersonIcon;
            if (business.workers[workersAdded] == business.owner)
            {
                workersAdded++;
            }
            currentInfoPeople.personSlot2Name.text = business.workers[workersAdded].firstName + SPACE +
                business.workers[workersAdded].lastName;
            currentInfoPeople.personSlot2Image.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            currentInfoPeople.personSlot2Image.gameObject.GetComponent<Button>().enabled = false;
        }
        // The index advances after each slot check, whether or not that slot was filled.
        workersAdded = workersAdded + 1;
        if (business.workers.Count > 2)
        {
            currentInfoPeople.personSlot3Image.sprite = businessPersonIcon;
            if (business.workers[workersAdded] == business.owner)
            {
                workersAdded++;
            }
            currentInfoPeople.personSlot3Name.text = business.workers[workersAdded].firstName + SPACE +
                business.workers[workersAdded].lastName;
            currentInfoPeople.personSlot3Image.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            currentInfoPeople.personSlot3Image.gameObject.GetComponent<Button>().enabled = false;
        }
        workersAdded = workersAdded + 1;
        if (business.workers.Count > 3)
        {
            currentInfoPeople.personSlot4Image.sprite = businessPersonIcon;
            if (business.workers[workersAdded] == business.owner)
            {
                workersAdded++;
            }
            currentInfoPeople.personSlot4Name.text = business.workers[workersAdded].firstName + SPACE +
                business.workers[workersAdded].lastName;
            currentInfoPeople.personSlot4Image.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            currentInfoPeople.personSlot4Image.gameObject.GetComponent<Button>().enabled = false;

        }
        workersAdded = workersAdded + 1;
        if (business.workers.Count > 4)
        {
            currentInfoPeople.personSlot5Image.sprite = businessPersonIcon;
            if (business.workers[workersAdded] == business.owner)
            {
                workersAdded++;
            }
            currentInfoPeople.personSlot5Name.text = business.workers[workersAdded].firstName + SPACE +
                business.workers[workersAdded].lastName;
            currentInfoPeople.personSlot5Image.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            currentInfoPeople.personSlot5Image.gameObject.GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// Writes the business panel's labels, then draws its worker slots. Those slots are drawn from
    /// gameManager.currentBusinessGraphic.business rather than the argument, so both should refer
    /// to the same business.
    /// </summary>
    public void setBusinessPanel(Business business)
    {
        if (business.owner != null)
        {
            // Owner shows as first and last name, or the prefix followed by "None" when there is
            // no owner.
            BP_businessOwner.GetComponent<Text>().text = BUSINESS_OWNER_PREFIX + business.owner.firstName + " " + business.owner.lastName;
        }
        else
        {
            BP_businessOwner.GetComponent<Text>().text = BUSINESS_OWNER_PREFIX + "None";
        }
        BP_businessName.GetComponent<Text>().text = business.name;
        // Income and tax figures are computed by GameManager each time the panel is filled, not
        // stored on the business.
        BP_incomePerTurn.GetComponent<Text>().text = INCOME_PER_TURN_PREFIX + gameManager.getBusinessIncome(business).ToString();
        BP_taxIncomePerTurn.GetComponent<Text>().text = TAX_INCOME_PER_TURN_PREFIX + gameManager.calculateBusinessTaxCash(business).ToString();
        BP_businessType.GetComponent<Text>().text = BUSINESS_TYPE_PREFIX + business.type;
        BP_maxNumberOfWorkers.GetComponent<Text>().text = MAX_NUMBER_OF_WORKERS_PREFIX + business.maximumNumberOfWorkers.ToString();

        setWorkerLayoutOnBusinessPanel();
    }

    /// <summary>
    /// Hands out sequential IDs: the first three registrations get 0, 1 and 2. The returned ID is
    /// what setPersonIconActiveStatus expects later.
    /// </summary>
    public int registerPersonIcon(GameObject personIcon)
    {
        int currentIndex = currentPersonIconIndex;
        personIcons.Add(currentPersonIconIndex, personIcon);
        currentPersonIconIndex++;
        return currentIndex;
    }

    public void setPersonIconActiveStatus(int personIconID, bool isActive)
    {
        GameObject personIcon;
        // An unknown ID leaves personIcon null, so IDs must come from registerPersonIcon since the
        // last initializePersonIcons.
        personIcons.TryGetValue(personIconID, out personIcon);
        personIcon.SetActive(isActive);
    }

    public void activateBusinessNamePanel()
    {
        switchView(businessNamePanel);
        // Selecting the input field and sending it a synthetic pointer click gives it focus, so
        // the player can type right away.
        inGameEventSystem.SetSelectedGameObject(businessNameInputText);
        businessNameInputText.GetComponent<InputField>().OnPointerClick(new PointerEventData(inGameEventSystem));
        // Forces the panel on for an unnamed business, which covers a panel that switchView did
        // not activate.
        if (gameManager.currentBusiness.name == null)
        {
            businessNamePanel.SetActive(true);
        }
    }

    public void renameBusiness()
    {
        switchView(businessNamePanel);
        inGameEventSystem.SetSelectedGameObject(businessNameInputText);
        businessNameInputText.GetComponent<InputField>().OnPointerClick(new PointerEventData(inGameEventSystem));
        businessNamePanel.SetActive(true);
        // Unlike activateBusinessNamePanel, the panel is always forced on and the field is
        // prefilled with the current name.
        businessNameInputText.GetComponent<InputField>().text = gameManager.currentBusiness.name;
    }

    public void sellBusinessBuilding()
    {
        Sound.queue.Enqueue("click");
        // sellBack runs while currentBusiness still refers to the sold business; removeBusiness
        // comes last, after the view and top bar have been updated.
        gameManager.currentBusiness.sellBack(gameManager);
        switchView(townView);
        BOTTOMBAR.SetActive(true);
        confirmSellPanel.SetActive(false);
        Sound.queue.Enqueue("sellBusiness");
        // Refreshed after sellBack so the top bar reads the state sellBack left.
        updateTopBar();
        gameManager.removeBusiness(gameManager.currentBusiness);
    }

    /// <summary>
    /// Cash and people labels are optional (null-checked), but TOPBAR_currentTurn must be assigned.
    /// </summary>
    public void updateTopBar()
    {
        if (TOPBAR_cash != null)
        {
            // Cash is shown in thousands with a K suffix, for example 250 shows as "250K"; the
            // turn label below reads like "3 / 20".
            TOPBAR_cash.GetComponent<Text>().text = gameManager.cash.ToString() + "K";
        }
        TOPBAR_currentTurn.GetComponent<Text>().text = gameManager.currentTurn.ToString() + " / " + gameManager.maxTurn;
        if (TOPBAR_people != null)
        {
            TOPBAR_people.GetComponent<Text>().text = gameManager.people.Count.ToString();
        }
    }

    public void updatePeoplePanelText()
    {
        // With nobody available the people panel closes and the town view returns, so the index
        // below is never read on an empty list.
        if (gameManager.availablePeople.Count == 0)
        {
            peoplePanel.SetActive(false);
            townView.SetActive(true);
            return;
        }
        // currentAvailablePersonIndex must be within availablePeople, which the GameManager cycle
        // methods maintain.
        Person person = gameManager.availablePeople[gameManager.currentAvailablePersonIndex];
        peoplePanel_NameText.text = PERSON_NAME_PREFIX + person.firstName + " " + person.lastName;
        peoplePanel_HappinessText.text = PERSON_HAPPINESS_PREFIX + person.getRelativeHappiness();
        peoplePanel_CashText.text = PERSON_CASH_PREFIX + person.cash.ToString();
        peoplePanel_OfferCashText.text = gameManager.currentOfferCash.ToString();
    }

    /**
     * Sets the visual feedback on the offer for the player
     *
     */
    public void setOfferText(bool offerAccepted)
    {
        if (offerAccepted)
        {
            // Only the text differs between outcomes; OfferGraphic decides how it is shown.
            offerGraphic.setOfferText("Offer accepted!");
        }
        else
        {
            offerGraphic.setOfferText("Offer rejected...");
        }
        
    }

    public void nextAvailablePerson()
    {
        Sound.queue.Enqueue("click");
        // GameManager moves the index first, so the refresh shows the newly chosen person.
        gameManager.cycleToNextAvailablePerson();
        updatePeoplePanelText();
    }

    public void previousAvailablePerson()
    {
        Sound.queue.Enqueue("click");
        gameManager.cycleToPreviousAvailablePerson();
        updatePeoplePanelText();
    }

    public void assignBusinessName()
    {
        Sound.queue.Enqueue("click");
        // An empty name is ignored, though the click sound has already been queued.
        if (businessNameInputText.GetComponent<InputField>().text == "")
        {
            return;
        }
        gameManager.currentBusiness.name = businessNameInputText.GetComponent<InputField>().text;
        // Clearing the field means the next naming starts blank; renameBusiness refills it with
        // the current name.
        businessNameInputText.GetComponent<InputField>().text = null;
        businessNamePanel.SetActive(false);
        businessPanel.SetActive(true);
        BOTTOMBAR.SetActive(true);
        setBusinessPanel(gameManager.currentBusiness);
    }

    /// <summary>
    /// Close methods like this toggle objects directly instead of going through switchView, so
    /// other panels are left as they are.
    /// </summary>
    public void closeBusinessPanel()
    {
        Sound.queue.Enqueue("click");
        businessPanel.SetActive(false);
        townView.SetActive(true);
        BOTTOMBAR.SetActive(true);
        TURN_SUMMARY.SetActive(true);
    }

    public void closeConfirmSellPanel()
    {
        Sound.queue.Enqueue("click");
        confirmSellPanel.SetActive(false);
        townView.SetActive(true);
        BOTTOMBAR.SetActive(true);
    }

    public void hideTownView()
    {
        if (blackSidePanel.activeSelf)
        {
            blackSidePanel.SetActive(false);
        }
        townView.SetActive(false);
    }

    public void displayTurnInfoButton()
    {
        // The parameterless overload is silent (passes true), unlike closeBlackSidePanel() and
        // closeUnemployedPeoplePanel(), which play the click.
        displayTurnInfoButton(true);
    }

    public void displayTurnInfoButton(bool audioSilent)
    {
        if (!audioSilent)
        {
            Sound.queue.Enqueue("click");
        }
        turnInfoButton.SetActive(true);
    }

    public void advanceToNextTurn()
    {
        Sound.queue.Enqueue("click");
        gameManager.nextTurn();
        // When nextTurn produced a city event the summary is held back; closeCityEventResultPanel
        // shows it after the event is resolved.
        if (gameManager.currentTurnEvent == null)
        {
            displayNextTurnPanel();
        }
    }

    public void displayBuildPanel()
    {
        Sound.queue.Enqueue("click");
        // first compare everytihng against the build limits
        for (int i = 0, n = buildOptionGraphics.Count; i < n; i++)
        {
            buildOptionGraphics[i].compareAgainstBuildLimit();
        }
        switchView(buildPanel);
        BOTTOMBAR.SetActive(true);
    }

    public void closeBuildPanel()
    {
        Sound.queue.Enqueue("click");
        buildPanel.SetActive(false);
        townView.SetActive(true);
        BOTTOMBAR.SetActive(true);
        TURN_SUMMARY.SetActive(true);
    }

    public void closeHintPanel()
    {
        Sound.queue.Enqueue("click");
        hintPanel.SetActive(false);
        townView.SetActive(true);
        TOPBAR.SetActive(true);
        BOTTOMBAR.SetActive(true);
        TURN_SUMMARY.SetActive(true);
    }

    public void displayOptionsPanel()
    {
        // No click sound is queued here, unlike most display methods.
        switchView(optionsPanel);
    }

    /**
     * Populates the black side panel with the information for the specific business
     *
     */
    public void populateBlackSidePanel(Business business)
    {
        blackSidePanel_nameOfBusiness.text = business.name;
        blackSidePanel_NumberOfWorkers.text = business.numberOfWorkers.ToString() + " / " + business.getMaximumNumberOfWorkers().ToString();
        bool hasOwner = business.owner != null;
        string businessOwner = "";
        if (hasOwner)
        {
            businessOwner = business.owner.firstName + " " + business.owner.lastName;
        }
        else
        {
            businessOwner = "None";
        }
        blackSidePanel_GeneralInfo.text = "Owner: " + businessOwner + "\nType: " + business.type + "\n";
        blackSidePanel_TaxIncomePerTurn.text = gameManager.calculateBusinessTaxCash(business).ToString() +"K";
        // The picture is chosen by exact type string; any other type keeps whatever sprite was
        // shown before.
        if (business.type == "Weapons")
        {
            blackSidePanel_BusinessRenderer.sprite = Resources.Load<Sprite>("Sprites/weapon-maker-512");
        }
        else if (business.type == "Farm")
        {
            blackSidePanel_BusinessRenderer.sprite = Resources.Load<Sprite>("Sprites/farm-sprite-512");
        }
        else if (business.type == "Hotel")
        {
            blackSidePanel_BusinessRenderer.sprite = Resources.Load<Sprite>("Sprites/hotel");
        }
        else if (business.type == "Stable")
        {
            blackSidePanel_BusinessRenderer.sprite = Resources.Load<Sprite>("Sprites/stable-sprite-512");
        }
        else if (business.type == "Restaurant")
        {
            blackSidePanel_BusinessRenderer.sprite = Resources.Load<Sprite>("Sprites/restaurant-512");
        }
    }

    public void closeBlackSidePanel()
    {
        closeBlackSidePanel(false);
    }

    /// <summary>
    /// Also refreshes the people icons of every BusinessGraphic in the scene, even when the panel
    /// was already closed, and switchView triggers this on every panel change.
    /// </summary>
    public void closeBlackSidePanel(bool audioSilent)
    {
        if (!audioSilent)
        {
            Sound.queue.Enqueue("click");
        }
        blackSidePanel.SetActive(false);
        BusinessGraphic[] businessGraphics = FindObjectsOfType<BusinessGraphic>();
        // update the businesses regardless
        for (int i = 0, n = businessGraphics.Length; i < n; i++)
        {
            businessGraphics[i].updatePeopleIconSpawns();
        }
    }

    public void closeOptionsPanel()
    {
        // Puts GameManager back in its in-game mode before the in-game bars are restored.
        gameManager.changeMode("ingame");
        optionsPanel.SetActive(false);
        settingsPanel.SetActive(false);
        townView.SetActive(true);
        TOPBAR.SetActive(true);
        BOTTOMBAR.SetActive(true);
        TURN_SUMMARY.SetActive(true);
    }

    public void displayPeoplePanel()
    {
        Sound.queue.Enqueue("click");
        switchView(peoplePanel);
        updatePeoplePanelText();
    }

    /// <summary>
    /// There is no upper cap here; the offer grows by offerAmount on every click.
    /// </summary>
    public void increaseCashOffer()
    {
        Sound.queue.Enqueue("click");
        gameManager.currentOfferCash = gameManager.currentOfferCash + offerAmount;
        peoplePanel_OfferCashText.text = gameManager.currentOfferCash.ToString();
    }

    /// <summary>
    /// Lowers the offer by offerAmount only when the result stays at or above zero; otherwise the
    /// label is just rewritten with the unchanged value.
    /// </summary>
    public void decreaseCashOffer()
    {
        Sound.queue.Enqueue("click");
        // never allow less than 0
        if (gameManager.currentOfferCash - offerAmount >= 0)
        {
            gameManager.currentOfferCash = gameManager.currentOfferCash - offerAmount;
        }
        peoplePanel_OfferCashText.text = gameManager.currentOfferCash.ToString();
    }

    /// <summary>
    /// Empty input is ignored. The number is read from the Text that displays the field's contents,
    /// and Convert.ToInt32 throws on text that isn't a whole number.
    /// </summary>
    public void invest()
    {
        Sound.queue.Enqueue("click");
        string amountToInvestText = marketPanel_amountToInvestInputField.GetComponent<InputField>().text;
        if (amountToInvestText == null || amountToInvestText == "")
        {
            return;
        }
        int amountToInvest = Convert.ToInt32(marketPanel_amountToInvestText.text);
        // safeguard against a negative number
        if (gameManager.cash - amountToInvest < 0)
        {
            return;
        }
        gameManager.invest(amountToInvest);
        marketPanel_amountToInvestInputField.GetComponent<InputField>().text = null;
        populateMarketPanel();
    }

    /// <summary>
    /// Empty input is ignored; otherwise the amount is parsed from the field's display Text.
    /// </summary>
    public void sellStock()
    {
        Sound.queue.Enqueue("click");
        string amountToSellText = marketPanel_stockToSellInputField.GetComponent<InputField>().text;
        if (amountToSellText == null || amountToSellText == "")
        {
            return;
        }
        int amountToSell = Convert.ToInt32(marketPanel_stockToSellText.text);
        // this determines whether player has the full amount to sell before clearing it
        if (gameManager.market.currentInvestment - amountToSell >= 0)
        {
            marketPanel_stockToSellInputField.GetComponent<InputField>().text = null;
        }    
        gameManager.sellStock(amountToSell);
        populateMarketPanel();
    }

    public void populateMarketPanel()
    {
        // Both values are shown as whole numbers, with the rate followed by a percent sign.
        marketPanel_amountInvestedText.text = CURRENT_INVESTMENT_PREFIX + Convert.ToInt32(gameManager.market.currentInvestment).ToString();
        marketPanel_rateOfReturn.text = RATE_OF_RETURN_PREFIX + Convert.ToInt32(gameManager.market.marketCalculatedRateOfReturn).ToString() + "%";
    }

    public void offer()
    {
        Sound.queue.Enqueue("click");
        // The chosen person is stored on GameManager before attemptOffer runs, and the index must
        // be valid, since an out-of-range list index throws.
        gameManager.currentAvailablePerson = gameManager.availablePeople[gameManager.currentAvailablePersonIndex];
        // attempt the offer and provide feedback if the offer was accepted
        setOfferText(gameManager.attemptOffer());
    }

    public void closePeoplePanel()
    {
        Sound.queue.Enqueue("click");
        switchView(townView);
        TURN_SUMMARY.SetActive(true);
    }

    /// <summary>
    /// Turns off every registered panel with no exceptions and without the side panel and text box
    /// handling done by switchView.
    /// </summary>
    public void forceDisableAllPanels()
    {
        for (int i = 0, n = uiPanels.Count; i < n; i++)
        {
            uiPanels[i].gameObject.SetActive(false);
        }
    }

    public void displayEndOfGame(string endSummaryText)
    {
        forceDisableAllPanels();
        // The text box is hidden directly because forceDisableAllPanels only touches registered
        // panels.
        textBoxDisplay.SetActive(false);
        // Turned on directly, so it shows even though every registered panel was just switched
        // off.
        endOfGamePanel.SetActive(true);
        Sound.musicQueue.Enqueue("endGame");
        endOfGameText.text = endSummaryText;
    }

    public void displayNextTurnPanel()
    {
        // Shown only while turns remain and cash is above zero; at turn 20 of 20, or with cash at
        // 0, nothing happens.
        if (gameManager.currentTurn < gameManager.maxTurn && gameManager.cash > 0)
        {
            switchView(nextTurnPanel);
            TOPBAR.SetActive(false);
            BOTTOMBAR.SetActive(false);
            TURN_SUMMARY.SetActive(false);
            populateNextTurnPanel();
        }
    }

    public void displayTurnSummary()
    {
        Sound.queue.Enqueue("turnSummaryToggle");
        selectTimeReference = 0.0f;
        select(TURN_SUMMARY_BUTTON);
        // The button is disabled so the toggle can't be retriggered; the slider is told to animate
        // toward the opposite state, and if it is neither expanded nor collapsed no animation is
        // requested.
        TURN_SUMMARY_BUTTON.GetComponent < Button > ().enabled = false;
        TurnSummarySlider turnSummarySlider = TURN_SUMMARY_BUTTON.GetComponent<TurnSummarySlider>();
        if (turnSummarySlider.expanded)
        {
            turnSummarySlider.collapseAnimate = true;
        }
        if (turnSummarySlider.collapsed)
        {
            turnSummarySlider.expandAnimate = true;
        }
    }

    public void populateNextTurnPanel()
    {
        // Gains come from DataManager, while revenue and expense are GameManager's totals for the
        // previous turn.
        incomeGainText.text = dataManager.getIncomeGain().ToString();
        populationGainText.text = dataManager.getPopulationGain().ToString();
        taxRevenueText.text = gameManager.totalIncomeFromLastTurn.ToString();
        expenseText.text = gameManager.totalExpenseFromLastTurn.ToString();
    }

    public void closeNextTurnPanel()
    {
        Sound.queue.Enqueue("click");
        nextTurnPanel.SetActive(false);
        TOPBAR.SetActive(true);
        BOTTOMBAR.SetActive(true);
        townView.SetActive(true);
        TURN_SUMMARY.SetActive(true);
    }

    public void displayMarketPanel()
    {
        Sound.queue.Enqueue("click");
        switchView(marketPanel);
        populateMarketPanel();
    }

    public void closeMarketPanel()
    {
        Sound.queue.Enqueue("click");
        marketPanel.SetActive(false);
        townView.SetActive(true);
        TURN_SUMMARY.SetActive(true);
    }

    public void displayLostGamePanel(string lostGameDescription)
    {
        // After everything is forced off, switchView keeps no other panel, since it only preserves
        // panels that are already active; lostGamePanel must be registered in uiPanels to be
        // shown.
        forceDisableAllPanels();
        switchView(lostGamePanel);
        Sound.musicQueue.Enqueue("lostGame");
        lostGameDescriptionText.text = lostGameDescription;
    }

    public void displayHintPanel()
    {
        Sound.queue.Enqueue("click");
        // Hint text is generated each time the panel opens.
        hintText.text = hint.hintText();
        switchView(hintPanel);
    }

    public void goToMainMenu()
    {
        // Sound state and the click are queued before the scene load starts.
        Sound.setState("MainMenu");
        Sound.queue.Enqueue("click");
        StartCoroutine(loadMainMenu());
    }

    /// <summary>
    /// Expects at least two decisions; only the first two are shown, and each button gets its
    /// decision string plus a reference back to the event.
    /// </summary>
    public void populateCityEventPanel(CityEvent cityEvent)
    {
        cityEventTitleText.text = cityEvent.uiPanelTitle;
        cityEventDescriptionText.text = cityEvent.uiPanelDescription;
        cityEventPanel_decisionOneText.text = cityEvent.availableDecisions[0];
        cityEventPanel_decisionTwoText.text = cityEvent.availableDecisions[1];
        DecisionButton decisionOneButton = cityEventPanel_decisionOne.GetComponent<DecisionButton>();
        DecisionButton decisionTwoButton = cityEventPanel_decisionTwo.GetComponent<DecisionButton>();
        decisionOneButton.decision = cityEvent.availableDecisions[0];
        decisionOneButton.cityEvent = cityEvent;
        decisionTwoButton.decision = cityEvent.availableDecisions[1];
        decisionTwoButton.cityEvent = cityEvent;
    }

    public void displayCityEventPanel()
    {
        // Every registered panel is hidden so the event panel stands alone; closeCityEventPanel
        // restores the town view and top bar.
        forceDisableAllPanels();
        cityEventPanel.SetActive(true);
    }

    public void closeCityEventPanel()
    {
        cityEventPanel.SetActive(false);
        townView.SetActive(true);
        TOPBAR.SetActive(true);
    }

    public void displayCityEventResultPanel()
    {
        forceDisableAllPanels();
        cityEventResultPanel.SetActive(true);
    }

    public void closeCityEventResultPanel()
    {
        Sound.queue.Enqueue("click");
        cityEventResultPanel.SetActive(false);
        // Closing the result leads to the next-turn summary that advanceToNextTurn held back while
        // an event was pending.
        displayNextTurnPanel();
    }

    public void displayExpensesPanel()
    {
        Sound.queue.Enqueue("click");
        switchView(expensesPanel);
        updateExpenseTotal();
    }

    public void closeExpensesPanel()
    {
        Sound.queue.Enqueue("click");
        expensesPanel.SetActive(false);
        townView.SetActive(true);
        TOPBAR.SetActive(true);
        TURN_SUMMARY.SetActive(true);
    }

    /**
     * Update a single one of the expense panels
     *
     */
    public void updateExpensePanel(string expenseType, string updatedExpense, int expenseTypeMaximum)
    {
        string expensePanelText = expenseType + ": " +updatedExpense +"K of " +expenseTypeMaximum.ToString() + "K";
        if (expenseType == "Military")
        {
            expensesPanel_Military.text = expensePanelText;
        } 
        else if(expenseType == "Administration")
        { 
            expensesPanel_Adminstration.text = expensePanelText;
        } 
        else if (expenseType == "Water")
        {
            expensesPanel_Water.text = expensePanelText;
        } else if (expenseType == "Waste")
        {
            expensesPanel_Waste.text = expensePanelText;
        }
        else if (expenseType == "Infrastructure")
        {
            expensesPanel_Infrastructure.text = expensePanelText;
        }
    }

    /**
     * Update the expense total panel
     *
     */
    public void updateExpenseTotal()
    {
        int total = 0;
        for (int i = 0; i < gameManager.currentExpenses.Length; i++)
        {
            Expense expense = gameManager.currentExpenses[i];         
            total = total + expense.amount;
        }
        expensesPanel_Total.text = TOTAL_PREFIX + total.ToString() + "K";
    }

    public string changeExpense(string type, int amount)
    {
        // Returns the new amount as text, or an empty string when updateExpense returns null, in
        // which case no sound plays and the total is left as it was.
        Expense expense = gameManager.updateExpense(type, amount);
        if (expense != null)
        {
            Sound.queue.Enqueue("click");
            updateExpenseTotal();
            return expense.amount.ToString();
        }
        return "";
    }

    /**
     * Allows for dynamic modification of city event 
     *
     */ 
    public void populateCityEventResultPanel(string titleText, string descriptionText)
    {
        cityEventResultTitleText.text = titleText;
        cityEventResultDescriptionText.text = descriptionText;
    }

    /**
     * Displays text where players can't traditionally display options
     *
     */
    public void displayTextBox(string message)
    {
        // Any later switchView hides this box again.
        textBoxDisplay.SetActive(true);
        textBoxDisplayText.text = message;
    }

    /**
     * Hides textbox that is displayed in places where there are no panels
     *
     */
    public void hideTextBox()
    {
        textBoxDisplay.SetActive(false);
    }

    /**
     * Displays panel that shows the unemployed people
     *
     *
     */
    public void displayUnemployedPeoplePanel()
    {
        Sound.queue.Enqueue("click");
        switchView(unemployedPeoplePanel);
        populateUnemployedPeoplePanel();
    }

    public void populateUnemployedPeoplePanel()
    {
        // Destroy takes effect at the end of the frame, and the list is cleared right after so it
        // holds only new icons.
        for (int i = 0, n = unemployedPeopleIcons.Count; i < n; i++)
        {
            // destroy all the previous people instances
            Destroy(unemployedPeopleIcons[i]);
        }
        unemployedPeopleIcons.Clear();
        // index for knowing where to put the people on the panel
        int index = 0;
        for (int i = 0, n = gameManager.people.Count; i < n; i++)
        {
            // The status must match this exact string for a person to be shown, and only the 25
            // spots get an icon.
            if (gameManager.people[i].status == "Citizen - Unemployed" && index < unemployedPeoplePositions.Length)
            {
                // index advances only on matches, so unemployed people take spots in the order of
                // gameManager.people and any beyond the last spot get no icon.
                instantiateUnemployedPersonIcon(gameManager.people[i], index);
                index++;
            }
        }
    }

    public void instantiateUnemployedPersonIcon(Person person, int index)
    {
        GameObject personIcon;
        // The Person prefab is loaded from Resources each time and parented to the panel, so icons
        // hide with it.
        personIcon = Instantiate(Resources.Load("Person"), unemployedPeoplePanel.transform) as GameObject;
        // World position is set after parenting so the precomputed world point is used as is.
        personIcon.transform.position = unemployedPeoplePositions[index];
        // The icon needs a Renderer and a PersonGraphic; its scale is shrunk to 0.4 to fit the
        // grid.
        personIcon.GetComponent<Renderer>().sortingLayerName = "UIInfo";
        personIcon.transform.localScale = new Vector3(.4f, .4f, .4f);
        personIcon.GetComponent<PersonGraphic>().person = person;
        unemployedPeopleIcons.Add(personIcon);
    }

    public void closeUnemployedPeoplePanel()
    {
        closeUnemployedPeoplePanel(false);
    }

    /// <summary>
    /// The bool overload lets callers close without the click sound; the parameterless one plays
    /// it.
    /// </summary>
    public void closeUnemployedPeoplePanel(bool audioSilent)
    {
        if (!audioSilent)
        {
            Sound.queue.Enqueue("click");
        }
        unemployedPeoplePanel.SetActive(false);
        townView.SetActive(true);
        TOPBAR.SetActive(true);
        BOTTOMBAR.SetActive(true);
        TURN_SUMMARY.SetActive(true);
    }

    public void displaySettingsPanel()
    {
        Sound.queue.Enqueue("click");
        // Opens on top of the options panel without switchView; closeSettingsPanel returns to
        // options.
        settingsPanel.SetActive(true);
    }

    public void closeSettingsPanel()
    {
        Sound.queue.Enqueue("click");
        settingsPanel.SetActive(false);
        optionsPanel.SetActive(true);
    }

    public void updateTurnSummaryText(string text)
    {
        turnSummaryText.text = text;
    }

	public IEnumerator loadMainMenu ()
	{
        while (true)
        {
            // Starts loading the main-menu scene asynchronously and yields one frame at a time
            // until the load reports done.
            AsyncOperation gameLoad = SceneManager.LoadSceneAsync("main-menu");
            while (!gameLoad.isDone)
            {
                yield return null;
            }
            yield return null;
        }    
	}

	public void quitGame ()
	{
		// Application.Quit has no effect in the Unity editor.
		Application.Quit ();
	}
}
