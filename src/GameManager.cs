using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// Central game state and turn loop: holds cash, residents, businesses and expenses, dispatches
/// per-frame input by currentMode, and advances turns through nextTurn.
/// </summary>
public class GameManager: MonoBehaviour {

    // GAME PLAY INITIALIZATION VARIABLES
    public int maxTurn = 60;
    public int currentTurn = 0;
    public int cash = 500;
    public List<Person> people = new List<Person>();
    public List<string> firstNames = new List<string>();
    public List<string> lastNames = new List<string>();
    public List<Business> ownedBusinesses = new List<Business>();
    public List<Person> availablePeople = new List<Person>();
    public int numberOfAvailablePeople = 200;
    public Dictionary<string, int> businessTypeToBaseBuyoutPrice = new Dictionary<string, int>();
    public int taxRate = 10;
    // Expenses
    public Expense[] currentExpenses = new Expense[] {};  // Held in their order defined in expenseTypes
    public Dictionary<string, Expense> expenseTypeToExpense = new Dictionary<string, Expense>();

    // INPUT AND RENDERING VARIABLES
    public string currentMode = "ingame";
    public string currentBuildType = "Farm";
    public Dictionary<string, int> typeToBuyPrice = new Dictionary<string, int>();
    public Dictionary<string, int> businessTypeToLimit = new Dictionary<string, int>();
    public Dictionary<string, int> businessTypeToNumber = new Dictionary<string, int>();

    // INIT/RENDER VARIABLES
    public int currentOfferCash = 0;
    public int totalIncomeFromLastTurn = 0;
    public int totalExpenseFromLastTurn = 0;
    public Text currentTurnText;
    public Text numberOfPeopleText;
    public Text cashText;
    public ExpenseAttributes expenseAttributes;
    public Business currentBusiness;
    public int currentBusinessIndex = 0;
    public Person currentAvailablePerson;
    public int currentAvailablePersonIndex = 0;
    public Person currentPerson;
    public int currentPersonIndex = 0;
    public CityEvent currentTurnEvent;
    public UIManager uiManager;
    public DataManager dataManager;
    public Market market;
    public CityEventManager cityEventManager;
    public bool buildInProgress = false;
    public bool buildSoundPlayed = false;
    public UnityEngine.Transform buildObjectsTransform;
    public BusinessGraphic currentBusinessGraphic;
    public GameObject currentBuildObject;
    public int currentBuyoutPrice = 0;
    public bool endGame = false;
    public bool gameLost = false;

    public int resolutionX;  // Current resolution width
    public int resolutionY;  // Current resolution height

    /// <summary>
    /// Order matters: expenses must exist before nextTurn, since nextTurn checks them for
    /// shortfalls. With currentTurn at 0, applyExpenses deducts nothing, then currentTurn goes to
    /// 1. initializeCityPeople runs after nextTurn, so turn-0 data is logged before any candidates
    /// exist.
    /// </summary>
    void Awake() {
        getResolutionDimensions();
        endGame = false;
        expenseAttributes = new ExpenseAttributes();
        currentExpenses = initializeExpenses();
        initializeBaseBuyoutPrices();
        initializeBuildLimits();
        loadNamesOfPeople();
        market.updateMarketState();
        dataManager.logTurn();
        // This first call does increment currentTurn, from 0 to 1, so play starts on turn 1 and
        // the game ends when currentTurn reaches maxTurn.
        nextTurn();  // Runs once to set all initial expenses, city people, etc.; not incrementing turn number
        initializeCityPeople();
        uiManager.updateTopBar();
    }

    void testSaveGameControls() {
        if (Input.GetKeyUp(KeyCode.S)) {
            SaveGame newSave = new SaveGame("testSave.json", this, this.market, this.dataManager, this.cityEventManager);
            newSave.initialize();
            newSave.outputSaveFile();
        }
        if (Input.GetKeyUp(KeyCode.L)) {
            SaveGame newSave = new SaveGame("testSave.json");
            newSave.initialize();
            newSave.loadSaveFile();
        }
    }

    // Game play control

    void Update() {
        runMode();
        testSaveGameControls();
    }

    /// <summary>
    /// Limits and counts are added with Dictionary.Add, so calling this twice throws on duplicate
    /// keys. The counts start at 0 and are kept current by createBusiness and removeBusiness.
    /// </summary>
    public void initializeBuildLimits() {
        businessTypeToLimit.Add("Restaurant", 4);
        businessTypeToLimit.Add("Weapons", 2);
        businessTypeToLimit.Add("Hotel", 2);
        businessTypeToLimit.Add("Farm", 10);
        businessTypeToLimit.Add("Stable", 2);
        businessTypeToNumber.Add("Restaurant", 0);
        businessTypeToNumber.Add("Weapons", 0);
        businessTypeToNumber.Add("Hotel", 0);
        businessTypeToNumber.Add("Farm", 0);
        businessTypeToNumber.Add("Stable", 0);
    }

