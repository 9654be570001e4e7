/*
 * Shows the saved level progress on the retry button and reloads MainScene through the fader when
 * the button is pressed.
 */
using UnityEngine;

public class RetryAfterVideoScript : MonoBehaviour {

    public GameObject retryAtText;

	// Use this for initialization
	void Start () {
        float val = PlayerPrefs.GetFloat("LevelProgress");
        // A stored fraction of 0.456 becomes 46 and is shown as "Retry (46%)".
        int value = Mathf.RoundToInt(val*100);
        retryAtText.GetComponent<UnityEngine.UI.Text>().text = "Retry (" + value + "%)";
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void RetryAtButtonPressed()
    {
        GameObject screenFadder = GameObject.Find("ScreenFadder");
        screenFadder.GetComponent<SceneFadeInOut>().loadScene("MainScene");
    }
}
