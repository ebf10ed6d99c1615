/*
 * Draws a twelve-bar chart of past market rates of return held by the game manager's data manager.
 * draw rebuilds both dictionaries, maps bar numbers 1 to 12 to their RectTransforms and fills
 * amounts starting from the newest turn. It then sizes and colours each bar that has an amount and
 * hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketBarChart : MonoBehaviour
{
    public Color strongPositiveColor;
    public Color moderatePositiveColor;
    public Color lightPositiveColor;
    public Color neutralColor;
    public Color lightNegativeColor;
    public Color moderateNegativeColor;
    public Color strongNegativeColor;
    
    public float maxHeight = 320f;
    public float minHeight = 2f;

    public RectTransform bar1;
	public RectTransform bar2;
	public RectTransform bar3;
	public RectTransform bar4;
	public RectTransform bar5;
	public RectTransform bar6;
	public RectTransform bar7;
	public RectTransform bar8;
	public RectTransform bar9;
	public RectTransform bar10;
	public RectTransform bar11;
	public RectTransform bar12;

    public GameManager gameManager;

    public Dictionary<int, RectTransform> barToRectTransform;

    public Dictionary<int, float> barToAmount;

    public float maxRateOfReturn;

    void Start()
    {

        draw();

    }

    public void draw()
    {

        // A maxRateOfReturn of 0 would divide by zero in adjustBar, so 24 is used instead.
        if(this.maxRateOfReturn == 0)
        {
            maxRateOfReturn = 24;
        }

        // The dictionaries are new on each call because initializeBarDictionary uses Add, which
        // throws on a key that is already present.
        this.barToAmount = new Dictionary<int, float>();

        this.barToRectTransform = new Dictionary<int, RectTransform>();

        initialize();

        adjustBars();
		
	}

    public void adjustBars()
    {       

		adjustBar(12);
		adjustBar(11);
		adjustBar(10);
		adjustBar(9);
		adjustBar(8);
		adjustBar(7);
		adjustBar(6);
		adjustBar(5);
        adjustBar(4);
		adjustBar(3);
		adjustBar(2);
		adjustBar(1);
	}

	public void adjustBar(int bar)
	{
		

		RectTransform mBar;
		barToRectTransform.TryGetValue(bar, out mBar);
        

		if (barToAmount.ContainsKey(bar))
		{
			mBar.gameObject.SetActive(true);
			if (mBar != null)
			{

				float magnitude;

				barToAmount.TryGetValue(bar, out magnitude);

				// Maps a rate to a height: a rate of -0.1 gives 0. With maxHeight 320 and
				// maxRateOfReturn 24, a rate of 0.05 gives (5 + 10) × 320 / 24 = 200, and 0.14
				// reaches 320.
				float newHeight = (magnitude * 100f + 10) * this.maxHeight / maxRateOfReturn;

				mBar.sizeDelta = new Vector2(30, newHeight);

				Color barColor = this.barColor(magnitude);

				mBar.gameObject.GetComponent<Image>().color = barColor;
			}
		}
		else
		{
			mBar.gameObject.SetActive(false);
		}

	}

    public void initializeBarDictionary()
    {
        barToRectTransform.Add(1, bar1);
        barToRectTransform.Add(2, bar2);
        barToRectTransform.Add(3, bar3);
        barToRectTransform.Add(4, bar4);
        barToRectTransform.Add(5, bar5);
        barToRectTransform.Add(6, bar6);
        barToRectTransform.Add(7, bar7);
		barToRectTransform.Add(8, bar8);
		barToRectTransform.Add(9, bar9);
		barToRectTransform.Add(10, bar10);
		barToRectTransform.Add(11, bar11);
		barToRectTransform.Add(12, bar12);
    }

    public void initialize()
    {

        initializeBarDictionary();

        // Keys count down from 12 as the loop steps back from the newest turn. With three turns,
        // turns 2, 1 and 0 fill bars 12, 11 and 10, and bars 1 to 9 are hidden. A null turn still
        // uses up its key, so that bar stays hidden, and turns beyond twelve get keys of 0 or
        // below, which adjustBars never reads.
        int key = 12;

        for(int i = gameManager.dataManager.turnData.Count - 1; i > -1; i--)
        {
            if(gameManager.dataManager.turnData[i] != null)
            {
                barToAmount.Add(key, gameManager.dataManager.turnData[i].marketRateOfReturn);
            }
            key -= 1;
        }
    }

    /// <summary>
    /// The negative ranges meet end to end, and no range returns moderatePositiveColor.
    /// </summary>
    public Color barColor(float quantity)
    {
        // Boundaries by example: 0.005 is neutral, 0.01 and 0.06 are light positive, 0.061 is
        // strong positive, -0.01 is light negative and -0.07 is strong negative. A NaN matches no
        // test and falls to the final neutral return.
        if(quantity > -0.01f && quantity < 0.01f)
        {
            return neutralColor;
        }

        
        if(quantity <= -0.07f)
        {
            return strongNegativeColor;
        }

        if(quantity > -0.07f && quantity <= -0.03f)
        {
            return moderateNegativeColor;
        }

        if(quantity > -0.03f && quantity <= -0.01f)
        {
            return lightNegativeColor;
        }

        if(quantity >=0.01f && quantity <= 0.06f)
        {
            return lightPositiveColor;
        }

        if(quantity > 0.06f)
        {
            return strongPositiveColor;
        }

        return neutralColor;
    }
}
