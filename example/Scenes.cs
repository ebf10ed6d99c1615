// The host's part, in place of Unity's scene files: builds the scenes intro, main-menu and game and
// the prefabs in code, sets every field the inspector would and wires each button, then the player
// (stubs/UnityEngine) plays them. An object that a script field points at is named after the field;
// a button that no field names is named after the method its click calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The order here sets the order in which the expense labels and their buttons are created. The
    /// entries are also dictionary keys that the UIManager wiring looks up by literal string, so
    /// renaming one makes that lookup throw KeyNotFoundException.
    /// </summary>
    static readonly string[] expenseTypes = { "Military", "Infrastructure", "Water", "Waste", "Administration" };
    /// <summary>
    /// Indexed by worker count minus one to spell the layout name: a count of 3 reads "Three" and
    /// gives "BP_ThreeWorkerLayout". A count outside 1 to 5 throws IndexOutOfRangeException.
    /// </summary>
    static readonly string[] slotCounts = { "One", "Two", "Three", "Four", "Five" };

    /// <summary>
    /// Each scene is registered under the name that Player.loadScene and
    /// SceneManager.LoadSceneAsync take; Program loads "intro" right after this call.
    /// </summary>
    public static void register()
    {
        Player.registerScene("intro", intro);
        Player.registerScene("main-menu", mainMenu);
        Player.registerScene("game", game);
        // Each business prefab is keyed by its type name. The stub's Resources.Load checks
        // registered prefabs before any file, so Resources.Load("Farm") returns this prefab rather
        // than a sprite.
        business("Farm", BuildOptionGraphic.BuildOption.Farm, "Sprites/farm-sprite-512");
        business("Hotel", BuildOptionGraphic.BuildOption.Hotel, "Sprites/hotel");
        business("Weapons", BuildOptionGraphic.BuildOption.Weapons, "Sprites/weapon-maker-512");
        business("Restaurant", BuildOptionGraphic.BuildOption.Restaurant, "Sprites/restaurant-512");
        business("Stable", BuildOptionGraphic.BuildOption.Stable, "Sprites/stable-sprite-512");
        Player.registerPrefab("Person", person =>
        {
            // Load<Sprite> yields a Sprite only when Assets/Resources/<path>.png exists under the
            // working directory; otherwise the renderer's sprite is null.
            person.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/business/business-person-icon");
            person.AddComponent<BoxCollider2D>();
            person.AddComponent<PersonGraphic>().matchColor = new Color(0f, 1f, 0f, 1f);
        });
    }

    static void business(string type, BuildOptionGraphic.BuildOption option, string sprite)
    {
        // The lambda captures type and sprite, so each of the five calls builds its own prefab:
        // the "Hotel" prefab, for example, gets the sprite at "Sprites/hotel" and typeToInitialize
        // "Hotel".
        Player.registerPrefab(type, building =>
        {
            building.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(sprite);
            // The collider is 2 by 2, twice each side of the stub's default 1 by 1 size.
            building.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
            BusinessGraphic graphic = building.AddComponent<BusinessGraphic>();
            graphic.typeToInitialize = type;
            // collidingColor is red at half opacity, while sellingColor is white with alpha 0,
            // fully transparent.
            graphic.collidingColor = new Color(1f, 0f, 0f, 0.5f);
            graphic.sellingColor = new Color(1f, 1f, 1f, 0f);
        });
    }

    // ---- building blocks ----

    static GameObject ui(string name, GameObject parent)
    {
        // Every UI element gets a RectTransform before anything else is added. With a null parent
        // it stays a root object, as the canvas does.
        var gameObject = new GameObject(name);
        gameObject.AddComponent<RectTransform>();
        if (parent != null) gameObject.transform.parent = parent.transform;
        return gameObject;
    }

    static Text label(string name, GameObject parent, string text = "")
    {
        // The Text is returned rather than its GameObject; callers that need the object, such as
        // the top bar and business panel wiring, take .gameObject.
        Text label = ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject button(string name, GameObject parent, params UnityAction[] calls)
    {
        GameObject gameObject = ui(name, parent);
        Button button = gameObject.AddComponent<Button>();
        // Listeners are added in argument order, and a UnityEvent calls them in that order. A
        // button given several calls, like the settings save button, therefore runs them left to
        // right.
        foreach (UnityAction call in calls) button.onClick.AddListener(call);
        return gameObject;
    }

    static GameObject panel(string name, GameObject parent)
    {
        GameObject gameObject = ui(name, parent);
        // panelName copies the object name. The end-of-game, black side, text box and turn summary
        // objects are made with ui instead, so they carry no UIPanel.
        gameObject.AddComponent<UIPanel>().panelName = name;
        return gameObject;
    }

    // A collider gives mouse messages and 2D collisions, so it is placed where nothing else is.
    static GameObject collider(GameObject gameObject, float x, float y)
    {
        // Only objects passed here get a world position; every other object stays at the origin.
        // With the default 1 by 1 collider, the top bar buttons at x −6, −4 and −2 leave a
        // one-unit gap between each.
        gameObject.transform.position = new Vector3(x, y, 0f);
        gameObject.AddComponent<BoxCollider2D>();
        return gameObject;
    }

    static void camera()
    {
        var camera = new GameObject("Main Camera");
        // The camera is centred on x 0, y 0. With the stub's orthographicSize of 5, the view spans
        // world y −5 to 5, so the top bar's y of 4.7 lies just inside the upper edge.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
    }

    static List<AudioClip> clips(string field, int count)
    {
        var list = new List<AudioClip>();
        // Clip names are the field name plus an index: clips("music", 3) yields "music0", "music1"
        // and "music2".
        for (int i = 0; i < count; i++) list.Add(new AudioClip(field + i));
        return list;
    }

    static void soundManager()
    {
        var gameObject = new GameObject("SoundManager");
        SoundManager sound = gameObject.AddComponent<SoundManager>();
        // Music and effects get separate AudioSources on the same object, so each keeps its own
        // clip, playing flag and volume.
        sound.musicSource = gameObject.AddComponent<AudioSource>();
        sound.FXSource = gameObject.AddComponent<AudioSource>();
        // Only the music list gets three clips; each of the other lists holds one.
        sound.music = clips("music", 3);
        sound.battleMusic = clips("battleMusic", 1);
        sound.lostGameMusic = clips("lostGameMusic", 1);
        sound.endGameMusic = clips("endGameMusic", 1);
        sound.mainMenuMusic = clips("mainMenuMusic", 1);
        sound.clickSound = new AudioClip("clickSound");
        sound.personSwapSound = new AudioClip("personSwapSound");
        sound.farmBuild = new AudioClip("farmBuild");
        sound.weaponMakerBuild = new AudioClip("weaponMakerBuild");
        sound.hotelBuild = new AudioClip("hotelBuild");
        sound.stableBuild = new AudioClip("stableBuild");
        sound.restaurantBuild = new AudioClip("restaurantBuild");
        sound.turnSummaryToggle = new AudioClip("turnSummaryToggle");
        sound.sellBusiness = new AudioClip("sellBusiness");
    }

    // The settings panel of both menus; the game's close button also goes back to the options.
    static Settings settingsPanel(GameObject parent, UnityAction close)
    {
        GameObject gameObject = ui("settingsPanel", parent);
        Settings settings = gameObject.AddComponent<Settings>();
        settings.musicVolumeSlider = ui("musicVolumeSlider", gameObject).AddComponent<Slider>();
        settings.soundFXVolumeSlider = ui("soundFXVolumeSlider", gameObject).AddComponent<Slider>();
        settings.helpTextToggle = ui("helpTextToggle", gameObject).AddComponent<Toggle>();
        // Save runs before trySetHelpText. On the close button, closeSettingsPanel and
        // trySetHelpText run before the caller's close action, which always comes last.
        button("save", gameObject, settings.save, settings.trySetHelpText);
        button("reset", gameObject, settings.reset);
        button("closeSettingsPanel", gameObject, settings.closeSettingsPanel, settings.trySetHelpText, close);
        return settings;
    }

    // ---- scenes ----

    static void intro()
    {
        // The intro has no EventSystem and no canvas. Besides the camera, it holds only the
        // animation and its music, whose source and single clip are wired by hand.
        camera();
        new GameObject("IntroAnimation").AddComponent<IntroAnimation>();
        var soundObject = new GameObject("MainMenuSound");
        MainMenuSound sound = soundObject.AddComponent<MainMenuSound>();
        sound.musicSource = soundObject.AddComponent<AudioSource>();
        sound.mainMenuMusic = clips("mainMenuMusic", 1);
    }

    static void mainMenu()
    {
        camera();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        soundManager();
        GameObject canvas = ui("Canvas", null);
        GameObject menu = ui("MainMenuButtons", canvas);
        MainMenuButtons buttons = menu.AddComponent<MainMenuButtons>();
        button("startNewGame", menu, buttons.startNewGame);
        button("showCredits", menu, buttons.showCredits);
        button("openSettingsPanel", menu, buttons.openSettingsPanel);
        button("quitGame", menu, buttons.quitGame);
        // The loading and credits panels are built in full and then deactivated, so their children
        // exist but stay hidden until something calls SetActive(true) on them.
        buttons.loadingPanel = ui("loadingPanel", menu);
        label("loadingText", buttons.loadingPanel, "Loading...");
        buttons.loadingPanel.SetActive(false);
        buttons.creditsPanel = ui("creditsPanel", menu);
        label("creditsText", buttons.creditsPanel, "Trenn: a town-management game. Press any key to close.");
        button("closeCredits", buttons.creditsPanel, buttons.closeCredits);
        buttons.creditsPanel.SetActive(false);
        // The main menu passes an empty close action, so only the settings' own close and
        // help-text calls run there. Unlike the loading and credits panels, this panel is left
        // active here.
        buttons.settingsPanel = settingsPanel(canvas, () => { }).gameObject;
        GameObject control = new GameObject("MainMenuControl");
        control.AddComponent<MainMenuControl>().controllerCursor = ui("controllerCursor", canvas);
    }

    static void game()
    {
        // Creation order is wake order: GameStart before HelpText, GameManager before the paginator.
        // UIManager comes last, so the panels' own Start runs while they are still open.
        new GameObject("GameStart").AddComponent<GameStart>();
        camera();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        soundManager();
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        DataManager dataManager = new GameObject("DataManager").AddComponent<DataManager>();
        Market market = new GameObject("Market").AddComponent<Market>();
        CityEventManager cityEventManager = new GameObject("CityEventManager").AddComponent<CityEventManager>();
        Hint hint = new GameObject("Hint").AddComponent<Hint>();
        new GameObject("ControllerControl").AddComponent<ControllerControl>();
        TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
        // uiManager stays null until the UIManager is created near the end of this method, after
        // every panel and button.
        UIManager uiManager = null;
        // Buttons built before that point call through m(), which reads the captured variable at
        // click time rather than at build time. Their lambdas therefore reach the UIManager
        // assigned later; a click that ran before that assignment would call on null.
        UIManager m() => uiManager;

        GameObject canvas = ui("Canvas", null);
        GameObject townView = panel("townView", canvas);

        GameObject topBar = ui("TOPBAR", canvas);
        Text cash = label("TOPBAR_cash", topBar), turn = label("TOPBAR_currentTurn", topBar), people = label("TOPBAR_people", topBar);
        // Each info button sits at y 4.7 with x −6, −4 or −2, and its displayText is the last
        // argument.
        topBarButton("TOPBAR_cashInfo", topBar, -6f, "City cash holdings");
        topBarButton("TOPBAR_turnInfo", topBar, -4f, "Current turn of 60");
        topBarButton("TOPBAR_peopleInfo", topBar, -2f, "Population of Trenn");

        GameObject bottomBar = ui("BOTTOMBAR", canvas);
        button("displayBuildPanel", bottomBar, () => m().displayBuildPanel());
        button("displayPeoplePanel", bottomBar, () => m().displayPeoplePanel());
        button("displayUnemployedPeoplePanel", bottomBar, () => m().displayUnemployedPeoplePanel());
        button("displayExpensesPanel", bottomBar, () => m().displayExpensesPanel());
        button("displayMarketPanel", bottomBar, () => m().displayMarketPanel());
        button("displayMarketHistoryPanel", bottomBar, () => m().displayMarketHistoryPanel());
        button("displayHintPanel", bottomBar, () => m().displayHintPanel());
        button("advanceToNextTurn", bottomBar, () => m().advanceToNextTurn());

        GameObject peoplePanel = panel("peoplePanel", canvas);
        Text personName = label("peoplePanel_NameText", peoplePanel), happiness = label("peoplePanel_HappinessText", peoplePanel);
        Text personCash = label("peoplePanel_CashText", peoplePanel), offerCash = label("peoplePanel_OfferCashText", peoplePanel, "0");
        button("previousAvailablePerson", peoplePanel, () => m().previousAvailablePerson());
        button("nextAvailablePerson", peoplePanel, () => m().nextAvailablePerson());
        button("decreaseCashOffer", peoplePanel, () => m().decreaseCashOffer());
        button("increaseCashOffer", peoplePanel, () => m().increaseCashOffer());
        button("offer", peoplePanel, () => m().offer());
        // addPersonToCity binds directly to the GameManager method, which is possible because the
        // GameManager already exists, unlike the UIManager.
        button("addPersonToCity", peoplePanel, gameManager.addPersonToCity);
        button("closePeoplePanel", peoplePanel, () => m().closePeoplePanel());
        GameObject offerObject = ui("offerGraphic", peoplePanel);
        offerObject.AddComponent<Text>();
        OfferGraphic offerGraphic = offerObject.AddComponent<OfferGraphic>();
        // startingColor is opaque white, and endingColor is the same white with alpha 0.
        offerGraphic.startingColor = Color.white;
        offerGraphic.endingColor = new Color(1f, 1f, 1f, 0f);

        GameObject unemployedPeoplePanel = panel("unemployedPeoplePanel", canvas);
        button("closeUnemployedPeoplePanel", unemployedPeoplePanel, () => m().closeUnemployedPeoplePanel());

        GameObject buildPanel = panel("buildPanel", canvas);
        var optionGraphics = new List<BuildOptionGraphic>();
        var options = new[] { BuildOptionGraphic.BuildOption.Farm, BuildOptionGraphic.BuildOption.Hotel, BuildOptionGraphic.BuildOption.Weapons, BuildOptionGraphic.BuildOption.Restaurant, BuildOptionGraphic.BuildOption.Stable };
        for (int i = 0; i < options.Length; i++)
        {
            // Options are laid out 3 units apart on y −3.5: i from 0 to 4 gives x −6, −3, 0, 3 and
            // 6. Each is named by its enum value, as "Farm" for i = 0.
            GameObject option = collider(ui(options[i].ToString(), buildPanel), -6f + 3f * i, -3.5f);
            option.AddComponent<Image>();
            BuildOptionGraphic graphic = option.AddComponent<BuildOptionGraphic>();
            graphic.buildOption = options[i];
            // uiManager is set on each of these graphics later, once the UIManager exists.
            graphic.gameManager = gameManager;
            optionGraphics.Add(graphic);
        }
        button("closeBuildPanel", buildPanel, () => m().closeBuildPanel());

        GameObject cannotAffordPanel = panel("cannotAffordPanel", canvas);
        label("cannotAffordText", cannotAffordPanel, "You cannot afford this building.");
        // switchView gets the townView panel object itself as its argument.
        button("switchView", cannotAffordPanel, () => m().switchView(townView));

        GameObject businessNamePanel = panel("businessNamePanel", canvas);
        businessNamePanel.AddComponent<BusinessNameField>();
        GameObject nameInput = ui("businessNameInputText", businessNamePanel);
        // The input field's text component is a child label named "Text", while the field object
        // takes the UIManager field name.
        nameInput.AddComponent<InputField>().textComponent = label("Text", nameInput);
        button("assignBusinessName", businessNamePanel, () => m().assignBusinessName());

        GameObject businessPanel = panel("businessPanel", canvas);
        GameObject[] texts = new GameObject[6];
        string[] textNames = { "BP_businessName", "BP_businessType", "BP_incomePerTurn", "BP_taxIncomePerTurn", "BP_businessOwner", "BP_maxNumberOfWorkers" };
        // textNames and texts share index order, and the UIManager wiring reads texts[0] to
        // texts[5] in that same order. Inserting a name here shifts every business panel field.
        for (int i = 0; i < texts.Length; i++) texts[i] = label(textNames[i], businessPanel).gameObject;
        var layouts = new BusinessInfoPeople[5];
        // layouts[k] holds k + 1 worker slots, so layouts[0] has one and layouts[4] has five. A
        // click on any slot's image opens the unemployed people panel.
        for (int k = 0; k < 5; k++) layouts[k] = workerLayout(k + 1, businessPanel, () => m().displayUnemployedPeoplePanel());
        button("renameBusiness", businessPanel, () => m().renameBusiness());
        button("displayConfirmSellPanel", businessPanel, () => m().displayConfirmSellPanel());
        button("closeBusinessPanel", businessPanel, () => m().closeBusinessPanel());

        GameObject confirmSellPanel = panel("confirmSellPanel", canvas);
        button("sellBusinessBuilding", confirmSellPanel, () => m().sellBusinessBuilding());
        button("closeConfirmSellPanel", confirmSellPanel, () => m().closeConfirmSellPanel());

        GameObject expensesPanel = panel("expensesPanel", canvas);
        var expenseLabels = new Dictionary<string, Text>();
        foreach (string type in expenseTypes)
        {
            // The label name takes the spelling of the UIManager field it fills,
            // expensesPanel_Adminstration, while the dictionary key keeps "Administration".
            Text expenseLabel = label("expensesPanel_" + (type == "Administration" ? "Adminstration" : type), expensesPanel);
            expenseLabels[type] = expenseLabel;
            // Each type gets a pair of buttons, such as "Military+" with amount 1 and "Military-"
            // with amount −1, and both write to that type's label.
            expenseButton(type + "+", type, 1, expenseLabel, expensesPanel);
            expenseButton(type + "-", type, -1, expenseLabel, expensesPanel);
        }
        Text expensesTotal = label("expensesPanel_Total", expensesPanel);
        button("closeExpensesPanel", expensesPanel, () => m().closeExpensesPanel());

        GameObject marketPanel = panel("marketPanel", canvas);
        GameObject investField = ui("marketPanel_amountToInvestInputField", marketPanel);
        Text investText = label("marketPanel_amountToInvestText", investField);
        investField.AddComponent<InputField>().textComponent = investText;
        GameObject sellField = ui("marketPanel_stockToSellInputField", marketPanel);
        Text sellText = label("marketPanel_stockToSellText", sellField);
        sellField.AddComponent<InputField>().textComponent = sellText;
        Text invested = label("marketPanel_amountInvestedText", marketPanel), rateOfReturn = label("marketPanel_rateOfReturn", marketPanel);
        button("invest", marketPanel, () => m().invest());
        button("sellStock", marketPanel, () => m().sellStock());
        button("closeMarketPanel", marketPanel, () => m().closeMarketPanel());

        GameObject marketHistoryPanel = panel("marketHistoryPanel", canvas);
        MarketBarChart chart = marketHistoryPanel.AddComponent<MarketBarChart>();
        chart.gameManager = gameManager;
        chart.strongPositiveColor = new Color(0f, 0.8f, 0f);
        chart.moderatePositiveColor = new Color(0.3f, 0.8f, 0.3f);
        chart.lightPositiveColor = new Color(0.6f, 0.9f, 0.6f);
        chart.neutralColor = new Color(0.7f, 0.7f, 0.7f);
        chart.lightNegativeColor = new Color(0.9f, 0.6f, 0.6f);
        chart.moderateNegativeColor = new Color(0.8f, 0.3f, 0.3f);
        chart.strongNegativeColor = new Color(0.8f, 0f, 0f);
        // MarketBarChart needs public fields bar1 to bar12. Type.GetField(string) finds only
        // public fields and returns null otherwise, and SetValue on that null throws
        // NullReferenceException.
        for (int i = 1; i <= 12; i++)
        {
            GameObject bar = ui("bar" + i, marketHistoryPanel);
            bar.AddComponent<Image>();
            typeof(MarketBarChart).GetField("bar" + i).SetValue(chart, bar.transform);
        }
        button("switchView", marketHistoryPanel, () => m().switchView(townView));

        GameObject hintPanel = panel("hintPanel", canvas);
        Text hintText = label("hintText", hintPanel);
        button("closeHintPanel", hintPanel, () => m().closeHintPanel());

        GameObject nextTurnPanel = panel("nextTurnPanel", canvas);
        Text incomeGain = label("incomeGainText", nextTurnPanel), populationGain = label("populationGainText", nextTurnPanel);
        Text taxRevenue = label("taxRevenueText", nextTurnPanel), expense = label("expenseText", nextTurnPanel);
        button("closeNextTurnPanel", nextTurnPanel, () => m().closeNextTurnPanel());

        GameObject cityEventPanel = panel("cityEventPanel", canvas);
        Text eventTitle = label("cityEventTitleText", cityEventPanel), eventDescription = label("cityEventDescriptionText", cityEventPanel);
        // Both decision buttons close the city event panel on click. The DecisionButton is added
        // after the Button, and each button's choice text is its child label.
        GameObject decisionOne = button("cityEventPanel_decisionOne", cityEventPanel, () => m().closeCityEventPanel());
        Text decisionOneText = label("cityEventPanel_decisionOneText", decisionOne);
        decisionOne.AddComponent<DecisionButton>();
        GameObject decisionTwo = button("cityEventPanel_decisionTwo", cityEventPanel, () => m().closeCityEventPanel());
        Text decisionTwoText = label("cityEventPanel_decisionTwoText", decisionTwo);
        decisionTwo.AddComponent<DecisionButton>();

        GameObject cityEventResultPanel = panel("cityEventResultPanel", canvas);
        Text resultTitle = label("cityEventResultTitleText", cityEventResultPanel), resultDescription = label("cityEventResultDescriptionText", cityEventResultPanel);
        button("closeCityEventResultPanel", cityEventResultPanel, () => m().closeCityEventResultPanel());

        GameObject optionsPanel = panel("optionsPanel", canvas);
        button("closeOptionsPanel", optionsPanel, () => m().closeOptionsPanel());
        button("displaySettingsPanel", optionsPanel, () => m().displaySettingsPanel());
        button("goToMainMenu", optionsPanel, () => m().goToMainMenu());
        button("quitGame", optionsPanel, () => m().quitGame());

        GameObject lostGamePanel = panel("lostGamePanel", canvas);
        Text lostText = label("lostGameDescriptionText", lostGamePanel);
        button("goToMainMenu", lostGamePanel, () => m().goToMainMenu());
        button("quitGame", lostGamePanel, () => m().quitGame());

        // The end-of-game panel is made with ui, not panel, and is deactivated only after its
        // contents exist; the black side panel is built the same way.
        GameObject endOfGamePanel = ui("endOfGamePanel", canvas);
        Text endText = label("endOfGameText", endOfGamePanel);
        button("goToMainMenu", endOfGamePanel, () => m().goToMainMenu());
        button("quitGame", endOfGamePanel, () => m().quitGame());
        endOfGamePanel.SetActive(false);

        GameObject blackSidePanel = ui("blackSidePanel", canvas);
        Text sideName = label("blackSidePanel_nameOfBusiness", blackSidePanel), sideWorkers = label("blackSidePanel_NumberOfWorkers", blackSidePanel);
        Text sideInfo = label("blackSidePanel_GeneralInfo", blackSidePanel), sideTax = label("blackSidePanel_TaxIncomePerTurn", blackSidePanel);
        SpriteRenderer sideRenderer = ui("blackSidePanel_BusinessRenderer", blackSidePanel).AddComponent<SpriteRenderer>();
        button("displayBusinessPanel", blackSidePanel, () => m().displayBusinessPanel());
        button("closeBlackSidePanel", blackSidePanel, () => m().closeBlackSidePanel());
        blackSidePanel.SetActive(false);

        GameObject textBoxDisplay = ui("textBoxDisplay", canvas);
        Text textBoxText = label("textBoxDisplayText", textBoxDisplay);

        GameObject turnSummary = ui("TURN_SUMMARY", canvas);
        Text summaryText = label("turnSummaryText", turnSummary);
        GameObject bodyBackground = ui("bodyBackground", turnSummary);
        // bodyBackground is placed 1.5 units below the summary button's position of 8.8, −4.5, but
        // gets no collider.
        bodyBackground.transform.position = new Vector3(8.8f, -6f, 0f);
        TurnSummaryPaginator paginator = turnSummary.AddComponent<TurnSummaryPaginator>();
        paginator.dataManager = dataManager;
        // Each page of the turn summary is set to 420 characters.
        paginator.charactersPerPage = 420;
        // The page buttons' GameObjects go to the paginator, and each gets a child label; those
        // two labels are also handed to the slider.
        paginator.nextPageButton = button("nextPageButton", turnSummary, paginator.displayNextPage);
        Text nextTurnText = label("nextTurnText", paginator.nextPageButton, "Next");
        paginator.previousPageButton = button("previousPageButton", turnSummary, paginator.displayPreviousPage);
        Text previousTurnText = label("previousTurnText", paginator.previousPageButton, "Previous");
        // The summary button combines a Button, a collider at 8.8, −4.5 and the TurnSummarySlider.
        // slider.button is fetched with GetComponent because button() returns the GameObject, not
        // the Button.
        GameObject summaryButton = collider(button("TURN_SUMMARY_BUTTON", turnSummary, () => m().displayTurnSummary()), 8.8f, -4.5f);
        TurnSummarySlider slider = summaryButton.AddComponent<TurnSummarySlider>();
        slider.button = summaryButton.GetComponent<Button>();
        slider.bodyBackground = bodyBackground;
        slider.nextTurnText = nextTurnText;
        slider.previousTurnText = previousTurnText;

        GameObject help = collider(ui("HelpText", canvas), -8.6f, 4.6f);
        // objectsToHide holds a single object, the help label created here.
        help.AddComponent<HelpText>().objectsToHide = new List<GameObject> { label("objectsToHide", help, "Use the bottom bar to build, hire, set expenses, invest and end the turn.").gameObject };

        // In the game, the close action calls UIManager.closeSettingsPanel through m(), after the
        // settings' own close and help-text calls.
        GameObject settings = settingsPanel(canvas, () => m().closeSettingsPanel()).gameObject;

        GameObject welcomeScreen = ui("welcomeScreen", canvas);
        label("welcomeText", welcomeScreen, "Welcome to Trenn! Keep the town alive for 60 turns.");
        button("startGame", welcomeScreen, tutorial.startGame);
        tutorial.welcomeScreen = welcomeScreen;
        // The top and bottom bars are inactive at build time, behind the welcome screen, whose
        // start button calls tutorial.startGame.
        topBar.SetActive(false);
        bottomBar.SetActive(false);

        GameObject uiObject = new GameObject("UIManager");
        // From here on uiManager is non-null, so m() in every earlier lambda returns this
        // instance.
        uiManager = uiObject.AddComponent<UIManager>();
        // These back references are set now because the objects holding them were created before
        // the UIManager existed.
        foreach (BuildOptionGraphic graphic in optionGraphics) graphic.uiManager = uiManager;
        tutorial.uiManager = uiManager;
        slider.uiManager = uiManager;
        businessNamePanel.GetComponent<BusinessNameField>().uiManager = uiManager;
        gameManager.uiManager = uiManager;
        gameManager.dataManager = dataManager;
        gameManager.market = market;
        gameManager.cityEventManager = cityEventManager;
        // DataManager and GameManager point at each other; both links are set here because neither
        // could be given the other at creation.
        dataManager.gameManager = gameManager;
        dataManager.uiManager = uiManager;
        dataManager.turnSummaryPaginator = paginator;
        market.marketBarChart = chart;
        cityEventManager.gameManager = gameManager;
        hint.gameManager = gameManager;

        // Each field below receives the object built above under the same name. The expense labels
        // and business panel texts are taken from the dictionary and array by key and index.
        uiManager.gameManagerObject = gameManager.gameObject;
        uiManager.gameManager = gameManager;
        uiManager.dataManager = dataManager;
        uiManager.hint = hint;
        uiManager.hintPanel = hintPanel;
        uiManager.hintText = hintText;
        uiManager.textBoxDisplay = textBoxDisplay;
        uiManager.textBoxDisplayText = textBoxText;
        uiManager.cannotAffordPanel = cannotAffordPanel;
        uiManager.confirmSellPanel = confirmSellPanel;
        uiManager.endOfGamePanel = endOfGamePanel;
        uiManager.lostGamePanel = lostGamePanel;
        uiManager.settingsPanel = settings;
        uiManager.lostGameDescriptionText = lostText;
        uiManager.endOfGameText = endText;
        uiManager.optionsPanel = optionsPanel;
        uiManager.townView = townView;
        uiManager.blackSidePanel = blackSidePanel;
        uiManager.blackSidePanel_nameOfBusiness = sideName;
        uiManager.blackSidePanel_NumberOfWorkers = sideWorkers;
        uiManager.blackSidePanel_GeneralInfo = sideInfo;
        uiManager.blackSidePanel_BusinessRenderer = sideRenderer;
        uiManager.blackSidePanel_TaxIncomePerTurn = sideTax;
        uiManager.unemployedPeoplePanel = unemployedPeoplePanel;
        uiManager.peoplePanel = peoplePanel;
        uiManager.offerGraphic = offerGraphic;
        uiManager.nextTurnPanel = nextTurnPanel;
        // The same summary button fills both turnInfoButton and TURN_SUMMARY_BUTTON.
        uiManager.turnInfoButton = summaryButton;
        uiManager.incomeGainText = incomeGain;
        uiManager.populationGainText = populationGain;
        uiManager.taxRevenueText = taxRevenue;
        uiManager.expenseText = expense;
        uiManager.peoplePanel_NameText = personName;
        uiManager.peoplePanel_HappinessText = happiness;
        uiManager.peoplePanel_CashText = personCash;
        uiManager.peoplePanel_OfferCashText = offerCash;
        uiManager.buildPanel = buildPanel;
        uiManager.expensesPanel = expensesPanel;
        uiManager.expensesPanel_Military = expenseLabels["Military"];
        uiManager.expensesPanel_Infrastructure = expenseLabels["Infrastructure"];
        uiManager.expensesPanel_Water = expenseLabels["Water"];
        uiManager.expensesPanel_Waste = expenseLabels["Waste"];
        uiManager.expensesPanel_Adminstration = expenseLabels["Administration"];
        uiManager.expensesPanel_Total = expensesTotal;
        uiManager.marketHistoryPanel = marketHistoryPanel;
        uiManager.marketPanel = marketPanel;
        uiManager.marketPanel_amountToInvestInputField = investField;
        uiManager.marketPanel_amountToInvestText = investText;
        uiManager.marketPanel_amountInvestedText = invested;
        uiManager.marketPanel_stockToSellInputField = sellField;
        uiManager.marketPanel_stockToSellText = sellText;
        uiManager.marketPanel_rateOfReturn = rateOfReturn;
        uiManager.businessNamePanel = businessNamePanel;
        uiManager.businessNameInputText = nameInput;
        uiManager.businessPanel = businessPanel;
        uiManager.BP_businessName = texts[0];
        uiManager.BP_businessType = texts[1];
        uiManager.BP_incomePerTurn = texts[2];
        uiManager.BP_taxIncomePerTurn = texts[3];
        uiManager.BP_businessOwner = texts[4];
        uiManager.BP_maxNumberOfWorkers = texts[5];
        uiManager.BP_OneWorkerLayout = layouts[0];
        uiManager.BP_TwoWorkerLayout = layouts[1];
        uiManager.BP_ThreeWorkerLayout = layouts[2];
        uiManager.BP_FourWorkerLayout = layouts[3];
        uiManager.BP_FiveWorkerLayout = layouts[4];
        uiManager.BOTTOMBAR = bottomBar;
        uiManager.TURN_SUMMARY = turnSummary;
        uiManager.turnSummaryText = summaryText;
        uiManager.TURN_SUMMARY_BUTTON = summaryButton;
        uiManager.TOPBAR = topBar;
        // The top bar fields take GameObjects, so the Text labels are passed as their .gameObject.
        uiManager.TOPBAR_currentTurn = turn.gameObject;
        uiManager.TOPBAR_people = people.gameObject;
        uiManager.TOPBAR_cash = cash.gameObject;
        uiManager.cityEventPanel = cityEventPanel;
        uiManager.cityEventTitleText = eventTitle;
        uiManager.cityEventDescriptionText = eventDescription;
        uiManager.cityEventPanel_decisionOne = decisionOne;
        uiManager.cityEventPanel_decisionTwo = decisionTwo;
        uiManager.cityEventPanel_decisionOneText = decisionOneText;
        uiManager.cityEventPanel_decisionTwoText = decisionTwoText;
        uiManager.cityEventResultPanel = cityEventResultPanel;
        uiManager.cityEventResultTitleText = resultTitle;
        uiManager.cityEventResultDescriptionText = resultDescription;
    }

    static void topBarButton(string name, GameObject topBar, float x, string text)
    {
        // Top bar buttons get a collider and a TopUIBarButton but no Button component, unlike the
        // bottom bar buttons.
        collider(ui(name, topBar), x, 4.7f).AddComponent<TopUIBarButton>().displayText = text;
    }

    static void expenseButton(string name, string type, int amount, Text text, GameObject parent)
    {
        GameObject gameObject = ui(name, parent);
        // ExpenseButton is added first so that its change method can be bound to the Button's
        // click. expenseType, amount and text are all set before any click can read them.
        ExpenseButton expenseButton = gameObject.AddComponent<ExpenseButton>();
        expenseButton.expenseType = type;
        expenseButton.amount = amount;
        expenseButton.text = text;
        gameObject.AddComponent<Button>().onClick.AddListener(expenseButton.change);
    }

    // The business panel's layout for a business of `count` workers: slots 1 to count.
    static BusinessInfoPeople workerLayout(int count, GameObject businessPanel, UnityAction addPerson)
    {
        // For count 3 this gives "BP_ThreeWorkerLayout", with personSlot1 to personSlot3 below it.
        GameObject layoutObject = ui("BP_" + slotCounts[count - 1] + "WorkerLayout", businessPanel);
        BusinessInfoPeople layout = layoutObject.AddComponent<BusinessInfoPeople>();
        layout.ownerIcon = ui("ownerIcon", layoutObject);
        for (int i = 1; i <= count; i++)
        {
            GameObject slot = ui("personSlot" + i, layoutObject);
            // Slot i's image is at x −6 + 2i on y −2, so slots 1 to 5 sit at x −4, −2, 0, 2 and 4.
            // Every layout reuses these spots, so slot 1 of each layout sits at x −4.
            GameObject image = collider(button("personSlot" + i + "Image", slot, addPerson), -6f + 2f * i, -2f);
            // BusinessInfoPeople needs public fields personSlotN, personSlotNImage and
            // personSlotNName for each N up to count. If one is missing, GetField returns null and
            // SetValue throws NullReferenceException.
            typeof(BusinessInfoPeople).GetField("personSlot" + i).SetValue(layout, slot);
            typeof(BusinessInfoPeople).GetField("personSlot" + i + "Image").SetValue(layout, image.AddComponent<Image>());
            typeof(BusinessInfoPeople).GetField("personSlot" + i + "Name").SetValue(layout, label("personSlot" + i + "Name", slot));
        }
        return layout;
    }
}
