/*
 * Resolves the Rosper trade offer. Accepting registers a CityEffect with cityEventManager and
 * queues a summary line describing 5K income per turn for 10 turns. Declining only fills the
 * result panel. In both cases the event is removed from cityEvents and the result panel is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class RosperTradeDeal : MonoBehaviour, ICityEvent
{
    //init
    public CityEventManager cityEventManager;
    public CityEvent cityEvent;
    public string successText = "Trade deal secured!";
    public string rejectedText = "Trade deal rejected!";

    //On new city event, reset class fields
    public void setCityEventManager(CityEventManager cityEventManager)
    {
        this.cityEventManager = cityEventManager;
    }

    public void setCityEvent(CityEvent cityEvent)
    {
        this.cityEvent = cityEvent;
    }

    public void run(string decision)
    {
        Sound.queue.Enqueue("click");
        Sound.setState("InGame");
        if (decision == "Make the deal")
        {
            CityEffect cityEffect = new CityEffect("RosperTradeBenefit", 10, cityEventManager.gameManager, "cash", typeof(int), 5f);
            cityEventManager.cityEffects.Add(cityEffect);
            cityEventManager.gameManager.dataManager.turnMessagesToAdd.Add("Trenn entered the Rosper Trade Deal, yielding 5K income each turn for 10 turns.");
            cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Success", successText);
        }
        // This is a separate if, not an else. A decision matching neither string fills no panel
        // text, but it still removes the event and shows the panel.
        if (decision == "Avoid trade")
        {
            cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Rejected", rejectedText);
        }
        cityEventManager.cityEvents.Remove(cityEvent);
        cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
    }
}
