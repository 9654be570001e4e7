// The host's part of running the game, which Unity's editor holds for a real build: the scenes the
// scripts load and the prefabs they keep in Resources. Each scene builder makes the objects that the
// scripts look up, with their names and tags, sets the scripts' public fields as the inspector
// would, and wires each button to the handler that its script offers.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scenes.register stores one builder per scene name and builds each prefab once, all in Engine,
/// and must run before the first scene is loaded. Engine runs a scene's builder on load while
/// building is raised, so no component wakes until the whole builder has returned. The fields set
/// here are therefore in place by each script's Awake, and objects switched off here stay asleep at
/// load. Small helpers compose every object: child makes a RectTransform object, text adds a Text
/// to one, button makes a root object with an Image and a Button, and script makes a named object
/// holding one script.
/// </summary>
public static class Scenes
{
    // The player: its circles above and below the centre, its beam a disc at the centre. An arrow
    // coming along the beam's line (the x axis when unturned) meets the beam; one coming across it
    // meets a circle first.
    public const float CIRCLE_DISTANCE = 2f;
    /// <summary>
    /// Worked for an unturned player: an arrow's centre must come within 0.6 + 0.2 = 0.8 of a
    /// circle's centre, or within 1 + 0.2 = 1.2 of the beam's. Coming down the y axis, it meets the
    /// top circle at y = 2.8, well before the beam at 1.2. Coming along the x axis, its distance to
    /// either circle centre never drops below 2, so only the beam meets it, at x = 1.2.
    /// </summary>
    const float CIRCLE_RADIUS = 0.6f;
    const float BEAM_RADIUS = 1f;
    const float ARROW_RADIUS = 0.2f;
    const float PLAYER_ANGULAR_VELOCITY = 180f;

    public static void register()
    {
        // Engine.load looks these names up, and a name with no builder only logs an error and
        // leaves the current scene. A name registered twice keeps its last builder.
        Engine.registerScene("LoadingScene", loadingScene);
        Engine.registerScene("IntroScene", introScene);
        Engine.registerScene("MainMenuScene", mainMenuScene);
        Engine.registerScene("PackSelectorScene", packSelectorScene);
        Engine.registerScene("LevelSelector", levelSelector);
        Engine.registerScene("MainScene", mainScene);
        Engine.registerScene("TutorialScene", tutorialScene);
        Engine.registerScene("RetryScene", retryScene);
        Engine.registerScene("RetryAfterVideoScene", retryAfterVideoScene);
        Engine.registerScene("CreditsScene", creditsScene);
        Engine.registerScene("SettingsScene", settingsScene);

        // Each builder runs at once inside registerPrefab, so these objects are made a single
        // time; scripts get copies of them from Engine.instantiate.
        Engine.registerPrefab("AdManager", () => script<AdManager>("AdManager").gameObject);
        Engine.registerPrefab("ScreenFadder", () => script<SceneFadeInOut>("ScreenFadder").gameObject);
        // Their scripts are parts of SDKs that the project does not hold.
        Engine.registerPrefab("Chartboost", () => new GameObject("Chartboost"));
        // Bare objects, so a copy of one has no script to wake.
        Engine.registerPrefab("AndroidImmersiveMode", () => new GameObject("AndroidImmersiveMode"));
        // The seven enemy skins differ only in their art.
        for (int skin = 1; skin <= 7; skin++)
        {
            // The builder runs straight away, giving ArrowPrefab1 up to ArrowPrefab7, each its own
            // arrow tree.
            string name = "ArrowPrefab" + skin;
            Engine.registerPrefab(name, () => arrow(name));
        }
    }

