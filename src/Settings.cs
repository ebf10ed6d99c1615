using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{

    public Slider musicVolumeSlider;
    public Slider soundFXVolumeSlider;
    public Toggle helpTextToggle;

    public float musicVolumeSliderAtPanelOpen; //This allows us to revert back to original settings if player cancels out of settings instead of saving
    public float soundFXVolumeSliderAtPanelOpen; //Same as above comment

    public static bool helpTextEnabled;

    /// <summary>
    /// Reads the settings files while the panel is still enabled, then hides the panel, so
    /// help-text state is known at startup.
    /// </summary>
    private void Awake()
    {
        initializeSliderValues();
        this.gameObject.SetActive(false); //load panel first to get game settings file for startup
    }
    void Start()
    {
       // Runs the read a second time. Each call replaces the pair of slider listeners, so every
       // slider change queues one volume update.
       initializeSliderValues();
    }

    /// <summary>
    /// Every line is read and the last one wins. A value other than true or false switches help
    /// text on.
    /// </summary>
    public void readGameSettingsFile()
	{
		// Paths under Assets only exist next to the project in the editor, so a built player
		// cannot find these files.
		string gameSettingsPath = @Directory.GetCurrentDirectory() + "/Assets/Resources/game_settings.csv";

		using (StreamReader sr = new StreamReader(gameSettingsPath))
		{
			while (!sr.EndOfStream)
			{
				string[] helpTextSettings = sr.ReadLine().Split(',');

				if (helpTextSettings[0].ToLower() == "true")
				{
					Settings.helpTextEnabled = true;
				}
				else if (helpTextSettings[0].ToLower() == "false")
				{
					Settings.helpTextEnabled = false;
				}
				else
				{
					Settings.helpTextEnabled = true; //default case
				}
			}
		}


	}

	private void readSoundConfigFile()
    {

        string volumeSettingsPath = @Directory.GetCurrentDirectory() + "/Assets/Resources/sound_settings.csv";

        using (StreamReader sr = new StreamReader(volumeSettingsPath))
        {
            while (!sr.EndOfStream)
            {
                string[] soundSettings = sr.ReadLine().Split(',');
                // Each line must hold two values, music then effects, written and read with a point
                // as the decimal separator whatever the culture.
                musicVolumeSlider.value = float.Parse(soundSettings[0], CultureInfo.InvariantCulture);
                soundFXVolumeSlider.value = float.Parse(soundSettings[1], CultureInfo.InvariantCulture);
            }
        }
    }

    public void initializeSliderValues()
    {
        readSoundConfigFile(); //sets values from sound_settings.csv
        readGameSettingsFile(); //sets values from game_settings.csv
        // The values taken at open time are what closeSettingsPanel restores on cancel.
        this.musicVolumeSliderAtPanelOpen = this.musicVolumeSlider.value;
        this.soundFXVolumeSliderAtPanelOpen = this.soundFXVolumeSlider.value;
        this.helpTextToggle.isOn = Settings.helpTextEnabled;
        this.addOnChangeListeners();
    }

    public void addOnChangeListeners() //This adds an on value changed listener to the sliders so that when you drag the slider, it updates the music volume
    {
        this.musicVolumeSlider.onValueChanged.RemoveAllListeners();
        this.soundFXVolumeSlider.onValueChanged.RemoveAllListeners();
        this.musicVolumeSlider.onValueChanged.AddListener((float value)=>{
            updateMusicVolume();
        });
        this.soundFXVolumeSlider.onValueChanged.AddListener((float value) =>
        {
            updateSoundFXVolume();
        });
    }
    

    public void updateMusicVolume()
    {
        Sound.musicVolumeUpdateQueue.Enqueue(this.musicVolumeSlider.value);
    }
    
    public void updateSoundFXVolume()
    {
        Sound.soundFXVolumeUpdateQueue.Enqueue(this.soundFXVolumeSlider.value);
    }

    /// <summary>
    /// The panel is hidden before the values are re-read from disk, so the snapshots match what was
    /// just saved.
    /// </summary>
    public void save()
    {
        Sound.queue.Enqueue("click");
        string currentDirectory = Directory.GetCurrentDirectory();
        using (StreamWriter sw = new StreamWriter(currentDirectory + "/Assets/Resources/sound_settings.csv"))
        {
            // Written as music,effects on a single line, matching readSoundConfigFile.
            sw.Write(this.musicVolumeSlider.value.ToString(CultureInfo.InvariantCulture) + "," + this.soundFXVolumeSlider.value.ToString(CultureInfo.InvariantCulture));

        }
        using (StreamWriter sw = new StreamWriter(currentDirectory + "/Assets/Resources/game_settings.csv"))
        {
            sw.Write(this.helpTextToggle.isOn.ToString());
        }
        this.gameObject.SetActive(false);
        this.initializeSliderValues();
    }

    /// <summary>
    /// Restores the sliders to full volume and help text on. Each slider change fires its listener
    /// and queues a volume update, but nothing is written to disk until save.
    /// </summary>
    public void reset()
    {
        Sound.queue.Enqueue("click");
        this.musicVolumeSlider.value = 1f;
        this.soundFXVolumeSlider.value = 1f;
        this.helpTextToggle.isOn = true;
	}

    public void trySetHelpText()
	{
		print("Calling trySetHelpText()");
        //This checks if this is being invoked from main menu, and if so it doesn't break app by trying to find GameManager, HelpTexts, etc.
        if (FindObjectOfType<GameManager>() != null)
		{
            HelpText[] helpTexts = FindObjectsOfType<HelpText>();
            if (helpTexts != null && helpTexts.Length > 0)
            {
                foreach (HelpText helpText in helpTexts)
                {
                    print("Running checkHelpText().");
                    helpText.checkHelpText();
                }
            }
            
		}
		else
		{
			print("No gameManager found");
		}
        
	}

    public void closeSettingsPanel() //This closes the panel without saving anything. Revert to previous volumes
    {
        Sound.queue.Enqueue("click");
        this.musicVolumeSlider.value = this.musicVolumeSliderAtPanelOpen;
        this.soundFXVolumeSlider.value = this.soundFXVolumeSliderAtPanelOpen;
        // A cancel queues each volume twice, once directly and once through the update method.
        Sound.musicVolumeUpdateQueue.Enqueue(this.musicVolumeSliderAtPanelOpen);
        this.updateMusicVolume();
        Sound.soundFXVolumeUpdateQueue.Enqueue(this.soundFXVolumeSliderAtPanelOpen);
        this.updateSoundFXVolume();
        // Help text takes the toggle's current value even on cancel, because the toggle is not
        // reverted.
        helpTextEnabled = helpTextToggle.isOn;
        this.gameObject.SetActive(false);
    }
}
