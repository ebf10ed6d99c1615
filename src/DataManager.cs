/*
 * Records a snapshot of the game state for each logged turn and turns the difference between
 * consecutive snapshots into a text summary for the turn-summary paginator. logTurn copies values
 * and list contents from gameManager into a new Turn and appends it to turnData. From the third
 * snapshot on, it calls turnMessage to compare the new turn with the entry before it. Event
 * handlers add lines to turnMessagesToAdd during a turn, and turnMessage appends and then clears
 * them. getPopulationGain and getIncomeGain compare live gameManager values against a stored
 * snapshot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Snapshot of one turn. The lists are created here so logTurn can fill them with AddRange, and
    /// later Add or Remove calls on gameManager's lists do not change which entries a stored turn
    /// holds.
    /// </summary>
    public class Turn{
        public int turnNumber;
        public int cash;
        public List<Person> people;
        public int peopleCount;
        public List<Person> availablePeople;
        public List<Business> ownedBusinesses;
        public List<BusinessGraphic> businessLocations;
        public float marketRateOfReturn;
        public int currentMarketInvestment;
        /// <summary>
        /// Filled only by turnMessage, so it stays null for any turn that was never compared with
        /// an earlier one.
        /// </summary>
        public string turnMessage;

        public Turn(){
            this.people = new List<Person>();
            this.availablePeople = new List<Person>();
            this.ownedBusinesses = new List<Business>();
            this.businessLocations = new List<BusinessGraphic>();
        }
    }

    public GameManager gameManager;
    public UIManager uiManager;
    public List<Turn> turnData = new List<Turn>();

    public List<string> turnMessagesToAdd = new List<string>(50);
    public TurnSummaryPaginator turnSummaryPaginator;

    void Awake()
    {
        // The paginator holds the same list object, so turns appended later are visible to it
        // without another assignment.
        turnSummaryPaginator.turnData = turnData;
    }

    public void logTurn(){
        //initialize a new turn with values of current turn
        Turn turn = new Turn();
        turn.turnNumber = gameManager.currentTurn;
        turn.cash = gameManager.cash;
        turn.people.AddRange(gameManager.people);
        turn.availablePeople.AddRange(gameManager.availablePeople);
        turn.peopleCount = gameManager.people.Count;
        turn.ownedBusinesses.AddRange(gameManager.ownedBusinesses);
        turn.marketRateOfReturn = gameManager.market.marketRateOfReturn;
        turn.currentMarketInvestment = (int)gameManager.market.currentInvestment;

        turnData.Add(turn);

        // With three snapshots, previousTurnIndex is 1 and the new turn is compared with
        // turnData[1]. With one or two snapshots the index is at most 0, so no message is built
        // and turnMessagesToAdd is not cleared.
        int previousTurnIndex = turnData.Count - 2;
        if(previousTurnIndex > 0){
            turnMessage(turn, turnData[previousTurnIndex]); //method to evaluate and create a message on the state of changes in turns
        }
        turnSummaryPaginator.turnData = turnData;
    }

    public string turnMessage(Turn turn, Turn previousTurn){
        string turnMessage = "Turn " + turn.turnNumber + "\n\n";
        // The header is kept in turnMessage so the check below can tell whether any change line
        // was added.
        string fullTurnMessage = turnMessage;
        string toString = " to ";
        string currencySymbol = "K";

        //population message
        if(turn.people.Count > previousTurn.people.Count){
            fullTurnMessage = fullTurnMessage + 
                "The City of Trenn's population increased by " + (turn.people.Count - previousTurn.people.Count) + ".\n";
        } else if(turn.people.Count < previousTurn.people.Count){
            fullTurnMessage = fullTurnMessage + 
                "The City of Trenn's populaton decreased by " + (previousTurn.people.Count - turn.people.Count) + ".\n";
        }

        //cash message
        string cashMessagePart = previousTurn.cash + currencySymbol + toString + turn.cash + currencySymbol + ".\n";
        if(turn.cash > previousTurn.cash){
            fullTurnMessage = fullTurnMessage + 
                "City cash increased from " + cashMessagePart;
        }
        if(turn.cash < previousTurn.cash){
            fullTurnMessage = fullTurnMessage + 
                "City cash decreased from " + cashMessagePart;
        }

        //market message
        string marketMessagePart = previousTurn.currentMarketInvestment + currencySymbol + toString + turn.currentMarketInvestment + currencySymbol + ".\n";
        if(turn.currentMarketInvestment > previousTurn.currentMarketInvestment){
            fullTurnMessage = fullTurnMessage + 
                "City market investment increased from " + marketMessagePart;
        }
        if(turn.currentMarketInvestment < previousTurn.currentMarketInvestment){
            fullTurnMessage = fullTurnMessage + 
                "City market investment decreased from " + marketMessagePart;
        }
        if(fullTurnMessage == turnMessage)
        {
            fullTurnMessage += "No changes in cash, market holdings, or population.\n";
        }

        // Queued event lines go after the change lines and after any no-change line, one per line.
        // They are cleared so they appear only in this turn's summary.
        foreach(string message in turnMessagesToAdd)
        {
            fullTurnMessage += message;
            fullTurnMessage += "\n";
        }
        turnMessagesToAdd.Clear();

        turn.turnMessage = fullTurnMessage;
        return fullTurnMessage;
    }

    public int getPopulationGain(){
        int currentPopulation = gameManager.people.Count;
        // Index currentTurn - 1 is the snapshot logged at the end of the turn before the one just played.
        int lastPopulation = turnData[gameManager.currentTurn - 1].peopleCount;
        // Positive means growth: 12 people now against a logged count of 10 returns 2. turnData
        // must hold at least currentTurn entries, or the index throws.
        return currentPopulation - lastPopulation;
    }

    public int getIncomeGain(){
        int currentCash = gameManager.cash;
        // Compares against the same logged turn as getPopulationGain.
        int lastCash = turnData[gameManager.currentTurn - 1].cash;
        return currentCash - lastCash;
    }
}
