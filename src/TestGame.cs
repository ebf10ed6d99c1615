/*
 * Drives GameManager from coroutines to exercise game logic and record results in inspector
 * fields. Start finds the GameManager and runs only testEndgameCityEventBug, which sets cash to
 * 10000 and advances 58 turns, one per frame. testCityEventRandomization tallies the outcomes of
 * repeated calculateEvents calls. testIncome builds a set of businesses with createBusiness, then
 * samples cash every ten turns while mimicking market investment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestGame : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // The GameManager is looked up at Start, replacing any value assigned in the inspector;
        // every test reads it.
        gameManager = FindObjectOfType<GameManager>();
        StartCoroutine(testEndgameCityEventBug());
    }

    // Test game variables
    public GameManager gameManager;
    private BuildOptionGraphic buildOptionGraphic = new BuildOptionGraphic();

    // Data to view in inspect panel
    public int businessesOwned;
    /// <summary>
    /// testIncome fills each field when currentTurn equals the number in its name, sampling cash
    /// before that turn advances.
    /// </summary>
    public int cashAtTurn10;
    public int cashAtTurn20;
    public int cashAtTurn30;
    public int cashAtTurn40;
    public int cashAtTurn50;
    public int cashAtTurn60;
    public bool cashWentToZero;
    public int marketInvestment;

    // Utility methods
    public Business createBusiness(string type) {
        Business newBusiness = new Business(type);
        // Add worker 
        Person person = new Person();
        gameManager.people.Add(person);
        newBusiness.addWorker(person);
        // Buy out business we made
        int baseBuyoutPriceForBusinessType = 0;
        // TryGetValue leaves 0 when the type has no entry, so an unknown type sets
        // currentBuyoutPrice to 0 before updateCashFromBuildingBuy runs. The business is returned
        // without being added to ownedBusinesses, and callers add it themselves.
        gameManager.businessTypeToBaseBuyoutPrice.TryGetValue(type, out baseBuyoutPriceForBusinessType);
        gameManager.currentBuyoutPrice = baseBuyoutPriceForBusinessType;
        gameManager.updateCashFromBuildingBuy();
        return newBusiness;
    }

    public IEnumerator testEndgameCityEventBug() {
        int numberOfTurnsToSpeed = 58;
        gameManager.cash = 10000;

        for (int i = 0; i < numberOfTurnsToSpeed; i++) {
            // The coroutine yields between turns, so per-frame updates run between consecutive
            // turns.
            gameManager.nextTurn();
            yield return null;
        }        

        yield return null;
        
    }
    
    public IEnumerator testCityEventRandomization() {
        int numberOfShots = 10000;
        int numberOfMonsterAttacks = 0;
        int numberOfStarvingTraveler = 0;

        CityEventManager cityEventManager = gameManager.cityEventManager;

        // Each call takes one frame, 10000 frames in all. A null result or any other event name
        // counts toward neither tally.
        for (int i = 0; i < numberOfShots; i++) {
            CityEvent cityEvent = cityEventManager.calculateEvents();
            if (cityEvent != null) {
                if (cityEvent.eventName == "MonsterAttack") {
                    numberOfMonsterAttacks++;
                } else if (cityEvent.eventName == "StarvingTraveler") {
                    numberOfStarvingTraveler++;
                }
            }
            yield return null;
        }
        print("numberOfMonsterAttacks: " + numberOfMonsterAttacks + "\n" +
              "numberOfStarvingTraveler: " + numberOfStarvingTraveler);
        yield return null;
    }

    public IEnumerator testIncome() {
        // To change the elif block to test the algorithm we will watch how it works for 
        // 60 turns
        var businesses = new List<Business>();
        // The 400 is taken before createBusiness applies buyout prices for six farms and two
        // stables.
        gameManager.cash -= 400;

        int numFarms = 6;
        int numStables = 2;
        for (int i = 0; i < numFarms; i++) {
            businesses.Add(createBusiness("Farm"));
        }
        for (int i = 0; i < numStables; i++) {
            businesses.Add(createBusiness("Stable"));
        }

        // This replaces the owned list outright, so businesses owned before the test drop out of
        // it.
        gameManager.ownedBusinesses = businesses;
        businessesOwned = gameManager.ownedBusinesses.Count;
        
        int maxTurns = 60;
        bool investmentActionTaken = false;

        for (int i = 0; i < maxTurns; i++) {
            // This mimics the game manager's behavior for player investing in the market
            if (gameManager.totalIncomeFromLastTurn > 5) {
                gameManager.market.addInvestment(5);
            }
            
            // Take action based on accumulated investment
            marketInvestment = (int) gameManager.market.currentInvestment;
            // Fires once: when investment first exceeds 1200, it sells 1000 of stock and adds a
            // Weapons business. investmentActionTaken blocks repeats.
            if (gameManager.market.currentInvestment > 1200f && !investmentActionTaken) {
                print("Buying weapons maker... ");
                print("gameManager.cash: " + gameManager.cash);
                print("currentInvestment: " + gameManager.market.currentInvestment);

                gameManager.sellStock(1000);
                gameManager.ownedBusinesses.Add(createBusiness("Weapons"));
                investmentActionTaken = true;
                businessesOwned = gameManager.ownedBusinesses.Count;
            }

            // Track if cash went to zero
            if (gameManager.cash <= 0) {
                cashWentToZero = true;
            }
            
            // Log cash at intervals
            if (gameManager.currentTurn == 10) {
                cashAtTurn10 = gameManager.cash;
            }
            if (gameManager.currentTurn == 20) {
                cashAtTurn20 = gameManager.cash;
            }
            if (gameManager.currentTurn == 30) {
                cashAtTurn30 = gameManager.cash;
            }
            if (gameManager.currentTurn == 40) {
                cashAtTurn40 = gameManager.cash;
            }
            if (gameManager.currentTurn == 50) {
                cashAtTurn50 = gameManager.cash;
            }
            if (gameManager.currentTurn == 60) {
                cashAtTurn60 = gameManager.cash;
            }
            // Go to next turn
            gameManager.nextTurn();
        }
        yield return null;
    }
}
