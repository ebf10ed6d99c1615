using UnityEngine;

public class Market : MonoBehaviour
{
	public float marketAngle = 0.1f; //It essentially tells us where we are on the sin(x) function at the start of the day

    public float chanceOfMarketAngleSameness = 0.4f; //This is the chance that the market angle will stay the same during the day: Think of days where the market stays bullish or bearish over provided time.

    public float marketChangeRate = 0.2f; //This tells us by how much marketAngle will increase/decrease during the day.

    public float marketChangeRateLow = 0.15f; //This tells us the lower bound for the random range for choosing the marketChangeRate

    public float marketChangeRateHigh = 0.4f; //This tells us the upper bound for the random range for choosing the marketChangeRate

    public float marketRateOfReturn = 0.1f; //This is the determinant of how much growth in our money we'll have at the end of the day

    public float marketMultiplier;

    public float currentInvestment;

	public float marketCalculatedRateOfReturn;

	public MarketBarChart marketBarChart;

	/// <summary>
	/// The angle can only hold steady while the rate of return is positive, so falling markets
	/// always keep moving along the sine curve.
	/// </summary>
	public bool rollDiceMarketAngleSameness()
    {
        if(Random.Range(0f,1f) < chanceOfMarketAngleSameness && this.marketRateOfReturn > 0)
        {
          return true;
        }
		else
		{
           return false;
		}
    }

    public void updateMarketAngle()
    {
       if(rollDiceMarketAngleSameness())
        {
            this.marketAngle = marketAngle;
        }
       else
        {
            this.marketAngle = this.marketAngle + this.marketChangeRate;
        }
    }

    /// <summary>
    /// Order matters. The multiplier is taken from the angle before it advances, so today's return
    /// uses today's angle. Then the change rate is re-rolled from yesterday's return, and the new
    /// angle is used the next day.
    /// </summary>
    public void updateMarketState()
    {
        this.marketMultiplier = Mathf.Sin(this.marketAngle);
        updateMarketChangeRate();
        updateMarketAngle();//Changes the angle that we access sin(x) from, for the next day.
        updateMarketRateOfReturn();
        calculateMarketRateOfReturn();
        advanceInvestment();
    }

    public void updateMarketChangeRate()
    {
        // When yesterday's return is below -5%, the step is drawn from the wider 0.05 to 0.95
        // range, which helps the market climb out of a slump faster.
        if(this.marketRateOfReturn < -0.05f)
        {
            marketChangeRate = Random.Range(0.05f, 0.95f);
        }
        else
        {
           marketChangeRate = Random.Range(marketChangeRateLow, marketChangeRateHigh);
        }
    }

    public void updateMarketRateOfReturn()
    {
        // The return is sin(angle) * 0.1, so it always lies between -0.1 and +0.1. Example: angle
        // 0.1 gives sin ≈ 0.0998, a return of about 0.00998.
        this.marketRateOfReturn = (this.marketMultiplier * 0.1f);
    }

    public void calculateMarketRateOfReturn()
    {
       // Percentage form. Example: a return of 0.05 gives 5.
       this.marketCalculatedRateOfReturn = (this.marketRateOfReturn * 100);
	}

    public void addInvestment(int investmentAmount)
    {
        this.currentInvestment += investmentAmount;
    }

    public void advanceInvestment()
    {
        // Compounds the investment once per day and rounds to whole currency. Example: 100 at
        // +0.05 gives 105, and 10 at +0.04 gives 10.4, which rounds to 10, so small stakes can
        // stall.
        this.currentInvestment = this.currentInvestment * (1 + this.marketRateOfReturn);

        this.currentInvestment = Mathf.RoundToInt(this.currentInvestment);
    }


}
