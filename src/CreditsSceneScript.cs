using UnityEngine;

/* The following script handles the go back button on the credits scene
*/
public class CreditsSceneScript : MonoBehaviour {

	public void GoBackButtonPressed() 
	{
		// The scene change goes through the object named AdManager, which must exist in the scene.
		MainGameAudioManager.playSmallButtonSound ();

		/* Find the advertising object */
		GameObject ads = GameObject.Find ("AdManager");

		/* Call goToScene method in ad manager */
		ads.GetComponent<AdManager> ().goToScene ("MainMenuScene");

	}
}
