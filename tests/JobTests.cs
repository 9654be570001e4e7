using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, each played as a user plays it through the host.
/// </summary>
public class JobTests
{
    [Fact]
    public void startUpAppliesTheSavedSettingsStartsTheStoreAndGoesToTheIntro()
    {
        // With no saved prefs, startup gives the defaults: sound on, 60 frames a second and a
        // physics step of 0.016.
        Play.boot();
        Assert.False(AudioListener.pause);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0.016f, Time.fixedDeltaTime);

        // The callback runs after the reset and before Program.start, so these prefs are read at
        // startup just as saved settings would be.
        string screen = Play.boot(() =>
        {
            PlayerPrefs.SetInt(SettingsManager.soundPref, 1);
            PlayerPrefs.SetInt(SettingsManager.frameratePref, 1);
            PlayerPrefs.SetInt(SettingsManager.physicsCalcsPref, 2);
        });
        // boot returns the first screen, which is the loading scene.
        Assert.StartsWith("--- LoadingScene", screen);
        Assert.True(AudioListener.pause);
        // Framerate pref 1 gives 45 and physics pref 2 gives 0.033333, the first and second values
        // that the settings buttons step through from their defaults.
        Assert.Equal(45, Application.targetFrameRate);
        Assert.Equal(0.033333f, Time.fixedDeltaTime);
        Assert.Equal(1, PlayerPrefs.GetInt(SettingsManager.enemyTypePref));
        // Play.boot clears this flag, so true proves that startup initialized the store.
        Assert.True(NovaSpinAssets.storeInitialized);
        Play.type("wait 0.1");
        Assert.Equal("IntroScene", Play.scene);
    }

    [Fact]
    public void theIntroPlaysItsFramesAtThirtyASecondThenTheMainMenu()
    {
        Play.boot();
        // The loading scene leaves within 0.1 s, so the logo has run for about a second at thirty
        // frames a second. The range allows for when, within that first 0.1 s, the intro began.
        Play.type("wait 0.1", "wait 1");
        AnimationScript logo = Object.FindObjectsOfType<AnimationScript>().Single();
        Assert.InRange(logo.counter, 31, 34);
        Assert.NotNull(logo.GetComponent<Image>().sprite);
        // Still the intro at about 3.9 s, but the main menu at about 4.1 s: the switch falls
        // between the two.
        Play.type("wait 2.8");
        Assert.Equal("IntroScene", Play.scene);
        Play.type("wait 0.2");
        Assert.Equal("MainMenuScene", Play.scene);
    }

    [Fact]
    public void theMainMenuFadesInIgnoresEarlyClicksAndOpensEachScene()
    {
        Play.boot();
        Play.type("wait 4.2");
        Assert.Equal("MainMenuScene", Play.scene);
        // Alpha 0 just after the intro shows that the menu buttons start invisible.
        Assert.Equal(0f, Play.find("StartGameButton").GetComponent<Image>().color.a);
        Assert.NotNull(Play.find("NoAdsButton"));
        // A click while the buttons fade in is ignored, so the scene is unchanged 2 s later.
        // Play.menu waits 7.3 s for the same reason.
        Play.type("click StartGameButton", "wait 2");
        Assert.Equal("MainMenuScene", Play.scene);
        Play.type("wait 2");
        Assert.True(Play.find("StartGameButton").GetComponent<Image>().color.a >= 0.98f);

        Play.type("click CreditsButton", "wait 1.1");
        Assert.Equal("CreditsScene", Play.scene);
        Play.type("click BackButton", "wait 1.1", "click SettingsButton", "wait 1.1");
        Assert.Equal("SettingsScene", Play.scene);
        Play.type("click BackButton", "wait 1.1", "click StartGameButton", "wait 1.1");
        Assert.Equal("PackSelectorScene", Play.scene);
        // After several scene loads there is exactly one of each of these objects, so reloading a
        // scene does not duplicate them.
        Assert.Single(Object.FindObjectsOfType<AdManager>());
        Assert.Single(Object.FindObjectsOfType<SceneFadeInOut>());
    }

    [Fact]
    public void buyingTheItemIsAnsweredUnpaidAndOnlyTheTestsGiftOpensPackBAndRemovesAds()
    {
        Play.menu();
        Play.type("click NoAdsButton", "wait 1.1");
        Assert.Equal("MainMenuScene", Play.scene);
        // The purchase is refused, and the game writes "not bought" to the console.
        Assert.Contains("not bought", Play.log.ToString());

        // TriLevel1 is marked passed, so button 2 is reachable, but opening it needs the no-ads
        // item.
        Play.levelSelector("B", "TriLevel1");
        Play.type("click 2", "wait 1.1");
        Assert.Equal("LevelSelector", Play.scene);
        Assert.Contains("not bought", Play.log.ToString());
        // A failed purchase leaves the balance at 0.
        Assert.Equal(0, StoreInventory.GetItemBalance(NovaSpinAssets.NO_ADS_LIFETIME_ITEM_ID));

        // GiveItem sets the balance that the game checks, so the same click now opens the level.
        StoreInventory.GiveItem(NovaSpinAssets.NO_ADS_LIFETIME_ITEM_ID, 1);
        Play.type("click 2", "wait 1.1");
        Assert.Equal("MainScene", Play.scene);
        Assert.Equal("TriLevel2", PlayerPrefs.GetString("LevelFileName"));
        // Turned a quarter, the first arrows meet a circle: the retry screen, with no ad.
        Play.type("key LeftArrow 0.5", "wait 4");
        Assert.Equal("RetryScene", Play.scene);
        // With the item owned, the slow retry skips the video and logs no ad.
        Play.type("click RetrySlowButton", "wait 1.1");
        Assert.Equal("RetryAfterVideoScene", Play.scene);
        Assert.DoesNotContain("ad shown", Play.log.ToString());
        // The slower game scales the waits too.
        Play.type("click RetryAtButton", "wait 1.5", "click ExitButton", "wait 1.5", "click BackButton", "wait 1.5", "click BackButton", "wait 1.5");
        Assert.Equal("MainMenuScene", Play.scene);
        // Back at the menu, the buy button is gone because the item is owned.
        Assert.Null(Play.find("NoAdsButton"));
    }

    [Fact]
    public void thePackSelectorOpensEachPacksLevelsAndGoesBack()
    {
        Play.levelSelector("A");
        Assert.Equal("Level Pack A", Play.find("TopText").GetComponent<Text>().text);
        Play.levelSelector("B");
        Assert.Equal("Level Pack B", Play.find("TopText").GetComponent<Text>().text);
        // The two back steps go from the level selector to the pack selector, then to the main
        // menu.
        Play.type("click BackButton", "wait 1.1", "click BackButton", "wait 1.1");
        Assert.Equal("MainMenuScene", Play.scene);
    }

    [Fact]
    public void theLevelSelectorOpensTheLevelsThatAreReachable()
    {
        // The screen text lists each button. A suffix "(alpha 0.30)" marks a dimmed level that
        // cannot be reached yet.
        string screen = Play.levelSelector("A");
        Assert.Contains("button button \"1\"\n", screen);
        Assert.Contains("button button \"2\" (alpha 0.30)\n", screen);
        // Clicking locked level 2 leaves the selector in place.
        Play.type("click 2", "wait 1.1");
        Assert.Equal("LevelSelector", Play.scene);
        Play.type("click 1", "wait 1.1");
        // Level 1 opens the tutorial before the level.
        Assert.Equal("TutorialScene", Play.scene);

        Play.levelSelector("A", "Level1");
        // A pass value of 2, which a slow-video pass writes, shows the level's label with a star.
        PlayerPrefs.SetInt("LevelPassedLevel3", 2);
        // Reopening the pack rebuilds the buttons from the prefs just written.
        screen = Play.type("click BackButton", "wait 1.1", "click PackAButton", "wait 1.1");
        Assert.Contains("button button \"2\"\n", screen);
        Assert.Contains("button button \"3*\"\n", screen);
        Play.type("click 2", "wait 1.1");
        Assert.Equal("MainScene", Play.scene);
        // Opening a level writes its file name, an empty audio name, a start second of "0" and a
        // normal gameplay speed of 1.
        Assert.Equal("Level2", PlayerPrefs.GetString("LevelFileName"));
        Assert.Equal("", PlayerPrefs.GetString("LevelAudio"));
        Assert.Equal("0", PlayerPrefs.GetString("LevelAudioStartSec"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("GameplayTime"));
    }

    [Fact]
    public void aLevelIsPlayedToItsEndAndPassed()
    {
        Play.levelSelector("A");
        Play.type("click 1", "wait 1.1", "click SkipButton", "wait 0.1");
        Assert.Equal("MainScene", Play.scene);
        Assert.Equal(new[] { "0% " }, Engine.labels);
        // Each arrow comes 3 s before it is due: the first at once, the second 0.5 s in.
        Assert.Single(Play.arrows());
        Play.type("wait 0.5");
        // Half a second in, the second arrow has joined the first.
        Assert.Equal(2, Play.arrows().Length);
        Play.type("wait 1.3");
        // By 1.8 s the first arrow is gone and progress shows 25%.
        Assert.Equal(new[] { "25% " }, Engine.labels);
        Assert.Single(Play.arrows());
        // Each checkpoint fades the grid to black, once, and back to white.
        SpriteRenderer grid = Play.find("Grid").GetComponent<SpriteRenderer>();
        Play.type("wait 0.9");
        // About 2.7 s in, the grid is darkening for the checkpoint.
        Assert.True(grid.color.r < 0.3f);
        Play.type("wait 4");
        Assert.Equal(new[] { "100%" }, Engine.labels);
        Assert.Equal(1f, grid.color.r);
        // A normal-speed pass is stored as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelPassedLevel1"));
        Play.type("wait 2");
        Assert.Equal("LevelSelector", Play.scene);

        // Slower, after the slow video: the pass is marked.
        Play.type("click 1", "wait 1.1");
        // Setting GameplayTime before the skip makes the level play at 0.8 speed. The longer wait
        // covers the slower play, and the pass is then stored as 2.
        PlayerPrefs.SetFloat("GameplayTime", 0.8f);
        Play.type("click SkipButton", "wait 9");
        Assert.Equal(2, PlayerPrefs.GetInt("LevelPassedLevel1"));

        // Play.level marks Level1 as passed so that level 2 opens. ExitButton leaves mid-level for
        // the selector.
        Play.level("2", "Level1");
        Play.type("click ExitButton", "wait 1.1");
        Assert.Equal("LevelSelector", Play.scene);
    }

    [Fact]
    public void theControlsTurnThePlayerByKeyAndByTouch()
    {
        Play.level("2", "Level1");
        // A quarter second of LeftArrow turns the player about 45 degrees. The turn holds after
        // release, and RightArrow brings it back to about 0.
        Play.type("key LeftArrow 0.25");
        Assert.InRange(Play.playerRotation(), 40f, 50f);
        Play.type("wait 0.2");
        Assert.InRange(Play.playerRotation(), 40f, 50f);
        Play.type("key RightArrow 0.25");
        Assert.InRange(Play.playerRotation(), -5f, 5f);
        // A touch at x 100 turns the player the same way as LeftArrow, and a touch at x 1200 the
        // same way as RightArrow.
        Play.type("touch 100 360 0.25");
        Assert.InRange(Play.playerRotation(), 40f, 50f);
        Play.type("touch 1200 360 0.25");
        Assert.InRange(Play.playerRotation(), -5f, 5f);
    }

    [Fact]
    public void anArrowOnACircleLosesTheLevelAtItsLastCheckpoint()
    {
        Play.level("2", "Level1");
        Play.type("wait 4.4");
        // Level2 played with no input is lost within 4.4 s: the losing animation is flagged and
        // every arrow is stopped.
        Assert.True(GameManagerPooling.playLosingAnimation);
        Assert.All(Play.arrows(), a => Assert.Equal(0f, a.GetComponent<Rigidbody2D>().velocity.magnitude));
        // The circles flash, and the keys no longer turn the player.
        SpriteRenderer circle = Play.find("TopCircle").GetComponent<SpriteRenderer>();
        float rotation = Play.playerRotation();
        float faintest = 1;
        // Ten short key presses sample the circle's alpha while the keys are down. The minimum
        // shows the flash, and the unchanged rotation shows that the keys are ignored.
        for (int i = 0; i < 10; i++)
        {
            Play.type("key LeftArrow 0.03");
            faintest = System.Math.Min(faintest, circle.color.a);
        }
        Assert.True(faintest < 0.5f);
        Assert.Equal(rotation, Play.playerRotation());

        Play.type("wait 1.5");
        Assert.Equal("RetryScene", Play.scene);
        // Progress 0.5 and enemy index 2 mean the retry resumes at the third enemy, the one that
        // passes the last checkpoint.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("LevelProgress"));
        Assert.Equal(2, PlayerPrefs.GetInt("StartEnemyIndex"));
    }

    [Fact]
    public void aRetryAtTheCheckpointShowsTheVideoAndResumesAtTheFirstEnemyNotBeaten()
    {
        Play.loseLevel2();
        Play.type("click Retry (50%)");
        // The ad is logged on the click itself, before any wait.
        Assert.Contains("ad shown: retry-video", Play.log.ToString());
        Play.type("wait 1.1");
        Assert.Equal("MainScene", Play.scene);
        Assert.Equal(new[] { "50% " }, Engine.labels);
        // The level resumes at 50% with no arrow on screen yet.
        Assert.Empty(Play.arrows());
        // The first arrow is the third, which comes across the beam; turned, all that is left is won.
        Play.type("wait 1.7");
        // A downward speed above 3.9 is the third arrow falling across the beam.
        Assert.True(Play.arrows().Single().GetComponent<Rigidbody2D>().velocity.y < -3.9f);
        Play.type("key LeftArrow 0.25", "wait 4");
        Assert.Equal(new[] { "100%" }, Engine.labels);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelPassedLevel2"));
    }

    [Fact]
    public void theRetryScreenOffersEachWayBack()
    {
        string screen = Play.loseLevel2();
        Assert.Contains("button RetryAtButton \"Retry (50%)\"", screen);
        Assert.Contains("button RetrySlowButton \"Retry (50%) at a lower speed\"", screen);
        // The plain Retry restarts from the beginning: 0% and enemy index 0.
        Play.type("click Retry", "wait 1.1");
        Assert.Equal("MainScene", Play.scene);
        Assert.Equal(new[] { "0% " }, Engine.labels);
        Assert.Equal(0, PlayerPrefs.GetInt("StartEnemyIndex"));

        // Turned a quarter at the start, the level is lost at 0%: that retry is plain, with no ad.
        Play.type("key LeftArrow 0.5", "wait 4");
        Assert.Equal("RetryScene", Play.scene);
        // Clearing the log limits the check below to this retry alone.
        Play.log.GetStringBuilder().Clear();
        Play.type("click Retry (0%)", "wait 1.1");
        Assert.Equal("MainScene", Play.scene);
        Assert.DoesNotContain("ad shown", Play.log.ToString());

        // A fresh loss is needed to reach LevelSelectorButton on the retry screen.
        Play.loseLevel2();
        Play.type("click LevelSelectorButton", "wait 1.1");
        Assert.Equal("LevelSelector", Play.scene);
    }

    [Fact]
    public void afterTheSlowVideoTheRetryResumesSlower()
    {
        Play.loseLevel2();
        string screen = Play.type("click RetrySlowButton", "wait 1.1");
        Assert.Equal("RetryAfterVideoScene", Play.scene);
        // The slow-video route lowers GameplayTime below 0.9 but keeps the 50% checkpoint.
        Assert.True(PlayerPrefs.GetFloat("GameplayTime") < 0.9f);
        Assert.Contains("text RetryAtText: Retry (50%)", screen);
        Play.type("click RetryAtButton", "wait 1.1");
        Assert.Equal("MainScene", Play.scene);
        Assert.Equal(new[] { "50% " }, Engine.labels);
        // The lower speed reaches the game through the time scale.
        Assert.True(Time.timeScale < 0.9f);
    }

    [Fact]
    public void theTutorialTeachesThenPlaysTheFirstLevel()
    {
        Play.levelSelector("A");
        // The extra second lets the tutorial show its first text.
        Play.type("click 1", "wait 1.1", "wait 1");
        Text upperText = Play.find("UpperText").GetComponent<Text>();
        Assert.Equal("Welcome", upperText.text);
        Assert.Single(Play.arrows());
        // The first arrow meets the beam 3.6 s in: the tutorial counts it, and the beam dims.
        SpriteRenderer beam = Play.find("Beam").GetComponent<SpriteRenderer>();
        Play.type("wait 2.3");
        bool dimmed = false;
        // The beam is sampled once a frame for half a second, because the dim lasts only briefly.
        // The check compares the alpha with exactly 0.8.
        for (int i = 0; i < 30; i++)
        {
            Play.type("wait 0.0167");
            dimmed |= beam.color.a == 0.8f;
        }
        Assert.True(dimmed);
        Assert.Empty(Play.arrows());
        // The tap moves to the next tutorial step inside the same scene.
        Play.type("click TapAnywhere", "wait 1.1");
        Assert.Equal("TutorialScene", Play.scene);

        // While the hand shows, the player is turned left; the user's keys count for nothing.
        Play.type("wait 5");
        Assert.StartsWith("Touch the left side", upperText.text);
        float rotation = Play.playerRotation();
        Play.type("key RightArrow 1");
        // The user holds RightArrow, yet the player turns about 180 degrees left in that second:
        // the tutorial drives the turn.
        Assert.InRange(Play.playerRotation() - rotation, 170f, 190f);
        Play.type("wait 1.5");
        rotation = Play.playerRotation();
        Play.type("key LeftArrow 0.5");
        // LeftArrow leaves the rotation unchanged while the tutorial holds control.
        Assert.Equal(rotation, Play.playerRotation());
        Play.type("wait 2");
        Assert.StartsWith("Touch the right side", upperText.text);
        Play.type("wait 8");
        Assert.StartsWith("Rotate to destroy", upperText.text);
        Play.type("wait 12");
        Assert.StartsWith("You lose", upperText.text);
        // The last arrow meets a circle: the enemies stop.
        Play.type("wait 3");
        // The one arrow left is stopped after meeting a circle.
        Assert.Equal(0f, Play.arrows().Single().GetComponent<Rigidbody2D>().velocity.magnitude);
        Play.type("wait 6");
        Assert.Equal("Tap anywhere to continue", upperText.text);
        Play.type("click TapAnywhere", "wait 1.1");
        // Finishing the tutorial starts Level1 at 0%.
        Assert.Equal("MainScene", Play.scene);
        Assert.Equal("Level1", PlayerPrefs.GetString("LevelFileName"));
        Assert.Equal(new[] { "0% " }, Engine.labels);

        Play.levelSelector("A");
        // From the screen that level 1 opens, SkipButton goes straight to MainScene.
        Play.type("click 1", "wait 1.1", "click SkipButton", "wait 0.1");
        Assert.Equal("MainScene", Play.scene);
    }

    [Fact]
    public void theSettingsAreSavedAndAppliedAtOnce()
    {
        Play.menu();
        string screen = Play.type("click SettingsButton", "wait 1.1");
        // The defaults show sound on and 60 for both rates.
        Assert.Contains("text SoundText: ON\ntext FramerateText: 60\ntext PhysicsText: 60\n", screen);
        screen = Play.type("click SoundButton");
        Assert.Contains("text SoundText: OFF", screen);
        Assert.True(AudioListener.pause);
        Play.type("click SoundButton");
        Assert.False(AudioListener.pause);
        // Two clicks leave sound on, stored as 0.
        Assert.Equal(0, PlayerPrefs.GetInt(SettingsManager.soundPref));

        int[] rates = { 45, 30, 60 };
        float[] physicsSteps = { 0.02222f, 0.033333f, 0.016f };
        // Each pair of clicks steps the frame rate 60, 45, 30, 60 and the physics step 0.016,
        // 0.02222, 0.033333, 0.016. Both labels show the frame-rate number.
        for (int i = 0; i < 3; i++)
        {
            screen = Play.type("click FramerateButton", "click PhysicsButton");
            Assert.Equal(rates[i], Application.targetFrameRate);
            Assert.Equal(physicsSteps[i], Time.fixedDeltaTime);
            Assert.Contains("text FramerateText: " + rates[i] + "\ntext PhysicsText: " + rates[i] + "\n", screen);
        }

        // The enemy skin cycles through 2 to 7 and then wraps back to 1.
        for (int skin = 2; skin <= 7; skin++)
        {
            Play.type("click EnemyTypeButton");
            Assert.Equal(skin, PlayerPrefs.GetInt(SettingsManager.enemyTypePref));
        }
        Play.type("click EnemyTypeButton");
        Assert.Equal(1, PlayerPrefs.GetInt(SettingsManager.enemyTypePref));

        Play.type("click BackButton", "wait 1.1");
        Assert.Equal("MainMenuScene", Play.scene);
    }

    [Fact]
    public void theCreditsGoBackToTheMainMenu()
    {
        Play.menu();
        Play.type("click CreditsButton", "wait 1.1", "click BackButton", "wait 1.1");
        Assert.Equal("MainMenuScene", Play.scene);
    }
}
