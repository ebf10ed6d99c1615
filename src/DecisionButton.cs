using UnityEngine;
using UnityEngine.UI;

//sets the decision button up in Unity to launch a function when clicked

public class DecisionButton : MonoBehaviour
{
    //init
    public Button currentButton;

    public CityEvent cityEvent;
    public string decision;

    void Start()
    {
        currentButton = gameObject.GetComponent<Button>();
        currentButton.onClick.AddListener(PassDecision);
    }

    void PassDecision()
    {
        // The decision is stored on the event and queued, not run at once; whatever drains
        // City.events does the rest.
        cityEvent.chosenDecision = decision;
        City.events.Enqueue(cityEvent);
    }
}