    /// <summary>
    /// Only resolutionX and resolutionY are stored. The hint panel sizes are local and discarded,
    /// e.g. at 1920x1080 the height is 54.
    /// </summary>
    public void getResolutionDimensions() {
        Resolution currentResolution = Screen.currentResolution;
        resolutionX = currentResolution.width;
        resolutionY = currentResolution.height;
        // Hint panel width is the same as the resolution width
        var hintPanelWidth = resolutionX;
        // Hint panel height is 5% of the total resolution height
        var hintPanelHeight = Convert.ToInt32(resolutionY * 0.05f);
    }

    // Investment panel functions

    public void sellStock(int investment) {
        // A sale is applied only when the amount is at most the whole-number part of the
        // investment. For example, with 120.7 invested, 120 can be sold but 121 cannot. Larger
        // requests still refresh the top bar but change nothing.
        if (investment <= (int) market.currentInvestment) {
            market.currentInvestment = market.currentInvestment - investment;
            cash = cash + investment;
        }
        uiManager.updateTopBar();
    }

    /// <summary>
    /// Reads a two-column CSV from Resources, which a built player carries with it. Cells equal
    /// to the header names are skipped, which skips the header row. A line without a comma makes
    /// content[1] throw IndexOutOfRangeException.
    /// </summary>
    public void loadNamesOfPeople() {
        using (StringReader inputStream = new StringReader(Resources.Load<TextAsset>("possible_names").text)) {
            while (inputStream.Peek() != -1) {
                string inputLine = inputStream.ReadLine();
                var content = inputLine.Split(',');
                if (content[0] != "FirstName") {
                    firstNames.Add(content[0]);
                }
                if (content[1] != "LastName") {
                    lastNames.Add(content[1]);
                }
            }
        }
    }

    /// <summary>
    /// No balance check is made here, so cash can go to zero or below. A turn ending with cash at
    /// or below zero is a loss in lostGame.
    /// </summary>
    public void invest(int investmentAmount) {
        cash = cash - investmentAmount;
        market.addInvestment(investmentAmount);
        uiManager.updateTopBar();
    }

    // Different modes and renders for game play

    public void changeMode(string mode) {
        if (mode == "build") {
            prepareBuildMode();
        }
        currentMode = mode;
    }

    public void runMode() {
        if (currentMode == "build") {
            buildMode();
        } else if (currentMode == "ingame") {
            ingameMode(false);
        } else if (currentMode == "placingPerson") {
            ingameMode(true);
        } else if (currentMode == "optionsPanel") {
            optionsPanelMode();
        }
    }

    /// <summary>
    /// The check is strict: cash must stay above zero after the purchase. With 100 cash a 100 Farm
    /// is refused, because a balance of 0 would count as a loss in lostGame.
    /// </summary>
    public bool updateCashFromBuildingBuy() {
        if ((cash - currentBuyoutPrice) > 0) {
            cash = cash - currentBuyoutPrice;
            uiManager.updateTopBar();
            return true;
        }
        escapeBuildMode();
        uiManager.displayCannotAffordPanel();
        return false;
    }

    // Plays sound for setting business
    public void buildSound() {
        if (currentBuildType == "Weapons") {
            Sound.queue.Enqueue("weaponMakerBuild");
        } else if (currentBuildType == "Farm") {
            Sound.queue.Enqueue("farmBuild");
        } else if (currentBuildType == "Stable") {
            Sound.queue.Enqueue("stableBuild");
        } else if (currentBuildType == "Hotel") {
            Sound.queue.Enqueue("hotelBuild");
        } else if (currentBuildType == "Restaurant") {
            Sound.queue.Enqueue("restaurantBuild");
        }
    }

    // This is for rendering, not for value evaluation.
    public 	BusinessGraphic prepareBuildMode() {
        buildSoundPlayed = false;
        currentBuildObject = Instantiate(Resources.Load(currentBuildType)) as GameObject;
        // Keeps track of the currently being built building graphic instance so we don't have two follow us around.
        BusinessGraphic currentBusinessGraphic = (BusinessGraphic) currentBuildObject.GetComponent("BusinessGraphic");
        currentBusinessGraphic.typeToInitialize = currentBuildType;  // Set the type so we get the right business sprite later
        this.currentBusinessGraphic = currentBusinessGraphic;
        var turnSummarySlider = uiManager.TURN_SUMMARY_BUTTON.GetComponent<TurnSummarySlider>();
        if (turnSummarySlider.expanded) {
            uiManager.displayTurnSummary();
        }
        return currentBusinessGraphic;
    }

