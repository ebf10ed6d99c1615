/*
 * Writes the game manager's and market's state to one JSON file and reads it back into the running
 * scene. Saving is nested: each Person becomes its own JSON string inside GameManagerSaveState,
 * that state and MarketSaveState each become a JSON string, and Package holds the two strings
 * before it is written out pretty-printed. Loading reverses these layers, fills the scene's
 * GameManager, then the market it owns, then redraws the top bar. constructSaveGameDirectory,
 * reached through initialize, must run before either path is built, because saveGameFullPath just
 * joins the directory and the name.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class SaveGame : MonoBehaviour
{

    public string saveGameName;
    public string saveGameDirectory;
    public GameManager gameManager;
	public Market market;
    public DataManager dataManager;
    public CityEventManager cityEventManager;
    public List<DataManager.Turn> turnData;

    /// <summary>
    /// Sets only the name, which is enough for loading because the load methods find the
    /// GameManager and its market themselves. copyGameManager and copyMarket read the references
    /// that the other constructor sets.
    /// </summary>
    public SaveGame(string saveGameName)
    {
        this.saveGameName = saveGameName;
    }

    public SaveGame(string saveGameName, GameManager gameManager, Market market, DataManager dataManager, CityEventManager cityEventManager)
    {
        this.saveGameName = saveGameName;
        this.gameManager = gameManager;
        this.market = market;
        this.dataManager = dataManager;
        this.cityEventManager = cityEventManager;
    }

    public void initialize()
    {
        
        constructSaveGameDirectory();

    }

    /// <summary>
    /// A plain copy of the saved GameManager fields; people and availablePeople hold one JSON
    /// string per Person rather than Person objects.
    /// </summary>
    public class GameManagerSaveState
    {
        public int currentTurn;
        public int maxTurn;
        public int cash;
        public int numberOfAvailablePeople;
        public int taxRate;
        public List<string> people;
        public List<string> availablePeople;
    }
    
    public class MarketSaveState
    {
        public float marketMultiplier;

        public float marketAngle;

        public float chanceOfMarketAngleSameness;

        public float marketChangeRate;

        public float marketChangeRateLow;

        public float marketChangeRateHigh;
        
        public float currentInvestment;
        
        public float marketRateOfReturn;

        public float marketCalculatedRateOfReturn;
    }

    /// <summary>
    /// The outer layer of the file: both fields are JSON strings that need a second FromJson to
    /// read.
    /// </summary>
    public class Package
    {
        public string gameManagerSaveState;
        public string marketSaveState;
    }

    public string copyGameManager()
    {
        GameManagerSaveState gameManagerSaveState = new GameManagerSaveState();

		gameManagerSaveState.cash = this.gameManager.cash;
        gameManagerSaveState.currentTurn = this.gameManager.currentTurn;
        gameManagerSaveState.maxTurn = this.gameManager.maxTurn;
        gameManagerSaveState.numberOfAvailablePeople = this.gameManager.numberOfAvailablePeople;
        gameManagerSaveState.taxRate = this.gameManager.taxRate;
        // 50 is only the starting capacity; more people still fit.
        gameManagerSaveState.people = new List<string>(50);
        foreach(Person person in this.gameManager.people)
        {
            gameManagerSaveState.people.Add(JsonUtility.ToJson(person));
        }
        gameManagerSaveState.availablePeople = new List<string>(50);
        foreach(Person availablePerson in this.gameManager.availablePeople)
        {
            gameManagerSaveState.availablePeople.Add(JsonUtility.ToJson(availablePerson));
        }

        return JsonUtility.ToJson(gameManagerSaveState);
    }
    
    public string copyMarket()
    {
        MarketSaveState marketSaveState = new MarketSaveState();

        marketSaveState.chanceOfMarketAngleSameness = this.market.chanceOfMarketAngleSameness;
        marketSaveState.marketAngle = this.market.marketAngle;
        marketSaveState.marketCalculatedRateOfReturn = this.market.marketCalculatedRateOfReturn;
        marketSaveState.marketChangeRate = this.market.marketChangeRate;
        marketSaveState.marketChangeRateHigh = this.market.marketChangeRateHigh;
        marketSaveState.marketChangeRateLow = this.market.marketChangeRateLow;
        marketSaveState.marketMultiplier = this.market.marketMultiplier;
        marketSaveState.marketRateOfReturn = this.market.marketRateOfReturn;
        marketSaveState.currentInvestment = this.market.currentInvestment;


        return JsonUtility.ToJson(marketSaveState);
    }

    public string constructSaveGameDirectory()
    {
        string currentDirectory = Directory.GetCurrentDirectory();

        // The path is relative to the process's current working directory, so the folder depends
        // on where the game is launched from. It ends with a slash so the file name can be
        // appended directly.
        this.saveGameDirectory = currentDirectory + "/SaveGames/";      
        
        return this.saveGameDirectory;
    }

    public string saveGameFullPath()
    {
        // With a null directory this is just the name, which then resolves against the current
        // directory.
        return this.saveGameDirectory + this.saveGameName; 
    }

    public void outputSaveFile()
    {

        string saveGamePath = saveGameFullPath();

        print("saveGamePath: " + saveGamePath);

        Package package = new Package();
        string gameManagerSaveState = copyGameManager();
        string marketSaveState = copyMarket();

        package.gameManagerSaveState = gameManagerSaveState;
        package.marketSaveState = marketSaveState;

        // The true flag pretty-prints only the outer package; the inner states stay as single-line
        // strings escaped inside it.
        string finalStateOfSavePackage = JsonUtility.ToJson(package, true);

        bool directoryExists = Directory.Exists(this.saveGameDirectory);
        // Creates the folder on the first save; CreateDirectory also builds any missing parent
        // folders.
        if (!directoryExists && !string.IsNullOrEmpty(this.saveGameDirectory))
        {
            Directory.CreateDirectory(this.saveGameDirectory);
        }

        // A StreamWriter given only a path overwrites an existing file, and the using block
        // flushes and closes it before the method returns.
        using (StreamWriter sw = new StreamWriter(saveGamePath))
        {
            sw.Write(finalStateOfSavePackage);
            
        }
    }

	/// <summary>
	/// Loads into the scene's GameManager, so the running game takes the saved state.
	/// </summary>
	public void loadGameManagerInitial(GameManagerSaveState gameManagerSaveState)
	{
		this.gameManager = FindObjectOfType<GameManager>();
		this.gameManager.currentTurn = gameManagerSaveState.currentTurn;
		this.gameManager.maxTurn = gameManagerSaveState.maxTurn;
		this.gameManager.cash = gameManagerSaveState.cash;
		this.gameManager.numberOfAvailablePeople = gameManagerSaveState.numberOfAvailablePeople;
		this.gameManager.taxRate = gameManagerSaveState.taxRate;
		// The lists are replaced rather than cleared, so code still holding the old list objects
		// keeps seeing the old people.
		this.gameManager.people = new List<Person>();
		foreach (string person in gameManagerSaveState.people)
		{
			// Each saved string is parsed into a new Person, so the loaded people are separate
			// objects from any that were in the scene before the load.
			Person personToAdd = JsonUtility.FromJson<Person>(person);
			this.gameManager.people.Add(personToAdd);
		}
		this.gameManager.availablePeople = new List<Person>();
		foreach (string availablePerson in gameManagerSaveState.availablePeople)
		{
			Person personToAdd = JsonUtility.FromJson<Person>(availablePerson);
			this.gameManager.availablePeople.Add(personToAdd);
		}
	}

	public void loadMarketInitial(MarketSaveState marketSaveState)
	{
		// Must run after loadGameManagerInitial, which finds the gameManager this reads.
		this.market = this.gameManager.market;
		this.market.marketMultiplier = marketSaveState.marketMultiplier;
		this.market.marketAngle = marketSaveState.marketAngle;
		this.market.chanceOfMarketAngleSameness = marketSaveState.chanceOfMarketAngleSameness;
		this.market.marketChangeRate = marketSaveState.marketChangeRate;
		this.market.marketChangeRateLow = marketSaveState.marketChangeRateLow;
		this.market.marketChangeRateHigh = marketSaveState.marketChangeRateHigh;
		this.market.currentInvestment = marketSaveState.currentInvestment;
		this.market.marketRateOfReturn = marketSaveState.marketRateOfReturn;
		this.market.marketCalculatedRateOfReturn = marketSaveState.marketCalculatedRateOfReturn;
	}

	/// <summary>
	/// Throws if the file is missing. The state is loaded into the scene's GameManager and Market.
	/// </summary>
	public void loadSaveFile()
    {
        // realtimeSinceStartup keeps counting while the time scale is zero, so the elapsed time
        // logged at the end is real time.
        float startTime = Time.realtimeSinceStartup;
        string saveGamePath = saveGameFullPath();

        print("saveGamePath: " + saveGamePath);

        string fileContent = File.ReadAllText(saveGamePath);
        print("Save game file content read. Loading package...");
        
        Package package = JsonUtility.FromJson<Package>(fileContent);
        print("Package loaded.");
        print("Loading GameManagerSaveState...");
        // The package's field is itself JSON and is parsed here a second time into the state
        // object.
        GameManagerSaveState gameManagerSaveState = JsonUtility.FromJson<GameManagerSaveState>(package.gameManagerSaveState);
		loadGameManagerInitial(gameManagerSaveState);
		print("GameManagerSaveState loaded.");
        print("GameManager cash: " + this.gameManager.cash);
        print("GameManager currentTurn: " + this.gameManager.currentTurn);
        print("GameManager people: " + this.gameManager.people.Count);
        print("GameManager available people: " + this.gameManager.availablePeople.Count);
        print("Loading MarketSaveState...");
        MarketSaveState marketSaveState = JsonUtility.FromJson<MarketSaveState>(package.marketSaveState);
        loadMarketInitial(marketSaveState);
        print("MarketSaveState loaded.");
        print("Market currentInvestment: " + this.market.currentInvestment);
        print("Market multiplier: " + this.market.marketMultiplier);
        print("Market rate of return: " + this.market.marketRateOfReturn);
        // Called only once both states are in place, so the top bar is redrawn from the loaded
        // values.
        this.gameManager.uiManager.updateTopBar();
        float elapsedTime = Time.realtimeSinceStartup - startTime;
        print("Load of savegame completed in " + elapsedTime + " seconds.");
    }
}
