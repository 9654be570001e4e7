using UnityEngine;
using System.Collections;

/** Arrow movements script; script requires Rigidbody2D component to work
 * Enemy properties are used in calculations for arrow movements
 */
public class ArrowMovementScript: MonoBehaviour {

	/* Constants that indicate no movement, Sine, Circle, Line, and Cross movement */
	public const int NONE = 0;
	public const int SINE = 1;
	public const int CIRCLE = 2;
	public const int LINE = 3;
	public const int CROSS = 4;
	public const int FALL = 5;

	/* Constants indicate cross directions */
	public const int UP = 0;
	public const int LEFT = 1;
	public const int DOWN = 2;
	public const int RIGHT = 3;

	/* Length in game units in which arrow will expand */
	public float length;

	/* Time in seconds it takes for arrow to expand */
	public float expansionTime;

	/* Current angle direction of arrow */
	public float directionAngle;

	/* Because depends on user-input, integer coding 
	 * is used to indicate direction arrow in cross shape:
		UP = 0 , LEFT = 1 , DOWN = 2 , RIGHT = 3
	 */
	public int crossDirection;

	/* Integer coding to indicate type of movement used for this arrow */
	public int typeOfMovement;

	/* Time in seconds to finish one iteration of cycle/cross */
	public float timeToReachTarget;

	/* Time movement started */
	public float timeMovementStarted;

	/* Enemy properties are used when calculations for arrow movements are made:
	 * (xTarget, yTarget) -> final landing coordiates (only used for left/right click attack)
	 * numClones -> number of duplicated projectiles
	 * velocity -> speed of the arrows)
	 */
	public Enemy enemy;

	/* The arrow portion of original prefab */
	public GameObject instance;

	/* Flag for deactivating the original prefab, turns to highest num (3) after arrow stops moving; 
	 * countsdown to keep at (0,0) and stop rotating,
	 * then diables prefab to the right of screen */
	public int multipleStepDeactivate;

	/* Time used to track when arrow first starts moving;
	 * Only used for Cycle and Cross movement */
	private float prevTime;

	/* Movement of arrow in x direction; used for Cycle and Cross movement */
	private float xPos;

	/* Movement of arrow in y direction; used for Cycle and Cross movement */
	private float yPos;

	/* Flag to track if arrow is expanding or not; used for Cycle and Cross movement */
	private bool expanding;

	/* Flag to track if safe to change arrow from expanding to decreasing/increasing or vice versa; 
	 * used for Cycle and Cross movement */
	private bool safeToSwitch;

	/* Flag to track if arrow has switch directions once; 
	 * used for Cycle and Cross movement */
	private bool switched;

	/* The sin and cos of the angle that arrow will take; for Circle movement */
	private float sinResult;
	private float cosResult;

	// Use this for initialization
	void Start () {
		this.resetProperties ();
	}

	/** Reset all properties of arrow script */
	public void resetProperties()
	{
		// A reused arrow needs this reset; without it the start position is never set up again and
		// the old direction state carries over.
		this.prevTime = -1;
		this.expanding = true;
		this.safeToSwitch = true;
		this.switched = false;
		multipleStepDeactivate = 0;
		this.xPos = 0;
		this.yPos = 0;
	}

