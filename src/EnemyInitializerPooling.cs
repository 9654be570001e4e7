using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// For the most part we will be using position and velocity to figure out where
// our game object will be in time, and the game object moves around us. So we
// need to initialize the our game object to a position that is behind the player
// a certain distance such that the game objet moving at a velocity will reach the 
// player exactly at the right time.
public class EnemyInitializerPooling : MonoBehaviour {

    // a queue of enemies that have been recycled that we can use.
    public static Queue<GameObject> poolEnemies = null;

    // a list of all enemies ever create by this pool, both the ones being used and the
    // ones recycled.
    public static List<GameObject> allEnemies = null;

    // maps a game object enemy to its script
    public static Dictionary<GameObject, ArrowMovementScript> fromEnemyToScript = null;

    // is the pool initalized?
	private static bool poolInitialized = false;

    public static void initializePool(int size) {

        // the resource enemy
        int resource = PlayerPrefs.GetInt(SettingsManager.enemyTypePref);

        fromEnemyToScript = new Dictionary<GameObject, ArrowMovementScript>(size);
        poolEnemies = new Queue<GameObject>(size);
        allEnemies = new List<GameObject>(size);

        // create all the enemies at startup
        for (int i = 0; i < size; i++) {

            // create the arrow
            GameObject instance = (GameObject)Instantiate(Resources.Load("ArrowPrefab" + resource));
            
            // Get the script
            ArrowMovementScript script = instance.transform.GetChild(0).GetComponent<ArrowMovementScript>();
            // The map is keyed by the root object, while the script sits on its first child.
            fromEnemyToScript.Add(instance, script);
            
            // hide it
            instance.SetActive(false);

            // queue it
            poolEnemies.Enqueue(instance);
            allEnemies.Add(instance);
        }
        
        // Calling this again replaces all three collections, which drops track of objects already
        // made.
        poolInitialized = true;
    }

    // grabs an instance from the pool
    public static GameObject getInstanceFromPool() {

        GameObject instance;

        // check if the pool is too small
        if (poolEnemies.Count != 0) {

            // get a prefab instance from the pool
            instance = poolEnemies.Dequeue();
        }

        // if the pool is too small, create a new one and add it
        else {

            // the resource enemy
            int resource = PlayerPrefs.GetInt(SettingsManager.enemyTypePref);

            // instantiate it
            instance = (GameObject)Instantiate(Resources.Load("ArrowPrefab" + resource));

            ArrowMovementScript script = instance.transform.GetChild(0).GetComponent<ArrowMovementScript>();
            // Every new instance must be added to this map, because all the setup code reads its
            // script from here.
            fromEnemyToScript.Add(instance, script);

            allEnemies.Add(instance);
        }

        // show the instance
        instance.SetActive(true);

        return instance;
    }

	// recycles the prefab
	public static void recycle(GameObject instance) {

        // move the instance to the old place 
        instance.GetComponent<Rigidbody2D>().position = new Vector2(-200, 0);
        instance.GetComponent<Rigidbody2D>().rotation = 0f;
        instance.GetComponent<Rigidbody2D>().angularVelocity = 0f;
        instance.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        // The child holds the ArrowMovementScript and may have been rotated during play, so its
        // rotation is reset along with the body.
        instance.transform.GetChild(0).localRotation = Quaternion.identity;

        // delay the despawn of this 5 times
        fromEnemyToScript[instance].multipleStepDeactivate = 5;

        // queue this object
        poolEnemies.Enqueue(instance);
	}

    // Initializes an enemy with game objects from the pool
    public static void initalizeEnemy(Enemy enemy) {

        // first initialize the pool if its not initalized
        if (poolInitialized == false) {
            // The pool is built lazily the first time an enemy is spawned, with 100 instances.
            initializePool(100);
        }

        // get an instance
        GameObject instance = getInstanceFromPool();

        // From all the enemies we've implemented
        if (enemy.Name.Equals("TheMagicArrow")) {
            intializeWorm(enemy, instance);
        }
        else if (enemy.Name.Equals("Arrow4")) {
            intializeArrow(enemy, instance);
        }
        else if (enemy.Name.Equals("FallArrow")) {
            intializeFallingArrow(enemy, instance);
        }
        else if (enemy.Name.Equals("SpiralArrow")) {
            intializeSpiral(enemy, instance);
        }
        else if (enemy.Name.Equals("ExpandingCircle")) {
            intializeExpandingCircle(enemy, instance);
        }
        else if (enemy.Name.Equals("ExpandingLine")) {
            intializeExpandingLine(enemy, instance);
        }
        else if (enemy.Name.Equals("ExpandingCross")) {
            intializeExpandingCross(enemy, instance);
        }
	}