    /// <summary>
    /// Runs every frame in build mode. A left click commits the build unless a build is already in
    /// progress or the preview reports buildRestricted. Escape cancels, and otherwise the preview
    /// tracks the mouse.
    /// </summary>
    public void buildMode() {
        var screenPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint takes z from the camera, so it is flattened to 0 to keep the preview
        // on the 2D plane.
        screenPoint.z = 0;
        BusinessGraphic currentBusinessGraphic = this.currentBusinessGraphic;
        // Places a business
        if (Input.GetKeyDown(KeyCode.Mouse0) && !buildInProgress && !currentBusinessGraphic.buildRestricted) {
            buildInProgress = true;
            currentBusinessGraphic.enabled = false;
            // When the build cannot be afforded, updateCashFromBuildingBuy already calls
            // escapeBuildMode, so escape runs twice; the second call is harmless because the
            // fields are already null.
            if (updateCashFromBuildingBuy()) {
                currentBusinessGraphic.typeToInitialize = currentBuildType;
                currentBuildObject.transform.parent = uiManager.townView.transform;
                currentBusinessGraphic.enabled = true;
                currentBusinessGraphic.built = true;
                currentBuildObject.SetActive(true);
                currentBusinessGraphic.business = createBusiness(currentBuildType);
                currentBusiness = currentBusinessGraphic.business;
                ownedBusinesses.Add(currentBusinessGraphic.business);
                currentBusinessGraphic.initializePeopleIcons();
                currentBusinessGraphic.updatePeopleIconSpawns();
                // Play building sound
                if (!this.buildSoundPlayed) {
                    this.buildSound();
                    this.buildSoundPlayed = true;
                }
                // The object now belongs to the town view, so the reference is cleared before
                // changeMode. Any later escapeBuildMode then has nothing to destroy.
                this.currentBuildObject = null;
                changeMode("ingame");
                buildInProgress = false;
                currentBusinessGraphic.flipPanel();
                return;
            } else { // Building cost them money and it couldn't be built
                escapeBuildMode();
                return;
            }
        }
        // When someone escapes to cancel the building order
        if (Input.GetKeyUp("escape")) {
            escapeBuildMode();
        }
        // Update the holographic object position
        if (currentBuildObject != null) {
            currentBuildObject.transform.position = screenPoint;
        }
    }

    // This is used to destroy game objects (for taking a player out of build mode)
    public void escapeBuildMode() {
        var buildObject = currentBuildObject;
        currentBuildObject = null;
        Destroy(buildObject); // Destroys the game object
        currentBusiness = null;
        currentBusinessGraphic = null;
        buildInProgress = false;
        if (uiManager.blackSidePanel.activeSelf) {
            uiManager.blackSidePanel.SetActive(false);
        }
        changeMode("ingame");
    }

    /// <summary>
    /// Escape opens options only outside person placement and while the game has neither ended nor
    /// been lost. The end panels stay in front.
    /// </summary>
    public void ingameMode(bool placingPerson) {
        if (Input.GetKeyUp("escape") && !placingPerson && !endGame && !gameLost) {  // Escape to get to the options panel
            uiManager.displayOptionsPanel();
            changeMode("optionsPanel");
        }
    }

    // Escape closes the options panel and returns to the game
    public void optionsPanelMode() {
        if (Input.GetKeyUp("escape") && !endGame && !gameLost) {
            uiManager.closeOptionsPanel();
            changeMode("ingame");
        }
    }

    // Cycle through available people in the city
    public void cycleToNextAvailablePerson() {
        // Only execute if we have a current person to cycle away from
        // We don't cycle if we only have one available person either
        if (currentAvailablePerson != null && availablePeople.Count > 1) {
            currentAvailablePersonIndex = currentAvailablePersonIndex + 1;
            // Loop back to beginning to cycle
            if (currentAvailablePersonIndex >= availablePeople.Count) {
                // Wraps to the first person, e.g. with 3 available, index 2 + 1 becomes 0.
                currentAvailablePersonIndex = 0;
            }
            currentAvailablePerson = availablePeople[currentAvailablePersonIndex];
        }
    }

