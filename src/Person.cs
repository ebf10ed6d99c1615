/*
 * Holds one citizen's money, pay, happiness and job as public fields, which JsonUtility writes to
 * and reads from save files. Its helpers move the salary from the employer and charge a living
 * cost.
 */
using System;
using UnityEngine;

[Serializable]
public class Person
{ //This will be serialized for savegames
    public string firstName;
    public string lastName;
    public int cash = 50;
    public int salary = 2;
    public int happiness = 50;
    public int maxHappiness = 100;

    public string status = "Available"; //other options: Employed, Citizen - Unemployed...

    public int comfortableAtCash = 50;

    public Business business; //This should either be the business where they work or not there

    public int offerAcceptanceRandomizer = Mathf.RoundToInt(UnityEngine.Random.Range(-5f, 5f));


    public string getRelativeHappiness()
    {
        // Uses integer division, so with maxHappiness 100 the cut points are 33 and 66: 32 is
        // Unhappy, 33 is Content and 66 is Delighted.
        int oneThirdHappiness = this.maxHappiness / 3;
        int twoThirdsHappiness = oneThirdHappiness * 2;


        if (happiness < oneThirdHappiness)
        {
            return "Unhappy";
        }
        else if (happiness >= oneThirdHappiness && happiness < twoThirdsHappiness)
        {
            return "Content";
        }
        else if (happiness >= twoThirdsHappiness)
        {
            return "Delighted";
        }

        return "";
    }

    public void receiveSalary()
    {
        // Pays only when the business holds strictly more cash than the salary, so a business
        // holding exactly 2 pays nothing against a salary of 2.
        if(this.business != null && this.business.cash > this.salary)
        {
            this.business.cash -= this.salary;
            this.cash += salary;
        }
    }
    
    public void payLivingExpenses()
    {
        this.cash -= 1;
    }
}