    // Sets up the generic parameters
    private static void initializePhysicsGameObjectFromEnemy(GameObject instance, Enemy enemy, float pushBackDistance) {

        // compute the configurable stats        
        float angle = Mathf.Atan2(enemy.YDirection, enemy.XDirection);
        float xVelocity = Mathf.Cos(angle) * enemy.Velocity;
        float yVelocity = Mathf.Sin(angle) * enemy.Velocity;
        // Start time is the target time plus the extra travel needed to cover pushBackDistance, so
        // a clone pushed back 2 units at velocity 4 starts 0.5s later along the same path.
        // Velocity of zero divides by zero here.
        float timeMovementStarted = enemy.TimeTargetIsReached + (pushBackDistance / enemy.Velocity);
        // The start point is the target minus the whole trip, so moving at this velocity for
        // timeMovementStarted seconds lands exactly on the target. Example: target x 0, xVelocity
        // 3, time 2 gives a start x of -6.
        float xMovementPositionStart = enemy.XTargetLocation - timeMovementStarted * xVelocity;
        float yMovementPositionStart = enemy.YTargetLocation - timeMovementStarted * yVelocity;
        float angularVelocity = enemy.AngularVelocity;

        // configure it physics
        instance.GetComponent<Rigidbody2D>().position = new Vector2(xMovementPositionStart, yMovementPositionStart);
        // Rigidbody2D rotation is in degrees while Atan2 gives radians, so the conversion keeps
        // the sprite facing along its velocity.
        instance.GetComponent<Rigidbody2D>().rotation = angle * Mathf.Rad2Deg;
        instance.GetComponent<Rigidbody2D>().angularVelocity = angularVelocity;
        instance.GetComponent<Rigidbody2D>().velocity = new Vector2(xVelocity, yVelocity);

        // configure its time data
        fromEnemyToScript[instance].timeToReachTarget = timeMovementStarted;

        // configure its start time
        fromEnemyToScript[instance].timeMovementStarted = Time.time;

        // add a reference to enemy
        fromEnemyToScript[instance].enemy = enemy;

        // add the model
        fromEnemyToScript[instance].instance = instance;
    }

    /**
    /* This is a list of methods that will initalize instance prefabs
    */

    // Sets up the prefab to look like the worm
    public static void intializeWorm(Enemy enemy, GameObject instance) {

        // The pooled script keeps the values of its last use until it is reset, so the reset must
        // come before the worm fields are set.
        fromEnemyToScript[instance].resetProperties();

        // pass in the things that are different        
        fromEnemyToScript[instance].directionAngle = enemy.TweakParameters["DirectionWormHead"];
        fromEnemyToScript[instance].length = enemy.TweakParameters["SineLength"];
        fromEnemyToScript[instance].typeOfMovement = ArrowMovementScript.SINE;

        // initalize the physics
        initializePhysicsGameObjectFromEnemy(instance, enemy, 0);

        // set up the rest of prefabs.
        for (int i = 0; i < enemy.NumClones; i++) {

            // create the arrow
            GameObject instance2 = getInstanceFromPool();

            // initialize the clones physics
            initializePhysicsGameObjectFromEnemy(instance2, enemy, (i + 1) * enemy.CloneSeparation);

            // configure their sinesize and phase
            float direction = enemy.TweakParameters["DirectionWormHead"] - (i + 1) * enemy.CloneSeparation;

            // reset
            fromEnemyToScript[instance2].resetProperties();

            // pass in the things that are different        
            fromEnemyToScript[instance2].directionAngle = direction;
            fromEnemyToScript[instance2].length = enemy.TweakParameters["SineLength"];
            fromEnemyToScript[instance2].typeOfMovement = ArrowMovementScript.SINE;
        }
    }

    // Sets up the prefab to look like the basic arrow
    public static void intializeArrow(Enemy enemy, GameObject instance) {

        fromEnemyToScript[instance].resetProperties();

        fromEnemyToScript[instance].typeOfMovement = ArrowMovementScript.NONE;

        // set up the main prefab.
        initializePhysicsGameObjectFromEnemy(instance, enemy, 0);

        // set up the rest of prefabs.
        for (int i = 0; i < enemy.NumClones; i++) {

            // create the arrow
            GameObject instance2 = getInstanceFromPool();

            // initialize the clones physics
            initializePhysicsGameObjectFromEnemy(instance2, enemy, (i + 1) * enemy.CloneSeparation);

            fromEnemyToScript[instance2].resetProperties();

            fromEnemyToScript[instance2].typeOfMovement = ArrowMovementScript.NONE;
        }
    }

