using UnityEngine;
using System.Collections.Generic;

/* This script will play a sprite animation when the scene starts
 * It is meant to play a logo animation before transitioning to
 * the MainMenu scene.
 * 
 * When The animation finishes, it will return to playing 
 * a still picture/logo to keep on screen.
 */
public class AnimationScript : MonoBehaviour {

	/* Frame number to know what sprite to present  */
	public int counter = 0;

	/* Time at which scene is first loaded */
	private float startTime;

	/* List of sprites to use for the animations */
	private List<Sprite> pictures = new List<Sprite>();

	/* Animation starts as true */
	public bool playAnimation = true;


	// Use this for initialization
	void Start () {
		try{
			// Names get a five-digit suffix: i = 7 loads "Comp 1_00007", i = 105 loads "Comp
			// 1_00105".
			for (int i=0; i < 120; i++) 
			{
				string location;
				if (i < 10) 
				{
					location = "Comp 1_0000" + i;
				} else if (i >= 10 && i < 100) 
				{
					location = "Comp 1_000" + i;
				}
				else 
				{
					location = "Comp 1_00" + i;
				}

				Sprite picture = Resources.Load<Sprite>( location );
				// A missing frame repeats the previous one; a missing first frame throws, and the
				// catch goes to the main menu.
				if (picture == null)
					picture = pictures[i-1];
				
				pictures.Add( picture );
			}
			this.startTime = Time.time;
		}
		catch (System.Exception){
			Application.LoadLevel( "MainMenuScene" );
		}
	}

	// Update is called once per frame
	void Update () {

		if (!playAnimation) {
			return;
		}

		try{

		float elapsed = Time.time - this.startTime;
		// 30 frames per second: 2.5 s shows frame 75, and all 120 frames take 4 s.
		counter = (int) Mathf.Round( elapsed * 30);
		if (counter >= pictures.Count) 
		{
			// The last sprite stays on screen until the main menu replaces it.
			playAnimation = false;
			Application.LoadLevel( "MainMenuScene" );
			return;
		}

		gameObject.GetComponent<UnityEngine.UI.Image>().sprite = pictures[counter];

		}
		catch (System.Exception){
			Application.LoadLevel( "MainMenuScene" );
		}
	}
}
