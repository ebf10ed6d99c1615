/*
 * Resolves a monster attack after the player picks a decision. run rolls an invasion strength from
 * 0 to 3 and compares it with a resistance value derived from the choice. Defending gives twice
 * the Military expense amount as resistance, and surrendering gives none. A roll above the
 * resistance ends the game through gameManager.forceLostGame. Otherwise the result panel shows
 * success and a line is queued for the turn summary.
 */
using UnityEngine;

public class MonsterAttack : MonoBehaviour, ICityEvent
{
    //init
    public CityEvent cityEvent;
    public CityEventManager cityEventManager;
    public string successText = "The city was successfully saved from attack!";

    public MonsterAttack()
    {
    }
    
    //On new city event, reset class fields
    public void setCityEventManager(CityEventManager cityEventManager)
    {
        this.cityEventManager = cityEventManager;
    }

    public void setCityEvent(CityEvent cityEvent)
    {
        this.cityEvent = cityEvent;
    }

    public MonsterAttack(CityEventManager cityEventManager, CityEvent cityEvent)
    {
        this.cityEvent = cityEvent;
        this.cityEventManager = cityEventManager;
    }
    
    public void run(string decision){
        Sound.queue.Enqueue("click");
        //Roll and calculation amount resistable
        float amountResistable = 0.0f;
        float invasionStrength = Random.Range(0f, 3f);
        
        if (decision == "Attempt Defense")
        {
            Expense military;
            cityEventManager.gameManager.expenseTypeToExpense.TryGetValue("Military", out military);
            if (military.type == null)
            {
                return;
            }
            // Example: a Military amount of 1 gives a resistance of 2, so a roll of 2.5 loses. At
            // the default amount of 5, the resistance of 10 exceeds every possible roll.
            amountResistable = 2.0f*military.amount;
        }
        else if(decision == "Attempt Surrender")
        {
            amountResistable = 0.0f;
        }

        // Any decision other than the two named ones leaves resistance at 0, the same as
        // surrendering.
        if (amountResistable < invasionStrength)
        {
            Sound.setState("EndingGame");
            Sound.musicQueue.Enqueue("lostGame");
            string militaryMessage = "This could have been avoided had the military been adequately funded.";
            string surrenderMessage = "Unfortunately, there is no peaceful surrender with monsters.";
            // The middle sentence depends on the decision: surrender gets surrenderMessage, and
            // any other choice gets the military message.
            string lostText = "As night monsters from across the land broke through the city perimeter, the lives of your citizens were tragically lost. " 
            + (decision == "Attempt Surrender" ? surrenderMessage : militaryMessage) 
            + "\n\nLong into the night, screams could be heard as the town's population dwindled down to no one.\n\nFinally, locked in your home, the monsters came for you. The story ends with your death.";
            
            cityEventManager.gameManager.forceLostGame(lostText);
        }
        else
        {
            Sound.setState("InGame");
            cityEventManager.gameManager.uiManager.populateCityEventResultPanel("Success", successText);
            cityEventManager.gameManager.dataManager.turnMessagesToAdd.Add("Monsters attacked! The city was successfully saved by the military.");
            cityEventManager.gameManager.uiManager.displayCityEventResultPanel();
        }
    }
    
}