    // Sets up the prefab to look like the falling arrow
    public static void intializeFallingArrow(Enemy enemy, GameObject instance) {

        fromEnemyToScript[instance].resetProperties();

        fromEnemyToScript[instance].typeOfMovement = ArrowMovementScript.FALL;

        // set up the main arrow.
        initializePhysicsGameObjectFromEnemy(instance, enemy, 0);

        // set up the rest of the arrows
        for (int i = 0; i < enemy.NumClones; i++) {

            // create the arrow
            GameObject instance2 = getInstanceFromPool();

            // initalize the physics of the clones physisc
            initializePhysicsGameObjectFromEnemy(instance2, enemy, (i + 1) * enemy.CloneSeparation);

            fromEnemyToScript[instance2].resetProperties();

            fromEnemyToScript[instance2].typeOfMovement = ArrowMovementScript.FALL;
        }
    }

    // Sets up the prefab to look like the spiral arrow
    public static void intializeSpiral(Enemy enemy, GameObject instance) {

        fromEnemyToScript[instance].resetProperties();

        fromEnemyToScript[instance].typeOfMovement = ArrowMovementScript.NONE;

        // set up the main arrow.
        initializePhysicsGameObjectFromEnemy(instance, enemy, 0);

        // compute the spiral properties
        float x0 = instance.GetComponent<Rigidbody2D>().position.x;
        float y0 = instance.GetComponent<Rigidbody2D>().position.y;
        float r0 = Mathf.Sqrt(Mathf.Pow(x0 - enemy.XTargetLocation, 2) + Mathf.Pow(y0 - enemy.YTargetLocation, 2));
        // Adding PI points a0 back from the target toward the side the arrow comes from, so the
        // clones wind around the starting side.
        float a0 = Mathf.PI + Mathf.Atan2(enemy.YDirection, enemy.XDirection);
        float da = enemy.CloneSeparation;

        // set up the rest of the arrows
        for (int i = 0; i < enemy.NumClones; i++) {

            // Radius and angle both grow by CloneSeparation each clone, which spreads the clones
            // outward along the spiral. SpiralDirection equal to 1 turns them one way, and any
            // other value turns them the other way.
            r0 += da;
            a0 += enemy.TweakParameters["SpiralDirection"] == 1 ? da : -da;

            // create the arrow
            GameObject instance2 = getInstanceFromPool();

            // update the params
            float x1 = enemy.XTargetLocation + r0 * Mathf.Cos(a0);
            float y1 = enemy.YTargetLocation + r0 * Mathf.Sin(a0);
            // Each clone gets its own aim point, target minus its own position, and that sets the
            // heading the clone moves along.
            float newYTarget = enemy.YTargetLocation - y1;
            float newXTarget = enemy.XTargetLocation - x1;

            // compute the configurable stats        
            float angle = Mathf.Atan2(newYTarget, newXTarget);
            float xVelocity = Mathf.Cos(angle) * enemy.Velocity;
            float yVelocity = Mathf.Sin(angle) * enemy.Velocity;
            float angularVelocity = enemy.AngularVelocity;

            // configure it physics
            instance2.transform.position = new Vector3(x1, y1, instance.transform.localPosition.z);
            instance2.GetComponent<Rigidbody2D>().rotation = angle * Mathf.Rad2Deg;
            instance2.GetComponent<Rigidbody2D>().angularVelocity = angularVelocity;
            instance2.GetComponent<Rigidbody2D>().velocity = new Vector2(xVelocity, yVelocity);

            // Resetting here runs after the physics is set, so resetProperties must not touch
            // position or velocity.
            fromEnemyToScript[instance2].resetProperties();
        
            fromEnemyToScript[instance2].typeOfMovement = ArrowMovementScript.NONE;
        }     
    }

