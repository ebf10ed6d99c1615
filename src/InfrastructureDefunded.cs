/*
 * Resolves an infrastructure funding event the same way the administration event is handled: the
 * setters receive the event and manager, then run acts on the chosen text. Funding raises the
 * Infrastructure expense by one step and shows a success result. Continuing adds a ten-turn
 * CityEffect on moveoutChance and closes the result panel. In either branch the event leaves
 * cityEvents and is not offered again.
 */
using UnityEngine;

public class InfrastructureDefunded : MonoBehaviour, ICityEvent {
    public string expenseType = "Infrastructure";
    public string successText = "Infrastructure has been funded.";

    public CityEvent cityEvent;
    public CityEventManager cityEventManager;

    public void setCityEventManager(CityEventManager cityEventManager){
        this.cityEventManager = cityEventManager;
    }

    public void setCityEvent(CityEvent cityEvent){
        this.cityEvent = cityEvent;
    }

    public void run(string decision){
        // fund infrastructure
        if(decision == "Fund infrastructure"){
            Expense expense;
            cityEventManager.gameManager.expenseTypeToExpense.TryGetValue(expenseType, out expense);
            // Raises the current amount by one step, for example 2 becomes 3; the returned string
            // is what the expense panel displays.
            string amount = cityEventManager.gameManager.uiManager.changeExpense(expenseType, expense.amount+1);
            int max;
            cityEventManager.gameManager.expenseAttributes.expenseTypeToExpenseMaximum.TryGetValue(expenseType, out max);
            cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Success", successText);
            cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
            cityEventManager.gameManager.uiManager.updateExpensePanel(expenseType, amount, max);
            cityEventManager.cityEvents.Remove(cityEvent);
        }

        // continue without getting it funded - raise the moveout chance
        if(decision == "Continue without action"){
            CityEffect increaseMoveout = new CityEffect();
            increaseMoveout.objectToManipulate = cityEventManager;
            increaseMoveout.variableToManipulate = "moveoutChance";
            // Ten updates of 0.2 add 2.0 in total, but each time the chance passes 1 the moveouts
            // are triggered and it resets to 0.
            increaseMoveout.amountToAlter = 0.2f;
            increaseMoveout.effectName = "moveoutChance";
            increaseMoveout.numberOfTurnsLasting = 10;
            cityEventManager.cityEffects.Add(increaseMoveout);
            // No result text is shown on this path; any open result panel is closed instead.
            cityEventManager.gameManager.uiManager.closeCityEventResultPanel();
            cityEventManager.cityEvents.Remove(cityEvent);
        }
    }
}
