/*
 * Holds two text fields, a title and a description, named for a UI panel.
 */
using UnityEngine;


public class CityEventResult
{
    public string uiPanelTitle;
    public string uiPanelDescription;
}
