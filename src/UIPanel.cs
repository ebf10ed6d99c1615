using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script that always goes with a UIPanel to name the panel.
/// </summary>
public class UIPanel : MonoBehaviour
{
    [SerializeField]
    public string panelName;

    /// <summary>
    /// Names of panels meant to stay open alongside this one; starts empty.
    /// </summary>
    public List<string> otherPanelsRemainActive = new List<string>();
}
