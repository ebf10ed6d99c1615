using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CityEventManager : MonoBehaviour {
	public GameManager gameManager;
	public List<CityEffect> cityEffects; // list of city effects currently operating on the city, which get updated every turn
	public List<CityEvent> cityEvents; // list of all available city events
	public CityEvent topEvent = null; // used for calculating all available events and picked the most likely one
	public CityEvent previousEvent = null; // used ofr calculating all available evnet and picking most likely one
	public float diceRoll = 0.5f; // roll used to determine whether or not event gets triggered
	public float moveoutChance = 0f;

	// Use this for initialization
	void Start () {
		City.initializeCityQueues();
		// The coroutine starts before events load, but it only drains the City queues, which exist
		// by this point.
		StartCoroutine(processCityDecisions()); // run all queued events as coroutine
		initializeCityEvents();
		loadCityEvents();
	}
	
    public void initializeCityEvents(){
        cityEvents = new List<CityEvent>(128);
    }

	/// <summary>
	/// One roll is shared by all events; an event qualifies when its chance exceeds the roll. A
	/// roll of 0.3 therefore only admits the 0.4 trade deal.
	/// </summary>
	public CityEvent calculateEvents(){
		// random dice roll
		diceRoll = UnityEngine.Random.Range(0f, 1f);	

		// list of which events occur
		List<CityEvent> selectedEvents = new List<CityEvent>();

		// if no events exist return nothing
		if(cityEvents == null){
			return null;
		}

		// go through all events, check occurring state
		for(int i = 0; i < cityEvents.Count; i++){
			CityEvent cityEvent = cityEvents[i];
			if(cityEvent.chanceOfEvent > diceRoll){
				selectedEvents.Add(cityEvent);
			}
		}

		previousEvent = null;
		topEvent = null;

		// pick among the events with previous and top events, using higher chance of event
		for(int i = 0; i < selectedEvents.Count; i++){
			CityEvent cityEvent = selectedEvents[i];
			if(previousEvent == null){
				previousEvent = cityEvent;
			}
			if(topEvent == null){
				topEvent = cityEvent;
			}

			// The highest chance wins. An exact tie with the current top event ends the search
			// with a random pick from all qualified events.
			if(cityEvent.chanceOfEvent > topEvent.chanceOfEvent){
				topEvent = cityEvent;
			} else if (cityEvent != topEvent && cityEvent.chanceOfEvent == topEvent.chanceOfEvent){
				int index = UnityEngine.Random.Range(0, selectedEvents.Count);
				topEvent = selectedEvents[index];
				break;
			}
		}

		if(selectedEvents.Count == 0){
			return null;
		}

		// return selected event
		if(topEvent.eventName != null){
			return topEvent;
		} else{
			return null;
		}
	}

	/// <summary>
	/// Effects run first so this turn's moveoutChance increase counts. Moveouts need the chance
	/// above 1: each 0.2 effect needs six turns of stacking to pass 1.
	/// </summary>
	public void calculateCityEffects(){

		if(cityEffects.Count > 0){
			for(int i = 0; i < cityEffects.Count; i++){
				CityEffect cityEffect = cityEffects[i];
				cityEffect.updateState();
			}
		}

		if(moveoutChance > 1f){
			int numberOfPeopleToMoveout = Mathf.RoundToInt(moveoutChance);
			if(gameManager.people.Count == 1 && numberOfPeopleToMoveout > 1){
				numberOfPeopleToMoveout = 1;
			}
			triggerMoveouts(numberOfPeopleToMoveout);
		}
	}

	/// <summary>
	/// Takes people from the front of the list, but only employed people leave, so fewer than
	/// requested may go. Asking for more than the population moves nobody. The chance always resets
	/// to 0, so effects must build it up again.
	/// </summary>
	public void triggerMoveouts(int numberOfPeopleToMoveout){
		if(gameManager.people.Count == 0){
			return;
		}

		List<Person> movedoutPeople = new List<Person>();

		if(numberOfPeopleToMoveout <= gameManager.people.Count){
			for(int i = 0; i < numberOfPeopleToMoveout; i++){
				Person person = gameManager.people[i];
				if(person.business != null){
					person.business.removeWorker(person);	
					person.status = "Abandoned Town";
					movedoutPeople.Add(person);

					string dataToAdd = person.firstName + " " + person.lastName + " moved out of Trenn.";
					gameManager.dataManager.turnMessagesToAdd.Add(dataToAdd);
				}
			}

			if(movedoutPeople.Count > 0){
				foreach(Person moveoutPerson in movedoutPeople){
					// Removal happens after the loop so the indexed walk over people is not
					// disturbed.
					gameManager.people.Remove(moveoutPerson);
				}
				gameManager.uiManager.updateTopBar();
			}
		}

		moveoutChance = 0f;
	}

    /// <summary>
    /// Only seeds the events when the list is empty. eventName must match a class name used by
    /// CityEvent.run.
    /// </summary>
    public List<CityEvent> loadCityEvents(){
        if(cityEvents.Count == 0){
			// monster attack - decision 1
			List<string> monsterAttackDecisionOneTexts = new List<string>();
			monsterAttackDecisionOneTexts.Add("Attempt Defense");
			monsterAttackDecisionOneTexts.Add("Attempt Surrender");
            CityEvent monsterAttackCityEvent = new CityEvent(this);
			monsterAttackCityEvent.eventName = "MonsterAttack";
			monsterAttackCityEvent.uiPanelTitle = "Monsters Are Attacking!";
			monsterAttackCityEvent.uiPanelDescription = "What should we do?";
			monsterAttackCityEvent.availableDecisions = monsterAttackDecisionOneTexts;
			monsterAttackCityEvent.chanceOfEvent = 0.08f;
            cityEvents.Add(monsterAttackCityEvent);

			// starving travelers - decision 2
            string starvingTravelerDecisionTwoText = "A traveler has arrived in Trenn requesting aid. They appear thin and pale: clearly they have been without proper food and water for many days. It will cost 1K to provide them with temporary fresh meals and temporary shelter for this turn. Turning them away in their current condition would lead to starvation and death quickly. \n\nAlternatively, they could be a security risk. \n\nWhat should we do?";
			List<string> starvingTravelerDecisionTwoTexts = new List<string>();
			starvingTravelerDecisionTwoTexts.Add("Provide Aid");
			starvingTravelerDecisionTwoTexts.Add("Turn Them Away");
            CityEvent starvingTravelerCityEvent = new CityEvent(this);
			starvingTravelerCityEvent.eventName = "StarvingTraveler";
			starvingTravelerCityEvent.uiPanelTitle = "Starving Traveler Arrives";
			starvingTravelerCityEvent.uiPanelDescription = starvingTravelerDecisionTwoText;
			starvingTravelerCityEvent.availableDecisions = starvingTravelerDecisionTwoTexts;
			starvingTravelerCityEvent.chanceOfEvent = 0.08f;
            cityEvents.Add(starvingTravelerCityEvent);

			// rosper trade deal - decision 3
			string trenTradeDecisionThreeText = "The city of Rosper has proposed a trade deal with your city. This deal would yield 5K additional income to the city holdings per turn for 10 turns.\n\nShould we take the deal?";
			List<string> trenTradeDecisionThreeTexts = new List<string>();
			trenTradeDecisionThreeTexts.Add("Make the deal");
			trenTradeDecisionThreeTexts.Add("Avoid trade");
			CityEvent trenTradeCityEvent = new CityEvent(this);
			trenTradeCityEvent.eventName = "RosperTradeDeal";
			trenTradeCityEvent.uiPanelTitle = "Trade Deal with City of Rosper";
			trenTradeCityEvent.uiPanelDescription = trenTradeDecisionThreeText;
			trenTradeCityEvent.availableDecisions = trenTradeDecisionThreeTexts;
			trenTradeCityEvent.chanceOfEvent = 0.4f;
			cityEvents.Add(trenTradeCityEvent);
		}

        return cityEvents;
    }

    // run and track city events
    public IEnumerator processCityDecisions(){
        while (true) {
			// if events triggered, run event then remove it from queue
			if (City.events.Count > 0 && City.events.Peek() != null) {
				CityEvent cityEvent = (CityEvent)City.events.Dequeue();
				cityEvent.run();
				yield return null;
			}

			// if events have changed, show a results screen
			if (City.eventResults.Count > 0 && City.eventResults.Peek() != null) {
				CityEventResult cityEventResult = (CityEventResult)City.eventResults.Dequeue();
				gameManager.uiManager.populateCityEventResultPanel(cityEventResult.uiPanelTitle, cityEventResult.uiPanelDescription);
				gameManager.uiManager.displayCityEventResultPanel();
			}
			yield return new WaitForSeconds(0.05f);
		} // end while
    }

} // CityEventManager
