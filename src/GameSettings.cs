/*
 * Keeps game settings in PlayerPrefs and applies them. Start loads quality, volume, music and
 * language into the UI and the engine, writing defaults when they are missing. ChangeQuality and
 * ChangeLanguage store user choices, and FixedUpdate keeps volume and music in step with their
 * controls on every physics step. It also switches between the settings and player info panels and
 * handles log out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameSettings : MonoBehaviour
{
    public GameObject gameSettings;
    public GameObject playerInfo;

    public UISliderExtended QualityValue;
    public Slider VolumeSlider;
    public Toggle BackGroundMusic;

    public Image LanguangeIcon;

    private GameController GC;
    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        // GetString returns an empty string for a missing key, so on the first run Medium is
        // stored.
        if (PlayerPrefs.GetString("Quality").Length < 1)
        {
            PlayerPrefs.SetString("Quality", "Medium");
        }
        if (PlayerPrefs.GetString("Quality") == "Low")
        {
            QualityValue.value = 0;
            QualitySettings.SetQualityLevel(0, true);
        }
        else if (PlayerPrefs.GetString("Quality") == "Medium")
        {
            QualityValue.value = 1;
            QualitySettings.SetQualityLevel(1, true);
        }
        else if (PlayerPrefs.GetString("Quality") == "Hight")
        {
            QualityValue.value = 2;
            QualitySettings.SetQualityLevel(2, true);
        }

        // Volume is kept as a string, and with no saved value it starts at 0.80.
        if (PlayerPrefs.GetString("Volume").Length < 1)
        {
            PlayerPrefs.SetString("Volume", "0.80");
        }
        VolumeSlider.value = float.Parse(PlayerPrefs.GetString("Volume"));
        AudioListener.volume = VolumeSlider.value;

        // Only the exact string false turns music off here. A missing key leaves the music playing
        // and the toggle untouched.
        if (PlayerPrefs.GetString("BackGroundMusic") == "false")
        {
            GC.BackGroundMusic.gameObject.SetActive(false);
            BackGroundMusic.isOn = false;
        }

        LanguangeIcon.sprite = Resources.Load<Sprite>("OutGame/UI/Icons/Flags/" + PlayerPrefs.GetString("Language"));
    }
    /// <summary>
    /// Maps the slider's 0, 1 or 2 to Low, Medium or Hight, saves it and applies that quality
    /// level. Any other value changes nothing.
    /// </summary>
    public void ChangeQuality()
    {
        if (QualityValue.value == 0)
        {
            PlayerPrefs.SetString("Quality", "Low");
            QualitySettings.SetQualityLevel(0, true);
        }
        else if (QualityValue.value == 1)
        {
            PlayerPrefs.SetString("Quality", "Medium");
            QualitySettings.SetQualityLevel(1, true);
        }
        else if (QualityValue.value == 2)
        {
            PlayerPrefs.SetString("Quality", "Hight");
            QualitySettings.SetQualityLevel(2, true);
        }
    }
    /// <summary>
    /// Runs every physics step. It round-trips the slider value through PlayerPrefs and sets the
    /// listener volume, then saves the music toggle and activates or deactivates the
    /// GC.BackGroundMusic object to match.
    /// </summary>
    void FixedUpdate()
    {
        PlayerPrefs.SetString("Volume", VolumeSlider.value + string.Empty);
        VolumeSlider.value = float.Parse(PlayerPrefs.GetString("Volume"));
        AudioListener.volume = VolumeSlider.value;

        if (BackGroundMusic.isOn == true)
        {
            PlayerPrefs.SetString("BackGroundMusic", "true");
            GC.BackGroundMusic.gameObject.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetString("BackGroundMusic", "false");
            GC.BackGroundMusic.gameObject.SetActive(false);
        }
    }

    public void GAME_SETTINGS()
    {
        gameSettings.SetActive(true);
        playerInfo.SetActive(false);
    }

    public void PLAYER_INFO()
    {
        gameSettings.SetActive(false);
        playerInfo.SetActive(true);
    }

    public void HELP()
    {
        Application.OpenURL("https://games.example/games/JevoyOnline/");
    }

    /// <summary>
    /// Restores normal time scale, deletes every PlayerPrefs key including these settings, and
    /// reloads the current scene.
    /// </summary>
    public void LogOut()
    {
        Time.timeScale = 1;
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Swaps US and EG. Any other stored language stays as it is, but the flag is reloaded either
    /// way.
    /// </summary>
    public void ChangeLanguage()
    {
        GC.Click.Play();

        if (PlayerPrefs.GetString("Language") == "US")
        {
            PlayerPrefs.SetString("Language", "EG");
        }
        else if (PlayerPrefs.GetString("Language") == "EG")
        {
            PlayerPrefs.SetString("Language", "US");
        }

        LanguangeIcon.sprite = Resources.Load<Sprite>("OutGame/UI/Icons/Flags/" + PlayerPrefs.GetString("Language"));
    }
}
