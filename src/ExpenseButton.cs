using UnityEngine;
using UnityEngine.UI;

//increases an expense amount
//could have alternate values for different buttons 
//to increment by more (only if multiple expense adjust buttons are made in the scene screen)
public class ExpenseButton : MonoBehaviour
{
    //used to reference the issue type to alter
    public string expenseType;
    /// <summary>
    /// Passed to changeExpense as the new amount, not as an increment.
    /// </summary>
    public int amount;
    //for button text displays description of button
    public Text text;
    public int expenseTypeMaximum;
    public UIManager uiManager;
        
    void Start()
    {
        findUIManager();
        Expense expense;
        // Reads expense.amount below, so an unknown expenseType fails here.
        uiManager.gameManager.expenseTypeToExpense.TryGetValue(expenseType, out expense);
        uiManager.gameManager.expenseAttributes.expenseTypeToExpenseMaximum.TryGetValue(expenseType, out expenseTypeMaximum);

        text.text = expenseType + ": " + expense.amount.ToString() + "K of " + expenseTypeMaximum.ToString() + "K";
    }

    private void findUIManager() {
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
    }

    public void change(){
        string displayAmount = uiManager.changeExpense(expenseType, amount);
        // An empty string from changeExpense leaves the label unchanged.
        if(displayAmount != "")
        {
            text.text = expenseType + ": " + displayAmount + "K of " + expenseTypeMaximum.ToString() + "K";
        }
    }
}