	// Update is called once per frame
	void Update () {

		// Deactivation counts down one step per frame. Above 3 the parent is parked at x = -200
		// with all motion zeroed, at 2 or 3 the child is recentred, and at 1 the parent is
		// disabled. Starting from 4 gives one park frame, two recentre frames, then the disable
		// frame.
		if (multipleStepDeactivate > 3) 
		{
			this.transform.parent.gameObject.GetComponent<Rigidbody2D>().position = new Vector2(-200f , 0f);
			this.transform.parent.gameObject.GetComponent<Rigidbody2D>().rotation = 0;
			this.transform.parent.gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;
			this.transform.parent.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
			this.transform.parent.gameObject.transform.GetChild(0).localRotation = Quaternion.identity;
			multipleStepDeactivate --;
		} 
		else if (multipleStepDeactivate > 1) 
		{
			this.transform.parent.transform.GetChild(0).transform.localPosition = new Vector3(0f, 0f, 
				this.transform.parent.transform.GetChild(0).transform.localPosition.z);
			multipleStepDeactivate --;
		} 
		else if (multipleStepDeactivate == 1)
		{
			// Clearing the type keeps a reactivated instance still until a new movement is
			// assigned.
			typeOfMovement = NONE;
			multipleStepDeactivate = 0;
			this.transform.parent.gameObject.SetActive (false);
			return;
		}
		else
		{
			bool initXandYPos = false;
			// A prevTime of -1 marks the first frame after a reset, and only that frame passes
			// true, so each movement sets up its start position once.
			if (this.prevTime == -1) 
			{
				this.prevTime = Time.time;
				initXandYPos = true;
			}
			switch (typeOfMovement) 
			{
			case SINE:
				handleSineMovement (initXandYPos);
				break;
			case CIRCLE:
				handleCircleMovement (initXandYPos);
				break;
			case LINE:
				handleLineMovement (initXandYPos);
				break;
			case CROSS:
				handleCrossMovement (initXandYPos);
				break;
			case FALL:
				handleFallingArrowMovement (initXandYPos);
				break;
			default:
				break;
			}
		}
	}

	private void handleFallingArrowMovement(bool initXandYPos) 
	{
		/* Find time elapsed from arrow firing */
		float timeElapsed = (Time.time - this.timeMovementStarted);
		// Nothing happens until timeToReachTarget seconds after timeMovementStarted. Then the
		// arrow snaps to the target, faces the origin and, after WaitTime, reaches it in
		// TimeCenter seconds: target (4, 3) with TimeCenter 2 gives velocity (-2, -1.5).
		if (timeElapsed >= this.timeToReachTarget) 
		{
			/* Find rotation of arrow */
			float rotation = Mathf.Atan2(-enemy.YTargetLocation, -enemy.XTargetLocation);
			/* Find x velocity */
			float xVelocity = -enemy.XTargetLocation / (enemy.TweakParameters ["TimeCenter"]);
			/* Find y velocity */
			float yVelocity = -enemy.YTargetLocation / (enemy.TweakParameters ["TimeCenter"]);
			/* Set typeOfMovement to NONE (otherwise update method will run forever wtihout turning race over) */
			typeOfMovement = NONE;
			/* Set arrow instance directly to target location */
			instance.GetComponent<Rigidbody2D> ().position = new Vector2 (enemy.XTargetLocation, enemy.YTargetLocation);
			/* Set arrow instance virectly to rotation */
			instance.GetComponent<Rigidbody2D> ().rotation = rotation * Mathf.Rad2Deg;
			/* Set velocity to 0, making him stuck on the board */
			instance.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			/* Wait certain amount and then set velocity */
			if (enemy.TweakParameters ["WaitTime"] > 0) 
			{
				// The arrow rests at the target during the wait, and NONE set above stops this
				// branch from starting a second coroutine.
				StartCoroutine (WaitAndSetVelocity (enemy.TweakParameters ["WaitTime"], xVelocity, yVelocity));
			}
			/* If no wait time, just set velocity immediately */
			else 
			{
				instance.GetComponent<Rigidbody2D> ().velocity = new Vector2 (xVelocity, yVelocity);
			}
		}
	}

	IEnumerator WaitAndSetVelocity(float waitTime, float xVel, float yVel)
	{
		yield return new WaitForSeconds (waitTime);
		instance.GetComponent<Rigidbody2D> ().velocity = new Vector2 (xVel, yVel);
	}

