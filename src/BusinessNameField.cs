/*
 * Every frame, releasing either Enter key asks the UI manager to apply the typed business name.
 */
using UnityEngine;

public class BusinessNameField : MonoBehaviour{
	public UIManager uiManager;

	void Update(){
		inputControl();
	}

	public void inputControl(){
		if(Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Return)){ // renaming
			uiManager.assignBusinessName();
		}
	}
}
