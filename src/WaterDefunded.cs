/*
 * Resolves the defunded-water event with the same structure as the waste event, keyed by the Water
 * expense. Funding passes changeExpense the current Water amount plus one, shows the success
 * panel, and updates the Water expense row with the returned text and the Water maximum.
 * Continuing registers a CityEffect that targets moveoutChance on cityEventManager with 0.2 for 10
 * turns, then closes the result panel. Only these two decision strings remove the event from
 * cityEvents.
 */
using System.Collections.Generic;
using UnityEngine;

//for implementing a certain city event and its results.

public class WaterDefunded : MonoBehaviour, ICityEvent
{
    //init
    public CityEvent cityEvent;
    public string expenseType = "Water";
    public CityEventManager cityEventManager;
    public string successText = "Water purification and processing has been funded.";

    public void setCityEventManager(CityEventManager cityEventManager)
    {
        this.cityEventManager = cityEventManager;
    }
    
    public void setCityEvent(CityEvent cityEvent)
    {
        this.cityEvent = cityEvent;
    }

    public void run(string decision){
        if(decision == "Fund water processing"){
            Expense expense;
            cityEventManager.gameManager.expenseTypeToExpense.TryGetValue(expenseType, out expense);
            // Example: Water at its default of 1 sends 2 to changeExpense.
            string displayAmount = cityEventManager.gameManager.uiManager.changeExpense(expenseType, expense.amount + 1);
            int maxExpenseAmount;
            // TryGetValue leaves maxExpenseAmount at 0 when Water has no maximum entry.
            cityEventManager.gameManager.expenseAttributes.expenseTypeToExpenseMaximum.TryGetValue(expenseType, out maxExpenseAmount);
            
            cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Success", successText);
            cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
            cityEventManager.gameManager.uiManager.updateExpensePanel(expenseType, displayAmount, maxExpenseAmount);
            cityEventManager.cityEvents.Remove(cityEvent);
        }
        if(decision == "Continue without action"){
                // The effect is built field by field, and effectName and variableToManipulate are
                // both set to moveoutChance.
                CityEffect cityEffect = new CityEffect();
                cityEffect.objectToManipulate = cityEventManager;
                cityEffect.variableToManipulate = "moveoutChance";
                cityEffect.amountToAlter = 0.2f;
                cityEffect.effectName = "moveoutChance";
                cityEffect.numberOfTurnsLasting = 10;
                cityEventManager.cityEffects.Add(cityEffect);
                
                

                cityEventManager.gameManager.uiManager.closeCityEventResultPanel();
                
                cityEventManager.cityEvents.Remove(cityEvent);
        }
    }
    
    
}