	/** Sine movement. 
	 * The sine curve will be told by using angles, starting with directionAngle;
	 * it can do +/- 90 degrees from start point. If the arrow can do 180 degrees
	 * before reaching target, it will.
	 */
	private void handleSineMovement(bool initXandYPos) 
	{

		/* Find distance traveled in time elapsed; speed of arrow * time elapsed in radians; or 
		 * Find distance traveled in time elapsed; speed of arrow * time elapsed * 2 * pi; using Speed as radians*/
		float angleTravel = .163f * (Time.time - this.prevTime) * this.transform.parent.GetComponent<Rigidbody2D> ().velocity.magnitude * Mathf.PI * 2;

		/* Update time */
		this.prevTime = Time.time;

		/* Current angle (in radians), add distance traveled; Does NOT need to be a number between 0 to 6.28 (2pi) mod number by 6.28 */
		this.directionAngle = (this.directionAngle + angleTravel) % (Mathf.PI * 2);

		/* Find sine of angle; sine based on y axis only; */
		float sinResult = Mathf.Sin (this.directionAngle);

		/* Use length to find new yPosition; maintain xPosition and zAxis */
		float newYAxis = sinResult * (this.length);

		/* Set position of arrow */
		this.transform.localPosition = new Vector3 (this.transform.localPosition.x, newYAxis, this.transform.localPosition.z);

		/* Find new z-axis of arrow rotation; append result to directionAngle, converting to degrees; range: [-0.8 , 0.8 ]
		 * xAxis and yAxis is zero because not rotating in that direction.
		 * If it indeed reaches 0.8/-0.8 at top angle, or 0.0/6.28 at bottom angle, 
		 * the arrow will be parallel to the y-axis (as in vertical) */
		/* Find whether arrow is on first or second half of sine cycle */
		float zAxis;
		// directionAngle wraps at 2π. Tilt falls linearly from 0.8 at angle 0 to -0.8 at π, then
		// rises back to 0.8 at 2π, so π/2 and 3π/2 both give 0.
		if (this.directionAngle >= 0 && this.directionAngle <= (Mathf.PI)) 
		{
			zAxis = -((1.6f / (Mathf.PI)) * this.directionAngle - .8f);
		} 
		else 
		{
			zAxis = ((1.6f / (Mathf.PI)) * (this.directionAngle - (Mathf.PI)) - .8f);
		}

		/* Set current rotation */
		Quaternion newRotation = Quaternion.identity;
		// zAxis goes in as a raw quaternion component with w left at 1, not as an angle.
		newRotation.z = zAxis;
		this.transform.localRotation = newRotation;
	}

	/** Circle movement. 
	 * Specifies circle movement by using angle appended to a constant.
	 * Circle movement might not go in exact circle due to tweek in positioning.
	 */
	private void handleCircleMovement(bool initXandYPos) 
	{

		/* Initial position of Circle movement */
		initXandYpos (initXandYPos, this.directionAngle);

		/* Find distance from origin to current position */
		float distanceOrigin = new Vector2 (this.xPos, this.yPos).magnitude;

		/* Change direction of expansion if reach max length AND safe to switch */
		if (distanceOrigin >= this.length && this.safeToSwitch) 
		{
			// A flip at the limit sets switched, which clears safeToSwitch below, so the next
			// frame, still at the limit, does not flip back.
			this.expanding = !this.expanding;
			this.switched = true;
		}

		/* Op represents whether current height is on the decreasing or increasing side of the circle */
		float op = this.expanding ? 1 : -1;

		/* Find change in x-position of arrow */
		float yRunChange = (Time.time - this.prevTime) / this.expansionTime * this.length;
		// The arrow moves length / expansionTime units per second along the fixed start angle, and
		// contracting carries it back through the origin to the opposite side. Length 3 with
		// expansionTime 1.5 gives 2 units per second.
		this.xPos = this.xPos + (yRunChange * this.cosResult * op);
		this.yPos = this.yPos + (yRunChange * this.sinResult * op);
		this.prevTime = Time.time;

		/* Set position of arrow */
		this.transform.localPosition = new Vector3 (this.xPos, this.yPos, 
			this.transform.localPosition.z);

		/* Find distance traveled */
		/* Find distance from new position to origin */
		distanceOrigin = new Vector2 (this.xPos, this.yPos).magnitude;

		/* Find if safe to switch; under 90% original length, or not reached origin recently (in 0 to 360 range)*/
		if (distanceOrigin >= this.length && this.switched) 
		{
			// It stays locked only while the arrow is still at or beyond the limit right after a
			// flip.
			this.safeToSwitch = false;
		} 
		else 
		{
			this.safeToSwitch = true;
			this.switched = false;
		}
	}

