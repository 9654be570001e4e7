/*
 * Builds a grid of level buttons at runtime from the level-list XML of the pack stored in
 * PlayerPrefs, five per row between two marker objects. Each level's passed state comes from
 * PlayerPrefs, and a button is clickable only when its level has no prerequisite, is already
 * passed, or has a passed prerequisite; locked buttons are dimmed. A click checks store ownership
 * for gated levels, then writes the level's file, audio and start settings into PlayerPrefs for
 * the game scene and fades to the tutorial or main scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;
using Soomla.Store;


public class LevelSelectorScript : MonoBehaviour {

	private Dictionary<string, Level> levels;

	public GameObject canvas;
	public GameObject panel;
	public GameObject topTextGameObject;
	public GameObject leftMarker;
	public GameObject rightMarker;
	public GameObject referenceButtonWidth;

	/// <summary>
	/// Buttons per row; it sets both the spacing formula and where rows wrap.
	/// </summary>
	private float numLevelsPerRow = 5;

	// Use this for initialization
	void Start () {

		Vector3[] corners = new Vector3[4];
		Rect r = GetScreenRect(canvas.GetComponent<RectTransform>(), corners);

		float topTextYLocation = topTextGameObject.GetComponent<RectTransform> ().localPosition.y;
		float leftBoundaryPixelLocation = leftMarker.GetComponent<RectTransform> ().localPosition.x;
		float rightBoundaryPixelLocation = rightMarker.GetComponent<RectTransform> ().localPosition.x;

		float freeSpaceLength = rightBoundaryPixelLocation - leftBoundaryPixelLocation;
		// Splits the span between the markers into n + (n+1)/2 units, 8 units for 5 per row.
		// Buttons start one unit from the left marker and step 1.5 units, so the fifth sits one
		// unit from the right marker.
		float freeSpaceBetweenButtons = freeSpaceLength / (numLevelsPerRow + (numLevelsPerRow + 1) / 2.0f);

		// Width is the screen width over 2n+1 slots, doubled and then cut to 80%: for 5 per row on
		// a 1100 px screen, 1100/11 × 2 × 0.8 = 160.
		float buttonWidth = Screen.width / (numLevelsPerRow + (numLevelsPerRow + 1));
		buttonWidth *= 2;
		buttonWidth *= 0.8f;

		//update panel title
		int levelPack = PlayerPrefs.GetInt ("LevelPack");
		levels = loadLevels ("_ListOfLevelsPack" + levelPack);
		// Pack 0 is labeled A and any other value B.
		topTextGameObject.GetComponent<Text> ().text = "Level Pack " + (levelPack == 0 ? "A" : "B");
		
		//iterate over levels
		float initLocX = leftBoundaryPixelLocation;
		initLocX += freeSpaceBetweenButtons;
		float currLocX = initLocX;
		float currLocY = topTextYLocation - freeSpaceBetweenButtons;
		
		int buttonNum = 0;
		
		foreach (Level currLevel in levels.Values) {

			bool addListener = false;
			// A level opens when it has no prerequisite ("None"), was passed, or the level named
			// in PlayAfterLevel was passed; that name must be a key of the same list, or the
			// lookup throws.
			if ("None".Equals (currLevel.Parameters ["PlayAfterLevel"]) || currLevel.LevelPassed != 0 || levels [currLevel.Parameters ["PlayAfterLevel"]].LevelPassed != 0)
				addListener = true;					
			
			buttonNum++;			
			
			GameObject button = new GameObject ("button", typeof(RectTransform));
			
			Button buttonScript = button.AddComponent<Button> ();
			buttonScript.gameObject.AddComponent<CanvasRenderer>();
			
			buttonScript.transform.SetParent (panel.transform); // rightly parents your button to your panel
			
			buttonScript.transition = Selectable.Transition.SpriteSwap;
			
			Image img = buttonScript.gameObject.AddComponent<Image> ();
			
			img.sprite = Resources.Load<Sprite> ("NumberButton");
			img.type = Image.Type.Sliced;
			img.useGUILayout = true;
			
			GameObject text = new GameObject ("text", typeof(RectTransform));
			Text textScript = text.AddComponent<Text> ();

			text.transform.SetParent (button.transform);
			
			// A pass value above 1, stored when the level was finished below normal speed, adds an
			// asterisk.
			textScript.text = currLevel.Name + (currLevel.LevelPassed > 1 ? "*" : string.Empty);
			textScript.GetComponent<RectTransform>().sizeDelta = new Vector2(buttonWidth, buttonWidth);
			
			
			// Screen.dpi is 0 when unknown, so a fixed size of 100 is used; at 320 dpi the size is
			// 43.
			if (Screen.dpi < 1)
				textScript.fontSize = 100;
			else
				textScript.fontSize = (int)(Screen.dpi * 0.13715711f);
			textScript.font = Resources.Load <Font> ("good times rg");
			textScript.color = Color.black;
			textScript.alignment = TextAnchor.MiddleCenter;

			RectTransform rt = button.GetComponent<RectTransform>();
			rt.localPosition = new Vector3 (currLocX, currLocY, rt.localPosition.z);
			rt.sizeDelta = new Vector2(buttonWidth, buttonWidth);
			
			if (addListener) {
				// Copying into a fresh local gives each listener its own level instead of a shared
				// loop variable.
				LevelSelectorScript.Level parameterLevel = currLevel;
				buttonScript.onClick.AddListener (delegate {
					buttonPressed (parameterLevel); 
				} );
			}
			else {
				// Locked levels get no listener and an image at 30% alpha.
				Color temp = img.color;
				temp.a = 0.3f;
				img.color = temp;				
			}
			
			currLocX += 3 * freeSpaceBetweenButtons / 2;

			// Every fifth button resets x and drops a row by 1.5 units.
			if (buttonNum % numLevelsPerRow == 0) {
				currLocX = initLocX;
				currLocY -= 3 * freeSpaceBetweenButtons / 2;
			}
		}
	}

	private void buttonPressed (LevelSelectorScript.Level level) {

		// Levels with "Tri" in the file name, other than TriLevel1, need a positive store balance;
		// without one, or while the store is not initialized, the purchase popup is tried and the
		// click ends. Any exception also ends the click.
		if (level.XmlFileName != "TriLevel1" && level.XmlFileName.Contains("Tri")) {
			bool buyVip = true;
			
			try {
				if (NovaSpinAssets.storeInitialized) {
					int noAdsLBG_Balance = StoreInventory.GetItemBalance ("lvlb_noads2");
					if (noAdsLBG_Balance > 0)
						buyVip = false;
				}
				if (buyVip) {
					showBuyItemPopup();
					return;
				}
			}
			catch (Exception) {
				return;
			}
		}
		
		MainGameAudioManager.playBigButtonSound ();
		
		// These are the keys the game scene reads, set to a fresh start index, zero progress and a
		// time scale of 1; the level's params must include Audio and AudioStartSec.
		PlayerPrefs.SetString("LevelFileName", level.XmlFileName);
		PlayerPrefs.SetString("LevelAudio", level.Parameters["Audio"]);		
		PlayerPrefs.SetString("LevelAudioStartSec", level.Parameters["AudioStartSec"]);
		
		PlayerPrefs.SetInt ("StartEnemyIndex", 0);
		PlayerPrefs.SetFloat ("LevelProgress", 0);		
		PlayerPrefs.SetFloat ("GameplayTime", 1);

		GameObject screenFadder = GameObject.Find ("ScreenFadder");
		// Level1 goes through the tutorial scene.
		if (level.XmlFileName == "Level1")
			screenFadder.GetComponent <SceneFadeInOut> ().loadScene ("TutorialScene");
		else
			screenFadder.GetComponent <SceneFadeInOut> ().loadScene("MainScene");
	}

	private void showBuyItemPopup() {
		try {
			if (NovaSpinAssets.storeInitialized)
				StoreInventory.BuyItem (NovaSpinAssets.NO_ADS_LTVG.ItemId);
		}
		catch (Exception) {}
	}

	void OnGUI() {
	}
	
	void Update () {		
	}
	
	/// <summary>
	/// Keys levels by display name, so a repeated name makes Add throw, and a missing asset gives
	/// an empty dictionary. Pass state comes from "LevelPassed" plus the file name, 0 when never
	/// stored.
	/// </summary>
	public static Dictionary<string, Level> loadLevels(string levelsFileName)
	{
		Dictionary<string, Level> levels = new Dictionary<string, Level>();

		// Load the levels list text asset from Resources
		TextAsset textAsset = (TextAsset)Resources.Load (levelsFileName);
		if (textAsset != null)
		{
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			
			xmlDoc.LoadXml(textAsset.text);  
			
			XmlNodeList levelNodeList = xmlDoc.GetElementsByTagName ("level");
			
			for (int i = 0; i < levelNodeList.Count; i++) {
				
				XmlNode levelNode = levelNodeList.Item(i);
				
				String levelName = levelNode.Attributes["name"].Value;
				String levelXmlName = levelNode.Attributes["xmlFileName"].Value;
				
				Dictionary<string, string> tweakParams = new Dictionary<string, string>();
				
				XmlNodeList tweakNodeList = levelNode ["params"].ChildNodes;
				for (int j = 0; j < tweakNodeList.Count; j ++) {
					
					string attribute = tweakNodeList.Item(j).Attributes["name"].Value;
					string attributeValue = tweakNodeList.Item(j).Attributes["value"].Value;
					
					tweakParams.Add (attribute, attributeValue);
				}
				
				int levelPassed = PlayerPrefs.GetInt ("LevelPassed" + levelXmlName);
				Level level = new Level (levelName, levelXmlName, tweakParams, levelPassed);
				levels.Add (levelName, level);
			}
		}
		
		return levels;
	}
	
	/// <summary>
	/// Converts the four world corners to screen points with no camera, as for an overlay canvas,
	/// writes them back into corners, and returns their bounding box; corners needs at least four
	/// slots.
	/// </summary>
	public Rect GetScreenRect(RectTransform rectTransform, Vector3[] corners) {
		rectTransform.GetWorldCorners(corners);
		 
		float minX = Mathf.Infinity;
		float maxX = Mathf.NegativeInfinity;
		float minY = Mathf.Infinity;
		float maxY = Mathf.NegativeInfinity;
 
        for(int i=0; i<4; i++)
        {
            Vector3 screenCoord = RectTransformUtility.WorldToScreenPoint(null, corners[i]);
 
            minX = screenCoord.x < minX ? screenCoord.x : minX;
            maxX = screenCoord.x > maxX ? screenCoord.x : maxX;
            minY = screenCoord.y < minY ? screenCoord.y : minY;
            maxY = screenCoord.y > maxY ? screenCoord.y : maxY;
 
            corners[i] = screenCoord;
        }
		
		Rect rect = new Rect(minX, minY, maxX - minX, maxY - minY);
		return rect;
	}

	public void goBackToMainScreen() {		

		MainGameAudioManager.playSmallButtonSound ();

		GameObject screenFadder = GameObject.Find ("ScreenFadder");
		screenFadder.GetComponent <SceneFadeInOut> ().loadScene ("PackSelectorScene");
	}

	/// <summary>
	/// Plain holder for one level-list entry; Parameters holds the name/value pairs from its params
	/// element.
	/// </summary>
	public class Level {
		private string name;
		private string xmlFileName;
		private Dictionary<string, string> parameters;
		private int levelPassed;

		public Level(string name, string xmlFileName, Dictionary<string, string> parameters, int levelPassed) 
		{
			this.name = name;
			this.xmlFileName = xmlFileName;
			this.parameters = parameters;
			this.levelPassed = levelPassed;
		}

		public string Name
		{ 
			get { return name; } 
			set { name = value; } 
		}

		public string XmlFileName
		{
			get { return xmlFileName; } 
			set { xmlFileName = value; } 
		}
		
		public Dictionary<string, string> Parameters
		{ 
			get { return parameters; } 
			set { parameters = value; } 
		}

		public int LevelPassed
		{
			get { return levelPassed; } 
			set { levelPassed = value; } 
		}
	}
}
