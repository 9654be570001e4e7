using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, where a fault would hide.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// An enemy set up by the pool from the host's arrow prefab, due 3 s from now, with no scene
    /// around it.
    /// </summary>
    static GameObject[] spawn(string name, float clones, float separation, float xDirection, float yDirection, float xTarget, params (string, float)[] tweaks)
    {
        Engine.reset();
        Scenes.register();
        PlayerPrefs.SetInt(SettingsManager.enemyTypePref, 1);
        EnemyInitializerPooling.initializePool(10);
        Dictionary<string, float> parameters = tweaks.ToDictionary(t => t.Item1, t => t.Item2);
        EnemyInitializerPooling.initalizeEnemy(new Enemy("1", name, 4, xDirection, yDirection, xTarget, 0, 1, 1, clones, 3, separation, 0, parameters));
        return Play.arrows();
    }

    static ArrowMovementScript movement(GameObject arrow)
    {
        return EnemyInitializerPooling.fromEnemyToScript[arrow];
    }

    [Fact]
    public void eachMovementKindMovesTheArrowAboutItsPath()
    {
        // Sine: across the path, up to the length on both sides.
        Transform sine = movement(spawn("TheMagicArrow", 0, 0, 1, 0, 0, ("DirectionWormHead", 0), ("SineLength", 0.5f))[0]).transform;
        float low = 0, high = 0;
        for (int i = 0; i < 90; i++)
        {
            Play.type("wait 0.0167");
            low = System.Math.Min(low, sine.localPosition.y);
            high = System.Math.Max(high, sine.localPosition.y);
            Assert.Equal(0f, sine.localPosition.x);
        }
        Assert.InRange(high, 0.45f, 0.5f);
        Assert.InRange(low, -0.5f, -0.45f);

        // Circle: each arrow of the ring out and back along its own angle, through the centre.
        GameObject[] ring = spawn("ExpandingCircle", 3, 0, 1, 0, 0, ("CircleLength", 0.4f), ("TimeToCompleteExpansion", 0.9f));
        Assert.Equal(4, ring.Length);
        Transform first = movement(ring[0]).transform;
        Transform second = movement(ring[1]).transform;
        float farthest = 0, nearest = 0;
        for (int i = 0; i < 150; i++)
        {
            Play.type("wait 0.0167");
            Assert.Equal(0f, first.localPosition.y, 4);
            Assert.Equal(0f, second.localPosition.x, 4);
            farthest = System.Math.Max(farthest, second.localPosition.y);
            nearest = System.Math.Min(nearest, second.localPosition.y);
        }
        Assert.InRange(farthest, 0.35f, 0.45f);
        Assert.InRange(nearest, -0.45f, -0.35f);

        // Line: back along the path and forward again, each clone a longer stretch.
        GameObject[] line = spawn("ExpandingLine", 2, 0, 1, 0, 0, ("TimeToCompleteExpansion", 1), ("LineLength", 0.6f));
        Transform longest = movement(line[2]).transform;
        float back = 0;
        for (int i = 0; i < 120; i++)
        {
            Play.type("wait 0.0167");
            Assert.InRange(longest.localPosition.x, -0.45f, 0.05f);
            back = System.Math.Min(back, longest.localPosition.x);
        }
        Assert.True(back < -0.35f);

        // Cross: the right arm hands over to up and back, the left to down and back.
        GameObject[] cross = spawn("ExpandingCross", 2, 0, 1, 0, 0, ("TimeToCompleteExpansion", 0.5f), ("CrossLength", 0.8f));
        List<int> left = new List<int>(), right = new List<int>();
        for (int i = 0; i < 180; i++)
        {
            Play.type("wait 0.0167");
            foreach ((List<int> arms, ArrowMovementScript arm) in new[] { (left, movement(cross[1])), (right, movement(cross[2])) })
            {
                if (arms.Count == 0 || arms.Last() != arm.crossDirection)
                    arms.Add(arm.crossDirection);
            }
        }
        Assert.True(left.Count >= 3 && right.Count >= 3);
        Assert.All(left, arm => Assert.Contains(arm, new[] { ArrowMovementScript.LEFT, ArrowMovementScript.DOWN }));
        Assert.All(right, arm => Assert.Contains(arm, new[] { ArrowMovementScript.RIGHT, ArrowMovementScript.UP }));

        // Fall: down onto its target when due, a rest of WaitTime, then to the centre in TimeCenter.
        Rigidbody2D fall = spawn("FallArrow", 0, 0, 0, -1, -6, ("TimeCenter", 1.5f), ("WaitTime", 0.5f))[0].GetComponent<Rigidbody2D>();
        Assert.Equal(-4f, fall.velocity.y);
        Play.type("wait 3.1");
        Assert.Equal(new Vector2(-6, 0), fall.position);
        Assert.Equal(0f, fall.velocity.magnitude);
        Play.type("wait 0.5");
        Assert.Equal(4f, fall.velocity.x);
    }

    [Fact]
    public void anEnemyStartsWhereItReachesItsTargetOnTimeAndItsClonesFollow()
    {
        GameObject[] arrows = spawn("Arrow4", 2, 1.5f, 1, 0, 0);
        Assert.Equal(new[] { -12f, -13.5f, -15f }, arrows.Select(a => a.GetComponent<Rigidbody2D>().position.x));
        Assert.All(arrows, a => Assert.Equal(new Vector2(4, 0), a.GetComponent<Rigidbody2D>().velocity));

        // A spiral's clones wind out from the side it comes from, each headed for the target.
        arrows = spawn("SpiralArrow", 3, 0.3f, 1, 0, 0, ("SpiralDirection", 1));
        for (int k = 1; k <= 3; k++)
        {
            Vector2 position = arrows[k].GetComponent<Rigidbody2D>().position;
            Vector2 velocity = arrows[k].GetComponent<Rigidbody2D>().velocity;
            Assert.Equal(12 + 0.3f * k, position.magnitude, 3);
            Assert.Equal(Mathf.PI + 0.3f * k, Mathf.Atan2(position.y, position.x) + 2 * Mathf.PI, 3);
            Assert.Equal(-position.x / position.magnitude * 4, velocity.x, 3);
        }
        // A target off the centre: the clones wind about the target.
        Vector2 clone = spawn("SpiralArrow", 1, 0.3f, 1, 0, 2, ("SpiralDirection", 1))[1].GetComponent<Rigidbody2D>().position;
        Assert.Equal(12.3f, new Vector2(clone.x - 2, clone.y).magnitude, 3);
    }

    [Fact]
    public void aLevelLoadsItsEnemiesWithCumulativeTimesAndCountsItsClones()
    {
        Engine.reset();
        // On a device whose numbers take a decimal comma, the files' decimal points still read.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        List<Enemy> enemies = GameManagerPooling.loadLevel("Level3");
        Assert.Equal(new[] { "TheMagicArrow", "SpiralArrow", "FallArrow" }, enemies.Select(e => e.Name));
        Assert.Equal(new[] { 2f, 4.5f, 6.5f }, enemies.Select(e => e.TimeTargetIsReached));
        Assert.Equal(0.3f, enemies[1].CloneSeparation);
        Assert.Equal(1.5f, enemies[2].TweakParameters["TimeCenter"]);
        Assert.Equal(8f, typeof(GameManagerPooling).GetField("numOfEnemies", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        Assert.Equal(new[] { 4f, 28f, 30f, 32.5f, 37f }, TutorialGameManagerPooling.loadLevel("TutorialLevel").Select(e => e.TimeTargetIsReached));
        CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void aLossResumesAtTheEnemyThatPassesTheLastCheckpoint()
    {
        // Level3 counts 3, 4 and 1 arrows. Turned a quarter after seven, the last meets a circle:
        // 87.5% rounds down to 75%, passed only by the second enemy, so the retry starts there.
        Play.level("3", "Level1", "Level2");
        Play.type("wait 5.4");
        Assert.Equal(new[] { "88% " }, Engine.labels);
        Play.type("key LeftArrow 0.5", "wait 4");
        Assert.Equal("RetryScene", Play.scene);
        Assert.Equal(1, PlayerPrefs.GetInt("StartEnemyIndex"));
        Assert.Equal(0.375f, PlayerPrefs.GetFloat("LevelProgress"));
    }

    [Fact]
    public void theFadeLoadsTheNextSceneOnlyAtFullBlack()
    {
        Play.menu();
        Play.type("click StartGameButton", "wait 0.95");
        Assert.Equal("MainMenuScene", Play.scene);
        Play.type("wait 0.1");
        Assert.Equal("PackSelectorScene", Play.scene);
    }
}