    // Cycle through available people in the city
    public void cycleToPreviousAvailablePerson() {
        // Only execute if we have a current person to cycle away from
        // We don't cycle if we only have one available person either
        if (currentAvailablePerson != null && availablePeople.Count > 1) {
            currentAvailablePersonIndex = currentAvailablePersonIndex - 1;
            // Loop around to the end to cycle
            if (currentAvailablePersonIndex < 0) {
                currentAvailablePersonIndex = availablePeople.Count - 1;
            }
            currentAvailablePerson = availablePeople[currentAvailablePersonIndex];
        }
    }

    // Puts person into business if they are not already found there
    public void matchPersonToBusiness() {
        if (currentPerson.business == null) {
            currentBusiness.addWorker(currentPerson);
        } else {
            currentPerson.business.removeWorker(currentPerson);  // Remove them from existing business
            currentBusiness.addWorker(currentPerson);  // Add them to new one
        }
    }

    public 	Business createBusiness(string type) {
        Business newBusiness = new Business(type);
        // An unknown type leaves originalPrice at 0, because TryGetValue writes the default value.
        businessTypeToBaseBuyoutPrice.TryGetValue(type, out newBusiness.originalPrice);
        // Calculate the current income per turn for this business
        newBusiness.getIncomePerTurn();
        // Calculate the maximum number of workers allowed for this business
        newBusiness.getMaximumNumberOfWorkers();
        // Track which turn the business was created
        newBusiness.turnPlaced = currentTurn;
        // Increment build type total
        int currentNumberOfBuildings; 
        // The counter is replaced with Remove and Add. A type that is not yet in the map starts
        // from 0.
        businessTypeToNumber.TryGetValue(type, out currentNumberOfBuildings);
        businessTypeToNumber.Remove(type);
        businessTypeToNumber.Add(type, currentNumberOfBuildings + 1);
        return newBusiness;
    }

    public void removeBusiness(Business business) {
        var type = business.type;
        // Decrement build type total
        int currentNumberOfBuildings; 
        businessTypeToNumber.TryGetValue(type, out currentNumberOfBuildings);
        businessTypeToNumber.Remove(type);
        // No floor is applied, so removing a business whose type count is 0 stores -1.
        businessTypeToNumber.Add(type, currentNumberOfBuildings - 1);
        // Remove the business
        foreach(Person person in people) {
            if (person.business == business) {
                business.removeWorker(person);  // Fires the business after removing it from the worker
            }
        }
        ownedBusinesses.Remove(business);
    }

    
    // Populate city expenses
    public void applyExpenses() {
        // No expenses given for turn 0
        if (currentTurn == 0) {
            return;
        }
        // The length is cached, so each person is paid exactly once even if the list changes
        // during the loop.
        for(int i = 0, len = people.Count; i < len; i++) {
            Person person = people[i];
            person.receiveSalary();
            person.payLivingExpenses();
        }
        // The total is reset every turn, so it holds only this turn's city expenses, not salaries.
        totalExpenseFromLastTurn = 0;
        for(int j = 0, len = currentExpenses.Length; j < len; j++) {
            var expense = currentExpenses[j];
            var expenseAmount = expense.getAmount();
            cash = cash - expenseAmount;
            totalExpenseFromLastTurn += expenseAmount;
        }
    }

    /// <summary>
    /// Adds a signed delta and returns the updated Expense, or null when the result falls outside 0
    /// to the type's maximum. An unknown type gives a null Expense and throws. A missing maximum
    /// reads as 0, which only allows the amount to stay at 0.
    /// </summary>
    public Expense updateExpense(string type, int amount) {
        // Get expense attributes
        Expense expenseAttributes;
        this.expenseTypeToExpense.TryGetValue(type, out expenseAttributes);

        int expenseMax;
        this.expenseAttributes.expenseTypeToExpenseMaximum.TryGetValue(type, out expenseMax);
        int newExpense = expenseAttributes.amount + amount;
        if (newExpense <= expenseMax && newExpense >= 0) {
            expenseAttributes.amount = expenseAttributes.amount + amount;  // Increment the amount by value
            return expenseAttributes;
        } else {
            return null;
        }
    }

