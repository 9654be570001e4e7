/*
 * Runs the settings screen. Each button cycles one value stored in PlayerPrefs, applies it to the
 * engine at once and refreshes the labels. The values use the same encoding that LodingSceneScript
 * applies at startup, so a choice made here takes effect now and on the next launch.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour {

    public GameObject soundText;
    public GameObject framerateText;
    public GameObject physicsText;
    public GameObject enemyTypeButton;

    /// <summary>
    /// LodingSceneScript reads these same key names at startup.
    /// </summary>
    public static string soundPref = "SoundOnOffPreference";
    public static string frameratePref = "FrameratePreference";
    public static string physicsCalcsPref = "PhysicsCalcsPreference";
    public static string enemyTypePref = "EnemyTypePreference";

	// Use this for initialization
	void Start () {
        setButtonsText();

        int enemyTypeVal = PlayerPrefs.GetInt(enemyTypePref);
        // Loads the sprite named "Enemy" followed by the stored index, for example "Enemy3".
        enemyTypeButton.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Enemy"+enemyTypeVal);
    }

    void setButtonsText()
    {
        // Setting sound button
        int soundVal = PlayerPrefs.GetInt(soundPref);
        // A sound value of 0 means on; any other value shows OFF.
        soundText.GetComponent<UnityEngine.UI.Text>().text = soundVal == 0 ? "ON" : "OFF";

        // Setting framerate button
        int framerateVal = PlayerPrefs.GetInt(frameratePref);
        // 0 shows 60, 1 shows 45 and any other value shows 30, matching the targets that
        // frButtonPressed sets.
        framerateText.GetComponent<UnityEngine.UI.Text>().text = framerateVal == 0 ? "60" : (framerateVal == 1 ? "45" : "30");

        // Setting physics button
        int physicsVal = PlayerPrefs.GetInt(physicsCalcsPref);
        physicsText.GetComponent<UnityEngine.UI.Text>().text = physicsVal == 0 ? "60" : (physicsVal == 1 ? "45" : "30");
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void soundButtonPressed()
    {
        int soundVal = PlayerPrefs.GetInt(soundPref);
        if (soundVal == 0)
        {
            PlayerPrefs.SetInt(soundPref, 1);
            // AudioListener.pause stops playback, so the beep played below is heard only when
            // sound has just been turned back on.
            AudioListener.pause = true;
        }
        else
        {
            PlayerPrefs.SetInt(soundPref, 0);
            AudioListener.pause = false;
        }

        setButtonsText();
        MainGameAudioManager.playSmallButtonSound();
    }

    public void frButtonPressed()
    {

        MainGameAudioManager.playSmallButtonSound();
        int framerateVal = PlayerPrefs.GetInt(frameratePref);
        // Cycles 0 to 1 to 2 and back to 0 (60, 45 and 30 fps); any value other than 0 or 1 falls
        // into the last branch and resets to 60.
        if (framerateVal == 0)
        {
            PlayerPrefs.SetInt(frameratePref, 1);
            Application.targetFrameRate = 45;
        }
        else if(framerateVal == 1)
        {
            PlayerPrefs.SetInt(frameratePref, 2);
            Application.targetFrameRate = 30;
        }
        else
        {
            PlayerPrefs.SetInt(frameratePref, 0);
            Application.targetFrameRate = 60;
        }

        setButtonsText();
    }

    public void pcButtonPressed()
    {
        MainGameAudioManager.playSmallButtonSound();
        int physicsVal = PlayerPrefs.GetInt(physicsCalcsPref);
        // Follows the same cycle for the physics step: 1/0.016 = 62.5, 1/0.02222 ≈ 45 and
        // 1/0.033333 ≈ 30 updates per second.
        if (physicsVal == 0)
        {
            PlayerPrefs.SetInt(physicsCalcsPref, 1);
            Time.fixedDeltaTime = 0.02222f;
        }
        else if (physicsVal == 1)
        {
            PlayerPrefs.SetInt(physicsCalcsPref, 2);
            Time.fixedDeltaTime = 0.033333f;
        }
        else
        {
            PlayerPrefs.SetInt(physicsCalcsPref, 0);
            Time.fixedDeltaTime = 0.016f;
        }

        setButtonsText();
    }

    public void GoBackPressed()
    {
        MainGameAudioManager.playSmallButtonSound();
        GameObject screenFadder = GameObject.Find("ScreenFadder");
        // Returns to the main menu through the persistent ScreenFadder.
        screenFadder.GetComponent<SceneFadeInOut>().loadScene("MainMenuScene");
    }

    public void EnemyTypePressed()
    {
        MainGameAudioManager.playSmallButtonSound();
        int enemySpriteIndex = PlayerPrefs.GetInt(enemyTypePref);
        enemySpriteIndex++;

        // The index wraps before it reaches this value, so skins cycle from 1 to 7; pressing at 7
        // gives 8, which resets to 1.
        int lastSkinAvailable = 8;

        if(enemySpriteIndex >= lastSkinAvailable)
        {
            enemySpriteIndex = 1;
        }

        Debug.Log(enemySpriteIndex);

        PlayerPrefs.SetInt(enemyTypePref, enemySpriteIndex);
        enemyTypeButton.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Enemy" + enemySpriteIndex);
    }

}
