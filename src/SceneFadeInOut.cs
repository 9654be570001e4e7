using UnityEngine;

/// <summary>
/// Persistent full-screen fade: fades to black, loads the scene, then fades back in from black.
/// </summary>
public class SceneFadeInOut : MonoBehaviour {
	public float timeToCompleteFading = 2f;
	public Texture2D fadeTexture;
	public int drawDepth = -1000;
	
	private bool fadeIn = true;
	private bool fadeOut = false;
	private bool loadingScene = false;
	private float alpha = 1f;
	private float fadeDir = -1f;
	private string workingSceneName;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }



	void OnGUI()
	{
		/*
		 * If fading in or fading out, proccess the effect gaining or loosing alpha on global 
		 * color and then draw the texture with this effect.
		 * If next scene is loading, reset alpha, reset fadeOut and Load the scene
		 * Else, just reset the alpha and make sure that fadeIn is set to false. The fading in ends here.
		 */
		if (fadeIn || fadeOut) {
			fadeDir = fadeOut ? 1f : -1f;
			// Alpha moves 1/timeToCompleteFading per second; with the default 1 s, a fade-out from
			// 0 takes one second.
			alpha += fadeDir * Time.deltaTime / timeToCompleteFading;
			GUI.color = new Color(0f, 0f, 0f, alpha);
			GUI.depth = drawDepth;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);

			if (alpha >= 1) {
				alpha = 1;
				fadeOut = false;
				// Reaching full black while a load is pending loads the scene and turns on
				// fade-in, so the new scene is revealed from black.
				if (loadingScene) {
					fadeIn = true;
					loadingScene = false;
					Application.LoadLevel(workingSceneName);
				}
			} else if (alpha <= 0) {
				alpha = 0;
				fadeIn = false;
			}
		}
	}
	
	public void loadScene(string sceneName)
	{
		loadScene(sceneName, 1f);
	}

	public void loadScene(string sceneName, float animationTime)
	{
		timeToCompleteFading = animationTime;
		loadingScene = true;
		fadeOut = true;
		// Alpha is reset to 0 so the fade-out always starts from clear, even if a fade-in is still
		// running.
		alpha = 0;
		workingSceneName = sceneName;
	}
}