    // Advances to the next turn as incremented in the GAME MANAGER
    public void nextTurn() {
        // Check for if the game has just finished (max turn reached)
        endGame = endOfGame();
        // Don't run anymore for the game has just finished
        if (endGame) {
            return;
        }
        // Show turn info button (avoid attempting to show on turn 0 because it's already ready to display by default)
        if (currentTurn > 0) {
            uiManager.displayTurnInfoButton(true);
        }
        // Must log the turn after
        dataManager.logTurn();
        // Add a page for the turn data
        dataManager.turnSummaryPaginator.addTurnAndPage();
        // Update market state for next turn
        market.updateMarketState();
        // Run through all businesses and make sure they advance their state for the next turn
        advanceBusinesses();
        // Deduct the expenses for the turn
        applyExpenses();
        // Calculates newly applied city effects from the previous turn
        cityEventManager.calculateCityEffects();
        // This needs to be incremented before running calculations for the new turn's events to work correctly
        currentTurn = currentTurn + 1;
        // If player lost game, stop progressing the game and don't run any more checks
        if (lostGame()) {
            return;
        }
        // Update the top bar information
        uiManager.updateTopBar();
        // Condition for clearing current turn event when starting the next turn
        if (currentTurnEvent != null) {
            // Clear CityEvent states
            currentTurnEvent = null;
        }
        // We need to remove expense shortfall events before calculating new ones since events are only meant to be active for one turn
        cleanShortfallEvents();
        // Check for whether any expenses are at 0 and send appropriate city events if so
        List<CityEvent> shortfallEvents = checkForExpenseShortfalls();
        if (shortfallEvents.Count > 0) {
            for(int i = 0, len = shortfallEvents.Count; i < len; i++) {
                CityEvent currentShortfallEvent = shortfallEvents[i];
                cityEventManager.cityEvents.Add(currentShortfallEvent);
            }
        }
        // Run crime rate check
        checkForCrime();
        // Check if we should have any city events this turn
        currentTurnEvent = cityEventManager.calculateEvents();
        if (currentTurnEvent != null && currentTurn != this.maxTurn) {
            uiManager.hideTextBox();
            if (currentTurnEvent.eventName == "MonsterAttack") {
                Sound.setState("MonsterAttack");
            }
            // Set up and display the new panel
            uiManager.populateCityEventPanel(currentTurnEvent);
            uiManager.displayCityEventPanel();
        }
    }

    // Remove any shortfall events after the next turn has been advanced
    public void cleanShortfallEvents() {
        List<CityEvent> eventsToRemove = new List<CityEvent>();
        if (cityEventManager.cityEvents != null && cityEventManager.cityEvents.Count > 0) {
            for (int i = 0, len = cityEventManager.cityEvents.Count; i < len; i++) {
                CityEvent cityEvent = cityEventManager.cityEvents[i];
                if (cityEvent.eventName == "WasteDefunded" || cityEvent.eventName == "WaterDefunded" || cityEvent.eventName == "InfrastructureDefunded" || cityEvent.eventName == "AdministrationDefunded") {
                    eventsToRemove.Add(cityEvent);
                }
            }
        }
        if (eventsToRemove.Count > 0) {
            for(int i = 0, len = eventsToRemove.Count; i < len; i++) {
                CityEvent currentShortfallEvent = eventsToRemove[i];
                cityEventManager.cityEvents.Remove(currentShortfallEvent);
            }
        }
    }

