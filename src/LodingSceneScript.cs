/*
 * Runs once at startup: reads the saved sound, frame-rate and physics settings from PlayerPrefs
 * and applies them to the engine, then starts the Soomla store and moves on to IntroScene. The
 * scene changes when the store reports it is initialized, when setup throws, or when a five-second
 * timer runs out, whichever comes first.
 */
using UnityEngine;
using System.Collections;
using Soomla.Store;
using System.Collections.Generic;

public class LodingSceneScript : MonoBehaviour {

    // Use this for initialization
    void Start () 
    {
        try
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run every setting
            // reads as 0: sound on, 60 fps and the shortest physics step.
            int soundSetting = PlayerPrefs.GetInt(SettingsManager.soundPref);
            int framerateSetting = PlayerPrefs.GetInt(SettingsManager.frameratePref);
            int physicsSetting = PlayerPrefs.GetInt(SettingsManager.physicsCalcsPref);
            int enemyType = PlayerPrefs.GetInt(SettingsManager.enemyTypePref);
            // An enemy type of 0 is replaced by 1, so a first run starts with skin 1.
            if (enemyType == 0)
            {
                PlayerPrefs.SetInt(SettingsManager.enemyTypePref, 1);
            }

            if (soundSetting == 0)
            {
                AudioListener.pause = false;
            }
            else
            {
                AudioListener.pause = true;
            }

            if (framerateSetting == 0)
            {
                Application.targetFrameRate = 60;
            }
            else if (framerateSetting == 1)
            {
                Application.targetFrameRate = 45;
            }
            else
            {
                Application.targetFrameRate = 30;
            }

            if (physicsSetting == 0)
            {
                // The fixed step sets how many physics updates run per second: 1/0.016 = 62.5,
                // 1/0.02222 ≈ 45, 1/0.033333 ≈ 30.
                Time.fixedDeltaTime = 0.016f;
            }
            else if (physicsSetting == 1)
            {
                Time.fixedDeltaTime = 0.02222f; // 45 FPS 
            }
            else
            {
                Time.fixedDeltaTime = 0.033333f; // 30 FPS
            }

            // The handlers are attached before Initialize so an initialization event raised during
            // that call is not missed.
            StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
            StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;

            SoomlaStore.Initialize(new NovaSpinAssets());
        }
        catch (System.Exception e)
        {
                Debug.Log("find me ex: " + e.Message);
            // Something went wrong go to next screen and retry downloading products
            Application.LoadLevel("IntroScene");
        }
        
        // Go to intro scene in 5 seconds
        try
        {
            // This timer changes the scene even if the store never reports initialization.
            StartCoroutine(WaitAndGoToIntroScene(5.0f));
        }
        catch (System.Exception)
        {

        }
    }

    void OnSoomlaStoreInitialized() {
        Debug.Log("find me init finished");
        NovaSpinAssets.storeInitialized = true;
        Application.LoadLevel("IntroScene");
    }

    void OnUnexpectedErrorInStore(string str) {
        Debug.Log("find me " + str);
    }
	
    IEnumerator WaitAndGoToIntroScene(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Application.LoadLevel("IntroScene");
    }

	// Update is called once per frame
	void Update () {
	}
}
