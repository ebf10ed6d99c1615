/*
 * Builds the default amount table and the maximum table for the five expense categories named in
 * expenseTypes, and the constructor fills both. Lookups elsewhere must use these exact name
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;

//class to hold expense default values for dictionaries

public class ExpenseAttributes{

    //init
    public Dictionary<string, int> expenseTypeToExpenseAmount;
    /// <summary>
    /// In these tables each category's default amount equals its maximum.
    /// </summary>
    public Dictionary<string, int> expenseTypeToExpenseMaximum;

    public List<string> expenseTypes;

    public ExpenseAttributes(){
        expenseTypeToExpenseAmount = new Dictionary<string, int>();
        expenseTypeToExpenseMaximum = new Dictionary<string, int>();
        expenseTypes = new List<string>{"Military", "Infrastructure", "Water", "Waste", "Administration"};

        loadExpenseAmounts();
        loadExpenseMaximums();
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so calling this again on the same instance fails,
    /// and the same holds for loadExpenseMaximums.
    /// </summary>
    public void loadExpenseAmounts(){
        expenseTypeToExpenseAmount.Add("Military", 5);
        expenseTypeToExpenseAmount.Add("Infrastructure", 1);
        expenseTypeToExpenseAmount.Add("Water", 1);
        expenseTypeToExpenseAmount.Add("Waste", 1);
        expenseTypeToExpenseAmount.Add("Administration", 1);
    }

    public void loadExpenseMaximums(){
        expenseTypeToExpenseMaximum.Add("Military", 5);
        expenseTypeToExpenseMaximum.Add("Infrastructure", 1);
        expenseTypeToExpenseMaximum.Add("Water", 1);
        expenseTypeToExpenseMaximum.Add("Waste", 1);
        expenseTypeToExpenseMaximum.Add("Administration", 1);
    }
}