    // Checks for expense shortfalls and creates city events in the case of a shortfal requiring spending
    public List<CityEvent> checkForExpenseShortfalls() {
        List<CityEvent> shortfallEvents = new List<CityEvent>();
        for (int i = 0; i < currentExpenses.Length; i++) {
            Expense expense = currentExpenses[i];  // Held in their order defined in expenseTypes
            if (expense.type == "Waste") {
                // The event is created with chance 1.0, so it fires whenever the expense is 0 and
                // the city has two or more people.
                if (expense.amount == 0 && people.Count > 1) {  // Ensure city has 2+ people for this event to fire
                    CityEvent wasteDefundedEvent = new CityEvent(cityEventManager) {
                        eventName = "WasteDefunded",
                        uiPanelTitle = "Waste Overflow",
                        uiPanelDescription = "Because waste management has been completely de-funded, citizen waste has begun to overflow from the sewage system into the streets. This is becoming dangerous and could soon lead to disease. \n\nWaste management should be re-funded to avoid the breakout of disease and other health problems.",
                        availableDecisions = new List<string>{"Fund waste", "Continue without action"},
                        chanceOfEvent = 1.0f
                    };
                    shortfallEvents.Add(wasteDefundedEvent);
                }
            }
            if (expense.type == "Water") {
                if (expense.amount == 0 && people.Count > 1) {  // Ensure city has 2+ people for this event to fire
                    CityEvent waterDefundedEvent = new CityEvent(cityEventManager) {
                        eventName = "WaterDefunded",
                        chanceOfEvent = 1.0f,
                        availableDecisions = new List<string>{"Fund water processing", "Continue without action"},
                        uiPanelTitle = "Water Contamination!",
                        uiPanelDescription = "Recent water inspection has shown that contamination is imminent. This is because the water processing system has been completely defunded and cannot operate. To avoid death and disease from water contamination, providing funding to water is needed immediately. \n\nWhat would you like to do?"
                    };
                    shortfallEvents.Add(waterDefundedEvent);
                }
            }
            if (expense.type == "Infrastructure") {
                if (expense.amount == 0 && ownedBusinesses.Count > 0) {  // Ensure city has at least one business for this event to fire
                    CityEvent infrastructureDefundedEvent = new CityEvent(cityEventManager) {
                        eventName = "InfrastructureDefunded",
                        chanceOfEvent = 1.0f,
                        availableDecisions = new List<string>{"Fund infrastructure", "Continue without action"},
                        uiPanelTitle = "Infrastructure Decay",
                        uiPanelDescription = "City streets and buildings have begun to fall into a state of disrepair. Funding to infrastructure is needed immediately to resolve the issue. Not doing so could result in near immediate financial collapse or physical catastrophe for the city. \n\nWhat would you like to do?"
                    };
                    shortfallEvents.Add(infrastructureDefundedEvent);
                }
            }
            if (expense.type == "Administration") {
                if (expense.amount == 0 && people.Count > 0) {  // Ensure city has at least one person for this event to fire
                    CityEvent administrationDefundedEvent = new CityEvent(cityEventManager) {
                        eventName = "AdministrationDefunded",
                        chanceOfEvent = 1.0f,
                        availableDecisions = new List<string>{"Fund administration", "Continue without action"},
                        uiPanelTitle = "Clerical Disorder",
                        uiPanelDescription = "A series of clerical errors has lead to some financial miscalculations. To resolve the issue, we need to fund administration immediately to prevent any major mistakes. \n\nWhat would you like to do?"
                    };
                    shortfallEvents.Add(administrationDefundedEvent);
                }
            }
        }
        return shortfallEvents;
    }

    /// <summary>
    /// Adds a 50% CrimeRate event each turn while there are more than 5 people, more than 3
    /// businesses, military below 5 and administration funded. Otherwise every pending CrimeRate
    /// event is removed.
    /// </summary>
    public void checkForCrime() {
        Expense militaryExpense;
        Expense administrationExpense;
        this.expenseTypeToExpense.TryGetValue("Military", out militaryExpense);
        this.expenseTypeToExpense.TryGetValue("Administration", out administrationExpense);
        if (militaryExpense == null || administrationExpense == null) {  // Sanity check
            return;
        }
        if (this.people.Count > 5 && this.ownedBusinesses.Count > 3 && militaryExpense.amount < 5 && administrationExpense.amount > 0) {
            // Build description using other city state data
            var uiPanelDescription = "The city has seen an increase in crime as its population has grown. The city administration recommends increasing military spending to enact a stronger presence across the town. In addition, this would provide protection from monster attacks. \n\nIncrease Military spending to 5K?";
            var availableDecisions = new List<string>{"Increase Military to 5K", "Do nothing"};
            CityEvent crimeRateEvent = new CityEvent(this.cityEventManager) {
                eventName = "CrimeRate",
                uiPanelTitle = "Rising Crime Rate",
                uiPanelDescription = uiPanelDescription,
                availableDecisions = availableDecisions,
                chanceOfEvent = 0.5f
            };
            this.cityEventManager.cityEvents.Add(crimeRateEvent);  // Add the event again to show that is still valid if it gets triggered
            return;
        }
        // Cleanup of expired crime rate events
        if (this.cityEventManager.cityEvents == null) {
            return;
        }
        if (this.cityEventManager.cityEvents.Count == 0) {
            return;
        }
        List<CityEvent> toDelete = new List<CityEvent>();
        foreach(CityEvent cityEvent in this.cityEventManager.cityEvents) {
            if (cityEvent.eventName == "CrimeRate") {
                toDelete.Add(cityEvent);
            }
        }
        for(int i = 0, len = toDelete.Count; i < len; i++) {
            this.cityEventManager.cityEvents.Remove(toDelete[i]);
        }
    }

    public int getBusinessIncome(Business business) {
        var income = (float) business.getIncomePerTurn();
        // Apply market income bonus
        if (market.marketMultiplier <= -0.9f && market.marketMultiplier >= -1.0f) {
            income *= 0.1f;
        }
        else if (market.marketMultiplier > -0.9f && market.marketMultiplier <= -0.3f) {
            income *= 0.3f;
        }
        else if (market.marketMultiplier > 0.3f) {
            income *= (2.0f + market.marketMultiplier);
        }
        else {
            income *= (1.0f + market.marketMultiplier);
        }
        return Mathf.RoundToInt(income);
    }

