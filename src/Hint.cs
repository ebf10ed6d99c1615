/*
 * Builds the text for the hints panel by running a fixed series of checks on the GameManager's
 * expenses, people, businesses, cash and market. The first check that matches returns its message.
 * Start must run first so the five expense keys are set before hintText uses them to look up
 * Expense objects. Zero-funded expenses come first, then the state of population and businesses,
 * military below 5, idle businesses, market advice, and finally a default message.
 */
using UnityEngine;

public class Hint: MonoBehaviour {

    public GameManager gameManager;
    public string military;
    public string administration;
    public string waste;
    public string water;
    public string infrastructure;

    /// <summary>
    /// Start overwrites any values set in the inspector with the expense type keys used by
    /// GameManager.expenseTypeToExpense.
    /// </summary>
    void Start() {
        initializeExpenseStringLiterals();
    }

    private void initializeExpenseStringLiterals() {
        this.military = "Military";
        this.administration = "Administration";
        this.waste = "Waste";
        this.water = "Water";
        this.infrastructure = "Infrastructure";
    }

    private string expenseMessage(string expenseCategory) {
        return "Your " + expenseCategory + " spending is at zero! Fund this expense category or there could be negative consequences!";
    }

    // Returns the hint string for the hints panel
    public string hintText() {
        // Each of the five types must be present in the dictionary. A missing key leaves its out
        // variable null, and the amount checks below then throw NullReferenceException.
        var expenses = this.gameManager.expenseTypeToExpense;
        Expense militaryExpense;
        expenses.TryGetValue(this.military, out militaryExpense);
        Expense administrationExpense;
        expenses.TryGetValue(this.administration, out administrationExpense);
        Expense wasteExpense;
        expenses.TryGetValue(this.waste, out wasteExpense);
        Expense waterExpense;
        expenses.TryGetValue(this.water, out waterExpense);
        Expense infrastructureExpense;
        expenses.TryGetValue(this.infrastructure, out infrastructureExpense);
        // Zero-funding checks run in a set priority: infrastructure, military, administration,
        // water, waste. For example, with both water and infrastructure at 0, only the
        // infrastructure message is shown.
        if (infrastructureExpense.amount == 0) {
            return this.expenseMessage(this.infrastructure);
        }
        if (militaryExpense.amount == 0) {
            return this.expenseMessage(this.military);
        }
        if (administrationExpense.amount == 0) {
            return this.expenseMessage(this.administration);
        }
        if (waterExpense.amount == 0) {
            return this.expenseMessage(this.water);
        }
        if (wasteExpense.amount == 0) {
            return this.expenseMessage(this.waste);
        }
        // These three checks cover every mix of empty people and business lists except both being
        // non-empty, so later checks run only when the city has both.
        if (this.gameManager.people.Count == 0 && this.gameManager.ownedBusinesses.Count == 0) {
            return "Your town has no people. You should probably make an offer to someone in the Available People.";
        }
        if (this.gameManager.people.Count > 0 && this.gameManager.ownedBusinesses.Count == 0) {
            return "You have Unemployed People who need to be assigned to a business. Go to the Build panel to click a building to construct. Make sure you have enough cash to construct a new building.";
        }
        if (this.gameManager.people.Count == 0 && this.gameManager.ownedBusinesses.Count > 0) {
            return "It looks like you have a business but no one to operate the business! Make an offer to someone in the Available People.";
        }
        // This check is reached only when military is above zero, so it fires for amounts 1 to 4.
        // GameManager.checkForCrime uses the same threshold of below 5.
        if (militaryExpense.amount < 5) {
            return "Without military spending at 5K or above, you run the risk of the town being destroyed by a monster attack. You should probably increase spending on Military from the Expenses panel.";
        }
        if (this.gameManager.people.Count > 0 && this.gameManager.ownedBusinesses.Count > 0) {
            // Returns the message for the first business in ownedBusinesses order that has zero
            // workers, so several idle businesses are reported one at a time.
            for(int i = 0, len = this.gameManager.ownedBusinesses.Count; i < len; i++) {
                var business = this.gameManager.ownedBusinesses[i];
                if (business.numberOfWorkers == 0) {
                    return "It looks like your business, " + business.name + ", has no workers. Go to the Unemployed People, then click and drag an unemployed person onto your business so it can start operating.";
                } 
            }
        }
        // Suggests investing only when nothing is invested and the rate of return is at least
        // 0.02.
        if (this.gameManager.market.currentInvestment < 1 && this.gameManager.market.marketRateOfReturn >= 0.02) {
            return "It looks like the Market would make you a great return you need beyond just the town businesses. Go to the Market panel and invest!";
        }
        if (this.gameManager.market.currentInvestment > 0 && this.gameManager.market.marketRateOfReturn < 0f) {
            return "The market is on a downturn! Go to the Market panel and sell your current investment to avoid losing your money!";
        }
        // Needs cash of 30 or less and at least 2 invested, so there is something left to sell.
        if (this.gameManager.cash <= 30 && this.gameManager.market.currentInvestment >= 2) {
            return "City cash holdings are running low! You may want to sell off some of your market investment in order to cover city expenses before you advance to the next turn!";
        }
        if (this.gameManager.market.marketRateOfReturn < 0f && this.gameManager.market.currentInvestment > 0) {
            return "The market is currently returning a negative rate of return! Consider selling off your market investment to minimize your losses and to add to cash holdings until the market recovers.";
        }
        // The condition means cash exceeds last turn's expenses by more than 30.
        if (this.gameManager.market.marketRateOfReturn > 0.05 && this.gameManager.market.currentInvestment < 200 && this.gameManager.cash > 40 && (this.gameManager.cash - this.gameManager.totalExpenseFromLastTurn) > 30) {
            // With cash 100 and last turn's expenses 75, the margin is 25, which is not above 30,
            // so this hint is skipped.
            return "Consider investing more in the market, as it's making a great rate of return right now! You can bring city cash holdings down to 40K.";
        }
        return "Looks like you're doing good! There are no hints to provide you.";
    }

}
