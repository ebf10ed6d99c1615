/*
 * Exercises the game's rules by setting fields on live objects and calling their methods directly,
 * or by driving buttons through the Play helpers, then asserting on the results. Each test
 * inherits Play's temporary copy of Assets, its fresh player and its Random seeded with 7, so
 * random picks repeat from run to run. A few tests build Person and Business objects with no
 * scene, most load the "game" scene, and the rest start through newGame. Inside a test the order
 * of steps matters, because later asserts read state left by earlier calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
    /// <summary>
    /// Builds a business of the given type with the given number of workers, named W0, W1 and so
    /// on; the murder test relies on those names.
    /// </summary>
    static Business business(string type, int workers)
    {
        var business = new Business(type);
        // Called before any worker is added; its return value is not used here.
        business.getMaximumNumberOfWorkers();
        for (int i = 0; i < workers; i++) business.addWorker(new Person { firstName = "W" + i });
        return business;
    }

    [Fact]
    public void businessesTakeWorkersUpToTheirMaximumAndPassOwnership()
    {
        Business farm = business("Farm", 1);
        // The first worker becomes the owner. A Farm's income follows its head count: 7 with one
        // worker, 8 with two, 9 with three and 0 with none.
        Assert.Equal(7, farm.incomePerTurn);
        Person owner = farm.owner;
        farm.addWorker(new Person());
        farm.addWorker(new Person());
        var extra = new Person();
        // A Farm holds three workers, so this fourth one is refused and keeps a null business.
        farm.addWorker(extra);
        Assert.Null(extra.business);
        Assert.Equal(3, farm.numberOfWorkers);
        Assert.Equal(9, farm.getIncomePerTurn());
        // Removing the owner hands ownership to whoever is now workers[0], marks the removed
        // person "Citizen - Unemployed" and brings the stored incomePerTurn down to 8.
        farm.removeWorker(owner);
        Assert.Same(farm.workers[0], farm.owner);
        Assert.Equal("Citizen - Unemployed", owner.status);
        Assert.Equal(8, farm.incomePerTurn);
        farm.removeWorker(farm.workers[1]);
        farm.removeWorker(farm.workers[0]);
        Assert.Equal(0, farm.incomePerTurn);
        // Other types differ: a Stable with two workers earns 9, Weapons with one earns 20, and a
        // Mill's maximum is one worker.
        Assert.Equal(9, business("Stable", 2).incomePerTurn);
        Assert.Equal(20, business("Weapons", 1).incomePerTurn);
        Assert.Equal(1, new Business("Mill").getMaximumNumberOfWorkers());
    }

    [Fact]
    public void incomeFollowsTheMarketAndTaxRoundsHalfToEven()
    {
        Player.loadScene("game");
        Business farm = business("Farm", 3);
        // A three-worker Farm has a base income of 9. The income at each market multiplier is
        // fixed by these pairs, from 1 at -0.95 up to 22 at 0.5, and a multiplier of 0 leaves the
        // base of 9.
        var expected = new Dictionary<float, int> { { -0.95f, 1 }, { -0.5f, 3 }, { 0.5f, 22 }, { 0.2f, 11 }, { 0f, 9 } };
        foreach (var pair in expected)
        {
            game.market.marketMultiplier = pair.Key;
            Assert.Equal(pair.Value, game.getBusinessIncome(farm));
        }
        Business weapons = business("Weapons", 1);
        game.market.marketMultiplier = 0.25f;
        int cash = weapons.cash;
        // At multiplier 0.25 a Weapons business earns 25, its base of 20 times 1.25. Calculating
        // its tax also adds those 25 to the business's cash, and the default tax rate yields 2.
        Assert.Equal(2, game.calculateBusinessTaxCash(weapons));
        Assert.Equal(cash + 25, weapons.cash);
        game.taxRate = 14;
        // At a rate of 14, 14% of 25 is 3.5, which rounds to the even 4.
        Assert.Equal(4, game.calculateBusinessTaxCash(weapons));
    }

    [Fact]
    public void anOfferIsAcceptedFromAThresholdSetByComfortHappinessAndChance()
    {
        Player.loadScene("game");
        // Both people go into availablePeople, so the test can check that an accepted person is
        // taken out of it.
        var unhappy = new Person { firstName = "Ann", lastName = "Lee", comfortableAtCash = 60, happiness = 50, offerAcceptanceRandomizer = 0, cash = 10 };
        var happy = new Person { comfortableAtCash = 60, happiness = 95, offerAcceptanceRandomizer = 3 };
        foreach (Person person in new[] { unhappy, happy }) game.availablePeople.Insert(0, person);
        game.currentAvailablePerson = unhappy;
        game.currentOfferCash = 49;
        // Ann's threshold is exactly 50: 49 is refused and 50 accepted. For the happy person below
        // it is 83.
        Assert.False(game.attemptOffer());
        game.currentOfferCash = 50;
        Assert.True(game.attemptOffer());
        // Acceptance takes the 50 from the city's starting 500 and adds it to Ann's 10. It raises
        // her happiness to 60, resets the offer to 0, marks her unemployed and queues a turn
        // message.
        Assert.Equal(450, game.cash);
        Assert.Equal(60, unhappy.cash);
        Assert.Equal(60, unhappy.happiness);
        Assert.Equal(0, game.currentOfferCash);
        Assert.Equal("Citizen - Unemployed", unhappy.status);
        Assert.DoesNotContain(unhappy, game.availablePeople);
        Assert.Contains("Ann Lee was happy to accept your offer to join Trenn.", game.dataManager.turnMessagesToAdd);
        game.currentAvailablePerson = happy;
        game.currentOfferCash = 82;
        Assert.False(game.attemptOffer());
        game.currentOfferCash = 83;
        Assert.True(game.attemptOffer());
        // A person already at 95 keeps that happiness after accepting.
        Assert.Equal(95, happy.happiness);
    }

    [Fact]
    public void expensesStayWithinZeroAndTheirMaximum()
    {
        Player.loadScene("game");
        // updateExpense returns null, and changes nothing, when the new amount would leave the
        // range from zero to the maximum. Military refuses +1 at the start, -5 lands exactly on
        // zero, and a further -1 is refused.
        Assert.Null(game.updateExpense("Military", 1));
        Assert.Equal(0, game.updateExpense("Military", -5).amount);
        Assert.Null(game.updateExpense("Military", -1));
        Assert.Equal(0, game.expenseTypeToExpense["Military"].amount);
        // changeExpense reports the same refusal as an empty string and a success as the new
        // amount in text, so Water starts at 1.
        Assert.Equal("", game.uiManager.changeExpense("Water", 1));
        Assert.Equal("0", game.uiManager.changeExpense("Water", -1));
        game.currentTurn = 2;
        int cash = game.cash;
        // With Military and Water at zero, the remaining expenses total 3, which is taken from the
        // city's cash and recorded as last turn's total.
        game.applyExpenses();
        Assert.Equal(cash - 3, game.cash);
        Assert.Equal(3, game.totalExpenseFromLastTurn);
    }

    [Fact]
    public void theMarketStepsAlongASineAndCompoundsTheInvestment()
    {
        Player.loadScene("game");
        Market market = game.market;
        // A sameness chance of 0 makes the step move the angle, and the return rate is set so the
        // results can be traced.
        market.marketAngle = 0.5f;
        market.chanceOfMarketAngleSameness = 0f;
        market.marketRateOfReturn = 0.1f;
        market.currentInvestment = 100f;
        market.updateMarketState();
        // The multiplier is the sine of the angle before the step, and the return rate is that
        // sine times the preset 0.1. The calculated rate is that rate times 100. The angle grows
        // by a change rate drawn from 0.15 to 0.4, and the 100 invested becomes 105.
        Assert.Equal(Mathf.Sin(0.5f), market.marketMultiplier);
        Assert.Equal(Mathf.Sin(0.5f) * 0.1f, market.marketRateOfReturn);
        Assert.Equal(market.marketRateOfReturn * 100, market.marketCalculatedRateOfReturn);
        Assert.InRange(market.marketChangeRate, 0.15f, 0.4f);
        Assert.Equal(0.5f + market.marketChangeRate, market.marketAngle);
        Assert.Equal(105f, market.currentInvestment);
        market.chanceOfMarketAngleSameness = 1f;
        float angle = market.marketAngle;
        market.updateMarketState();
        // A sameness chance of 1 keeps the angle where it was.
        Assert.Equal(angle, market.marketAngle);
        market.marketAngle = 4f;
        // At angle 4 the sine is negative, so the return rate drops below -0.05. The step after
        // that moves the angle off 4 even though the sameness chance is still 1.
        market.updateMarketState();
        Assert.True(market.marketRateOfReturn < -0.05f);
        market.updateMarketState();
        Assert.NotEqual(4f, market.marketAngle);
        // Selling 1000 leaves the city's cash at its starting 500.
        game.sellStock(1000);
        Assert.Equal(500, game.cash);
    }

    [Fact]
    public void turnMessagesReportChangesAndPagesSplitUnderTheLimit()
    {
        Player.loadScene("game");
        DataManager data = game.dataManager;
        var before = new DataManager.Turn { turnNumber = 3, cash = 100, currentMarketInvestment = 5 };
        var after = new DataManager.Turn { turnNumber = 4, cash = 90, currentMarketInvestment = 8 };
        after.people.Add(new Person());
        data.turnMessagesToAdd.Add("A traveler came.");
        // The message lists, in order, the population change of 1, cash from 100K to 90K,
        // investment from 5K to 8K, and then the queued messages, which are cleared afterwards.
        Assert.Equal("Turn 4\n\nThe City of Trenn's population increased by 1.\nCity cash decreased from 100K to 90K.\nCity market investment increased from 5K to 8K.\nA traveler came.\n", data.turnMessage(after, before));
        Assert.Empty(data.turnMessagesToAdd);
        // Two identical turns produce the no-change line instead.
        Assert.EndsWith("No changes in cash, market holdings, or population.\n", data.turnMessage(before, before));

        TurnSummaryPaginator paginator = data.turnSummaryPaginator;
        string line = new string('x', 99);
        // Nine 99-character lines joined by newlines, then one 420-character line.
        data.turnData.Add(new DataManager.Turn { turnMessage = string.Join("\n", Enumerable.Repeat(line, 9)) + "\n" + new string('y', 420) });
        paginator.addTurnAndPage();
        // Each page holds four 100-character lines, 400 in total, so the nine lines fill pages of
        // 400, 400 and 100. The entries before and after them have length 0.
        Assert.Equal(new[] { 0, 400, 400, 100, 0 }, paginator.pages.Select(p => p.textLength));
        // The newest page is displayed, so only the previous button shows.
        Assert.True(shown("previousPageButton"));
        Assert.False(shown("nextPageButton"));
        paginator.displayPreviousPage();
        paginator.displayPreviousPage();
        paginator.displayPreviousPage();
        paginator.displayPreviousPage();
        // Four steps back reach page 1, where the previous button hides and the next button shows.
        Assert.Equal(1, paginator.displayedPage);
        Assert.False(shown("previousPageButton"));
        Assert.True(shown("nextPageButton"));
        data.turnData.Add(new DataManager.Turn());
        paginator.addTurnAndPage();
        data.turnData.Add(new DataManager.Turn { turnMessage = string.Join("\n", Enumerable.Repeat(line, 5)) });
        paginator.addTurnAndPage();
        // The empty turn adds no pages. Five lines come to 499 characters, which split into 400
        // and 100.
        Assert.Equal(new[] { 400, 100 }, paginator.pages.Skip(5).Select(p => p.textLength));
        // The last page is displayed and ends with a newline, although the joined text had none.
        Assert.Equal(line + "\n", ui.turnSummaryText.text);
    }

    [Fact]
    public void aTurnPicksAnEventWhoseChanceBeatsTheRoll()
    {
        Player.loadScene("game");
        // The short wait lets the scene start up, after which the three events below are in the
        // list.
        run("wait 0.05");
        CityEventManager manager = game.cityEventManager;
        Assert.Equal(new[] { "MonsterAttack", "StarvingTraveler", "RosperTradeDeal" }, manager.cityEvents.Select(e => e.eventName));
        foreach (CityEvent cityEvent in manager.cityEvents) cityEvent.chanceOfEvent = 0f;
        Assert.Null(manager.calculateEvents());
        manager.cityEvents[1].chanceOfEvent = 1f;
        // An event with chance 0 is never picked, and one with chance 1 is picked.
        Assert.Same(manager.cityEvents[1], manager.calculateEvents());
        manager.cityEvents[1].chanceOfEvent = 0.4f;
        manager.cityEvents[2].chanceOfEvent = 1f;
        // With these chances and the seeded rolls, the later event with chance 1 wins all 20 rolls
        // over the earlier one at 0.4.
        for (int i = 0; i < 20; i++) Assert.Same(manager.cityEvents[2], manager.calculateEvents());
        manager.cityEvents = null;
        // A null event list yields no event.
        Assert.Null(manager.calculateEvents());
    }

    [Fact]
    public void monsterAttacksAreHeldByTheMilitaryOrLost()
    {
        newGame();
        only("MonsterAttack");
        run("click advanceToNextTurn", "click cityEventPanel_decisionOne", "wait 0.1");
        // With the starting military the attack succeeds, the sound state is "InGame", and the
        // event stays in the list for later turns.
        Assert.Equal("Success", text("cityEventResultTitleText"));
        Assert.Equal("InGame", Sound.currentState);
        Assert.Single(game.cityEventManager.cityEvents);
        run("click closeCityEventResultPanel", "click closeNextTurnPanel", "click displayExpensesPanel");
        // Five clicks bring Military to zero, so the next attack loses the game.
        for (int i = 0; i < 5; i++) run("click Military-");
        run("click closeExpensesPanel", "click advanceToNextTurn", "click cityEventPanel_decisionOne", "wait 0.1");
        Assert.True(game.gameLost);
        Assert.Contains("had the military been adequately funded", text("lostGameDescriptionText"));
    }

    [Fact]
    public void aStarvingTravelerIsAidedOrTurnedAway()
    {
        newGame();
        only("StarvingTraveler");
        // The same event is listed twice so that it can fire on two turns in a row.
        game.cityEventManager.cityEvents.Add(game.cityEventManager.cityEvents[0]);
        run("click advanceToNextTurn", "click cityEventPanel_decisionOne", "wait 0.1");
        // Providing aid over the turn leaves the starting 500 down by 9 and by 1.
        Assert.Equal(500 - 9 - 1, game.cash);
        Assert.Equal("Success", text("cityEventResultTitleText"));
        Person candidate = game.availablePeople[0];
        int happiness = candidate.happiness, comfort = candidate.comfortableAtCash;
        run("click closeCityEventResultPanel", "click closeNextTurnPanel", "click advanceToNextTurn", "click cityEventPanel_decisionTwo", "wait 0.1");
        // Turning the traveler away lowers the first candidate's happiness by 10 only when it is
        // above 10, and raises their comfortable cash by 10.
        Assert.Equal(happiness > 10 ? happiness - 10 : happiness, candidate.happiness);
        Assert.Equal(comfort + 10, candidate.comfortableAtCash);
        Person citizen = hire();
        Person neighbour = hire();
        neighbour.happiness = 50;
        // Both listed copies have fired by now, so a new event is added for a third turn.
        game.cityEventManager.cityEvents.Add(new CityEvent(game.cityEventManager) { eventName = "StarvingTraveler", chanceOfEvent = 1f, availableDecisions = new List<string> { "Provide Aid", "Turn Them Away" } });
        run("click closeCityEventResultPanel", "click closeNextTurnPanel", "click advanceToNextTurn", "click cityEventPanel_decisionTwo", "wait 0.1");
        // With two citizens in town, turning the traveler away makes the first one hired leave.
        // That citizen is marked "Abandoned Town", and the neighbour drops from 50 to 40
        // happiness.
        Assert.Contains(citizen.firstName + " " + citizen.lastName + " has chosen to leave", text("cityEventResultDescriptionText"));
        Assert.DoesNotContain(citizen, game.people);
        Assert.Equal("Abandoned Town", citizen.status);
        Assert.Equal(40, neighbour.happiness);
        Assert.Equal("1", text("TOPBAR_people"));
    }

    [Fact]
    public void aMurderPassesTheBusinessToAnotherWorker()
    {
        Player.loadScene("game");
        Business farm = business("Farm", 3);
        // The workers are added to game.people so the test can check that the victim is taken out
        // of it.
        game.people.AddRange(farm.workers);
        var traveler = new StarvingTraveler();
        traveler.setCityEventManager(game.cityEventManager);
        Person victim = farm.owner;
        // The returned name joins the first and last names with a space, so the unset last name
        // leaves a trailing space.
        Assert.Equal("W0 ", traveler.murder());
        Assert.Equal("Deceased", victim.status);
        Assert.DoesNotContain(victim, game.people);
        // The owner, W0, dies. Ownership moves to workers[2] and the head count drops to 2.
        Assert.Same(farm.workers[2], farm.owner);
        Assert.Equal(2, farm.numberOfWorkers);
    }

    [Fact]
    public void aTradeDealCanBeAvoided()
    {
        newGame();
        only("RosperTradeDeal");
        run("click advanceToNextTurn", "click cityEventPanel_decisionTwo", "wait 0.1");
        Assert.Equal("Rejected", text("cityEventResultTitleText"));
        // Rejecting the deal leaves no city effect and removes the event.
        Assert.Empty(game.cityEventManager.cityEffects);
        Assert.Empty(game.cityEventManager.cityEvents);
    }

    [Fact]
    public void risingCrimeIsRaisedByAPopulousUnderDefendedTown()
    {
        newGame();
        game.cityEventManager.cityEvents.Clear();
        for (int i = 0; i < 6; i++) hire();
        for (int i = 0; i < 4; i++) game.ownedBusinesses.Add(new Business("Farm"));
        // Six citizens and four businesses raise no crime while Military is at its starting
        // amount; at 4 they raise a CrimeRate event with chance 0.5.
        game.checkForCrime();
        Assert.Empty(game.cityEventManager.cityEvents);
        game.expenseTypeToExpense["Military"].amount = 4;
        game.checkForCrime();
        CityEvent crime = game.cityEventManager.cityEvents.Single();
        Assert.Equal(0.5f, crime.chanceOfEvent);
        crime.chanceOfEvent = 1f;
        run("click advanceToNextTurn", "click cityEventPanel_decisionOne", "wait 0.1");
        // Accepting raises Military to 5, and the expenses panel text follows.
        Assert.Equal(5, game.expenseTypeToExpense["Military"].amount);
        Assert.Equal("Military: 5K of 5K", ui.expensesPanel_Military.text);
        run("click closeCityEventResultPanel", "click closeNextTurnPanel");
        game.cityEventManager.cityEvents.Clear();
        game.expenseTypeToExpense["Military"].amount = 4;
        game.checkForCrime();
        crime = game.cityEventManager.cityEvents.Single();
        // The panel is filled and opened directly, because this event is not chosen by a turn.
        ui.populateCityEventPanel(crime);
        ui.displayCityEventPanel();
        run("click cityEventPanel_decisionTwo", "wait 0.1");
        Assert.Equal("Doubt Spreads", text("cityEventResultTitleText"));
        Assert.Empty(game.cityEventManager.cityEvents);
        // Declining removes the event and leaves Military at 4.
        Assert.Equal(4, game.expenseTypeToExpense["Military"].amount);
        // The check with businesses present runs first, so the last assert shows that a town with
        // no businesses ends without a CrimeRate event.
        game.checkForCrime();
        game.ownedBusinesses.Clear();
        game.checkForCrime();
        Assert.DoesNotContain(game.cityEventManager.cityEvents, e => e.eventName == "CrimeRate");
    }

    [Theory]
    [InlineData("Water", "WaterDefunded")]
    [InlineData("Waste", "WasteDefunded")]
    [InlineData("Infrastructure", "InfrastructureDefunded")]
    [InlineData("Administration", "AdministrationDefunded")]
    public void aDefundedExpenseIsFundedAgainOrRaisesMoveOuts(string expense, string eventName)
    {
        newGame();
        game.cityEventManager.cityEvents.Clear();
        hire();
        hire();
        build("Farm", 960, 540, "Farm");
        // With that expense at zero, the next turn's event is the matching defunded event.
        game.expenseTypeToExpense[expense].amount = 0;
        run("click advanceToNextTurn");
        Assert.Equal(eventName, game.currentTurnEvent.eventName);
        run("click cityEventPanel_decisionOne", "wait 0.1");
        // Funding it again sets the expense to 1.
        Assert.Equal(1, game.expenseTypeToExpense[expense].amount);
        Assert.Equal("Success", text("cityEventResultTitleText"));
        game.expenseTypeToExpense[expense].amount = 0;
        run("click closeCityEventResultPanel", "click closeNextTurnPanel", "click advanceToNextTurn", "click cityEventPanel_decisionTwo", "wait 0.1");
        // Declining instead adds a single effect that changes moveoutChance for 10 turns, and
        // removes the event from the list.
        CityEffect effect = game.cityEventManager.cityEffects.Single();
        Assert.Equal("moveoutChance", effect.variableToManipulate);
        Assert.Equal(10, effect.numberOfTurnsLasting);
        Assert.True(shown("nextTurnPanel"));
        Assert.DoesNotContain(game.cityEventManager.cityEvents, e => e.eventName == eventName);
    }

    [Fact]
    public void cityEffectsAlterAFieldEachTurnAndMoveOutsTakeEmployedPeople()
    {
        newGame();
        // The effect adds 5.4 to the integer cash for two turns. The three updates add 10 in
        // total, and the third, after the effect has ended, adds nothing.
        var effect = new CityEffect("Bonus", 2, game, "cash", typeof(int), 5.4f);
        var chance = new CityEffect("Chance", 1, game.cityEventManager, "moveoutChance", typeof(float), 0.6f);
        int cash = game.cash;
        effect.updateState();
        effect.updateState();
        effect.updateState();
        run("wait 0.05");
        Assert.Equal(cash + 10, game.cash);
        // After the frame wait, the finished effect compares equal to null.
        Assert.True(effect == null);
        chance.updateState();
        // A float effect leaves moveoutChance at 0.6.
        Assert.Equal(0.6f, game.cityEventManager.moveoutChance);

        Person idle = hire();
        hire();
        Person worker = hire();
        build("Farm", 960, 540, "Farm");
        game.currentBusiness.addWorker(worker);
        game.people.Remove(worker);
        // The employed worker is moved to index 1 among the three citizens.
        game.people.Insert(1, worker);
        game.cityEventManager.moveoutChance = 1f;
        game.cityEventManager.calculateCityEffects();
        // A chance of 1 takes nobody.
        Assert.Equal(3, game.people.Count);
        game.cityEventManager.moveoutChance = 2.4f;
        game.cityEventManager.calculateCityEffects();
        // A chance of 2.4 takes only the employed worker. It empties the business's workers, marks
        // that person "Abandoned Town", queues a message and resets the chance to 0.
        Assert.Equal(new[] { idle, game.people[1] }, game.people);
        Assert.Equal("Abandoned Town", worker.status);
        Assert.Empty(game.currentBusiness.workers);
        Assert.Equal(0f, game.cityEventManager.moveoutChance);
        Assert.Contains(worker.firstName + " " + worker.lastName + " moved out of Trenn.", game.dataManager.turnMessagesToAdd);
    }

    [Fact]
    public void hintsFollowTheirPriority()
    {
        Player.loadScene("game");
        run("wait 0.05");
        Hint hint = ui.hint;
        game.expenseTypeToExpense["Military"].amount = 0;
        game.expenseTypeToExpense["Infrastructure"].amount = 0;
        // The hints are ranked. Infrastructure at zero comes before Military at zero. Military
        // under 5 with a business comes before unemployed people, and a business without workers
        // also comes before them.
        Assert.StartsWith("Your Infrastructure spending", hint.hintText());
        game.expenseTypeToExpense["Infrastructure"].amount = 1;
        Assert.StartsWith("Your Military spending", hint.hintText());
        game.expenseTypeToExpense["Military"].amount = 4;
        game.people.Add(new Person());
        Assert.StartsWith("You have Unemployed People", hint.hintText());
        game.ownedBusinesses.Add(new Business("Farm") { name = "Mill" });
        Assert.StartsWith("Without military spending at 5K", hint.hintText());
        game.expenseTypeToExpense["Military"].amount = 5;
        // The named business appears in the hint text.
        Assert.StartsWith("It looks like your business, Mill, has no workers.", hint.hintText());
        game.people.Clear();
        Assert.StartsWith("It looks like you have a business but no one", hint.hintText());
        Person worker = new Person();
        game.people.Add(worker);
        game.ownedBusinesses[0].addWorker(worker);
        game.market.marketRateOfReturn = 0.1f;
        // Once no earlier hint applies, a good return rate suggests the market; an investment of
        // 50 instead suggests investing more.
        Assert.StartsWith("It looks like the Market would make you a great return", hint.hintText());
        game.market.currentInvestment = 50;
        Assert.StartsWith("Consider investing more in the market", hint.hintText());
        game.cash = 45;
        game.totalExpenseFromLastTurn = 20;
        // Cash of 45 against 20 in expenses gives the closing hint.
        Assert.StartsWith("Looks like you're doing good!", hint.hintText());
    }

    [Fact]
    public void theGameEndsOnlyAtTheLastTurnAndIsLostAtZeroCash()
    {
        Player.loadScene("game");
        game.currentTurn = 61;
        // The game ends at turn 60, and turn 61 does not count as the end.
        Assert.False(game.endOfGame());
        game.currentTurn = 60;
        Assert.True(game.endOfGame());
        game.cash = 1;
        Assert.False(game.lostGame());
        game.cash = 0;
        // A cash of 0 loses the game. In this sequence lostGame still returns true after cash is
        // raised back to 100.
        Assert.True(game.lostGame());
        game.cash = 100;
        Assert.True(game.lostGame());
    }

    [Fact]
    public void buildingIsRestrictedAtEdgesOverBuildingsWithoutCashAndAtTheLimit()
    {
        newGame();
        build("Stable", 960, 540, "One");
        // A building near the screen edge is refused, and the placement preview shows at half
        // alpha.
        run("click displayBuildPanel", "click Stable", "mouse 100 540", "key Mouse0");
        Assert.Single(game.ownedBusinesses);
        Assert.Equal(0.5f, game.currentBuildObject.GetComponent<SpriteRenderer>().color.a);
        // Placing on top of the first Stable is refused too.
        run("mouse 960 540", "key Mouse0");
        Assert.Single(game.ownedBusinesses);
        run("key Escape", "wait 0.05");
        // Escape goes back to "ingame" and removes the preview, leaving one graphic.
        Assert.Equal("ingame", game.currentMode);
        Assert.Single(Object.FindObjectsOfType<BusinessGraphic>());
        build("Stable", 1400, 540, "Two");
        run("click displayBuildPanel");
        // With two Stables built, the Stable button fades to 0.3 alpha and clicking it does not
        // start building.
        Assert.Equal(0.3f, alpha("Stable"), 3);
        run("click Stable");
        Assert.Equal("ingame", game.currentMode);
        game.cash = 100;
        run("click Farm", "mouse 960 800", "key Mouse0");
        // A Farm the city cannot afford opens the cannot-afford panel and leaves cash at 100.
        Assert.True(shown("cannotAffordPanel"));
        Assert.Equal(100, game.cash);
        run("click switchView");
        Assert.True(shown("townView"));
    }

    [Fact]
    public void aBusinessSoldAfterItsTurnRefundsEightyFivePercent()
    {
        newGame();
        game.cityEventManager.cityEvents.Clear();
        build("Hotel", 960, 540, "Inn");
        run("click advanceToNextTurn", "click closeNextTurnPanel", "wait 0.5", "click Hotel(Clone)", "click displayBusinessPanel", "click displayConfirmSellPanel");
        int cash = game.cash;
        run("click sellBusinessBuilding");
        // Selling the Hotel after a turn adds 298 to cash and sets the count of Hotels back to 0.
        Assert.Equal(cash + 298, game.cash);
        Assert.Equal(0, game.businessTypeToNumber["Hotel"]);
    }

    [Fact]
    public void aSavedPersonLeavesTheirBusinessOutAndLoadsBack()
    {
        var person = new Person { firstName = "Ann", lastName = "Lee", status = "Citizen - Employed", business = new Business("Farm") };
        string json = JsonUtility.ToJson(person);
        // The business reference is left out of the JSON, so a loaded person has a null business
        // while the other fields, the randomizer among them, come back.
        Assert.DoesNotContain("business", json);
        Person loaded = JsonUtility.FromJson<Person>(json);
        Assert.Equal("Ann", loaded.firstName);
        Assert.Equal("Citizen - Employed", loaded.status);
        Assert.Equal(person.offerAcceptanceRandomizer, loaded.offerAcceptanceRandomizer);
        Assert.Null(loaded.business);
    }
}
