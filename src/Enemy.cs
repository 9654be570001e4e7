/*
 * Holds one arrow's settings as private fields exposed through get/set properties that store and
 * return values without any checks. ArrowMovementScript reads the target location and the tweak
 * parameters from it to place and launch falling arrows.
 */
using System.Collections.Generic;

/* Enemy class
 * 
 * Enemy will represent the arrow that points to the center (player's tile).
 */
public class Enemy
{

	private string id;
	private string name;
	private float velocity;
	private float xDirection;
	private float yDirection;
	private float xTargetLocation;
	private float yTargetLocation;
	private float xScale;
	private float yScale;
	private float numClones;
	private float timeTargetIsReached;
	private float cloneSeparation;
	private float angularVelocity;
	/// <summary>
	/// Lookups by key elsewhere ("TimeCenter", "WaitTime") go through the Dictionary indexer, so a
	/// missing key throws KeyNotFoundException at the point of use.
	/// </summary>
	private Dictionary<string, float> tweakParameters;

	/// <summary>
	/// Each argument is stored unchanged, with no validation, so null strings or a null dictionary
	/// are accepted here and only fail where they are later read.
	/// </summary>
	public Enemy (string id, string name, float velocity, float xDirection, float yDirection, 
		float xTargetLocation, float yTargetLocation, float xScale, float yScale, 
		float numClones, float timeTargetIsReached, float cloneSeparation, float angularVelocity,
		Dictionary<string, float> tweakParameters)
	{
		this.id = id;
		this.name = name;
		this.velocity = velocity;
		this.xDirection = xDirection;
		this.yDirection = yDirection;
		this.xTargetLocation = xTargetLocation;
		this.yTargetLocation = yTargetLocation;
		this.xScale = xScale;
		this.yScale = yScale;
		this.numClones = numClones;
		this.timeTargetIsReached = timeTargetIsReached;
		this.cloneSeparation = cloneSeparation;
		this.angularVelocity = angularVelocity;
		// The caller's dictionary reference is kept, so later changes the caller makes to it are
		// seen through TweakParameters.
		this.tweakParameters = tweakParameters;
	}

	public float AngularVelocity
	{
		get
		{
			return this.angularVelocity;
		}

		set
		{
			this.angularVelocity = value;
		}
	}

	public string Id
	{
		get
		{
			return this.id;
		}

		set
		{
			this.id = value;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}

		set
		{
			this.name = value;
		}
	}

	public float Velocity
	{
		get
		{
			return this.velocity;
		}

		set
		{
			this.velocity = value;
		}
	}

	public float XDirection
	{
		get
		{
			return this.xDirection;
		}

		set
		{
			this.xDirection = value;
		}
	}
		
	public float YDirection
	{
		get
		{
			return this.yDirection;
		}

		set
		{
			this.yDirection = value;
		}
	}

	/// <summary>
	/// A falling arrow is set at (XTargetLocation, YTargetLocation), rotated toward the origin, and
	/// given velocity -target / TimeCenter; for example, x = 4 and TimeCenter = 2 give an x
	/// velocity of -2, which brings it back to 0 in 2 seconds.
	/// </summary>
	public float XTargetLocation
	{
		get
		{
			return this.xTargetLocation;
		}

		set
		{
			this.xTargetLocation = value;
		}
	}

	public float YTargetLocation
	{
		get
		{
			return this.yTargetLocation;
		}

		set
		{
			this.yTargetLocation = value;
		}
	}

	public float XScale
	{
		get
		{
			return this.xScale;
		}

		set
		{
			this.xScale = value;
		}
	}

	public float YScale
	{
		get
		{
			return this.yScale;
		}

		set
		{
			this.yScale = value;
		}
	}

	public float NumClones
	{
		get
		{
			return this.numClones;
		}

		set
		{
			this.numClones = value;
		}
	}

	public float TimeTargetIsReached {
		get
		{
			return this.timeTargetIsReached;
		}

		set
		{
			this.timeTargetIsReached = value;
		}
	}

	public float CloneSeparation {
		get
		{
			return this.cloneSeparation;
		}

		set
		{
			this.cloneSeparation = value;
		}
	}

	public Dictionary<string, float> TweakParameters {
		get
		{
			return this.tweakParameters;
		}

		set
		{
			this.tweakParameters = value;
		}
	}
}