    // Collects taxes from all businesses for this turn
    public void advanceBusinesses() {
        totalIncomeFromLastTurn = 0;
        foreach(Business business in ownedBusinesses) {
            var taxCashValue = calculateBusinessTaxCash(business);
            business.cash = business.cash - taxCashValue;
            cash = cash + taxCashValue;
            totalIncomeFromLastTurn = totalIncomeFromLastTurn + taxCashValue;
        }
    }

    public int calculateBusinessTaxCash(Business business) {
        int income = getBusinessIncome(business);
        business.cash = business.cash + income;
        // Tax is rounded to a whole number. For example, 47 income at a 10% rate gives 4.7, which
        // rounds to 5. Convert uses banker's rounding, so 2.5 becomes 2.
        return Convert.ToInt32(income * 0.01 * taxRate);
    }

    /// <summary>
    /// Fires only on exact equality with maxTurn. The report uses the highest cash and population
    /// from the logged turns.
    /// </summary>
    public bool endOfGame() {
        if (currentTurn == maxTurn) {
            int maxCashInBank = 0;
            int maxPopulation = 0;
            for(int i = 0, len = dataManager.turnData.Count; i < len; i++) {
                DataManager.Turn turnData = dataManager.turnData[i];
                if (turnData.cash > maxCashInBank) {
                    maxCashInBank = turnData.cash;
                }
                if (turnData.peopleCount > maxPopulation) {
                    maxPopulation = turnData.peopleCount;
                }
            }
            var endGameText = "End of Game Cash: " + cash.ToString() + "K\nEnd of Game Market Investment: " + ((int) market.currentInvestment).ToString() + "K\nHighest Cash in Reserve: " + maxCashInBank.ToString() + "K\nHighest Population: " + maxPopulation.ToString();
            uiManager.displayEndOfGame(endGameText);
            return true;
        }
        return false;
    }

    public void forceLostGame(string lostGameDescription) {
        uiManager.displayLostGamePanel(lostGameDescription); // Trigger in-game message
        gameLost = true;
    }

    /// <summary>
    /// Cash at or below zero loses the game. Once gameLost is set it stays true, so a loss forced
    /// elsewhere also stops nextTurn.
    /// </summary>
    public bool lostGame() {
        if (cash <= 0) {
            var lostGameDescription = "After the town reserve fund was completely depleted, most citizens lost faith in your leadership and abandoned the city. \n\nThe damage this inflicted on your reputation was not able to be recovered. \n\nThe town of Trenn was completely forgotten. Eventually, Trenn ceased to exist.";
            uiManager.displayLostGamePanel(lostGameDescription);
            if (!gameLost) {
                gameLost = true; 
            }
        }
        return gameLost;
    }

    public void addPersonToCity() {
        if (availablePeople.Count > 0) {
            // Takes the last candidate, which removes the entry without shifting the list.
            int toAdd = availablePeople.Count - 1;
            Person personToAdd = availablePeople[toAdd];
            personToAdd.status = "Citizen - Unemployed";
            people.Add(personToAdd);
            availablePeople.Remove(availablePeople[toAdd]);
            uiManager.updateTopBar();
        }
    }

    /// <summary>
    /// The array has a fixed size of 5, so more than 5 expense types would overflow it and fewer
    /// would leave null entries. Each type must be unique, or Add throws.
    /// </summary>
    public Expense[] initializeExpenses() {
        var expenses = new Expense[5];
        for (int i = 0, len = expenseAttributes.expenseTypes.Count; i < len; i++) {
            Expense newExpense = new Expense(expenseAttributes.expenseTypes[i], expenseAttributes);
            expenseTypeToExpense.Add(newExpense.type, newExpense);
            expenses[i] = newExpense;
        }
        currentExpenses = expenses;
        return currentExpenses;
    }
    
