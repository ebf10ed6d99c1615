/*
 * Fades a Text's alpha a little each frame, starting from where the last frame left it and keeping
 * the red, green and blue of startingColor. setOfferText swaps in the new text and restores
 * startingColor together with its alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferGraphic : MonoBehaviour
{
    private float previousAlpha = 1;
    public float changeRate = 0.2f;
    public Text offerUIText;
    public Color startingColor;
    public Color endingColor;

    private void Awake()
    {
        if(this.offerUIText == null)
        {
            this.offerUIText = this.gameObject.GetComponent<Text>();
        }
    }
    void Update()
    {
        if (this.gameObject.activeSelf)
        {
            animateText();
        }
    }
    
    private void animateText()
    {
       // With changeRate 0.2, the alpha falls from 1 to 0 over five seconds of frames.
       Color newColor = new Color(startingColor.r, startingColor.g, startingColor.b, (previousAlpha - changeRate * Time.deltaTime));
       
       offerUIText.color = newColor;
       previousAlpha = newColor.a;
    }

	public void setOfferText(string offerText)
	{
        offerUIText.text = offerText;
        offerUIText.color = startingColor; //this resets the offer to the starting color. otherwise next offer will have undefined alpha
        previousAlpha = startingColor.a;
	}
}
