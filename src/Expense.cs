/*
 * Holds one expense category's amount, set at construction from the default amounts in
 * ExpenseAttributes.
 */
using UnityEngine;

public class Expense {
    //init
    private ExpenseAttributes expenseAttributes;

    public string type = "Military";
    public int amount = 80;

    public Expense(string type, ExpenseAttributes expenseAttributes){
        this.type = type;
        this.expenseAttributes = expenseAttributes;
        applyAttributes();
    }

    public int getAmount(){
        return amount;
    }

    public void applyAttributes(){
        // A type missing from the table sets amount to 0, replacing the 80 initializer.
        expenseAttributes.expenseTypeToExpenseAmount.TryGetValue(type, out amount);
    }
}