    public Person initializeAvailablePerson() {
        Person newPerson = new Person();
        int comfortableAtCash = Mathf.RoundToInt(UnityEngine.Random.Range(30f, 80f));    
        newPerson.comfortableAtCash = comfortableAtCash;
        if (this.firstNames.Count > 0) {
            // Range(0, Count-1) with rounding gives the first and last names half the chance of
            // the others.
            newPerson.firstName = this.firstNames[Convert.ToInt32(UnityEngine.Random.Range(0f, this.firstNames.Count - 1f))];
        }
        if (this.lastNames.Count > 0) {
            newPerson.lastName = this.lastNames[Convert.ToInt32(UnityEngine.Random.Range(0f, this.lastNames.Count - 1f))];
        }
        // A new person starts 15% below their comfort level. For example, comfort 60 gives cash
        // 51.
        newPerson.cash = comfortableAtCash - Convert.ToInt32(comfortableAtCash * 0.15f);
        return newPerson;
    }

    public List<Person> initializeCityPeople() {
        for (int i = 0; i < numberOfAvailablePeople; i++) {
            Person newPerson = initializeAvailablePerson();
            newPerson.happiness = Mathf.RoundToInt(UnityEngine.Random.Range(20f, 80f));  // Happiness for all new people is somewhere between 20-80
            availablePeople.Add(newPerson);
        }
        if (currentAvailablePerson == null && availablePeople.Count > 0) {
            currentAvailablePerson = availablePeople[0];
        }
        return availablePeople;
    }

    // Try to get someone to accept a new job in the city
    public 	bool attemptOffer() {
        bool success = false;
        float usedToHaveCash = currentAvailablePerson.comfortableAtCash;
        // Certainty in random factor is conceptually hard to set
        // Between 0 and 1 affects people's certainty in their salary from job to job
        // The happier someone is, the less likely they are to take new jobs
        // The more dissatisfied someone is, the more likely they are to take almost any job
        float jobOfferCertaintyCashAdditionFactor = 0.01f;
        float personHappinessFromMax = currentAvailablePerson.maxHappiness - currentAvailablePerson.happiness;
        float increasedJobOfferRandomFactor = personHappinessFromMax * jobOfferCertaintyCashAdditionFactor;
        float withHappinessRandomFactor = usedToHaveCash + increasedJobOfferRandomFactor;
        // Make person more likely to accept low and high offers if they are more destitute
        int offerVariationBasedOnPersonCash = 0;
        // The branch is on unhappiness: when happiness is above 50 the threshold rises by 20, and
        // when it is at or below 50 it drops by 10.
        if (personHappinessFromMax < 50) {
            offerVariationBasedOnPersonCash = 20;
        } else if (personHappinessFromMax >= 50) {
            offerVariationBasedOnPersonCash = -10;
        }
        int randomFactorAboveOrBelowSalary = currentAvailablePerson.offerAcceptanceRandomizer;
        // Final offer required is random now
        int finalOfferRequired = Mathf.RoundToInt(withHappinessRandomFactor) + offerVariationBasedOnPersonCash + randomFactorAboveOrBelowSalary;
        // Check if an offer is acceptable
        if (currentOfferCash >= finalOfferRequired) {
            currentAvailablePerson.cash = currentAvailablePerson.cash + currentOfferCash;
            people.Add(currentAvailablePerson);
            currentAvailablePerson.status = "Citizen - Unemployed";
            // Happiness increases when they join the town (they've got a job!)
            if (currentAvailablePerson.happiness + 10 <= currentAvailablePerson.maxHappiness) {
                currentAvailablePerson.happiness = (currentAvailablePerson.happiness + 10);
            }
            dataManager.turnMessagesToAdd.Add(currentAvailablePerson.firstName + " " + currentAvailablePerson.lastName + " was happy to accept your offer to join Trenn.");
            // If they were the only person, then we set them as the main person
            if (currentPerson == null) {
                currentPerson = people[0];
            }
            // The person is removed before cycling, so the index now points at their successor.
            // Stepping back first lets cycling, which needs two people left, land on that successor.
            availablePeople.Remove(currentAvailablePerson);
            if (availablePeople.Count > 1) {
                currentAvailablePersonIndex = currentAvailablePersonIndex - 1;
            }
            cycleToNextAvailablePerson();
            cash = cash - currentOfferCash;
            currentOfferCash = 0;
            // We don't recalc the average because we don't take the new person initially
            success = true;
        }
        uiManager.updateTopBar();
        uiManager.updatePeoplePanelText();
        return success;
    }

    public void initializeBaseBuyoutPrices() {
        businessTypeToBaseBuyoutPrice.Add("Restaurant", 500);
        businessTypeToBaseBuyoutPrice.Add("Weapons", 1000);
        businessTypeToBaseBuyoutPrice.Add("Hotel", 350);
        businessTypeToBaseBuyoutPrice.Add("Farm", 100);
        businessTypeToBaseBuyoutPrice.Add("Stable", 60);
    }

}
