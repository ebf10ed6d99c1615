/*
 * A timed change to one public numeric field of another object, found by name through reflection.
 * Each updateState call adds amountToAlter to an int field (rounded) or a float field, then counts
 * down one turn. Once no turns remain, or the field value is null, the component destroys itself.
 * CityEventManager.calculateCityEffects calls updateState once per turn for each effect in its
 * list.
 */
using UnityEngine;
using System.Reflection;
using System;

public class CityEffect : MonoBehaviour {
    public string effectName; 
    public int numberOfTurnsLasting; // initial value - will be decremented as it occurs
    public object objectToManipulate; // object containing the variable to manipulate
    public string variableToManipulate; 
    public float amountToAlter;

    public CityEffect(){
        effectName = "";
        numberOfTurnsLasting = 1;
        objectToManipulate = null;
        variableToManipulate = null;
        amountToAlter = 0f;
    }

    public CityEffect(string effectName, int numberOfTurnsLasting, object objectToManipulate, string variableToManipulate, Type variableType, float amountToAlter){
        this.effectName = effectName;
        this.numberOfTurnsLasting = numberOfTurnsLasting;
        this.objectToManipulate = objectToManipulate;
        this.variableToManipulate = variableToManipulate;
        this.amountToAlter = amountToAlter;
    }

    public void updateState(){
        // This lookup finds only public fields.
        FieldInfo fieldInfo = objectToManipulate.GetType().GetField(variableToManipulate);
        Type fieldType = null;
        object fieldValue = null;

        if(fieldInfo.Name == variableToManipulate){
            fieldType = fieldInfo.FieldType;
            fieldValue = fieldInfo.GetValue(objectToManipulate);
        }

        if(numberOfTurnsLasting > 0 && fieldValue != null && fieldType != null){
            if (fieldType.ToString() == "System.Int32") {
                int value = (int)fieldValue;
                // Int fields receive the rounded change, so an amount of 0.2 adds 0 each turn.
                value += Mathf.RoundToInt(amountToAlter);
                fieldInfo.SetValue(objectToManipulate, value);
            }
            if (fieldType.ToString() == "System.Single") {
                float value = (float)fieldValue;
                value += amountToAlter;
                fieldInfo.SetValue(objectToManipulate, value);
            }

            // With 10 turns the field is changed 10 times; the eleventh call goes to the else
            // branch.
            numberOfTurnsLasting--;
        } else {
            // The effect is not removed from cityEffects here, so later turns reach this branch
            // again without changing the field.
            Destroy(this);
        }
    }

}