	/** Helper method to initializes the x and y curve of arrow movement;
	 * also sets up the expanding varible and x,y locations of arrow */
	private void initXandYpos(bool initXandYPo, float initAngle) 
	{
		/* Only initialize if first call of movement method */
		if (!initXandYPo)
			return;

		/* Don't need to change sin and cos because in this example, inital angle is not going to get any bigger */
		this.cosResult = Mathf.Cos (initAngle);
		// Sine and cosine are taken once, and the movement keeps this angle until the next reset.
		this.sinResult = Mathf.Sin (initAngle);

		/* Find number of completed cuyres in time elapsed */
		float completedLoops = Mathf.Floor (this.timeToReachTarget / (2 * expansionTime));

		/* Time left to go in curent cyccle = time Up To Start + 2 * (time Of Cycle * Number Of Completed Cycles) */
		float timeLeft = this.timeToReachTarget - (completedLoops * 2 * this.expansionTime);

		/* If time left is less than expansion time, then arrow is expanding; otherwise it is return to origin */
		float deltaLoopLength;
		// The start phase is timeToReachTarget modulo one out-and-back cycle of 2 × expansionTime.
		// With 5 and 2, timeLeft is 1, giving half the length with expanding false, while timeLeft
		// 3 gives half the length with expanding true. expansionTime must be above zero, since
		// every step divides by it.
		if (timeLeft <= expansionTime) 
		{
			deltaLoopLength = (timeLeft / expansionTime) * this.length;
			expanding = false;
		} 
		else 
		{
			deltaLoopLength = ((2 * expansionTime) - timeLeft);
			deltaLoopLength = (deltaLoopLength / expansionTime) * (this.length);
			expanding = true;
		}

		/* Find x and y axis of arrow */
		this.xPos = deltaLoopLength * this.cosResult;
		this.yPos = deltaLoopLength * this.sinResult;
	}

	/** Uses x axis to determine if arrow moving left or right */
	private void handleLineMovement(bool initXandYPos) 
	{
		/* Initial position of Line movement */
		initXandYpos (initXandYPos, Mathf.PI);

		// With start angle π, xPos starts at or below zero. It heads negative while expanding,
		// turns at -length and flips once above zero, so it swings between about -length and 0.
		if (Mathf.Abs (this.xPos) >= this.length)
			this.expanding = false;
		else if (this.xPos > 0) 
		{
			this.expanding = true;
		}

		float op = this.expanding ? -1 : 1;

		/* Find change in x-position of arrow */
		float yRunChange = (Time.time - this.prevTime) / this.expansionTime * this.length;
		this.xPos = this.xPos + (yRunChange * op);
		this.prevTime = Time.time;

		/* Set position of arrow */
		this.transform.localPosition = new Vector3 (this.xPos, this.transform.localPosition.y, 
			this.transform.localPosition.z);

	}

	/** Method to call movements in cross shape; uses crossDirection to determine
	 * which direction of the cross arrow should go */
	private void handleCrossMovement(bool initXandYPos) 
	{
		// The arms pair up: UP and RIGHT hand over to each other, and so do DOWN and LEFT. Any
		// other value leaves the arrow still.
		switch (this.crossDirection) 
		{
		case UP:
			this.handleUpMovement (initXandYPos);
			break;

		case DOWN:
			this.handleDownMovement (initXandYPos);
			break;

		case RIGHT:
			this.handleRightMovement (initXandYPos);
			break;

		case LEFT:
			this.handleLeftMovement (initXandYPos);
			break;
		}
	}

	/* The x,y coordinate curve is traveled in line; the angle is PI, 180
	 * 
	 * The xPos is the RUN direction; the yPos is the RISE direction;
	 */
	private void handleLeftMovement(bool initXandYPos) 
	{
		/* Initial position of Line movement */
		initXandYpos (initXandYPos, Mathf.PI);

		// Each arm runs out to length and back, and on return it resets to (0, 0) with expanding
		// true and hands over. prevTime is not advanced on that frame, so the next step covers two
		// frames of time.
		if (Mathf.Abs (this.xPos) >= this.length)
			this.expanding = false;
		else if (this.xPos >= 0 && this.expanding == false) 
		{
			/* Switch arrow to different cross movement */
			this.expanding = true;
			this.xPos = 0;
			this.yPos = 0;
			this.crossDirection = DOWN;
			this.transform.localPosition = new Vector3 (0f, 0f, this.transform.localPosition.z);
			return;
		}

		float op = this.expanding ? -1 : 1;

		/* Find change in x-position of arrow */
		float yRunChange = (Time.time - this.prevTime) / this.expansionTime * this.length;
		this.xPos = this.xPos + (yRunChange * op);
		this.prevTime = Time.time;

		/* Set position of arrow */
		this.transform.localPosition = new Vector3 (this.xPos, 0f, 
			this.transform.localPosition.z);
	}

