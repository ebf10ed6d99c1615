/*
 * Resolves a crime-rate event through the same ICityEvent steps as the other event handlers: the
 * setters supply the event and manager, then run receives the chosen text. Raising military sets
 * the Military expense to 5 and updates its panel. Doing nothing only shows a warning. Both
 * branches return the sound state to InGame, remove the event from the manager's list and display
 * the result panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrimeRate : MonoBehaviour, ICityEvent {
    public CityEvent cityEvent;
    public CityEventManager cityEventManager;
    public string increaseText = "Military spending increased to 5K";
    public string doNothingText = "The city administrators have quietly become silent with doubtful expressions on their faces. They seem to fear this will not end well for the city.";

    /// <summary>
    /// Needed for construction by type name, as CityEvent.run does with Activator.CreateInstance;
    /// the setters then fill both fields.
    /// </summary>
    public CrimeRate() {
    }

    public CrimeRate(CityEventManager cityEventManager, CityEvent cityEvent) {
        this.cityEvent = cityEvent;
        this.cityEventManager = cityEventManager;
    }

    public void setCityEventManager(CityEventManager cityEventManager){
        this.cityEventManager = cityEventManager;
    }

    public void setCityEvent(CityEvent cityEvent){
        this.cityEvent = cityEvent;
    }

    public void run(string decision){
        // The click sound is queued for every call, including text that matches neither branch.
        Sound.queue.Enqueue("click");
        // up military to 5k
        if(decision == "Increase Military to 5K"){
            Expense military;
            cityEventManager.gameManager.expenseTypeToExpense.TryGetValue("Military", out military);
            // If the lookup yields an expense with no type, the method returns before it touches
            // the event list or any panel.
            if(military.type == null){
                return;
            }
            // Sets rather than adds, so the amount becomes 5 whatever it was, matching the "5"
            // passed to the panel.
            military.amount = 5;
            cityEventManager.gameManager.cityEventManager.cityEvents.Remove(cityEvent);
            int max;
            cityEventManager.gameManager.expenseAttributes.expenseTypeToExpenseMaximum.TryGetValue("Military", out max);
            cityEventManager.gameManager.uiManager.updateExpensePanel("Military", "5", max);
            Sound.setState("InGame");
            cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Success", increaseText);
            cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
        }

        // do nothing
        if(decision == "Do nothing"){
            Sound.setState("InGame");
            cityEventManager.gameManager.cityEventManager.cityEvents.Remove(cityEvent);
            cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Doubt Spreads", doNothingText);
            cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
        }
    }
}