    // Sets up the prefab to look like the expanding circle
    public static void intializeExpandingCircle(Enemy enemy, GameObject instance) {

        fromEnemyToScript[instance].resetProperties();

        fromEnemyToScript[instance].directionAngle = 0;

        fromEnemyToScript[instance].length = enemy.TweakParameters["CircleLength"];

        fromEnemyToScript[instance].expansionTime = enemy.TweakParameters["TimeToCompleteExpansion"];

        fromEnemyToScript[instance].typeOfMovement = ArrowMovementScript.CIRCLE;

        // set up the main arrow.
        initializePhysicsGameObjectFromEnemy(instance, enemy, 0);

        // set up the rest of the arrows
        float DA = (2 * Mathf.PI) / (enemy.NumClones + 1);
        float angle = DA;

        for (int i = 0; i < enemy.NumClones; i++) {

            // create the arrow
            GameObject instance2 = getInstanceFromPool();

            // set its properties
            fromEnemyToScript[instance2].resetProperties();

            fromEnemyToScript[instance2].directionAngle = angle;

            fromEnemyToScript[instance2].length = enemy.TweakParameters["CircleLength"];

            fromEnemyToScript[instance2].expansionTime = enemy.TweakParameters["TimeToCompleteExpansion"];

            fromEnemyToScript[instance2].typeOfMovement = ArrowMovementScript.CIRCLE;

            // initalize the physics of the clones physisc
            initializePhysicsGameObjectFromEnemy(instance2, enemy, 0);

            // update the angle
            angle += DA;
        }
    }


    // Sets up the prefabs to look like an expanding line
    public static void intializeExpandingLine(Enemy enemy, GameObject instance) {

        fromEnemyToScript[instance].resetProperties();

        // override the default length
        fromEnemyToScript[instance].length = 0;

        fromEnemyToScript[instance].expansionTime = enemy.TweakParameters["TimeToCompleteExpansion"];

        fromEnemyToScript[instance].typeOfMovement = ArrowMovementScript.LINE;

        // set up the main arrow.
        initializePhysicsGameObjectFromEnemy(instance, enemy, 0);

        // set up the rest of the arrows
        float DL = enemy.TweakParameters["LineLength"] / (enemy.NumClones + 1);
        float length = DL;

        for (int i = 0; i < enemy.NumClones; i++) {

            // create the arrow
            GameObject instance2 = getInstanceFromPool();

            // set up the properties
            fromEnemyToScript[instance2].resetProperties();

            fromEnemyToScript[instance2].length = length;

            fromEnemyToScript[instance2].expansionTime = enemy.TweakParameters["TimeToCompleteExpansion"];

            fromEnemyToScript[instance2].typeOfMovement = ArrowMovementScript.LINE;

            // initalize the physics of the clones physisc
            initializePhysicsGameObjectFromEnemy(instance2, enemy, 0);

            // update the length
            length += DL;
        }
    }


    // Sets up the prefabs to look like an expanding cross
    public static void intializeExpandingCross(Enemy enemy, GameObject instance) {

        fromEnemyToScript[instance].resetProperties();

        // override the default length
        fromEnemyToScript[instance].length = 0;

        fromEnemyToScript[instance].expansionTime = enemy.TweakParameters["TimeToCompleteExpansion"];

        fromEnemyToScript[instance].typeOfMovement = ArrowMovementScript.CROSS;

        // set up the main arrow.
        initializePhysicsGameObjectFromEnemy(instance, enemy, 0);

        // set up the rest of the arrows
        float DL = enemy.TweakParameters["CrossLength"] / (enemy.NumClones + 1) / 2.0f;
        float length = DL;


        // The loop runs while i is below half of NumClones and makes two quads each pass,
        // crossDirection LEFT and RIGHT, so an odd NumClones rounds up. For example 3 clones gives two
        // passes and four quads.
        for (int i = 0; i < enemy.NumClones / 2.0f; i++) {

            // create the quad
            GameObject instance2 = getInstanceFromPool();

            // set up the properties
            fromEnemyToScript[instance2].resetProperties();
            fromEnemyToScript[instance2].length = length;
            fromEnemyToScript[instance2].expansionTime = enemy.TweakParameters["TimeToCompleteExpansion"];
            fromEnemyToScript[instance2].typeOfMovement = ArrowMovementScript.CROSS;
            fromEnemyToScript[instance2].crossDirection = ArrowMovementScript.LEFT;

            // initalize the physics of the clones physisc
            initializePhysicsGameObjectFromEnemy(instance2, enemy, 0);


            // create the quad
            instance2 = getInstanceFromPool();

            // set up the properties
            fromEnemyToScript[instance2].resetProperties();
            fromEnemyToScript[instance2].length = length;
            fromEnemyToScript[instance2].expansionTime = enemy.TweakParameters["TimeToCompleteExpansion"];
            fromEnemyToScript[instance2].typeOfMovement = ArrowMovementScript.CROSS;
            fromEnemyToScript[instance2].crossDirection = ArrowMovementScript.RIGHT;

            // initalize the physics of the clones physisc
            initializePhysicsGameObjectFromEnemy(instance2, enemy, 0);

            // update the length
            length += DL;
        }
    }
}
