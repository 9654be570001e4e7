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
    /// Every 2D trigger entering this collider is passed to the game manager as a killed enemy.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        GameManagerPooling.enemyKilled(other);
    }

}
