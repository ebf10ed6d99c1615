/*
 * Implementers receive an event and a manager through setters, and run handles a decision string.
 */
using UnityEngine;



public interface ICityEvent
{
    void setCityEvent(CityEvent cityEvent);
    void setCityEventManager(CityEventManager cityEventManager);
    void run(string decision);
}
