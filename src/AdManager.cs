using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using Soomla.Store;

/// <summary>
/// Persistent ad handler: scene changes go through it, and on the retry screen the resume waits
/// for the ad that was shown. Owning the store's "No ads" item shows no ad at all.
/// </summary>
public class AdManager : MonoBehaviour, IAdListener {

    // No real ad unit ids are known, so each ad is named here.
    const string INTERSTITIAL_AD_UNIT_ID = "retry-interstitial";
    const string VIDEO_AD_UNIT_ID = "retry-video";
    const string SLOW_REWARDED_VIDEO_AD_UNIT_ID = "retry-slow-rewarded-video";

    // The interstitial on entering the retry screen shows one time in this many.
    const int INTERSTITIAL_ODDS = 3;

    // The slow video's reward: GameManagerPooling applies it as Time.timeScale.
    const float SLOW_GAMEPLAY_TIME = 0.8f;

    public bool inRetryScreen;
    public int progressPercentage;
    public bool videoButtonPressed;

    IGoogleMobileAdsInterstitialClient interstitial;
    IGoogleMobileAdsInterstitialClient video;
    IGoogleMobileAdsInterstitialClient slowRewardedVideo;

    /// <summary>
    /// The scene that the ad being shown leads to once it closes.
    /// </summary>
    string sceneAfterAd;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        interstitial = createAd(INTERSTITIAL_AD_UNIT_ID);
        video = createAd(VIDEO_AD_UNIT_ID);
        slowRewardedVideo = createAd(SLOW_REWARDED_VIDEO_AD_UNIT_ID);
    }

    IGoogleMobileAdsInterstitialClient createAd(string adUnitId)
    {
        IGoogleMobileAdsInterstitialClient ad = new InterstitialClient(this);
        ad.CreateInterstitialAd(adUnitId);
        ad.LoadAd(new AdRequest());
        return ad;
    }

    public void goToScene(string sceneName)
    {
        GameObject screenFadder = GameObject.Find("ScreenFadder");
        screenFadder.GetComponent<SceneFadeInOut>().loadScene(sceneName);
    }

    public void showInterstitialRandom()
    {
        if (!adsRemoved() && interstitial.IsLoaded() && Random.Range(0, INTERSTITIAL_ODDS) == 0)
        {
            interstitial.ShowInterstitial();
        }
    }

    public bool hasRewardedVideoSlowLoaded()
    {
        return slowRewardedVideo.IsLoaded();
    }

    /// <summary>
    /// MainScene, after the video or else the interstitial; it resumes at the saved StartEnemyIndex.
    /// </summary>
    public void showVideoOrInterstitialThenLoadMainScene(bool showVideo)
    {
        showThenGoToScene(showVideo && video.IsLoaded() ? video : interstitial, "MainScene");
    }

    public void showSlowRewardedVideo()
    {
        PlayerPrefs.SetFloat("GameplayTime", SLOW_GAMEPLAY_TIME);
        showThenGoToScene(slowRewardedVideo, "RetryAfterVideoScene");
    }

    /// <summary>
    /// With no ad to show, the scene follows at once; else FireAdClosed goes there.
    /// </summary>
    void showThenGoToScene(IGoogleMobileAdsInterstitialClient ad, string sceneName)
    {
        sceneAfterAd = sceneName;
        if (!adsRemoved() && ad.IsLoaded())
        {
            ad.ShowInterstitial();
            return;
        }
        videoButtonPressed = false;
        goToScene(sceneName);
    }

    bool adsRemoved()
    {
        return NovaSpinAssets.storeInitialized && StoreInventory.GetItemBalance(NovaSpinAssets.NO_ADS_LIFETIME_ITEM_ID) > 0;
    }

    public void FireAdLoaded()
    {
    }

    public void FireAdFailedToLoad(string message)
    {
        Debug.Log("ad failed to load: " + message);
    }

    public void FireAdOpened()
    {
    }

    public void FireAdClosing()
    {
    }

    public void FireAdClosed()
    {
        if (videoButtonPressed && inRetryScreen)
        {
            videoButtonPressed = false;
            goToScene(sceneAfterAd);
        }

        foreach (IGoogleMobileAdsInterstitialClient ad in new IGoogleMobileAdsInterstitialClient[] { interstitial, video, slowRewardedVideo })
        {
            if (!ad.IsLoaded())
            {
                ad.LoadAd(new AdRequest());
            }
        }
    }

    public void FireAdLeftApplication()
    {
    }
}
