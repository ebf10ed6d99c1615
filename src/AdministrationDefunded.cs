/*
 * Resolves the player's answer to an administration funding event: CityEvent.run builds this
 * handler, passes in the event and manager through the two setters, then calls run with the chosen
 * decision text. Funding raises the Administration expense by one step and reports success.
 * Continuing instead adds a ten-turn CityEffect that pushes the manager's moveoutChance up by 0.2
 * each turn. Both branches remove the event from cityEvents, so calculateEvents can no longer
 * select it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AdministrationDefunded : MonoBehaviour, ICityEvent {
    public string expenseType = "Administration";
    public string successText = "Administration has been funded.";
    public CityEvent cityEvent;
    public CityEventManager cityEventManager;

    public void setCityEventManager(CityEventManager cityEventManager){
        this.cityEventManager = cityEventManager;
    }

    public void setCityEvent(CityEvent cityEvent){
        this.cityEvent = cityEvent;
    }

    /// <summary>
    /// The decision must match the button text exactly; any other string changes nothing and leaves
    /// the event in the list.
    /// </summary>
    public void run(string decision){
        // fund administration
        if(decision == "Fund administration"){
            Expense expense;
            cityEventManager.gameManager.expenseTypeToExpense.TryGetValue(expenseType, out expense);
            // The string returned by changeExpense is what updateExpensePanel shows next to the
            // maximum.
            string amount = cityEventManager.gameManager.uiManager.changeExpense(expenseType, expense.amount+1);
            int max;
            cityEventManager.gameManager.expenseAttributes.expenseTypeToExpenseMaximum.TryGetValue(expenseType, out max);
            cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Success", successText);
            cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
            cityEventManager.gameManager.uiManager.updateExpensePanel(expenseType, amount, max);
            cityEventManager.cityEvents.Remove(cityEvent);
        }

        // continue without decision - raise the moveout chance
        if(decision == "Continue without action"){
            CityEffect increaseMoveout = new CityEffect();
            increaseMoveout.objectToManipulate = cityEventManager;
            increaseMoveout.variableToManipulate = "moveoutChance";
            // Updates run before the moveout check each turn, so after about six turns the sum
            // passes 1 (for example 1.2), one person is moved out and the chance resets to 0.
            increaseMoveout.amountToAlter = 0.2f;
            increaseMoveout.effectName = "moveoutChance";
            increaseMoveout.numberOfTurnsLasting = 10;
            cityEventManager.cityEffects.Add(increaseMoveout);
            cityEventManager.gameManager.uiManager.closeCityEventResultPanel();
            cityEventManager.cityEvents.Remove(cityEvent);
        }
    }
}
