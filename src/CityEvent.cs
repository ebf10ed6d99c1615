using System;
using System.Collections.Generic;

public class CityEvent {
    public string eventName = "City Event";
    public string uiPanelTitle =  "An Event Has Occurred!";
    public string uiPanelDescription; // what's displayed in the eent pop up panel
    public List<string> availableDecisions; // pieces of text for decisions for the pop up panel
    public string chosenDecision; // decision that is chosen
    public Dictionary<string, List<CityEffect>> decisionToOutcomeEffects; // which city effects get applied by what decision was chosen
    public float chanceOfEvent = .05f;
    public CityEventManager cityEventManager;

    public CityEvent(CityEventManager cityEventManager){
        this.cityEventManager = cityEventManager;
    }

    public void run(){
        // eventName must be the exact name of a class implementing ICityEvent with a parameterless
        // constructor; otherwise GetType returns null and creation fails.
        ICityEvent eventType = (Activator.CreateInstance(Type.GetType(eventName)) as ICityEvent);
        eventType.setCityEvent(this);
        eventType.setCityEventManager(cityEventManager);
        eventType.run(chosenDecision);
    }
}
