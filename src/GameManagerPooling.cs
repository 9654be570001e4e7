/*
 * Runs one play session of a level: Start reads the chosen level and audio from PlayerPrefs,
 * parses the level XML into a time-ordered enemy list, shifts it for a retry start point, and
 * starts the music. Each frame, Update advances the audio and background fades, the loss pulse and
 * the beam flash, and spawns enemies due within three seconds. Nearly all state is static, so
 * static entry points such as enemyKilled, playerLost and fadeAudio act on the one running
 * session. OnGUI turns the kill ratio into a percentage, firing checkpoint fades and the win flow,
 * while a loss ends in a retry scene whose start index is written back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using UnityEngine.UI;

using System;

public class GameManagerPooling : MonoBehaviour {

	static int maxNumDifEnemies = 40;
	/// <summary>
	/// Spawn check period in frames; Update calls spawnEnemies when Time.frameCount is a multiple
	/// of it.
	/// </summary>
	static int numFramesToCheckForSpawning = 1;

	//keeps track of enemies spawn.
	static float numOfEnemies;

	//keeps track of enemies which have been killed_missed
	static float numOfKilledEnemies;

	//starting time of the countdown of time eahch didfferent enemy to reach its target
	static float startTime;

	//enemy informatition
	static List<Enemy> enemyList;

	//current number of enemies on the screen
	static float currNumEnemiesOnScreen;

	//index of the current enemy to be spawned from the array enemys
	static int currIndexSpawn;

	public GUISkin guiSkin;

	/// <summary>
	/// Only one player is activated per level: triPlayer when the level file name contains "Tri",
	/// otherwise fallPlayer.
	/// </summary>
	public GameObject fallPlayer;
	public GameObject triPlayer;

	//fade audio
	private static bool fadingMusic;
	private static bool fadingInMusic;
	private static float startingVolume;
	private static float endingVolume;
	private static float fadingMusicTime;

	//fade background
	private static Color startColor;
	private static Color endColor;
	private static float fadingColorTime;
	private static float fadingColorStartTime;
	private static bool fadingBackground;

	//global audio
	private static AudioSource audioSource;

	//for changing the background upon progress
	private static SpriteRenderer gridSpriteRenderer;

	/// <summary>
	/// True while the post-loss alpha pulse runs; enemyKilled ignores kills while it is set.
	/// </summary>
	public static bool playLosingAnimation;
	/// <summary>
	/// Direction of the pulse: true moves alpha toward 0.2, false moves it back toward 1.
	/// </summary>
	private static bool playerBecomingTransperent = true;
	/// <summary>
	/// Time.time of the loss, or -1 while playing; any other value makes spawnEnemies return at
	/// once.
	/// </summary>
	private static float playerLostTime = -1;
	/// <summary>
	/// Remaining direction flips of the pulse; six flips are three fades out and three back in, and
	/// at zero the retry screen loads.
	/// </summary>
	private static float numAnimationTransitionsBeforeRetrying = 6f;

	private static GameObject playerGameObject;
	/// <summary>
	/// Filled once at load from objects tagged Circle and, for beams, from the first child of each
	/// Beam object; the pulse and the beam flash read entry [0], so each array needs at least one
	/// entry.
	/// </summary>
	private SpriteRenderer[] circlesSpriteRenderers;
	private SpriteRenderer[] beamsSpriteRenderers;

	/// <summary>
	/// Set on the first 100% so the win flow in OnGUI runs only once.
	/// </summary>
	private static bool won;
	/// <summary>
	/// Frame countdown for the kill flash: enemyKilled sets it to 5, and updateBeamAnimation dims
	/// the beams for four frames, then restores full alpha.
	/// </summary>
	private static int enemyJustKilled;

	//Variables for handling updating the checkpints
	private static bool reached25;
	/// <summary>
	/// Each checkpoint flag lets its fade and sound fire once per session; initVariables clears
	/// them, and OnGUI, which can run several times a frame, checks them.
	/// </summary>
	private static bool reached50;
	private static bool reached75;

	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	public GameObject exitText;

	// Use this for initialization
	void Start () {

		PlayerController.freezeUserMovement = false;

		// Screen.dpi is 0 when Unity cannot read it, so sizes then scale with screen width
		// instead: 1920 px wide gives 38 for both texts. At 320 dpi the exit text gets 24 and the
		// label 48.
		float dpi = Screen.dpi;
		if (dpi < 1){
			exitText.GetComponent<Text> ().fontSize = (int) (Screen.width * 0.02f);
			guiSkin.label.fontSize = (int)(Screen.width * 0.02f);
		}
		else {
			exitText.GetComponent<Text> ().fontSize = (int)(dpi * 0.075f);			
			guiSkin.label.fontSize = (int) (dpi * 0.15f);

		}

		initPlatformDependantSettings ();

		// initVariables must run before the loader, which then overwrites currIndexSpawn and
		// numOfKilledEnemies for a retry, and startGame needs the loaded enemyList.
		initVariables ();

		loadLevelEnemiesAndAudio ();

		startGame ();

	}

	private void initPlatformDependantSettings(){
	}

	private void initVariables() {

		PlayerController.forceLeftRotation = false;
		PlayerController.forceRightRotation = false;
		PlayerController.freezeUserMovement = false;
		
		
		// The pool must be set up before startGame makes its first spawnEnemies call.
		EnemyInitializerPooling.initializePool (200);

		currNumEnemiesOnScreen = 0;
		numOfEnemies = 0;
		numOfKilledEnemies = 0;
		currIndexSpawn = 0;
		enemyJustKilled = 0;
		// Reset to -1 because the field is static; otherwise a loss from an earlier session would
		// keep spawnEnemies blocked.
		playerLostTime = -1;

		reached25 = false;
		reached50 = false;
		reached75 = false;
		
		timeleft = updateInterval;
		
		// Zero point for enemy target times; spawnEnemies and spawnEnemy measure elapsed game time
		// from here.
		startTime = Time.time;
	}

	private void loadLevelEnemiesAndAudio () {

		String xmlFileName = PlayerPrefs.GetString ("LevelFileName");
		String audioFileName = PlayerPrefs.GetString ("LevelAudio");

		if (xmlFileName.Contains ("Tri")) {
			triPlayer.SetActive (true);
		} else {
			fallPlayer.SetActive (true);
		}

		// The start second is stored as text and parsed with the invariant culture, so "12.5"
		// reads the same under any locale.
		float startingSeconds = System.Convert.ToSingle(PlayerPrefs.GetString ("LevelAudioStartSec"), CultureInfo.InvariantCulture);

		//retry variables		
		currIndexSpawn = PlayerPrefs.GetInt ("StartEnemyIndex");
		// loadLevel zeroes numOfKilledEnemies, so the retry count can only be restored after this
		// call.
		enemyList = loadLevel (xmlFileName);

		float timeToPassAfterIndex = 0f;

		// On a retry, the enemy before the start index reached its target at this absolute time;
		// stepping back 3.2 s gives the offset taken off the level clock and added to the audio
		// start. Example: if that enemy arrived at 40 s, the offset is 36.8, an enemy due at 42 s
		// becomes due at 5.2 s, and the music starts 36.8 s further in.
		if (currIndexSpawn > 0)
			timeToPassAfterIndex = enemyList [currIndexSpawn - 1].TimeTargetIsReached - 3.2f;		
		// Counts the enemies before the start index as already killed, clones included, so the
		// percentage resumes at the retry point.
		numOfKilledEnemies = getNumOfEnemiesUpToIndex (currIndexSpawn);
		
		//running the levels on the retry index all over again
		for (int i = currIndexSpawn; i < enemyList.Count; i++) {
			Enemy newEnemy = enemyList [i];
			newEnemy.TimeTargetIsReached = newEnemy.TimeTargetIsReached - timeToPassAfterIndex;	
		}
		
		//audio system
		audioSource = GetComponent<AudioSource> ();
		GetComponent<AudioSource> ().clip = (AudioClip)Resources.Load (audioFileName);		


		GetComponent<AudioSource> ().time = timeToPassAfterIndex + startingSeconds;
		GetComponent<AudioSource> ().Play ();
		// Fades in from 0 to 0.8 over 2 s; audioSource must be assigned first because fadeAudio
		// sets its volume.
		fadeAudio (0, 0.8f, 2);		

		//loading background and shader for background
		gridSpriteRenderer = GameObject.Find("Grid").GetComponent<SpriteRenderer>();
		setInitialGridColor (getProgressUpToIndex(currIndexSpawn));
		
		playerGameObject = GameObject.FindWithTag("Player");

		//getting all the circle and beams objects sprite renderers to render the component upon losing
		GameObject[] circles  = GameObject.FindGameObjectsWithTag ("Circle");
		circlesSpriteRenderers = new SpriteRenderer[circles.Length];
		for (int i = 0; i < circlesSpriteRenderers.Length; i++)
			circlesSpriteRenderers [i] = circles [i].GetComponent<SpriteRenderer> ();
		
		GameObject[] beams  = GameObject.FindGameObjectsWithTag ("Beam");		
		beamsSpriteRenderers = new SpriteRenderer[beams.Length];
		for (int i = 0; i < beamsSpriteRenderers.Length; i++)
			beamsSpriteRenderers [i] = beams [i].transform.GetChild (0).GetComponent<SpriteRenderer> ();
		
		//init game
		//update player movement script enabling bool
		playLosingAnimation = false;
		// These statics survive a scene reload, so each session restores the losing-animation
		// state and the win flag.
		playerBecomingTransperent = true;
		numAnimationTransitionsBeforeRetrying = 6f;
		won = false;
	}

	/// <summary>
	/// Sets the grid to white at alpha 55/255 whatever progress is passed; the checkpoint fades
	/// change only RGB, so this alpha holds for the session.
	/// </summary>
	private void setInitialGridColor(float progress){

		Color color = Color.white;
		color.a = 55f/255f;

		gridSpriteRenderer.color = color;
	}

	/// <summary>
	/// A stored GameplayTime above 0.1 becomes Time.timeScale and slows or speeds the whole
	/// session; spawning then starts at once, so enemies due within 3 s appear on the first frame.
	/// </summary>
	private void startGame () {

		//countdown mode
		if (PlayerPrefs.GetFloat ("GameplayTime") > 0.1f)
			Time.timeScale = PlayerPrefs.GetFloat ("GameplayTime");

		//main mode
		spawnEnemies ();
	}
	
	// Update is called once per frame
	void Update () {

		//fades audio if needed
		updateFadingMusic ();

		// Update runs in this order: music fade, loss pulse, beam flash, background fade, then
		// spawning, a GC.Collect every 30 frames, and the FPS average.
		updatePlayerLosingAnimation ();
		
		updateBeamAnimation();

		updateChangingBackground ();

		// With numFramesToCheckForSpawning at 1, this runs every frame.
		if (Time.frameCount % numFramesToCheckForSpawning == 0)
			spawnEnemies();

		if (Time.frameCount % 30 == 0)
			System.GC.Collect();

		timeleft -= Time.deltaTime;
		// Time.timeScale / deltaTime is this frame's rate, and the sum over a 0.5 s interval
		// divided by frames gives the average stored in fps. At timeScale 1, 30 frames each adding
		// 60 give "60.00 FPS".
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fpsm = accum/frames;
			fps = string.Format("{0:F2} FPS",fpsm);
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}

	private void updateBeamAnimation() {
		// Each flash step copies the first beam's color and changes only alpha, so all beams take
		// that beam's RGB.
		if (enemyJustKilled > 1) {
			Color beamColor = beamsSpriteRenderers [0].color;
			beamColor.a = 0.8f;
			
			for (int i = 0; i < beamsSpriteRenderers.Length; i++)
				beamsSpriteRenderers [i].color = beamColor;
			
			enemyJustKilled--;
		} else if (enemyJustKilled == 1) {
			Color beamColor = beamsSpriteRenderers [0].color;
			beamColor.a = 1f;
			
			for (int i = 0; i < beamsSpriteRenderers.Length; i++)
				beamsSpriteRenderers [i].color = beamColor;
			
			enemyJustKilled--;
		}
	}

	private void updateFadingMusic() {
		if (fadingMusic) {
			// Linear step: each frame adds the full volume change times deltaTime / fadeTime.
			// Fading 0 to 0.8 over 2 s at 50 fps adds 0.008 a frame and ends after about 100
			// frames.
			GetComponent<AudioSource> ().volume = (endingVolume - startingVolume) * (Time.deltaTime / fadingMusicTime) + GetComponent<AudioSource> ().volume;
			// The fade stops once the volume reaches or passes the target in the fade's direction.
			if ((fadingInMusic && GetComponent<AudioSource> ().volume >= endingVolume) || (!fadingInMusic && GetComponent<AudioSource> ().volume <= endingVolume)) {
				fadingMusic = false;
			}
		}
	}

	private void updateChangingBackground() {
		if (fadingBackground) {
			float diff = Time.time - fadingColorStartTime;

			// Progress runs from 0 to 2 over fadeTime: the first half blends startColor to
			// endColor, and the second half blends black to white.
			float progress = diff / fadingColorTime;
			if (progress > 1)
				progress = 1;			
			progress *= 2;
			
			// At the midpoint the endpoints switch once to black and white, and one is taken off
			// progress so it restarts at 0. With a 2 s fade at 1.5 s, progress 1.5 becomes 0.5,
			// giving mid-grey.
			if (diff >= fadingColorTime/2) {

				if (endColor != Color.white) {
					endColor = Color.white;
					startColor = Color.black;
				}
				
				progress--;
			}		
			
			// Only RGB is blended, so the alpha set by setInitialGridColor stays.
			Color color = gridSpriteRenderer.color;
			color.r = progress * endColor.r + (1 - progress) * startColor.r;
			color.g = progress * endColor.g + (1 - progress) * startColor.g;
			color.b = progress * endColor.b + (1 - progress) * startColor.b;
			
			gridSpriteRenderer.color = color;
			
			// At the end, the exact white from the switch is written so no part-way blend is left,
			// and the fade flag is cleared.
			if (diff >= fadingColorTime) {
				
				color.r = endColor.r; color.g = endColor.g; color.b = endColor.b;
				
				gridSpriteRenderer.color = color;
				
				fadingBackground = false;
			}			
		}
	}

	private void updatePlayerLosingAnimation() {

		float animationDurationSec = 2f;
		float initAlpha = 1f;
		float finalAlpha = 0.2f;

		// The alpha step per frame grows with the time since the loss, 0.8 × elapsed / 2 s, so 0.5
		// s after losing each frame moves alpha by 0.2 and the pulses speed up.
		if (playLosingAnimation) {
			float firstFactor;
			if (playerBecomingTransperent)
				firstFactor = -1;
			else
				firstFactor = +1;

			// All circles and beams take the first circle's alpha plus the step, so they pulse
			// together.
			Color currColor = circlesSpriteRenderers [0].color;
			float currAlpha = currColor.a + firstFactor * ((initAlpha - finalAlpha) * (Time.time - playerLostTime)) / animationDurationSec;
			
			//change player visibility			

			for (int i = 0; i < circlesSpriteRenderers.Length; i++) {
				Color circleColor = circlesSpriteRenderers [i].color;
				circleColor.a = currAlpha;
				
				circlesSpriteRenderers[i].color = circleColor; 
			}
			
			for (int i = 0; i < beamsSpriteRenderers.Length; i++) {
				Color beamColor = beamsSpriteRenderers [i].color;
				beamColor.a = currAlpha;
				
				beamsSpriteRenderers[i].color = beamColor; 
			}

			// Reaching 0.2 on the way down or 1 on the way up flips the direction and uses up one
			// of the six flips.
			if (playerBecomingTransperent && currAlpha <= finalAlpha) {
				playerBecomingTransperent = false;
				numAnimationTransitionsBeforeRetrying --;
			}
			else if (!playerBecomingTransperent && currAlpha >= initAlpha) {
				playerBecomingTransperent = true;
				numAnimationTransitionsBeforeRetrying --;
			}
			
			// After the sixth flip the pulse stops and the retry screen loads; the float counter
			// drops by whole numbers from 6, so it hits exactly 0.
			if (numAnimationTransitionsBeforeRetrying == 0) {
				playLosingAnimation = false;				
				redirectToRetryScreen();
			}
		} 
	}

	/// <summary>
	/// Starts a fade that updateFadingMusic advances each frame; the volume jumps to startVolume at
	/// once. Equal start and end volumes count as a fade out, which stops on the next frame.
	/// </summary>
	public static void fadeAudio(float startVolume, float endVolume, float fadeTime) {

		startingVolume = startVolume;
		endingVolume = endVolume;
		fadingMusicTime = fadeTime;

		fadingMusic = true;
		fadingInMusic = endVolume > startVolume;
		audioSource.volume = startVolume;
	}

	/// <summary>
	/// Records the start time; updateChangingBackground goes from startingColor toward endingColor
	/// for half of fadeTime, then from black to white for the rest.
	/// </summary>
	public static void fadeBackground(Color startingColor, Color endingColor, float fadeTime) {

		fadingColorStartTime = Time.time;
		startColor = startingColor;
		endColor = endingColor;
		fadingColorTime = fadeTime;
		fadingBackground = true;
	}

	public static void enemyKilled(Collider2D other) {

		//deactivate ourselves if we are playing the player losing animation		
		if (playLosingAnimation)
			return;
		
		// Each call counts one killed enemy and frees one on-screen slot, while a spawn adds 1
		// plus its clones.
		enemyJustKilled = 5;
		
		numOfKilledEnemies++;
		currNumEnemiesOnScreen--;
		
		// The collider sits two levels below the enemy's root object, and that root goes back to
		// the pool.
		GameObject killedEnemy = other.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		EnemyInitializerPooling.recycle (killedEnemy);
	}
	
	/// <summary>
	/// Parses the level XML into enemies in file order and sets numOfEnemies to the total with
	/// clones; a missing asset yields an empty list and a total of 0.
	/// </summary>
	public static List<Enemy> loadLevel(string levelName) {

		List<Enemy> enemyList = new List<Enemy> ();	

		numOfEnemies = 0;
		numOfKilledEnemies = 0;

		// Load the level text asset from Resources
		TextAsset textAsset = (TextAsset)Resources.Load (levelName);

		float absoluteTimeTargetIsReached = 0f;
		if (textAsset != null)
		{
			XmlDocument xmlDoc = new XmlDocument ();
			// A null XmlResolver keeps external resources that the XML refers to from being
			// fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(textAsset.text);  

			XmlNodeList enemyNodeList = xmlDoc.GetElementsByTagName ("enemy");
			// Starts at the node count, and adding numClones for each enemy gives the sum of 1 +
			// numClones, the same unit that getNumOfEnemiesUpToIndex counts.
			numOfEnemies = enemyNodeList.Count;

			for (int i = 0; i < enemyNodeList.Count; i++) {

				XmlNode enemyNode = enemyNodeList.Item(i);

				String enemyId = enemyNode.Attributes["id"].Value;
				String enemyName = enemyNode.Attributes["name"].Value;

				float enemyVelocity = System.Convert.ToSingle(enemyNode["velocity"].InnerText, CultureInfo.InvariantCulture);

				float xDirection = System.Convert.ToSingle(enemyNode["xDirection"].InnerText, CultureInfo.InvariantCulture);
				float yDirection = System.Convert.ToSingle(enemyNode["yDirection"].InnerText, CultureInfo.InvariantCulture);
				float xTargetLocation = System.Convert.ToSingle(enemyNode["xTargetLocation"].InnerText, CultureInfo.InvariantCulture);
				float yTargetLocation = System.Convert.ToSingle(enemyNode["yTargetLocation"].InnerText, CultureInfo.InvariantCulture);
				float xScale = System.Convert.ToSingle(enemyNode["xScale"].InnerText, CultureInfo.InvariantCulture);
				float yScale = System.Convert.ToSingle(enemyNode["yScale"].InnerText, CultureInfo.InvariantCulture);
				float angularVelocity = System.Convert.ToSingle(enemyNode["angularVelocity"].InnerText, CultureInfo.InvariantCulture);
				float numClones = System.Convert.ToSingle(enemyNode["numClones"].InnerText, CultureInfo.InvariantCulture);
				float timeTargetIsReached = System.Convert.ToSingle(enemyNode["timeTargetIsReached"].InnerText, CultureInfo.InvariantCulture);
				float cloneSeparation = System.Convert.ToSingle(enemyNode["cloneSeparation"].InnerText, CultureInfo.InvariantCulture);
								
				Dictionary<string, float> tweakParams = new Dictionary<string, float>();
			
				XmlNodeList tweakNodeList = enemyNode ["tweakParams"].ChildNodes;
				for (int j = 0; j < tweakNodeList.Count; j ++) {
					
					string attribute = tweakNodeList.Item(j).Attributes["name"].Value;
					float attributeValue = System.Convert.ToSingle(tweakNodeList.Item(j).InnerText, CultureInfo.InvariantCulture);
					
					// Dictionary.Add throws on a repeated tweak name, and a missing element or
					// attribute makes the parse fail with an exception.
					tweakParams.Add (attribute, attributeValue);
				}		
		
				numOfEnemies += numClones;
				// Times in the file are gaps after the previous enemy and are summed into absolute
				// times: gaps of 2, 1.5 and 0 give 2, 3.5 and 3.5, and equal times spawn together.
				absoluteTimeTargetIsReached += timeTargetIsReached;
				Enemy newEnemy = new Enemy(enemyId, enemyName, enemyVelocity, xDirection, yDirection, xTargetLocation, yTargetLocation, xScale, yScale, numClones, absoluteTimeTargetIsReached, cloneSeparation, angularVelocity, tweakParams);
				enemyList.Add (newEnemy);				
			}
		}

		return enemyList;
	}

	/// <summary>
	/// Freezes input, starts the loss pulse, stops each pooled enemy's scripted and physics motion,
	/// and fades the music to silence in 0.5 s; setting playerLostTime also stops spawnEnemies.
	/// </summary>
	public static void playerLost () {

		PlayerController.freezeUserMovement = true;
		
		playLosingAnimation = true;
		
		MainGameAudioManager.playPlayerLostSound ();
		
		//make enemies stop moving
		for (int i = 0; i < EnemyInitializerPooling.allEnemies.Count; i++) {
			
			GameObject enemy = EnemyInitializerPooling.allEnemies [i];

			EnemyInitializerPooling.fromEnemyToScript[enemy].typeOfMovement = ArrowMovementScript.NONE;
			
			enemy.GetComponent<Rigidbody2D> ().angularVelocity = 0;
			enemy.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
		}
		
		fadeAudio(audioSource.volume, 0f, 0.5f);		
		playerLostTime = Time.time;

	}

	private static void redirectToRetryScreen() {
		
		// Rounds the kill fraction down to a quarter checkpoint and restarts there. Example: 13 of
		// 40 killed is 0.325, so 0.25; if each enemy counts 2 (one clone), the first index whose
		// running count passes 10 is 5, and its saved progress is 10/40 = 0.25.
		float progressSpecificLevel = numOfKilledEnemies / numOfEnemies;
		
		float normalizedProgress = 0.0f;

		if (progressSpecificLevel < 0.25f)
			normalizedProgress = 0f;
		else if (progressSpecificLevel < 0.5f)
			normalizedProgress = 0.25f;
		else if (progressSpecificLevel < 0.75f)
			normalizedProgress = 0.50f;
		else
			normalizedProgress = 0.75f;

		int levelSpecificIndex = getEnemyIndexClosestToProgress (normalizedProgress);
		float currLevelProgress = getProgressUpToIndex(levelSpecificIndex);
		
		PlayerPrefs.SetInt ("StartEnemyIndex", levelSpecificIndex);
		PlayerPrefs.SetFloat ("LevelProgress", currLevelProgress);
		// GameplayTime 1 resets the time scale for the retry run.
		PlayerPrefs.SetFloat ("GameplayTime", 1.0f);
		
		GameObject screenFadder = GameObject.Find ("ScreenFadder");
		screenFadder.GetComponent <SceneFadeInOut> ().loadScene ("RetryScene", 0.5f);
	}
	
	private static int getEnemyIndexClosestToProgress(float progress) {

		// Returns the first index whose running count, through itself and with clones, exceeds the
		// fraction; it returns 0 for a fraction of 0 or when no index passes it.
		if (progress == 0)
			return 0;

		float currNumEnemies = 0;

		for (int i = 0; i < enemyList.Count; i++) {
			currNumEnemies += 1 + enemyList [i].NumClones;
			float currLevelProgress = currNumEnemies / numOfEnemies;
			if (currLevelProgress > progress)
				return i;
		}
		return 0;
	}

	/// <summary>
	/// Counts the enemies before index, each worth 1 plus its clones.
	/// </summary>
	private static float getNumOfEnemiesUpToIndex (int index) {

		float curr = 0;
		for (int i = 0; i < index; i++)
			curr += 1 + enemyList[i].NumClones;
		
		return curr;
	}

	private static float getProgressUpToIndex (int index) {
		return getNumOfEnemiesUpToIndex (index) / numOfEnemies;
	}

	int prevProgress = -1;
	
	string fps = string.Empty;
	public float updateInterval = 0.5f;

	void OnGUI()
	{
		
		// Rounding can show 100 before every enemy is killed, as at 99.6%, so that case is floored
		// to 99 and only a true 100% triggers the win.
		int progress = Mathf.RoundToInt ((numOfKilledEnemies / numOfEnemies) * 100);
		
		//for avoiding ugly 100
		if (progress == 100)
			progress = Mathf.FloorToInt ((numOfKilledEnemies / numOfEnemies) * 100);
		
		GUI.skin = guiSkin;
		
		// Each checkpoint fires once, on its exact percentage: it plays a sound and fades the grid
		// from its color to black and then to white over 2 s.
		switch (progress) {
		case 25: {
			if (!reached25) {
				Color color = Color.black;
				reached25 = true;
				MainGameAudioManager.playCheckpointSound ();
				fadeBackground (gridSpriteRenderer.color, color, 2.0f);
			}
			break;
		}
			
		case 50: {
			if (!reached50) {	
				Color color = Color.black;
				reached50 = true;
				MainGameAudioManager.playCheckpointSound ();
				fadeBackground (gridSpriteRenderer.color, color, 2.0f);
			}
			break;
		}

		
		case 75: {
			if (!reached75) {
				Color color = Color.black;
				reached75 = true;
				MainGameAudioManager.playCheckpointSound ();
				fadeBackground (gridSpriteRenderer.color, color, 2.0f);
			}
			break;
		}
		}
		

		
		if (progress != 100) {
			GUI.Label (new Rect (Screen.width / 2 - 20, 25, 220, 100), progress + "% ");
		}
		else {
			GUI.Label (new Rect (Screen.width / 2 - 20, 25, 220, 100), "100%");
			
			// Pass value 1 means normal speed; 2 is written when timeScale is 0.9 or less, and the
			// level selector then shows an asterisk by the level name.
			if (!won) {							
				if (Time.timeScale > 0.9f) {
					PlayerPrefs.SetInt ("LevelPassed" + PlayerPrefs.GetString ("LevelFileName"), 1);
				}
				else {
					PlayerPrefs.SetInt ("LevelPassed" + PlayerPrefs.GetString ("LevelFileName"), 2);
				}
				
				MainGameAudioManager.playLevelCompletedSound ();
				fadeAudio(audioSource.volume, 0f, 1f);
				
				// WaitForSeconds uses scaled time, so at timeScale 0.5 the redirect comes after
				// about 2 real seconds.
				StartCoroutine(WaitAndRedirect(1.0f, "LevelSelector"));
			}
			    
			// Set outside the check, so the pass record, sound and redirect run only on the first
			// call that reaches 100%.
			won = true;
		}
		
		
		prevProgress = progress;		
	}

	private IEnumerator WaitAndSpawnEnemies(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		spawnEnemies ();
	}

	private IEnumerator WaitAndRedirect(float waitTime, String sceneName) {
		yield return new WaitForSeconds(waitTime);
		GameObject screenFadder = GameObject.Find ("ScreenFadder");
		screenFadder.GetComponent <SceneFadeInOut> ().loadScene (sceneName);
	}
	
	//main enemy spawner - call it from update to see when there is more time to spawn new enemies
	private static void spawnEnemies () {

		if (playerLostTime != -1)
			return;
							
		bool goodToSpawnNextEnemy = true;
		float prevSpawnEnemyTimeTargetIsReached = -1;

		while (true) {
			if (currIndexSpawn >= enemyList.Count)
				return;

			//get the next enemy
			Enemy nextEnemy = enemyList [currIndexSpawn];

			//calculate the number of remaining enemies
			float numEnemiesToSpawn = maxNumDifEnemies - currNumEnemiesOnScreen;
			
			//calculate the time remaining until the enemies has to reach its destination
			float timeDifferenceFromStart = Time.time - startTime;
			float timeDifferenceFromStartTillTarget = nextEnemy.TimeTargetIsReached - timeDifferenceFromStart;

			// An enemy spawns when its target is 3 s or less away, or when it shares its target
			// time with the enemy just spawned in this call; the loop stops at the first enemy not
			// yet due. Example: 10 s into the session, a target of 12.5 s spawns, while one of 14
			// s waits until 11 s.
			goodToSpawnNextEnemy = (((timeDifferenceFromStartTillTarget <= 3.0f) || prevSpawnEnemyTimeTargetIsReached == nextEnemy.TimeTargetIsReached));
			
			if (goodToSpawnNextEnemy) {
				prevSpawnEnemyTimeTargetIsReached = nextEnemy.TimeTargetIsReached;
				spawnEnemy (nextEnemy);
			}
			else
				break;
		}
	}

	/// <summary>
	/// Freezes input so nothing moves while the scene fades back to the level selector.
	/// </summary>
	public void ExitPressed () {		

		MainGameAudioManager.playBigButtonSound ();
		
		PlayerController.freezeUserMovement = true;

		GameObject screenFadder = GameObject.Find ("ScreenFadder");
		screenFadder.GetComponent <SceneFadeInOut> ().loadScene ("LevelSelector");
	}

	private static void spawnEnemy (Enemy enemy) {
				
		currIndexSpawn++;
		// The enemy and each of its clones count toward the on-screen total.
		currNumEnemiesOnScreen += enemy.NumClones + 1;
		
		// From here the target time means seconds left from now: a 12.5 s target spawned at 10 s
		// becomes 2.5.
		enemy.TimeTargetIsReached = enemy.TimeTargetIsReached - (Time.time - startTime);
		
		EnemyInitializerPooling.initalizeEnemy (enemy);
	}
}
