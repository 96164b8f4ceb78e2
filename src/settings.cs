/*
 * Settings screen backed by PlayerPrefs. Start reads the saved values into the toggles and
 * dropdowns and reapplies the saved quality level. The public handlers write each change back.
 * Track effects default to on and the delay to 0 when they were never saved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class settings : MonoBehaviour
{
    public Toggle fpsCounter;
    public Toggle tanksTracksFX;
    public Dropdown graphics;
    public Dropdown difficulty;
    // Start is called before the first frame update
    void Start()
    {
        bool fpsOn = false;
        // A missing fps key reads as 0, so the counter starts off.
        if (PlayerPrefs.GetInt("fps") == 1)
        {
            fpsOn = true;
        }
        fpsCounter.isOn = fpsOn;

        bool tracksOn = false;
        if (!PlayerPrefs.HasKey("trackFX"))
        {
            PlayerPrefs.SetInt("trackFX", 1);
            
        }
        if (PlayerPrefs.GetInt("trackFX") == 1)
        {
            tracksOn = true;
        }
        tanksTracksFX.isOn = tracksOn;

        if (PlayerPrefs.HasKey("quality"))
        {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality"));
            graphics.value = PlayerPrefs.GetInt("quality");
        }

        if (!PlayerPrefs.HasKey("delay"))
        {
            PlayerPrefs.SetFloat("delay", 0);
        }
        // The delay maps to difficulty options: 0.5 shows as option 0 and 0 as option 1. Any other
        // stored value leaves the dropdown unchanged.
        if (PlayerPrefs.GetFloat("delay",1) == 0)
        {
            difficulty.value = 1;
        }
        if (PlayerPrefs.GetFloat("delay",0) == 0.5f)
        {
            difficulty.value = 0;
        }
    }

    public void Fps(bool enabled)
    {
        int value = 0;
        if (enabled)
        {
            value = 1;
        }
        PlayerPrefs.SetInt("fps", value);
    }


    public void tankTrack(bool enabled)
    {
        int value = 0;
        if (enabled)
        {
            value = 1;
        }
        PlayerPrefs.SetInt("trackFX", value);
    }


    public void SetGraphics(int value)
    {
        // The quality is applied at once and saved, so Start restores it next time.
        QualitySettings.SetQualityLevel(value);
        PlayerPrefs.SetInt("quality", value);
    }

    public void SetDifficulty(int value)
    {
        // Only options 0 and 1 are stored; any other value changes nothing.
        if (value == 0)
        {
            PlayerPrefs.SetFloat("delay", 0.5f);
        }
        else if (value == 1)
        {
            PlayerPrefs.SetFloat("delay", 0f);
        }
    }

    public void OpenURL()
    {
        Application.OpenURL("https://community.example/game");
    }

}
