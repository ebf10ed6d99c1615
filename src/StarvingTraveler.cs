/*
 * Resolves the starving traveler event. Providing aid costs 1 cash. On a roll of about 10%, and
 * only when the city has people and businesses, it becomes the murder of the first listed citizen
 * plus a happiness drop among available people; otherwise it reports success. Turning the traveler
 * away exiles the first citizen and lowers the remaining citizens' happiness. With no citizens, it
 * applies the same drop to available people instead. murder and knockHappiness work on the people
 * and availablePeople lists held by gameManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarvingTraveler : MonoBehaviour, ICityEvent
{
    //init
    public CityEventManager cityEventManager;
    public CityEvent cityEvent;
    public string harborText = "The traveler was immensely grateful for your help. \n\nAfter recovering from their journey, they have chosen to press on to their original destination west of Trenn.";
    /// <summary>
    /// The {} placeholder is filled with a name through string.Replace, not string.Format.
    /// </summary>
    public string spyText = "The traveler appears to have been a Morkrake, a wicked shape shifting monster from the north mountains, capable of taking on other forms. It has murdered {} and retreated back into the wilderness. \n\nThe town mourns this loss.";
    public string exileText = "The people of Trenn are appalled by your refusal to help the starving traveler. {} has chosen to leave the city entirely over this matter. In addition, happiness across the down has been dampened as the citizens fear they may be ruled under a tyrant.";
    public string zeroPopulationExileText = "Struggling to turn around and weakly make their way from where they came, the starving traveler vowed to spread word of what they see as your heinous cruelty. Those who are available to move to Trenn view your act as despicable, and are repulsed. They will hesitate to move to Trenn going forward.";

    //On new city event, reset class fields
    public void setCityEventManager(CityEventManager cityEventManager)
    {
        this.cityEventManager = cityEventManager;
    }

    public void setCityEvent(CityEvent cityEvent)
    {
        this.cityEvent = cityEvent;
    }

    public void run(string decision){
        Sound.queue.Enqueue("click");
        Sound.setState("InGame");
        if(decision == "Provide Aid"){
            cityEventManager.gameManager.cash -= 1;
            float chanceOfKilled = 0.1f;
            // The random roll is checked first. Both people and owned businesses must be
            // non-empty, and murder relies on people[0] existing.
            if (Random.Range(0f, 1f) < chanceOfKilled && cityEventManager.gameManager.people.Count > 0 && cityEventManager.gameManager.ownedBusinesses.Count > 0) {
                knockHappiness();
                string nameOfMurdered = murder();
                cityEventManager.gameManager.dataManager.turnMessagesToAdd.Add(nameOfMurdered + " was murdered by Morkrake, a shape shifting monster that posed as a starving traveler.");
                cityEventManager.gameManager.uiManager.populateCityEventResultPanel("A Murder!", spyText.Replace("{}", nameOfMurdered));
            }else {
                cityEventManager.gameManager.dataManager.turnMessagesToAdd.Add("A starving traveler was grateful for our aid and has moved on in their journey.");
                cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Success", harborText);
            }
            cityEventManager.gameManager.uiManager.updateTopBar();
            Sound.setState("InGame");
            cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
        }
        if(decision == "Turn Them Away"){
            // Turning the traveler away exiles people[0] and lowers every citizen's happiness.
            if (cityEventManager.gameManager.people.Count > 0) {
                string exileString = exileText.Replace("{}", cityEventManager.gameManager.people[0].firstName + " " + cityEventManager.gameManager.people[0].lastName);
                Person exiled = cityEventManager.gameManager.people[0];
                if (exiled.business != null) {
                    exiled.business.removeWorker(exiled);
                }
                exiled.status = "Abandoned Town";
                cityEventManager.gameManager.people.Remove(exiled);
                foreach (Person p in cityEventManager.gameManager.people) {
                    // Happiness drops by 10 only if the result stays above 0: 25 becomes 15, but
                    // 10 stays 10. The exiled person was already removed, so they are not
                    // affected.
                    if ((p.happiness - 10) > 0) {
                        p.happiness -= 10;
                    }
                }
                cityEventManager.gameManager.uiManager.updateTopBar();
                cityEventManager.gameManager.dataManager.turnMessagesToAdd.Add("The inhabitants of Trenn were appalled at your cruelty in turning away a starving traveler.");
                cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Fear and Disgust!", exileString);
            }else {
                knockHappiness();
                cityEventManager.gameManager.dataManager.turnMessagesToAdd.Add("Reputation of Trenn has spread as cruel to outsiders due to turning away a starving traveler.");
                cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Fear and Disgust!", zeroPopulationExileText);
            }
        }
        // The event is removed and the panel is shown after either branch, and an unmatched
        // decision still reaches this point.
        cityEventManager.cityEvents.Remove(cityEvent);
        cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
    }

    /// <summary>
    /// Removes people[0] from the city and returns their full name, so callers must make sure the
    /// list is not empty. If that person owned their business, ownership passes to another citizen
    /// with the same business. When several citizens qualify, the loop keeps the last one in list
    /// order. When none qualify, owner stays null.
    /// </summary>
    public string murder() {
        Person murdered = cityEventManager.gameManager.people[0];
        murdered.status = "Deceased";
        string murderedNameString = murdered.firstName + " " + murdered.lastName;
		if(murdered.business != null) {
			Business PersonBusiness = murdered.business;
			bool wasOwner = PersonBusiness.owner == murdered;
			if (wasOwner) {
				murdered.business.owner = null;
			}
			// The worker count is lowered for any worker, owner or not, before the business link
			// is cleared.
			murdered.business.numberOfWorkers -= 1;
			murdered.business = null;
			if (wasOwner && cityEventManager.gameManager.people.Count > 1) {
				for (int j = 0; j < cityEventManager.gameManager.people.Count; j++) {
					Person p = cityEventManager.gameManager.people[j];
					if (p != murdered && p.business == PersonBusiness) {
						PersonBusiness.owner = p;
					}
				}
			}
		}
        cityEventManager.gameManager.people.Remove(murdered);
        murdered.business = null;
        return murderedNameString;
    }

    /// <summary>
    /// Works on availablePeople, not on city residents. Happiness follows the same above-0 rule as
    /// the exile branch, and comfortableAtCash rises by 10 for every person regardless.
    /// </summary>
    public void knockHappiness() {
        foreach (Person p in cityEventManager.gameManager.availablePeople) {
            if ((p.happiness - 10) > 0) {
                p.happiness -= 10;
            }
            p.comfortableAtCash += 10;
        }
    }
}
