/*
 * Plays the game end to end through the Play base class. Each test loads a scene or starts a game,
 * drives it with run's text commands (waits, clicks, keys, mouse moves, hovers, slider and field
 * values) and then checks what is shown, which sound clips play and the game's state. Several
 * tests first fix values that would otherwise vary, such as a candidate's offer fields, the
 * pending city events, the turn or the cash, so that exact numbers can be asserted. Files under
 * Assets/Resources and SaveGames are read back to check what was written. Player.reset separates
 * two runs within one test.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job the game offers a player, played through the example's scenes.</summary>
public class JobTests : Play
{
    /// <summary>
    /// The intro is still up at 2.5 seconds and has given way to the menu by 3.5; on a second load,
    /// a Space press ends it within 0.05 seconds.
    /// </summary>
    [Fact]
    public void introGivesWayToTheMenuAfterThreeSecondsOrAKey()
    {
        Player.loadScene("intro");
        run("wait 2.5");
        Assert.True(shown("IntroAnimation"));
        run("wait 1");
        Assert.True(shown("startNewGame"));
        Player.loadScene("intro");
        run("key Space", "wait 0.05");
        Assert.True(shown("startNewGame"));
    }

    /// <summary>
    /// Sound.currentState already reads InGame right after the click, while the loading panel is
    /// still up; the sound manager's own state and the music1 clip are checked only after half a
    /// second, once the welcome screen shows.
    /// </summary>
    [Fact]
    public void newGameShowsLoadingThenPlaysInGameMusicInTheGameScene()
    {
        Player.loadScene("main-menu");
        run("click startNewGame");
        Assert.True(shown("loadingPanel"));
        Assert.Equal("InGame", Sound.currentState);
        run("wait 0.5");
        Assert.True(shown("welcomeScreen"));
        Assert.Equal(SoundManager.State.InGame, sound.currentState);
        Assert.Equal("music1", sound.musicSource.clip.name);
    }

    /// <summary>
    /// Q stands for any key, and one press hides the credits.
    /// </summary>
    [Fact]
    public void creditsShowUntilAnyKey()
    {
        Player.loadScene("main-menu");
        run("click showCredits");
        Assert.True(shown("creditsPanel"));
        run("key Q");
        Assert.False(shown("creditsPanel"));
    }

    [Fact]
    public void settingsChangeVolumesAtOnceSaveResetAndRevert()
    {
        Player.loadScene("main-menu");
        run("click openSettingsPanel", "set musicVolumeSlider 0.8", "set soundFXVolumeSlider 0.2", "set helpTextToggle false");
        Assert.Equal(0.8f, sound.musicSource.volume, 3);
        Assert.Equal(0.2f, sound.FXSource.volume, 3);
        // The current culture is swapped for one whose decimal separator is a comma only around
        // the save click, then restored at once. The file still reading 0.8,0.2 shows that volumes
        // are written with a point whatever the culture, and that the comma only divides the two
        // values.
        CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo) CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        run("click save");
        CultureInfo.CurrentCulture = culture;
        Assert.False(shown("settingsPanel"));
        Assert.Equal("0.8,0.2", File.ReadAllText("Assets/Resources/sound_settings.csv"));
        run("wait 0.1");
        Assert.Equal(0.8f, sound.musicSource.volume, 3);
        Assert.Equal("False", File.ReadAllText("Assets/Resources/game_settings.csv"));
        Assert.False(Settings.helpTextEnabled);

        newGame();
        // Reset in the in-game settings puts the music back to 1 and the help toggle on. Closing
        // without saving then brings back the saved 0.8 and 0.2 volumes and returns to the options
        // panel.
        run("key Escape", "click displaySettingsPanel", "click reset");
        Assert.Equal(1f, sound.musicSource.volume);
        Assert.True(GameObject.Find("helpTextToggle").GetComponent<Toggle>().isOn);
        run("set helpTextToggle false", "click closeSettingsPanel", "wait 0.2");
        Assert.Equal(0.8f, sound.musicSource.volume, 3);
        Assert.Equal(0.2f, sound.FXSource.volume, 3);
        Assert.True(shown("optionsPanel"));
    }

    /// <summary>
    /// Quit is tried from three places, with Player.reset between them so that each check starts
    /// from a new quit flag.
    /// </summary>
    [Fact]
    public void quitEndsThePlayerFromMenuOptionsAndEndPanels()
    {
        Player.loadScene("main-menu");
        run("click quitGame");
        Assert.True(Player.quit);
        Player.reset();
        newGame();
        run("key Escape", "click quitGame");
        Assert.True(Player.quit);
        Player.reset();
        newGame();
        // This game starts with 5 cash against the 9 of expenses a turn, so the turn it advances
        // ends on a panel whose quitGame is then clicked.
        game.cash = 5;
        run("click advanceToNextTurn", "click quitGame");
        Assert.True(Player.quit);
    }

    [Fact]
    public void musicFollowsMenuGameBattleAndLossAndEachSoundPlaysItsClip()
    {
        Player.loadScene("main-menu");
        run("wait 0.1");
        Assert.Equal("mainMenuMusic0", sound.musicSource.clip.name);
        run("click startNewGame", "wait 1.5", "click startGame");
        Assert.Equal("music1", sound.musicSource.clip.name);
        Assert.Equal("clickSound", sound.FXSource.clip.name);
        run("click displayBuildPanel", "click Hotel", "mouse 960 540", "key Mouse0");
        Assert.Equal("hotelBuild", sound.FXSource.clip.name);
        run("set businessNameInputText Inn", "key Return");
        // The MonsterAttack event is set up before the turn, so battle music is expected 1.2
        // seconds after advancing. Choosing its second decision is what leads to the lost-game
        // music.
        only("MonsterAttack");
        run("click advanceToNextTurn", "wait 1.2");
        Assert.Equal("battleMusic0", sound.musicSource.clip.name);
        run("click cityEventPanel_decisionTwo", "wait 0.2");
        Assert.Equal("lostGameMusic0", sound.musicSource.clip.name);
        Assert.True(sound.musicSource.isPlaying);
    }

    [Fact]
    public void aConnectedGamepadMovesTheMenuCursor()
    {
        // The joystick is attached before the menu loads. One second of full right input hides the
        // mouse cursor and leaves the controller cursor at x 0.2, with y unchanged at 0.
        run("joystick pad");
        Player.loadScene("main-menu");
        run("axis Horizontal 1", "wait 1");
        Assert.False(Cursor.visible);
        Assert.Equal(0.2f, GameObject.Find("controllerCursor").transform.position.x, 2);
        Assert.Equal(0f, GameObject.Find("controllerCursor").transform.position.y);
    }

    [Fact]
    public void aNewGameReadsSettingsSetsExpensesCandidatesAndTheTopBar()
    {
        // The settings file is written before the scene loads, so the False the game reads comes
        // from it.
        File.WriteAllText("Assets/Resources/game_settings.csv", "False");
        Player.loadScene("game");
        Assert.False(Settings.helpTextEnabled);
        // The five starting expenses, 5 + 1 + 1 + 1 + 1, make the 9K total and the 9 taken each
        // turn in later tests.
        Assert.Equal(new[] { 5, 1, 1, 1, 1 }, game.currentExpenses.Select(e => e.amount));
        Assert.Equal(200, game.availablePeople.Count);
        string[] names = File.ReadAllLines("Assets/Resources/possible_names.csv");
        // Each candidate's first name must open a line of the names file and be followed by a
        // comma.
        Assert.All(game.availablePeople, p => Assert.Contains(names, n => n.StartsWith(p.firstName + ",")));
        // The top bar stays hidden until startGame is clicked; then 500 cash shows as 500K and the
        // turn as 1 / 60.
        Assert.False(shown("TOPBAR"));
        run("click startGame");
        Assert.Equal("500K", text("TOPBAR_cash"));
        Assert.Equal("1 / 60", text("TOPBAR_currentTurn"));
        Assert.Equal("0", text("TOPBAR_people"));
        Assert.True(shown("BOTTOMBAR"));
    }

    [Fact]
    public void hiringBrowsesCandidatesAndOffersWithAFadingAnswer()
    {
        newGame();
        run("click displayPeoplePanel");
        string first = text("peoplePanel_NameText");
        run("click nextAvailablePerson");
        Assert.NotEqual(first, text("peoplePanel_NameText"));
        run("click previousAvailablePerson");
        Assert.Equal(first, text("peoplePanel_NameText"));
        // The candidate's acceptance inputs are pinned, with the random part at zero, so the
        // answers below do not vary between runs.
        Person candidate = game.availablePeople[0];
        candidate.comfortableAtCash = 60;
        candidate.happiness = 50;
        candidate.offerAcceptanceRandomizer = 0;
        // These three clicks leave the offer at 20, which the pinned candidate rejects.
        run("click decreaseCashOffer", "click increaseCashOffer", "click increaseCashOffer");
        Assert.Equal("20", text("peoplePanel_OfferCashText"));
        run("click offer");
        Assert.Equal("Offer rejected...", text("offerGraphic"));
        // One second after the answer appears, its alpha has dropped below 0.9; a new answer
        // starts again fully opaque.
        run("wait 1");
        Assert.True(alpha("offerGraphic") < 0.9f);
        // Three more increases raise the offer enough to be accepted. The top bar falling from
        // 500K to 450K shows the 50 paid from city cash.
        for (int i = 0; i < 3; i++) run("click increaseCashOffer");
        run("click offer");
        Assert.Equal("Offer accepted!", text("offerGraphic"));
        Assert.Equal(1f, alpha("offerGraphic"), 1);
        Assert.Contains(candidate, game.people);
        Assert.Equal("450K", text("TOPBAR_cash"));
        // addPersonToCity adds one more person, so the population reads 2 together with the hired
        // candidate.
        run("click addPersonToCity");
        Assert.Equal("2", text("TOPBAR_people"));
    }

    [Fact]
    public void buildingPlacesAPreviewAtTheMouseAndNamesIt()
    {
        newGame();
        // The mouse at screen point (600, 400) puts the farm preview at world (-3.33, -1.3, 0);
        // the click then places it for 100 of the 500 cash.
        run("click displayBuildPanel", "click Farm", "mouse 600 400");
        GameObject preview = GameObject.Find("Farm(Clone)");
        Assert.Equal("(-3.33, -1.3, 0)", preview.transform.position.ToString());
        run("key Mouse0");
        Assert.Equal(400, game.cash);
        Assert.Equal("farmBuild", sound.FXSource.clip.name);
        Assert.True(shown("businessNamePanel"));
        // Return with an empty name keeps the naming panel open; a typed name is then stored as
        // the business name.
        run("key Return");
        Assert.True(shown("businessNamePanel"));
        run("set businessNameInputText Green Acres", "key Return");
        Assert.Equal("Green Acres", game.currentBusiness.name);
        Assert.Equal("Business Type: Farm", text("BP_businessType"));
    }

    [Fact]
    public void aBusinessShowsItsSidePanelAndBusinessPanelAndSellsBack()
    {
        newGame();
        hire();
        build("Farm", 960, 540, "Green Acres");
        employ(960, 540);
        // After half a second the farm is clicked, which opens the black side panel. The farm's
        // one worker out of three slots reads 1 / 3, and its tax income reads 1K.
        run("wait 0.5", "click Farm(Clone)");
        Person owner = game.people[0];
        Assert.Equal("Owner: " + owner.firstName + " " + owner.lastName + "\nType: Farm\n", text("blackSidePanel_GeneralInfo"));
        Assert.Equal("1 / 3", text("blackSidePanel_NumberOfWorkers"));
        Assert.Equal("1K", text("blackSidePanel_TaxIncomePerTurn"));
        Assert.Equal("Sprites/farm-sprite-512", ui.blackSidePanel_BusinessRenderer.sprite.name);
        Assert.Contains("Person(Clone) [Sprites/business/business-person-icon]", Player.show());
        run("click displayBusinessPanel");
        Assert.True(shown("BP_ThreeWorkerLayout"));
        Assert.Equal(owner.firstName + " " + owner.lastName, text("personSlot1Name"));
        run("click renameBusiness", "set businessNameInputText Gold Acres", "key Return");
        Assert.Equal("Gold Acres", text("BP_businessName"));
        // Selling gives back the farm's 100, so cash returns to 500, the business list empties and
        // the owner becomes unemployed; the farm graphic is gone a second later.
        run("click displayConfirmSellPanel", "click sellBusinessBuilding");
        Assert.Equal(500, game.cash);
        Assert.Empty(game.ownedBusinesses);
        Assert.Equal("Citizen - Unemployed", owner.status);
        run("wait 1");
        Assert.False(shown("Farm(Clone)"));
    }

    [Fact]
    public void workersAreDraggedOntoABusinessAndBetweenBusinesses()
    {
        newGame();
        Person person = hire();
        BusinessGraphic farm = build("Farm", 600, 540, "Farm A");
        BusinessGraphic hotel = build("Hotel", 1300, 540, "Hotel B");
        run("click displayUnemployedPeoplePanel");
        // Opening the unemployed panel lays the hired person's icon at (-8, 2, 0).
        Assert.Contains("Person(Clone) [Sprites/business/business-person-icon] at (-8, 2, 0)", Player.show());
        // Clicking the icon, moving over the farm and pressing Mouse0 drops the person there as a
        // worker. The same drag from the farm's side panel moves them to the hotel and empties the
        // farm.
        run("click Person(Clone)", "mouse 600 540", "key Mouse0");
        Assert.Same(farm.business, person.business);
        Assert.Equal("Citizen - Employed", person.status);
        Assert.Equal("personSwapSound", sound.FXSource.clip.name);
        run("wait 0.5", "click Farm(Clone)", "click Person(Clone)", "mouse 1300 540", "key Mouse0");
        Assert.Same(hotel.business, person.business);
        Assert.Empty(farm.business.workers);
        Assert.Equal("ingame", game.currentMode);
        run("click closeBlackSidePanel", "click displayPeoplePanel");
        // After 26 addPersonToCity clicks, the unemployed panel is expected to hold 25 icons.
        for (int i = 0; i < 26; i++) run("click addPersonToCity");
        run("click closePeoplePanel", "click displayUnemployedPeoplePanel");
        Assert.Equal(25, ui.unemployedPeopleIcons.Count);
    }

    [Fact]
    public void expensesStepByOneWithinTheirBoundsWithLabelsAndTotal()
    {
        newGame();
        run("click displayExpensesPanel");
        Assert.Equal("Military: 5K of 5K", text("expensesPanel_Military"));
        Assert.Equal("TOTAL: 9K", text("expensesPanel_Total"));
        // Military starts at its maximum of 5, so + leaves it there. Water starts at 1 and stops
        // at 0, so its second - changes nothing, and the total becomes 4 + 0 + 1 + 1 + 1 = 7.
        run("click Military+");
        Assert.Equal(5, game.expenseTypeToExpense["Military"].amount);
        run("click Military-", "click Water-", "click Water-");
        Assert.Equal("Military: 4K of 5K", text("expensesPanel_Military"));
        Assert.Equal("Water: 0K of 1K", text("expensesPanel_Water"));
        Assert.Equal(0, game.expenseTypeToExpense["Water"].amount);
        Assert.Equal("TOTAL: 7K", text("expensesPanel_Total"));
    }

    [Fact]
    public void theMarketTakesInvestmentsAndSalesAndChartsItsHistory()
    {
        newGame();
        // The first invest click has an empty field, and 600 is more than the 500 cash, so cash
        // stays 500 after both.
        run("click displayMarketPanel", "click invest", "set marketPanel_amountToInvestInputField 600", "click invest");
        Assert.Equal(500, game.cash);
        // An investment of 200 leaves 300 cash and clears the input field; selling 50 of it brings
        // cash to 350 and the investment to 150.
        run("set marketPanel_amountToInvestInputField 200", "click invest");
        Assert.Equal(300, game.cash);
        Assert.Equal("Current Investment: 200", text("marketPanel_amountInvestedText"));
        Assert.Equal("", GameObject.Find("marketPanel_amountToInvestInputField").GetComponent<InputField>().text);
        run("set marketPanel_stockToSellInputField 50", "click sellStock");
        Assert.Equal(350, game.cash);
        Assert.Equal("Current Investment: 150", text("marketPanel_amountInvestedText"));
        // The label rounds the market's calculated rate with Convert.ToInt32, which rounds halves
        // to the even integer.
        Assert.Equal("Rate of Return: " + System.Convert.ToInt32(game.market.marketCalculatedRateOfReturn) + "%", text("marketPanel_rateOfReturn"));
        run("click closeMarketPanel", "click advanceToNextTurn", "click closeNextTurnPanel", "click displayMarketHistoryPanel");
        // After one turn the history shows bar12 but not bar1, and as many bars are shown as there
        // are turn records.
        Assert.False(shown("bar1"));
        Assert.True(shown("bar12"));
        Assert.Equal(game.dataManager.turnData.Count, Enumerable.Range(1, 12).Count(i => shown("bar" + i)));
    }

    [Fact]
    public void nextTurnCollectsTaxesPaysSalariesAndExpensesAndShowsThePanel()
    {
        newGame();
        Person person = hire();
        BusinessGraphic farm = build("Farm", 960, 540, "Green Acres");
        employ(960, 540);
        hire();
        int income = game.getBusinessIncome(farm.business);
        // Tax is a tenth of the farm's income, rounded by Convert.ToInt32 to even on halves: an
        // income of 25 gives 2.5 and a tax of 2.
        int tax = System.Convert.ToInt32(income * 0.1);
        int personCash = person.cash, businessCash = farm.business.cash;
        // The pending city events are cleared, so the turn ends straight on the next-turn panel
        // with no event to answer.
        game.cityEventManager.cityEvents.Clear();
        run("click advanceToNextTurn");
        // City cash before the turn is 400 (500 less the farm's 100); it gains the tax and pays
        // the 9 of expenses. The farm pays its tax and 2 to the worker, who ends 1 up after also
        // paying 1.
        Assert.Equal(400 + tax - 9, game.cash);
        Assert.Equal(2, game.currentTurn);
        Assert.Equal(businessCash + income - tax - 2, farm.business.cash);
        Assert.Equal(personCash + 2 - 1, person.cash);
        Assert.Equal(tax.ToString(), text("taxRevenueText"));
        Assert.Equal("9", text("expenseText"));
        Assert.Equal((game.cash - 500).ToString(), text("incomeGainText"));
        // The gain counts the two people added this turn; the following turn, with no one added,
        // shows 0.
        Assert.Equal("2", text("populationGainText"));
        Assert.False(shown("TOPBAR"));
        run("click closeNextTurnPanel");
        Assert.True(shown("TURN_SUMMARY_BUTTON"));
        run("click advanceToNextTurn");
        Assert.Equal("0", text("populationGainText"));
    }

    [Fact]
    public void theTurnSummarySlidesOpenAndClosedAndPages()
    {
        newGame();
        // Four turns give the summary four pages, and it opens on the latest, Turn 4.
        for (int i = 0; i < 4; i++)
        {
            hire();
            run("click advanceToNextTurn", "click closeNextTurnPanel");
        }
        run("click TURN_SUMMARY_BUTTON", "wait 1");
        TurnSummarySlider slider = ui.TURN_SUMMARY_BUTTON.GetComponent<TurnSummarySlider>();
        Assert.True(slider.expanded);
        // Expanded, the button sits at y 0; collapsed, it sits at -4.5.
        Assert.Equal(0f, ui.TURN_SUMMARY_BUTTON.transform.position.y, 0);
        Assert.StartsWith("Turn 4", text("turnSummaryText"));
        run("click previousPageButton");
        Assert.StartsWith("Turn 3", text("turnSummaryText"));
        run("click nextPageButton");
        Assert.StartsWith("Turn 4", text("turnSummaryText"));
        run("click TURN_SUMMARY_BUTTON", "wait 1");
        Assert.True(slider.collapsed);
        Assert.Equal(-4.5f, ui.TURN_SUMMARY_BUTTON.transform.position.y);
        // Faster slides take the steps of long frames, which jump past the .3 window.
        slider.animationSpeed = 1300f;
        run("click TURN_SUMMARY_BUTTON", "wait 1");
        Assert.True(slider.expanded);
        slider.animationSpeed = 1000f;
        run("click TURN_SUMMARY_BUTTON", "wait 1");
        Assert.True(slider.collapsed);
        Assert.Equal(-4.5f, ui.TURN_SUMMARY_BUTTON.transform.position.y);
    }

    [Fact]
    public void aCityEventOffersTwoDecisionsAndShowsTheOutcome()
    {
        newGame();
        // Only the Rosper trade deal is pending for the next turn, so its panel comes up in place
        // of the next-turn panel until its result is closed.
        only("RosperTradeDeal");
        run("click advanceToNextTurn");
        Assert.Equal("Trade Deal with City of Rosper", text("cityEventTitleText"));
        Assert.Equal("Avoid trade", text("cityEventPanel_decisionTwoText"));
        Assert.False(shown("nextTurnPanel"));
        run("click cityEventPanel_decisionOne", "wait 0.1");
        Assert.Equal("Trade deal secured!", text("cityEventResultDescriptionText"));
        Assert.Empty(game.cityEventManager.cityEvents);
        run("click closeCityEventResultPanel");
        Assert.True(shown("nextTurnPanel"));
        int cash = game.cash;
        run("click closeNextTurnPanel", "click advanceToNextTurn");
        // The deal's effect shows a turn later: cash gains 5 while the expenses still take 9.
        Assert.Equal(cash + 5 - 9, game.cash);
    }

    [Fact]
    public void theHintPanelGivesTheMostPressingHint()
    {
        newGame();
        run("click displayHintPanel");
        Assert.StartsWith("Your town has no people.", text("hintText"));
        // With Water at zero, its warning becomes the first hint, ahead of the no-people hint.
        run("click closeHintPanel", "click displayExpensesPanel", "click Water-", "click closeExpensesPanel", "click displayHintPanel");
        Assert.StartsWith("Your Water spending is at zero!", text("hintText"));
    }

    [Fact]
    public void helpTextOverlaysShowOnHoverAndFollowTheSetting()
    {
        newGame();
        Assert.False(shown("objectsToHide"));
        // Hovering HelpText shows the objectsToHide overlay, and hovering another element hides
        // it. Once the help setting is saved off, HelpText itself is hidden and False is written
        // to the settings file.
        run("hover HelpText");
        Assert.True(shown("objectsToHide"));
        run("hover TOPBAR_cashInfo");
        Assert.False(shown("objectsToHide"));
        run("key Escape", "click displaySettingsPanel", "set helpTextToggle false", "click save");
        Assert.False(shown("HelpText"));
        Assert.Equal("False", File.ReadAllText("Assets/Resources/game_settings.csv"));
    }

    [Fact]
    public void hoveringTheTopBarABusinessOrAPersonShowsItsText()
    {
        newGame();
        run("hover TOPBAR_peopleInfo");
        Assert.Equal("Population of Trenn", text("textBoxDisplayText"));
        hire();
        build("Farm", 960, 540, "Green Acres");
        run("hover Farm(Clone)");
        Assert.Equal("Green Acres", text("textBoxDisplayText"));
        run("click displayUnemployedPeoplePanel", "hover Person(Clone)");
        Assert.Equal(game.people[0].firstName + " " + game.people[0].lastName, text("textBoxDisplayText"));
        // Moving on to TOPBAR_cashInfo and then to HelpText leaves the text box hidden.
        run("hover TOPBAR_cashInfo", "hover HelpText");
        Assert.False(shown("textBoxDisplay"));
    }

    [Fact]
    public void escapeOpensOptionsThatCloseOpenSettingsAndGoToTheMainMenu()
    {
        newGame();
        run("key Escape");
        Assert.True(shown("optionsPanel"));
        Assert.Equal("optionsPanel", game.currentMode);
        // A second Escape closes the options panel, and the close button does the same; after the
        // close button, the mode is back to ingame.
        run("key Escape");
        Assert.False(shown("optionsPanel"));
        run("key Escape", "click closeOptionsPanel");
        Assert.False(shown("optionsPanel"));
        Assert.Equal("ingame", game.currentMode);
        run("key Escape", "click displaySettingsPanel");
        Assert.True(shown("musicVolumeSlider"));
        // Closing the settings returns to the options panel, whose main menu button loads the
        // menu; the sound state is back to MainMenu within 0.1 seconds.
        run("click closeSettingsPanel", "click goToMainMenu", "wait 0.1");
        Assert.True(shown("startNewGame"));
        Assert.Equal("MainMenu", Sound.currentState);
    }

    [Fact]
    public void theGameEndsAtTurnSixtyAndIsLostWithoutCash()
    {
        newGame();
        game.cityEventManager.cityEvents.Clear();
        // Starting from turn 59 with no events, one advance reaches turn 60 without the next-turn
        // panel, and the next advance ends the game with the final cash in the end text.
        game.currentTurn = 59;
        run("click advanceToNextTurn");
        Assert.False(shown("nextTurnPanel"));
        run("click advanceToNextTurn", "wait 1.2");
        Assert.StartsWith("End of Game Cash: " + game.cash + "K", text("endOfGameText"));
        Assert.Equal("endGameMusic0", sound.musicSource.clip.name);
        Player.reset();
        newGame();
        // With 9 cash, the first turn's 9 of expenses leave nothing, which loses the game; Escape
        // then no longer opens the options panel.
        game.cash = 9;
        run("click advanceToNextTurn");
        Assert.True(game.gameLost);
        Assert.StartsWith("After the town reserve fund was completely depleted", text("lostGameDescriptionText"));
        run("key Escape");
        Assert.False(shown("optionsPanel"));
    }

    [Fact]
    public void sKeySavesTheGameAndLKeyPrintsItBack()
    {
        newGame();
        hire();
        // Values set before S are the ones expected in the file. Those changed afterwards, along
        // with one more person hired, must be undone by L.
        game.market.currentInvestment = 120;
        game.taxRate = 12;
        run("key S");
        game.cash = 100;
        game.taxRate = 10;
        game.market.currentInvestment = 0;
        hire();
        string saved = File.ReadAllText("SaveGames/testSave.json");
        // The save file is a package whose parts are themselves JSON strings, so each is read a
        // second time into its own save state.
        var package = JsonUtility.FromJson<SaveGame.Package>(saved);
        var state = JsonUtility.FromJson<SaveGame.GameManagerSaveState>(package.gameManagerSaveState);
        Assert.Equal(500, state.cash);
        Assert.Equal(1, state.currentTurn);
        Assert.Single(state.people);
        Assert.Equal(120f, JsonUtility.FromJson<SaveGame.MarketSaveState>(package.marketSaveState).currentInvestment);
        // L prints each saved value and loads it back, so tax, investment, people and the top
        // bar's 500K return to the saved state.
        run("key L");
        Assert.Contains("GameManager cash: 500", printed.ToString());
        Assert.Contains("GameManager currentTurn: 1", printed.ToString());
        Assert.Contains("GameManager people: 1", printed.ToString());
        Assert.Contains("Market currentInvestment: 120", printed.ToString());
        Assert.Equal(12, game.taxRate);
        Assert.Equal(120f, game.market.currentInvestment);
        Assert.Single(game.people);
        Assert.Equal("500K", text("TOPBAR_cash"));
    }

    [Fact]
    public void theTestGameHarnessFastForwardsFiftyEightTurns()
    {
        newGame();
        // The added TestGame component plays turns by itself: in 1.5 seconds it goes from turn 1
        // to 59, which is 58 turns, and ends with more than 9000 cash.
        run("add TestGame", "wait 1.5");
        Assert.Equal(59, game.currentTurn);
        Assert.True(game.cash > 9000);
    }
}
