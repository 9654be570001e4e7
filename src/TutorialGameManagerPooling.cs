/*
 * Runs the timed tutorial scene. Start sizes the captions, loads the hand sprites, freezes user
 * input, fills the enemy pool, and loads the tutorial level and its music. Each frame, Update
 * spawns enemies due within 6 seconds and advances the music fade, the losing blink and the beam
 * flash. Until the tutorial is done, it also plays a fixed script of captions and hand hints keyed
 * to seconds since startTime. The script steers the player through PlayerController's static
 * rotation flags. Most state is static and shared with the static entry points enemyKilled,
 * playerLost and fadeAudio, and it is reset on each Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class TutorialGameManagerPooling : MonoBehaviour {

	
	/// <summary>
	/// Set true in Start and false on each exit path: skip, tap to continue and both redirects.
	/// </summary>
	public static bool inTutorial = false;

	/// <summary>
	/// Entries plus all their clones, summed in loadLevel. It is the denominator of every progress
	/// fraction.
	/// </summary>
	private static float numOfEnemies = 0;
	/// <summary>
	/// Seeded with the enemies before the start index, then raised by enemyKilled.
	/// </summary>
	private static float numOfKilledEnemies = 0;
	/// <summary>
	/// Time.time when initVariables ran. Every script step and spawn time is measured from it.
	/// </summary>
	private static float startTime;
	
	/// <summary>
	/// Level entries in file order. spawnEnemies walks it from currIndexSpawn, and spawnEnemy
	/// rewrites each entry's TimeTargetIsReached in place.
	/// </summary>
	private static List<Enemy> enemyList; 
	private static int maxNumDifEnemies = 40;
	private static int numFramesToCheckForSpawning = 1;
	
	
	/// <summary>
	/// Enemies, clones included, spawned and not yet killed. spawnEnemy raises it and enemyKilled
	/// lowers it.
	/// </summary>
	private static float currNumEnemiesOnScreen = 0;
	/// <summary>
	/// Index of the next entry to spawn. It starts at the saved StartEnemyIndex.
	/// </summary>
	private static int currIndexSpawn = 0;
	/// <summary>
	/// Turns true when the 43-second caption starts; tapAnywhereToContinueButtonPressed does
	/// nothing until then.
	/// </summary>
	private bool canUseTapAnywhereButton = false;
	
	//Estos son para arreglar bugs
	private static bool playerBecomingTransperent = true;
	/// <summary>
	/// -1 means no loss yet. playerLost stores the loss time, which stops spawnEnemies and sets the
	/// blink speed.
	/// </summary>
	private static float playerLostTime = -1;
	/// <summary>
	/// Drops by one each time the blink reverses and stops it at 0, so 6 gives three fades out and
	/// three back in.
	/// </summary>
	private static float numAnimationTransitionsBeforeRetrying = 6f;
	
	public GUISkin guiSkin;
	
	public GameObject upperText;
	public GameObject skipText;
	public GameObject leftHand;
	public GameObject rightHand;

	/// <summary>
	/// Fade state written by fadeAudio and read each frame by updateFadingMusic.
	/// </summary>
	private static bool fadingMusic = false;
	private static bool fadingInMusic;
	private static float startingVolume;
	private static float endingVolume;
	private static float fadingMusicTime;
	/// <summary>
	/// Cached in loadLevelEnemiesAndAudio; the static fadeAudio needs it set before it is called.
	/// </summary>
	private static AudioSource audioSource; 
	/// <summary>
	/// True while the player's circles and beam blink after a loss. enemyKilled ignores kills while
	/// it is set.
	/// </summary>
	public static bool playLosingAnimation;
	private static GameObject playerGameObject;
	/// <summary>
	/// Renderers under the player object, found in loadLevelEnemiesAndAudio and faded by the blink.
	/// </summary>
	private SpriteRenderer bottomCircleSpriteRendered;
	private SpriteRenderer topCircleSpriteRendered;
	private SpriteRenderer barSpriteRendered;
	
	private static bool won = false;
	
	/// <summary>
	/// Frames left of the beam flash after a kill.
	/// </summary>
	private static int enemyJustKilled = 0;
	
	/// <summary>
	/// Once true, Update stops running the scripted tutorial steps.
	/// </summary>
	private bool tutorialDone;
	
	/// <summary>
	/// Open and touching hand sprites, built in Start from Resources textures with a centred pivot.
	/// </summary>
	private Sprite emptyHand;
	private Sprite touchHand;
	
	
	

	void Start()
	{
		float dpi = Screen.dpi;
		// Screen.dpi is 0 when unknown, so below 1 the size falls back to 2% of the width: 1920 px
		// gives 38. Otherwise it is 7.5% of dpi: 320 dpi gives 24.
		if (dpi<1f)
		{
			upperText.GetComponent<Text>().fontSize = (int)(Screen.width*.02f);
			skipText.GetComponent<Text>().fontSize = (int)(Screen.width*.02f);
		}
		else
		{
			upperText.GetComponent<Text>().fontSize = (int)(dpi*.075f);
			skipText.GetComponent<Text>().fontSize = (int)(dpi*.075f);
		}
		
		Texture2D tex = (Texture2D)(Resources.Load("manita-solita"));
		emptyHand = Sprite.Create(tex, new Rect(0,0,tex.width, tex.height), new Vector2(0.5f, 0.5f));
		
		tex = (Texture2D)(Resources.Load("manita"));
		touchHand = Sprite.Create(tex, new Rect(0,0,tex.width, tex.height), new Vector2(0.5f, 0.5f));
		
		
		inTutorial = true;		
		// User input stays frozen until skipPressed or tapAnywhereToContinueButtonPressed clears
		// it.
		PlayerController.freezeUserMovement = true;
		initPlatformDependantSettings();
		// initVariables must run first. It zeroes currIndexSpawn and numOfKilledEnemies, which the
		// loader then sets from StartEnemyIndex; in the other order the resume point would be
		// lost.
		initVariables();
		loadLevelEnemiesAndAudio();
		startGame();				
	}
	
	private void initPlatformDependantSettings()
	{
	}
	
	private void initVariables()
	{		
		// The pool of 200 is created before anything can spawn from it.
		EnemyInitializerPooling.initializePool(200);
		
		currNumEnemiesOnScreen = 0;
		numOfEnemies = 0;
		numOfKilledEnemies = 0;
		
		currIndexSpawn = 0;
		enemyJustKilled = 0;
		playerLostTime = -1;
		startTime = Time.time;
	}

	private void loadLevelEnemiesAndAudio()
	{
		// cargo el nombre del nivel y el audio que debe escuchar el jugador
		string fileName = PlayerPrefs.GetString("LevelFileName");
		// Only this audio name is used; the level name read above is overwritten just below.
		string audioFileName = PlayerPrefs.GetString("LevelAudio");

		// Forzamos que sea el tutorial
		fileName = "TutorialLevel";
		
		// Resumes partway through the level. An unset key reads as 0 and starts at the beginning.
		currIndexSpawn = PlayerPrefs.GetInt("StartEnemyIndex");
		
		enemyList = loadLevel(fileName);

		float previousTimeTargetIsReached = 0;
		
		// When resuming, times are shifted so the entry before the start index would land 3.2 s
		// after zero. For example, if that entry's cumulative time is 20, then 16.8 is subtracted
		// from each later entry and the music seeks to 16.8 s.
		if (currIndexSpawn>0)
		{
			previousTimeTargetIsReached = (enemyList[currIndexSpawn-1].TimeTargetIsReached - 3.2f);
		}
			
		// Enemies before the start index count as already killed, so progress continues from
		// there.
		numOfKilledEnemies = getNumOfEnemiesUpToIndex(currIndexSpawn);
		for (int i = currIndexSpawn; i< enemyList.Count;i++)
		{
			enemyList[i].TimeTargetIsReached = enemyList[i].TimeTargetIsReached - previousTimeTargetIsReached;
		}

		audioSource = GetComponent<AudioSource>();
		GetComponent<AudioSource>().clip = (AudioClip) Resources.Load(audioFileName);
		GetComponent<AudioSource>().time = previousTimeTargetIsReached;
		// Starts silent and rises to 0.8 over 2 seconds.
		fadeAudio(0.0f, 0.8f, 2.0f);
		
		// Expects a Player-tagged object whose children include Circles/BottomCircle,
		// Circles/TopCircle and ParentBeam/Beam, each with a SpriteRenderer.
		playerGameObject = GameObject.FindWithTag("Player");
		
		bottomCircleSpriteRendered = playerGameObject.transform.FindChild("Circles").transform.FindChild("BottomCircle").gameObject.GetComponent<SpriteRenderer>();
		
		topCircleSpriteRendered = playerGameObject.transform.FindChild("Circles").transform.FindChild("TopCircle").gameObject.GetComponent<SpriteRenderer>();
		
		barSpriteRendered = playerGameObject.transform.FindChild("ParentBeam").transform.FindChild("Beam").gameObject.GetComponent<SpriteRenderer>();
		
		// Resets the blink so a new loss starts by fading out, with six reversals.
		playLosingAnimation = false;
		playerBecomingTransperent = true;
		numAnimationTransitionsBeforeRetrying = 6;
		won = false;
	}
	
	private void startGame()
	{
	}
	
	private int prevProgress = -1;
	
	void Update()
	{
		// Aca se hace el seguimiento del audio de la cancion,
		// y en base al tiempo transcurrido se spawnean los diferentes enemigos.
		spawnEnemies();
		
		updateFadingMusic();
		
		updatePlayerLosingAnimation();
		
		updateBeamAnimation();
		
		if (!tutorialDone)
		{
			// Each step checks its own window of seconds since startTime, so calling all of them
			// lets only the current one act. The windows are 1–5.2, 6–13.2, 14–21.2, 22–33.2,
			// 34–42.2 and from 43 on.
			updateWelcomeAnimation();
			updateTouchLeftAnimation();
			updateTouchRightAnimation();
			updateMovePlayerAnimation();
			updateTutorialLoseAnimation();
			updateTapToContinue();
		}
	}
	
	private void updateWelcomeAnimation()
	{
		float time = Time.time - startTime;
		// Alpha rises as (t-1)/2, reaching 1 at second 3, then falls as 1-(t-4) from second 4. It
		// is 0 at second 5 and -0.2 at the window's end.
		if ( time >= 1f && time <= 1f + 4.2f)
		{
			upperText.GetComponent<Text>().text = "Welcome";
			
			if (time < 1f + 3)
			{
				time = (time-1f)/2f;
			}
			else
			{
				time = 1f-(time-(1f + 3));
			}
			
			Color c = upperText.GetComponent<Text>().color;
			c.a = time;
			upperText.GetComponent<Text>().color = c;
		}
	}
	
	private void updateTouchLeftAnimation()
	{
		float time = Time.time - startTime;
		if ( time >= 6f && time <= 6f + 7.2f)
		{
			upperText.GetComponent<Text>().text = "Touch the left side of the screen\nto rotate counterclockwise";
			
			// Caption alpha rises from second 6 and falls from second 12, reaching 0 at 13.
			if (time < 6f + 6f)
			{
				time = (time-6f)/2f;
			}
			else
			{
				time = 1f-(time-(6f + 6f));
			}
			
			Color c = upperText.GetComponent<Text>().color;
			c.a = time;
			upperText.GetComponent<Text>().color = c;
			
			
			time = Time.time - startTime;
			
			// The hand fades in until 9.1 s, then shows touching with forced left rotation until
			// 12 s. After that it is released and fades with the caption; the flag is cleared only
			// in that last phase.
			if (time < 6f + 3.1f)
			{
				leftHand.GetComponent<SpriteRenderer>().sprite = emptyHand;
				
				time = (time-6f)/2f;
				c = leftHand.GetComponent<SpriteRenderer>().color;
				c.a = time;
				leftHand.GetComponent<SpriteRenderer>().color = c;
				
			}
			else if (time < 6f + 6f)
			{
				leftHand.GetComponent<SpriteRenderer>().sprite = touchHand;
				PlayerController.forceLeftRotation = true;
			}
			else
			{
				leftHand.GetComponent<SpriteRenderer>().sprite = emptyHand;
				PlayerController.forceLeftRotation = false;
				time = 1f-(time-(6f + 6f));
				c = leftHand.GetComponent<SpriteRenderer>().color;
				c.a = time;
				leftHand.GetComponent<SpriteRenderer>().color = c;
			} 
		}
	}
	
	private void updateTouchRightAnimation()
	{
		float time = Time.time - startTime;
		if ( time >= 14f && time <= 14f + 7.2f)
		{
			upperText.GetComponent<Text>().text = "Touch the right side of the screen\nto rotate clockwise";
			
			if (time < 14f + 6f)
			{
				time = (time-14f)/2f;
			}
			else
			{
				time = 1f-(time-(14f + 6f));
			}
			
			Color c = upperText.GetComponent<Text>().color;
			c.a = time;
			upperText.GetComponent<Text>().color = c;
			
			
			time = Time.time - startTime;
			
			// Same timing as the left step, shifted to second 14. The hand touches with forced
			// right rotation from 17.1 to 20 s.
			if (time < 14f + 3.1f)
			{
				rightHand.GetComponent<SpriteRenderer>().sprite = emptyHand;
				
				time = (time-14f)/2f;
				c = rightHand.GetComponent<SpriteRenderer>().color;
				c.a = time;
				rightHand.GetComponent<SpriteRenderer>().color = c;
				
			}
			else if (time < 14f + 6f)
			{
				rightHand.GetComponent<SpriteRenderer>().sprite = touchHand;
				PlayerController.forceRightRotation = true;
			}
			else
			{
				rightHand.GetComponent<SpriteRenderer>().sprite = emptyHand;
				PlayerController.forceRightRotation = false;
				time = 1f-(time-(14f + 6f));
				c = rightHand.GetComponent<SpriteRenderer>().color;
				c.a = time;
				rightHand.GetComponent<SpriteRenderer>().color = c;
			} 
		}
	}
	
	private void updateMovePlayerAnimation()
	{
		float time = Time.time - startTime;
		if ( time >= 22f && time <= 22f + 11.2f)
		{
			upperText.GetComponent<Text>().text = "Rotate to destroy enemies with\nthe central white laser";
			
			if (time < 22f + 10f)
			{
				time = (time-22f)/2f;
			}
			else
			{
				time = 1f-(time-(22f + 10f));
			}
			
			Color c = upperText.GetComponent<Text>().color;
			c.a = time;
			upperText.GetComponent<Text>().color = c;
			
			// Both hands fade with the caption's alpha through this step.
			c = rightHand.GetComponent<SpriteRenderer>().color;
			c.a = time;
			rightHand.GetComponent<SpriteRenderer>().color = c;
			
			c = leftHand.GetComponent<SpriteRenderer>().color;
			c.a = time;
			leftHand.GetComponent<SpriteRenderer>().color = c;
			
			time = Time.time - startTime;
			
			// Three quarter-second taps: right at 27 s, left at 29 s, right at 31 s. Each release
			// branch clears its flag after the tap.
			if (time >= (22f+5) && time <= (22f+5) + 0.25)
			{
				PlayerController.forceRightRotation = true;
				rightHand.GetComponent<SpriteRenderer>().sprite = touchHand;
				
			}
			else if (time > (22f+5) + 0.25 && time < (22f+7))
			{
				PlayerController.forceRightRotation = false;
				rightHand.GetComponent<SpriteRenderer>().sprite = emptyHand;
			}
			
			if (time >= (22f+7) && time <= (22f+7) + 0.25)
			{
				PlayerController.forceLeftRotation = true;
				leftHand.GetComponent<SpriteRenderer>().sprite = touchHand;
			}
			else if (time > (22f+7) + 0.25 && time < (22f+9))
			{
				PlayerController.forceLeftRotation = false;
				leftHand.GetComponent<SpriteRenderer>().sprite = emptyHand; 
			}
			
			
			if (time >= (22f+9) && time <= (22f+9) + 0.25)
			{
				PlayerController.forceRightRotation = true;
				rightHand.GetComponent<SpriteRenderer>().sprite = touchHand;
			}
			else if (time > (22f+9) + 0.25)
			{
				PlayerController.forceRightRotation = false;
				rightHand.GetComponent<SpriteRenderer>().sprite = emptyHand; 
			}
		}
	}
	
	private void updateTutorialLoseAnimation()
	{
		
		float time = Time.time - startTime;
		if ( time >= 34f && time <= 34f + 8.2f)
		{
			upperText.GetComponent<Text>().text = "You lose when an enemy hits one\nof the circles";
			
			// Caption fades in from second 34 and out from second 41.
			if (time < 34f + 7f)
			{
				time = (time-34f)/2f;
			}
			else
			{
				time = 1f-(time-(34f + 7f));
				// Ends any blink started by playerLost during this step.
				TutorialGameManagerPooling.playLosingAnimation = false;
				for (int i = 0; i < EnemyInitializerPooling.allEnemies.Count; i++)
				{
					GameObject enemy = EnemyInitializerPooling.allEnemies[i];
					// The enemy's sprite is looked for on the first child of its first child, else
					// on the second child.
					SpriteRenderer sr = enemy.transform.GetChild(0).transform.GetChild(0).GetComponent<SpriteRenderer>();
					
					if (sr == null)
						sr = enemy.transform.GetChild(0).transform.GetChild(1).GetComponent<SpriteRenderer>();
					
					Color c = sr.color;
					c.a = time;
					sr.color = c;
				}
					
				
			}
			
			Color d = upperText.GetComponent<Text>().color;
			d.a = time;
			upperText.GetComponent<Text>().color = d;
		}
	}
	
	private void updateTapToContinue()
	{
		float time = Time.time - startTime;
		if ( time >= 43f && !tutorialDone)
		{
			upperText.GetComponent<Text>().text = "Tap anywhere to continue";
			
			// Fades in over 2 seconds, then holds at full alpha.
			if (time < 43f + 2)
			{
				time = (time-43f)/2f;
			}
			else
			{
				time = 1f;
			}
			
			Color c = upperText.GetComponent<Text>().color;
			c.a = time;
			upperText.GetComponent<Text>().color = c;
			
			canUseTapAnywhereButton = true;
			

		}
	}
	
	private void updateBeamAnimation()
	{
		// After enemyKilled sets 5, four frames show the beam at alpha 0.8 and the fifth restores
		// 1.
		if (enemyJustKilled > 1)
		{
			Color c = barSpriteRendered.color;
			c.a = 0.8f;
			barSpriteRendered.color = c;			
			enemyJustKilled--;
		}
		else if (enemyJustKilled == 1)
		{
			Color c = barSpriteRendered.color;
			c.a = 1f;
			barSpriteRendered.color = c;		
			enemyJustKilled--;
		}
	}
	
	private void updateFadingMusic()
	{
		if (fadingMusic)
		{
			// Each frame adds the volume difference times deltaTime/fadeTime. A 0 to 0.8 fade over
			// 2 s gains 0.4 per second, and stops once it passes endingVolume.
			GetComponent<AudioSource>().volume += (endingVolume - startingVolume) * ( (Time.deltaTime) / fadingMusicTime );
			if ((fadingInMusic && GetComponent<AudioSource>().volume >= endingVolume) || (!fadingInMusic && GetComponent<AudioSource>().volume <= endingVolume))
			{
				fadingMusic = false;
			}
		}
	}
	
	private void updatePlayerLosingAnimation()
	{
		float animationTotalTime = 2;
		
		float maxAlpha = 1f;
		float minAlpha = 0.2f;	
		
		if (playLosingAnimation)
		{
			float alphaSign = playerBecomingTransperent ? -1f:1f;
			Color c = bottomCircleSpriteRendered.color;
			
			// The step grows with time since the loss: 1 s after it, each frame moves alpha by
			// 0.8*1/2 = 0.4, so the blinks speed up. The bottom circle's alpha is applied to all
			// three renderers.
			float newAlpha = c.a + alphaSign*(maxAlpha-minAlpha)*(Time.time-playerLostTime)/animationTotalTime;
			
			c.a = newAlpha;
			bottomCircleSpriteRendered.color = c;
			
			Color d = topCircleSpriteRendered.color;
			d.a = newAlpha;
			topCircleSpriteRendered.color = d;
			
			Color e = barSpriteRendered.color;
			e.a =newAlpha;
			barSpriteRendered.color = e;
			
			
			// Reverses at 0.2 going down and at 1 going up, counting each reversal.
			if (playerBecomingTransperent && newAlpha <= minAlpha)
			{
				playerBecomingTransperent = false;
				numAnimationTransitionsBeforeRetrying--;
			}
			else if (!playerBecomingTransperent && newAlpha >= maxAlpha)
			{
				playerBecomingTransperent = true;
				numAnimationTransitionsBeforeRetrying--;
			}
			
			if (numAnimationTransitionsBeforeRetrying == 0)
			{
				playLosingAnimation = false;
			}
			
		}
	}
	
	public static void fadeAudio(float startVolume, float endVolume, float fadeTime)
	{
		startingVolume = startVolume;
		endingVolume = endVolume;
		fadingMusicTime = fadeTime;
		fadingMusic = true;
		// Equal volumes count as a fade-out, so updateFadingMusic stops on its next frame.
		fadingInMusic = endVolume>startVolume;
		audioSource.volume = startVolume;
	}
	
	public static void enemyKilled(Collider2D other)
	{
		if (playLosingAnimation)
			return;
			
		// Starts the five-frame beam flash and updates both counters.
		enemyJustKilled = 5;
		numOfKilledEnemies++;
		currNumEnemiesOnScreen--;
		// The collider's grandparent is the enemy root returned to the pool.
		GameObject _enemy = other.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		
		EnemyInitializerPooling.recycle(_enemy);
	}

	// Esta es la grosa funcion que carga desde un archivo_xml un nivel dado
	// por parametro.
	public static List<Enemy> loadLevel (string levelName)
	{
		List<Enemy> enemyList = new List<Enemy>();
		
		// Resets both counters as a side effect; loadLevelEnemiesAndAudio re-seeds
		// numOfKilledEnemies afterwards.
		numOfEnemies = 0;
		numOfKilledEnemies = 0;
		
		TextAsset asset = (TextAsset)Resources.Load(levelName);
		float previusTimeTargetIsReached = 0;
		// A missing resource yields an empty list with numOfEnemies 0.
		if (asset != null) 
		{
			
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external resources named in the XML are not fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(asset.text);
			
			XmlNodeList nodeList = xmlDoc.GetElementsByTagName ("enemy");
			numOfEnemies = nodeList.Count;
			for (var i = 0; i < nodeList.Count; i++)
			{
				XmlNode levelNode = nodeList.Item(i); 
				
				// Each enemy element needs these attributes and child elements, or the lookup
				// returns null and throws. Numbers parse in invariant culture, so a dot is the
				// decimal separator.
				string _id                   = levelNode.Attributes ["id"].Value;
				string _name                 = levelNode.Attributes ["name"].Value;
				float _velocity              = Convert.ToSingle(levelNode ["velocity"].InnerText, CultureInfo.InvariantCulture);
				float _xDirection            = Convert.ToSingle(levelNode ["xDirection"].InnerText, CultureInfo.InvariantCulture);
				float _yDirection            = Convert.ToSingle(levelNode ["yDirection"].InnerText, CultureInfo.InvariantCulture);
				float _xTargetLocation       = Convert.ToSingle(levelNode ["xTargetLocation"].InnerText, CultureInfo.InvariantCulture);
				float _yTargetLocation       = Convert.ToSingle(levelNode ["yTargetLocation"].InnerText, CultureInfo.InvariantCulture);
				float _xScale                = Convert.ToSingle(levelNode ["xScale"].InnerText, CultureInfo.InvariantCulture);
				float _yScale                = Convert.ToSingle(levelNode ["yScale"].InnerText, CultureInfo.InvariantCulture);
				float _angularVelocity       = Convert.ToSingle(levelNode ["angularVelocity"].InnerText, CultureInfo.InvariantCulture);
				float _numClones             = Convert.ToSingle(levelNode ["numClones"].InnerText, CultureInfo.InvariantCulture);
				float _timeTargetIsReached   = Convert.ToSingle(levelNode ["timeTargetIsReached"].InnerText, CultureInfo.InvariantCulture);
				float _cloneSeparation	     = Convert.ToSingle(levelNode ["cloneSeparation"].InnerText, CultureInfo.InvariantCulture);
				
				Dictionary<string, float> _tweakParams =  new Dictionary<string, float>();
				
				XmlNodeList tweakParamsNodes = levelNode["tweakParams"].ChildNodes;
				for (int j = 0; j < tweakParamsNodes.Count; j++)
				{
					string tweakName = tweakParamsNodes.Item(j).Attributes["name"].Value;
					float tweakValue = Convert.ToSingle(tweakParamsNodes.Item(j).InnerText, CultureInfo.InvariantCulture);
					// A repeated tweak name makes Dictionary.Add throw.
					_tweakParams.Add(tweakName, tweakValue);
				}
				
				// The count starts at the element count and adds each entry's clones, matching the
				// 1 + NumClones used elsewhere.
				numOfEnemies+=_numClones;
				// In the file each time is a delta from the previous enemy, and the running sum is
				// stored: deltas 2, 1.5 and 3 give 2, 3.5 and 6.5.
				previusTimeTargetIsReached += _timeTargetIsReached;
				
				Enemy enemy = new Enemy(_id, _name, _velocity, _xDirection, _yDirection, _xTargetLocation, _yTargetLocation, _xScale, _yScale, _numClones, previusTimeTargetIsReached, _cloneSeparation, _angularVelocity, _tweakParams);
				enemyList.Add(enemy);
			}
		}
		
		return enemyList;
	}

	public static void playerLost()
	{
		playLosingAnimation = true;
		// Halts every pooled enemy. The recorded loss time also makes spawnEnemies return early.
		for (int i = 0; i < EnemyInitializerPooling.allEnemies.Count; i++)
		{
			GameObject enemy = EnemyInitializerPooling.allEnemies[i];
			EnemyInitializerPooling.fromEnemyToScript[enemy].typeOfMovement = ArrowMovementScript.NONE; //El enemigo no se mueve
			enemy.GetComponent<Rigidbody2D>().angularVelocity = 0;
			enemy.GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
		}
		
		playerLostTime = Time.time;
	}

	private static void redirectToRetryScreen()
	{
		//Con los datos que tenemos vamos a calcular el progreso obtenido y el indice del enemigo sobre el cual se retomará el juego
		float progress = numOfKilledEnemies/numOfEnemies;
		float roundedProgress = 0;
		// Progress snaps down to a quarter: 13 of 20 killed is 0.65, which becomes 0.5. With
		// numOfEnemies 0 the ratio is NaN, fails every test and becomes 0.75.
		if (progress < 0.25f)
		{
			roundedProgress = 0;
		}
		else if (progress < 0.5f)
		{
			roundedProgress = 0.25f;
		}
		else if (progress < 0.75f)
		{
			roundedProgress = 0.50f;
		}
		else
		{
			roundedProgress = 0.75f;
		}
		
		// The resume index is the first entry whose running count passes that quarter. The saved
		// progress is recomputed from the enemies before it.
		int enemyIndex = getEnemyIndexClosestToProgress(roundedProgress);
		float realProgress = getProgressUpToIndex(enemyIndex);
			
		PlayerPrefs.SetInt("StartEnemyIndex", enemyIndex);
		PlayerPrefs.SetFloat("LevelProgress", realProgress);
		
		GameObject screenFadder = GameObject.Find("ScreenFadder");
		inTutorial = false;
		screenFadder.GetComponent<SceneFadeInOut> ().loadScene ("RetryScene", 0.5f);
	}	

	
	
	private static int getEnemyIndexClosestToProgress(float progress)
	{
		float numOfEnemiesAtIndex = 0;
		
		for (int i= 0; i < enemyList.Count; i++)
		{
			// Returns the first index whose running count, itself included, exceeds the fraction.
			// With entries of 1, 3 and 4 enemies (8 total) and 0.25, it returns 1, since 4/8
			// passes and 1/8 does not. It returns 0 when none passes.
			numOfEnemiesAtIndex += 1 + enemyList[i].NumClones;
			float thisEnemyProgress = numOfEnemiesAtIndex/numOfEnemies;
			if (thisEnemyProgress > progress)
			{
				return i;
			}
		}
		return 0;
	}   
	
	private static float getNumOfEnemiesUpToIndex(int index)
	{
		
		float numOfEnemiesAtIndex = 0;
		
		// Counts entries before index only, each as 1 plus its clones; index 0 gives 0.
		for (int i = 0; i < index; i++)
			numOfEnemiesAtIndex += 1 + enemyList[i].NumClones;
		
		return numOfEnemiesAtIndex;
	}
	
	
	private static float getProgressUpToIndex(int index)
	{
		return getNumOfEnemiesUpToIndex(index)/numOfEnemies;
	} 
	
	private IEnumerator WaitAndSpawnEnemies(float waitTime)
	{	    
	    // Must be run through StartCoroutine; the wait is in scaled seconds.
	    yield return new WaitForSeconds(waitTime);
		spawnEnemies();
	}

	private IEnumerator WaitAndRedirect(float waitTime, string sceneName)
	{	    
	    yield return new WaitForSeconds(waitTime);
		GameObject screenFadder = GameObject.Find("ScreenFadder");
		inTutorial = false;
		// Loads the scene through the SceneFadeInOut on the object named ScreenFadder.
		screenFadder.GetComponent<SceneFadeInOut> ().loadScene (sceneName);
	}

	// Aca se hace el seguimiento del audio de la cancion,
	// y en base al tiempo transcurrido se spawnean los diferentes
	// enemigos. Si lo hago aca toda la complejidad que estaba
	// presente en el reloj de arena se simplifica, no tengo que 
	// crear nuevos procesos como lo hacia en Python.
	private static void spawnEnemies()
	{
		// No spawning after a loss.
		if (playerLostTime != -1)
			return;
			
	    bool spawnedEnemesWhOutWaiting = true;
		float enemyTimeSpawnedInSpecificRound = -1;

	    while (true)
	    {
			if (currIndexSpawn >= enemyList.Count)
				return;
			
			Enemy e = enemyList[currIndexSpawn];
		    float maxEnemiesToSpawnInFrame = maxNumDifEnemies - currNumEnemiesOnScreen;
		    float t = Time.time - startTime;
			float timeDifToSpawn = e.TimeTargetIsReached - t;
			
			// Spawns each entry due within 6 seconds, or sharing the exact target time of one just
			// spawned in this call, and stops at the first beyond. At t=10, entries due at 14, 16
			// and 17 spawn the first two. spawnEnemy advances the index, which ends the loop.
			spawnedEnemesWhOutWaiting = timeDifToSpawn <= 6 || enemyTimeSpawnedInSpecificRound == e.TimeTargetIsReached;
			
			if (spawnedEnemesWhOutWaiting)
			{
				enemyTimeSpawnedInSpecificRound = e.TimeTargetIsReached;
				spawnEnemy(e);
			}
			else		    
		    	break;
	    }
		
		
	}
	
	public void skipPressed()
	{
		tutorialDone = true;
		inTutorial = false;
		// Clears every forced-rotation and freeze flag, since these statics outlive the scene. It
		// then loads MainScene directly, without the fader.
		PlayerController.forceLeftRotation = false;
		PlayerController.forceRightRotation = false;
		PlayerController.freezeUserMovement = false;
		Application.LoadLevel("MainScene");
	}
	
	private static void spawnEnemy(Enemy enemy)
	{
		currIndexSpawn++;
		currNumEnemiesOnScreen += enemy.NumClones + 1;
		// Converts the target from seconds since startTime into seconds from now before the pool
		// uses it: 14 at t=10 becomes 4.
		enemy.TimeTargetIsReached = enemy.TimeTargetIsReached - (Time.time - startTime);
		EnemyInitializerPooling.initalizeEnemy(enemy);
	}
	
	public void tapAnywhereToContinueButtonPressed()
	{
		if (canUseTapAnywhereButton)
		{
			// Frees the player, sets Level1 from its first enemy at 0 progress, then fades to
			// MainScene.
			tutorialDone = true;
			GameObject screenFadder = GameObject.Find("ScreenFadder");
			PlayerController.freezeUserMovement = false;
			inTutorial = false;
			PlayerPrefs.SetString("LevelFileName", "Level1");
			PlayerPrefs.SetInt("StartEnemyIndex", 0);
			PlayerPrefs.SetFloat("LevelProgress", 0);
			screenFadder.GetComponent<SceneFadeInOut> ().loadScene ("MainScene");
		}
	}
}
