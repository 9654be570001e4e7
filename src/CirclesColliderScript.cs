using UnityEngine;

/* If player touches circles, call method to lose 
 */
public class CirclesColliderScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/* Called when other object touches circle */
	void OnTriggerEnter2D(Collider2D other)
	{
		/* Checks which manager is running */
		if (TutorialGameManagerPooling.inTutorial) 
		{
			// Any collider entering ends the round, and inTutorial picks which manager is told.
			TutorialGameManagerPooling.playerLost ();
		}
		else 
		{
			GameManagerPooling.playerLost ();
		}
	}
}