	/* The x,y coordinate curve is traveled in line; the angle is 0
	 * 
	 * The xPos is the RUN direction; the yPos is the RISE direction;
	 */
	private void handleRightMovement(bool initXandYPos) 
	{
		/* Initial position of Line movement */
		initXandYpos (initXandYPos, 0);

		// xPos rises to length, comes back, and at zero or below hands over to UP.
		if (Mathf.Abs (this.xPos) >= this.length)
			this.expanding = false;
		else if (this.xPos <= 0 && this.expanding == false) 
		{
			/* Switch arrow to different cross movement */
			this.expanding = true;
			this.xPos = 0;
			this.yPos = 0;
			this.crossDirection = UP;
			this.transform.localPosition = new Vector3 (0f, 0f, this.transform.localPosition.z);
			return;
		}

		float op = this.expanding ? 1 : -1;

		/* Find change in x-position of arrow */
		float yRunChange = (Time.time - this.prevTime) / this.expansionTime * this.length;
		this.xPos = this.xPos + (yRunChange * op);
		this.prevTime = Time.time;

		/* Set position of arrow */
		this.transform.localPosition = new Vector3 (this.xPos, 0f, 
			this.transform.localPosition.z);
	}

	/* The x,y coordinate curve is traveled in line; the angle is 4.712 (-1.571), 270
	 * 
	 * The xPos is the RISE direction; the yPos is the RUN direction;
	 */
	private void handleDownMovement(bool initXandYPos) 
	{
		/* Initial position of Line movement */
		initXandYpos (initXandYPos, Mathf.PI * 1.5f);

		// yPos falls to -length, comes back, and at zero or above hands over to LEFT, with x held
		// at 0.
		if (Mathf.Abs (this.yPos) >= this.length)
			this.expanding = false;
		else if (this.yPos >= 0 && this.expanding == false) 
		{
			/* Switch arrow to different cross movement */
			this.expanding = true;
			this.xPos = 0;
			this.yPos = 0;
			this.crossDirection = LEFT;
			this.transform.localPosition = new Vector3 (0f, 0f, this.transform.localPosition.z);
			return;
		}

		float op = this.expanding ? -1 : 1;

		/* Find change in x-position of arrow */
		float yRunChange = (Time.time - this.prevTime) / this.expansionTime * this.length;
		this.yPos = this.yPos + (yRunChange * op);
		this.prevTime = Time.time;

		/* Set position of arrow */
		this.transform.localPosition = new Vector3 (0f, this.yPos, 
			this.transform.localPosition.z);
	}

	/* The x,y coordinate curve is traveled in line; the angle is 1.571, 90
	 * 
	 * The yPos is the RISE direction; the xpos the RUN direction;
	 */
	private void handleUpMovement(bool initXandYPos) 
	{
		/* Initial position of Line movement */
		initXandYpos (initXandYPos, Mathf.PI / 2);

		// yPos rises to length, comes back, and at zero or below hands over to RIGHT.
		if (Mathf.Abs (this.yPos) >= this.length)
			this.expanding = false;
		else if (this.yPos <= 0 && this.expanding == false) 
		{
			/* Switch arrow to different cross movement */
			this.expanding = true;
			this.xPos = 0;
			this.yPos = 0;
			this.crossDirection = RIGHT;
			this.transform.localPosition = new Vector3 (0f, 0f, this.transform.localPosition.z);
			return;
		}

		float op = this.expanding ? 1 : -1;

		/* Find change in x-position of arrow */
		float yRunChange = (Time.time - this.prevTime) / this.expansionTime * this.length;
		this.yPos = this.yPos + (yRunChange * op);
		this.prevTime = Time.time;

		/* Set position of arrow */
		this.transform.localPosition = new Vector3 (0f, this.yPos, 
			this.transform.localPosition.z);
	}
}