    static void loadingScene()
    {
        GameObject loading = new GameObject("Loading");
        // Both scripts share one object; Engine wakes and starts components in the order they were
        // added, so LodingSceneScript goes first.
        loading.AddComponent<LodingSceneScript>();
        loading.AddComponent<LoadingSceneScript>();
        GameObject audio = new GameObject("MainGameAudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<MainGameAudioManager>();
    }

    static void introScene()
    {
        GameObject logo = new GameObject("Logo", typeof(RectTransform));
        logo.AddComponent<Image>();
        logo.AddComponent<AnimationScript>();
    }

    static void mainMenuScene()
    {
        MainMenuSceneManager menu = script<MainMenuSceneManager>("MainMenu");
        foreach (GameObject menuButton in new[] {
            button("CreditsButton", menu.CreditsButtonClicked),
            button("StartGameButton", menu.StartGameClicked),
            button("SettingsButton", menu.SettingsButtonClicked),
            button("NoAdsButton", menu.NoAdsPressed) })
        {
            // The menu buttons start fully transparent, and Program.screen lists each one with
            // (alpha 0.00) until its alpha reaches 1.
            menuButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
    }

    static void packSelectorScene()
    {
        PackSelectorScript packs = script<PackSelectorScript>("PackSelector");
        // PackAButton passes index 0 and PackBButton index 1.
        button("PackAButton", () => packs.levelPackSelected(0));
        button("PackBButton", () => packs.levelPackSelected(1));
        button("BackButton", packs.goBackPressed);
    }

    static void levelSelector()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        // The canvas sits at the screen's centre and is screen-sized, so the panel's children are
        // placed from that centre: the top text 300 up, the markers 560 to each side.
        canvas.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        GameObject panel = child("Panel", canvas);
        LevelSelectorScript selector = script<LevelSelectorScript>("LevelSelector");
        selector.canvas = canvas;
        selector.panel = panel;
        selector.topTextGameObject = text("TopText", panel);
        selector.topTextGameObject.transform.localPosition = new Vector3(0, 300, 0);
        selector.leftMarker = child("LeftMarker", panel);
        selector.leftMarker.transform.localPosition = new Vector3(-560, 0, 0);
        selector.rightMarker = child("RightMarker", panel);
        selector.rightMarker.transform.localPosition = new Vector3(560, 0, 0);
        selector.referenceButtonWidth = child("ReferenceButtonWidth", panel);
        button("BackButton", selector.goBackToMainScreen);
    }

    static void mainScene()
    {
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<AudioSource>();
        GameManagerPooling game = manager.AddComponent<GameManagerPooling>();
        game.guiSkin = new GUISkin();
        // ExitText is a child of ExitButton starting as "Exit", so Program finds that button by
        // the text Exit as well as by its name.
        game.exitText = text("ExitText", button("ExitButton", game.ExitPressed), "Exit");
        new GameObject("Grid").AddComponent<SpriteRenderer>();
        // Both players are switched off before the scene wakes, and Engine.wake skips inactive
        // objects, so their scripts get no Awake at load. Engine.step also leaves inactive players
        // out.
        game.fallPlayer = player("FallPlayer");
        game.fallPlayer.SetActive(false);
        game.triPlayer = player("TriPlayer");
        game.triPlayer.SetActive(false);
    }

    static void tutorialScene()
    {
        GameObject manager = new GameObject("TutorialManager");
        manager.AddComponent<AudioSource>();
        TutorialGameManagerPooling tutorial = manager.AddComponent<TutorialGameManagerPooling>();
        tutorial.guiSkin = new GUISkin();
        tutorial.upperText = text("UpperText", null);
        tutorial.skipText = text("SkipText", button("SkipButton", tutorial.skipPressed), "Skip");
        tutorial.leftHand = new GameObject("LeftHand");
        tutorial.leftHand.AddComponent<SpriteRenderer>();
        tutorial.rightHand = new GameObject("RightHand");
        tutorial.rightHand.AddComponent<SpriteRenderer>();
        // This player is kept in no field of the tutorial manager; it carries only the Player tag.
        player("Player");
        // With no child Text, this button is clicked by its name alone.
        button("TapAnywhere", tutorial.tapAnywhereToContinueButtonPressed);
    }

    static void retryScene()
    {
        UIManagerScript retry = script<UIManagerScript>("UIManager");
        retry.retryText = text("RetryText", button("RetryButton", retry.RetryButtonPressed), "Retry");
        // RetryAtText starts as an empty string, so the screen shows RetryAtButton with empty
        // quotes until a script writes to it.
        retry.retryAtText = text("RetryAtText", button("RetryAtButton", retry.RetryAtButtonPressed));
        retry.retrySlowButton = button("RetrySlowButton", retry.RetrySlowButtonPressed);
        retry.retrySlowText = text("RetrySlowText", retry.retrySlowButton);
        // Switched off before the scene wakes, so the slow-retry button is not among the active
        // buttons until a script turns it on.
        retry.retrySlowButton.SetActive(false);
        button("LevelSelectorButton", retry.GoToLevelSelectorScreen);
    }

    static void retryAfterVideoScene()
    {
        RetryAfterVideoScript retry = script<RetryAfterVideoScript>("RetryAfterVideo");
        retry.retryAtText = text("RetryAtText", button("RetryAtButton", retry.RetryAtButtonPressed));
    }

    static void creditsScene()
    {
        CreditsSceneScript credits = script<CreditsSceneScript>("Credits");
        button("BackButton", credits.GoBackButtonPressed);
    }

    static void settingsScene()
    {
        SettingsManager settings = script<SettingsManager>("Settings");
        settings.soundText = text("SoundText", button("SoundButton", settings.soundButtonPressed));
        settings.framerateText = text("FramerateText", button("FramerateButton", settings.frButtonPressed));
        settings.physicsText = text("PhysicsText", button("PhysicsButton", settings.pcButtonPressed));
        settings.enemyTypeButton = button("EnemyTypeButton", settings.EnemyTypePressed);
        button("BackButton", settings.GoBackPressed);
    }

    /// <summary>
    /// Built alike for both players of MainScene and the tutorial's.
    /// </summary>
    static GameObject player(string name)
    {
        // The one Rigidbody2D sits on the root, and the three colliders below find it by walking
        // up their parents. Engine.step therefore never tests them against each other; only
        // colliders of other bodies, such as an arrow's, can meet them.
        GameObject player = new GameObject(name);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.leftKey = KeyCode.LeftArrow;
        controller.rightKey = KeyCode.RightArrow;
        controller.angualVelocity = PLAYER_ANGULAR_VELOCITY;
        GameObject circles = child("Circles", player);
        circle("TopCircle", circles, CIRCLE_DISTANCE);
        circle("BottomCircle", circles, -CIRCLE_DISTANCE);
        GameObject parentBeam = child("ParentBeam", player);
        // The Beam tag is on ParentBeam, while the collider and its script are on its child, Beam.
        parentBeam.tag = "Beam";
        GameObject beam = child("Beam", parentBeam);
        beam.AddComponent<SpriteRenderer>();
        beam.AddComponent<CircleCollider2D>().radius = BEAM_RADIUS;
        beam.AddComponent<MiddleBoxColliderScript>();
        return player;
    }

    static void circle(string name, GameObject circles, float y)
    {
        GameObject circle = child(name, circles);
        circle.tag = "Circle";
        circle.transform.localPosition = new Vector3(0, y, 0);
        circle.AddComponent<SpriteRenderer>();
        circle.AddComponent<CircleCollider2D>().radius = CIRCLE_RADIUS;
        circle.AddComponent<CirclesColliderScript>();
    }

    /// <summary>
    /// The pool's arrow: the root moves, its child runs the movement, and the grandchild is seen
    /// and collides.
    /// </summary>
    static GameObject arrow(string name)
    {
        // Engine.step moves this root's body, and the Sprite collider two levels down takes that
        // body as its own, so it follows the root.
        GameObject arrow = new GameObject(name);
        arrow.AddComponent<Rigidbody2D>();
        GameObject movement = child("Arrow", arrow);
        movement.AddComponent<ArrowMovementScript>();
        GameObject sprite = child("Sprite", movement);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<CircleCollider2D>().radius = ARROW_RADIUS;
        return arrow;
    }

    static T script<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject child(string name, GameObject parent)
    {
        // Every object made through child gets a RectTransform, non-UI parts such as Circles
        // included, and copies keep that transform type.
        GameObject child = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject text(string name, GameObject parent, string initial = "")
    {
        GameObject text = child(name, parent);
        text.AddComponent<Text>().text = initial;
        return text;
    }

    static GameObject button(string name, UnityAction onClick)
    {
        // Buttons are always scene roots with an Image, since Program.screen reads the Image
        // colour of every button it lists.
        GameObject button = child(name, null);
        button.AddComponent<Image>();
        button.AddComponent<Button>().onClick.AddListener(onClick);
        return button;
    }
}
