/*
 * Rotates the player's Rigidbody2D from keyboard input, touch input and the forced-rotation flags,
 * checking them in Update and again in FixedUpdate. Each source writes the angular velocity
 * directly and reports whether it did; when none counts, rotation is stopped.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

    public KeyCode leftKey;
    public KeyCode rightKey;
    public float angualVelocity;

    /// <summary>
    /// Static flags set from outside this class; while one is true the player rotates even if user
    /// movement is frozen.
    /// </summary>
    public static bool forceRightRotation = false;
    public static bool forceLeftRotation = false;

    public static bool freezeUserMovement;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        ManageControls();
    }

    void FixedUpdate()
    {
        ManageControls();
    }

    void ManageControls()
    {
        bool rotationSet = false;

        // The sources run in order and each writes the velocity, so touch input overrides the
        // keyboard when both are active.
        rotationSet = ManageKeyboardControls();
        rotationSet |= ManageTouchControls();
        rotationSet |= ManageJoystickControls();

        // The non-short-circuit | always runs ManageForcedRotation, so forced rotation is applied
        // last and wins. While movement is frozen, user input is dropped and its velocity is
        // zeroed below, unless forcing is on.
        rotationSet = (rotationSet && !freezeUserMovement) | ManageForcedRotation();

        if(GameManagerPooling.playLosingAnimation)
        {
            rotationSet = false;
        }

        if (!rotationSet)
        {
            GetComponent<Rigidbody2D>().angularVelocity = 0;
        }
    }

    bool ManageKeyboardControls()
    {
        // The left key is checked first, so holding both keys turns left.
        if (Input.GetKey(leftKey))
        {
            GetComponent<Rigidbody2D>().angularVelocity = angualVelocity;
            return true;
        }
        else if (Input.GetKey(rightKey))
        {
            GetComponent<Rigidbody2D>().angularVelocity = -angualVelocity;
            return true;
        }
        return false;
    }

    bool ManageTouchControls()
    {
        bool foundRotation = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            // Touches in the Ended or Canceled phase are skipped.
            if (Input.GetTouch(i).phase != TouchPhase.Began && Input.GetTouch(i).phase != TouchPhase.Stationary && Input.GetTouch(i).phase != TouchPhase.Moved)
            {
                continue;
            }
            // A touch on the left half sets positive velocity and a touch on the right half sets
            // negative velocity. With several touches, the last one in the list wins.
            if (Input.GetTouch(i).position.x < Screen.width / 2f)
            {
                GetComponent<Rigidbody2D>().angularVelocity = angualVelocity;
            }
            else
            {
                GetComponent<Rigidbody2D>().angularVelocity = -angualVelocity;
            }
            foundRotation = true;
        }

        return foundRotation;
    }

    bool ManageJoystickControls()
    {
        return false;
    }

    bool ManageForcedRotation()
    {
        if (forceRightRotation)
        {
            GetComponent<Rigidbody2D>().angularVelocity = -angualVelocity;
            return true;
        }
        else if (forceLeftRotation)
        {
            GetComponent<Rigidbody2D>().angularVelocity = angualVelocity;
            return true;
        }
        return false;
    }
}
