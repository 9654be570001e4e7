/*
 * Drives the main menu: decides whether the no-ads purchase button is shown, makes sure the shared
 * ad, Chartboost, fader and immersive-mode objects exist, and fades the three menu buttons in
 * after a delay. Button handlers ignore clicks until that delay has passed, then play a sound and
 * fade to the chosen scene through the persistent ScreenFadder.
 */
using UnityEngine;
using Soomla.Store;

public class MainMenuSceneManager : MonoBehaviour {
    bool showButtons;

    GameObject creditsButton;
    GameObject playButton;
    GameObject settingsButton;
    GameObject noAdsButton;

    /// <summary>
    /// Static, so it keeps its value when the menu scene is loaded again; within this class only
    /// ShowButtons sets it.
    /// </summary>
    static bool buttonsActive = false;

	// Use this for initialization
	void Start () {
        bool shouldShowBuyButton = false;

        try
        {
            // The balance is read only after the store has finished initializing. A zero or
            // negative balance of the no-ads item means it has not been bought, so its button
            // stays visible.
            if (NovaSpinAssets.storeInitialized)
            {
                int balance = StoreInventory.GetItemBalance("lvlb_noads2");
                if (balance <= 0)
                {
                    GameObject noAdsButton = GameObject.Find("NoAdsButton");
                    shouldShowBuyButton = true;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("find me ex2: " + e.Message);
        }

        InstantiateGameObjectIfNotFound("AdManager");
        InstantiateGameObjectIfNotFound("Chartboost");
        InstantiateGameObjectIfNotFound("ScreenFadder");
        InstantiateGameObjectIfNotFound("AndroidImmersiveMode");

        GameObject adManagerObj = GameObject.Find("AdManager");
        AdManager adManager = adManagerObj.GetComponent<AdManager>();
        adManager.inRetryScreen = false;

        creditsButton = GameObject.Find("CreditsButton");
        playButton = GameObject.Find("StartGameButton");
        settingsButton = GameObject.Find("SettingsButton");
        noAdsButton = GameObject.Find("NoAdsButton");

        if (!shouldShowBuyButton)
        {
            noAdsButton.SetActive(false);
        }

        // After 3 seconds the buttons start accepting clicks and begin fading in.
        Invoke("ShowButtons", 3.0f);

    }

    /// <summary>
    /// Creates the named object from Resources only when Find cannot locate one with that name in
    /// the scene.
    /// </summary>
    void InstantiateGameObjectIfNotFound(string gameObjectName)
    {
        GameObject obj = GameObject.Find(gameObjectName);
        if (obj == null)
        {
            obj = (GameObject)Instantiate(Resources.Load(gameObjectName));
            // Instantiate gives the copy a "(Clone)" suffix, so renaming it lets later Find calls
            // by the plain name locate it; the Chartboost object keeps its generated name.
            if (gameObjectName != "Chartboost")
            {
                obj.name = gameObjectName;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (showButtons)
        {
            Color first = creditsButton.GetComponent<UnityEngine.UI.Image>().color;
            Color second = playButton.GetComponent<UnityEngine.UI.Image>().color;
            Color third = settingsButton.GetComponent<UnityEngine.UI.Image>().color;

            // Alpha rises by the frame time, so a fade from 0 to 1 takes about one second. The
            // credits button's alpha decides when the fade stops.
            first.a += Time.deltaTime;
            second.a += Time.deltaTime;
            third.a += Time.deltaTime;

            creditsButton.GetComponent<UnityEngine.UI.Image>().color = first;
            playButton.GetComponent<UnityEngine.UI.Image>().color = second;
            settingsButton.GetComponent<UnityEngine.UI.Image>().color = third;

            if (noAdsButton.activeSelf)
            {
                // When the no-ads button is shown, it takes the settings button's colour so the
                // two fade in step.
                noAdsButton.GetComponent<UnityEngine.UI.Image>().color = third;
            }

            if (first.a >= 1.0f)
            {
                showButtons = false;
            }
        }
    }

    public void StartGameClicked()
    {
        // Clicks that arrive before ShowButtons has run are ignored.
        if (!buttonsActive)
        {
            return;
        }

        MainGameAudioManager.playBigButtonSound();
        GameObject screenFadder = GameObject.Find("ScreenFadder");
        screenFadder.GetComponent<SceneFadeInOut>().loadScene("PackSelectorScene");
    }

    public void CreditsButtonClicked()
    {
        if (!buttonsActive)
        {
            return;
        }

        MainGameAudioManager.playBigButtonSound();
        GameObject screenFadder = GameObject.Find("ScreenFadder");
        screenFadder.GetComponent<SceneFadeInOut>().loadScene("CreditsScene");
    }

    public void NoAdsPressed()
    {
        // This handler has no buttonsActive check; it requests the purchase only once the store
        // has initialized.
        try
        {
            if(NovaSpinAssets.storeInitialized)
            {
                StoreInventory.BuyItem(NovaSpinAssets.NO_ADS_LTVG.ItemId);
            }
        }
        catch (System.Exception)
        {
            Application.LoadLevel("CreditsScene");
        }
    }

    public void SettingsButtonClicked()
    {
        if (!buttonsActive)
        {
            return;
        }

        MainGameAudioManager.playBigButtonSound();
        GameObject screenFadder = GameObject.Find("ScreenFadder");
        screenFadder.GetComponent<SceneFadeInOut>().loadScene("SettingsScene");
    }

    void ShowButtons()
    {
        buttonsActive = true;
        showButtons = true;
    }
}
