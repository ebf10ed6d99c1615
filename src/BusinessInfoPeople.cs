/*
 * Only holds inspector references: five employee slots, each a GameObject with its portrait Image
 * and name Text, plus one ownerIcon object declared alongside the first slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusinessInfoPeople : MonoBehaviour {
    // user interface element that contains icons for
    // employees of the establishment
    public GameObject personSlot1;
    public Image personSlot1Image;
    public Text personSlot1Name;
    public GameObject ownerIcon;
    
    public GameObject personSlot2;
    public Image personSlot2Image;
    public Text personSlot2Name;
    
    public GameObject personSlot3;
    public Image personSlot3Image;
    public Text personSlot3Name;
    
    public GameObject personSlot4;
    public Image personSlot4Image;
    public Text personSlot4Name;
    
    public GameObject personSlot5;
    public Image personSlot5Image;
    public Text personSlot5Name;
}
