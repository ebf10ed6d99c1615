/*
 * A clickable build-menu tile. On start it turns its inspector enum into a business type string
 * and adds itself to the UI manager's list. A click loads that type's base buyout price into the
 * game manager, closes the build panel and switches to build mode. compareAgainstBuildLimit greys
 * out and disables the tile once the count of that type equals its limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildOptionGraphic : MonoBehaviour {
	public UIManager uiManager;
	public GameManager gameManager;
	public BuildOption buildOption;
	public string buildType;

	public enum BuildOption { Weapons, Farm, Restaurant, Stable, Hotel};

	void Start () { 
		setBuildType();
		registerWithUIManager();
	}

	void OnMouseUp(){
		int buyoutPrice;
		// A type missing from the price table gives a price of 0.
		gameManager.businessTypeToBaseBuyoutPrice.TryGetValue(buildType, out buyoutPrice);
		gameManager.currentBuyoutPrice = buyoutPrice;
		gameManager.currentBuildType = buildType;
        uiManager.closeBuildPanel();
        gameManager.changeMode("build");
	}

	public void registerWithUIManager(){
		uiManager.buildOptionGraphics.Add(this);
	}

	/// <summary>
	/// These strings are the keys for the game manager's price, count and limit dictionaries, so
	/// they must match them exactly.
	/// </summary>
	public void setBuildType(){
		if(buildOption.Equals(BuildOption.Farm)){
			buildType = "Farm";
			return;
		}

		if(buildOption.Equals(BuildOption.Hotel)){
			buildType = "Hotel";
			return;
		}
		
		if(buildOption.Equals(BuildOption.Weapons)){
			buildType = "Weapons";
			return;
		}

		if(buildOption.Equals(BuildOption.Restaurant)){
			buildType = "Restaurant";
			return;
		}

		if(buildOption.Equals(BuildOption.Stable)){
			buildType = "Stable";
			return;
		}
	}

	public void compareAgainstBuildLimit(){
		int currentCount = 0;
		int maxCount = 0;
		gameManager.businessTypeToNumber.TryGetValue(buildType, out currentCount);
		gameManager.businessTypeToLimit.TryGetValue(buildType, out maxCount);

		// Both lookups default to 0, so a type absent from both tables counts as being at its
		// limit.
		if(currentCount == maxCount){
			Image image = gameObject.GetComponent<Image>();
			Color color = new Color(image.color.r, image.color.g, image.color.b, image.color.a);
			color.a = 0.3f;
			image.color = color;
			// Turning off the collider stops further clicks on the tile; alpha 0.3 marks it as
			// unavailable.
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
			enabled = false;
		}
	}

}
