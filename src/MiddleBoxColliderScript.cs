using UnityEngine;

public class MiddleBoxColliderScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every 2D trigger entering this collider is passed to the running game manager as a killed
    /// enemy; inTutorial picks which one.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (TutorialGameManagerPooling.inTutorial)
        {
            TutorialGameManagerPooling.enemyKilled(other);
        }
        else
        {
            GameManagerPooling.enemyKilled(other);
        }
    }

}
