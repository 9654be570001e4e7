using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Drives the retry screen. On Start it flags AdManager as on the retry screen and asks it for a
/// possible interstitial. It then shows the saved LevelProgress as a rounded percentage on the
/// retry labels. The slow-retry button appears when a slow rewarded video is loaded, or on a
/// 1-in-13 roll. Buttons go through AdManager, and the static buttonPressed flag blocks more
/// retries once a video retry starts.
/// </summary>
public class UIManagerScript : MonoBehaviour {
	public GameObject retryText;
	public GameObject retryAtText;

	public GameObject retryTextBig;
	public GameObject retrySlowText;
	public GameObject retrySlowButton;

	/// <summary>
	/// Reset in Start; set by both video retries so that later taps are ignored.
	/// </summary>
	public static bool buttonPressed = false;
	
	private Vector3 positionRetryAt;
	private Vector3 positionRetry;
	private float progress;
	// Use this for initialization
	void Start () 
	{
		buttonPressed = false;
		GameObject adHandler =  GameObject.Find("AdManager");
		adHandler.GetComponent<AdManager>().inRetryScreen =  true;

		adHandler.GetComponent<AdManager>().showInterstitialRandom();

		
		//preguntar por el porcentaje
		progress =  PlayerPrefs.GetFloat("LevelProgress");
		// Progress 0.5 shows as 50%.
		int roundedProgress = (int)Mathf.Round(progress*100);
		
		adHandler.GetComponent<AdManager>().progressPercentage = roundedProgress;
		
		retryAtText.GetComponent<Text>().text = "Retry (" + roundedProgress + "%)";
		retrySlowText.GetComponent<Text>().text = "Retry (" + roundedProgress + "%) at a lower speed";
		
		
		
		
		positionRetryAt = retryAtText.transform.parent.gameObject.GetComponent<RectTransform>().position;
		positionRetry = retryText.transform.parent.gameObject.GetComponent<RectTransform>().position;

		if (adHandler.GetComponent<AdManager>().hasRewardedVideoSlowLoaded() || Random.Range(0,13) == 0 )
		{
			retrySlowButton.SetActive(true);
		}


	}

	// Update is called once per frame
	void Update ()
	{
		GameObject adHandler =  GameObject.Find("AdManager");
		// Set every frame, not only in Start.
		adHandler.GetComponent<AdManager>().inRetryScreen =  true;
	}


	public void GoToLevelSelectorScreen()
	{
		MainGameAudioManager.playSmallButtonSound();
		GameObject adHandler =  GameObject.Find("AdManager");
		adHandler.GetComponent<AdManager>().goToScene ("LevelSelector");

	}


	public void RetryButtonPressed ()
	{
		if (buttonPressed)
			return;
		MainGameAudioManager.playSmallButtonSound();

		// The plain retry restarts from the first enemy at 0 progress.
		PlayerPrefs.SetInt("StartEnemyIndex", 0);
		PlayerPrefs.SetFloat("LevelProgress", 0);

		GameObject adHandler =  GameObject.Find("AdManager");
		adHandler.GetComponent<AdManager>().goToScene ("MainScene");

	}

	public void RetryAtButtonPressed ()
	{
		if (buttonPressed)
			return;
		MainGameAudioManager.playSmallButtonSound();
		
		retryAtText.GetComponent<Text>().text = "Please wait";

		int roundedProgress = (int)Mathf.Round(progress*100);

		// At 0% there is nothing to resume, so it falls back to the plain retry.
		if (roundedProgress == 0)
		{
			RetryButtonPressed();
			return;
		}
		buttonPressed = true;
		GameObject adHandler =  GameObject.Find("AdManager");

		adHandler.GetComponent<AdManager>().videoButtonPressed = true;
		
		adHandler.GetComponent<AdManager>().showVideoOrInterstitialThenLoadMainScene(true);
	}


	public void RetrySlowButtonPressed ()
	{
		if (buttonPressed)
			return;
		MainGameAudioManager.playSmallButtonSound();
		
		retrySlowText.GetComponent<Text>().text = "Please wait";


		buttonPressed = true;
		GameObject adHandler =  GameObject.Find("AdManager");
		// The slow retry always goes through the rewarded video, whatever the progress.
		adHandler.GetComponent<AdManager>().videoButtonPressed = true;
		adHandler.GetComponent<AdManager>().showSlowRewardedVideo();

		
	}

}
