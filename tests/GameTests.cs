/*
 * xUnit tests play the game through a Player helper that starts a fresh game, optionally with
 * name–value pairs such as a saved score. The helper taps named buttons, holds, releases, waits in
 * seconds of game time and stacks cakes. The tests then check the score, saved PlayerPrefs,
 * on-screen texts and objects found by name. Program.Boot starts the game a second time without a
 * fresh Player.Start, which is how the tests check what a second start remembers.
 */
using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    [Fact]
    public void StackingPaysPointsAndCoinsRaisesTheTubeAndWidensTheView()
    {
        Player.Start();
        Player.Do("tap Play");
        Player.Stack(5);
        // A five-cake stack pays 64 points, and the same 64 is shown as coins and saved; later
        // tests build on this figure.
        Assert.Equal(64, GameControl.Score);
        Assert.Equal("64", Player.Text("Coins"));
        Assert.Equal(64, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("5 Cakes \n +25", Player.Text("Counter"));
        Assert.Contains(Program.Texts(), t => t.text == "+25");
        Assert.True(Player.Find("Tube").transform.position.y > 2.8f);
        Assert.True(Player.Find("Main Camera").GetComponent<Camera>().fieldOfView > 64);
    }

    [Fact]
    public void ThreePerfectsStopTheBeltForBuildWithFeverCakesThenItSpeedsUp()
    {
        Player.Start();
        Player.Do("tap Play");
        for (int i = 0; i < 3; i++)
            Player.Stack(4);
        Assert.Equal("3x PERFECT", Player.Text("Perfect"));
        // Player.Do returns the printed screen, so the BUILD! label is looked for in what the 0.1
        // s wait prints.
        Assert.Contains("Build \"BUILD!\"", Player.Do("wait 0.1"));
        Assert.True(Conveyor.ConveyorSpeed < 0.5f);
        Player.Do("hold");
        Player.Do("wait 0.3");
        Assert.NotNull(Player.Find("FeverGlow"));
        Player.Do("release");
        Player.Do("wait 6");
        Assert.False(Conveyor.StopConveyor);
        Assert.Equal(Conveyor.ConveyorMaxSpeed, Conveyor.ConveyorSpeed);
    }

    [Fact]
    public void EnoughPointsRaiseTheLevelWhenTheStackLeavesTheTube()
    {
        Player.Start();
        Player.Do("tap Play");
        Player.Stack(10);
        RectTransform bar = Player.Find("LevelBar").GetComponent<RectTransform>();
        // The bar's width stays 0 until the stacked points are committed, so this waits one frame
        // at a time for its slide to begin.
        while (bar.sizeDelta.x == 0)
            Program.Wait(1 / 60f);
        // The committed bar eases out: most of the way in the first third of its slide.
        Program.Wait(6 / 60f);
        Assert.True(bar.sizeDelta.x > 0.7f * Player.Find("WhiteLevelBar").GetComponent<RectTransform>().sizeDelta.x);
        Player.Stack(10);
        Player.Stack(10);
        // The level does not rise straight after the stacks: it is still 1 here and 2 three
        // seconds later, when the score is saved as well.
        Assert.Equal(1, PlayerPrefs.GetInt("Level", 1));
        Player.Do("wait 3");
        Assert.Equal(2, PlayerPrefs.GetInt("Level", 1));
        Assert.Equal(GameControl.Score, PlayerPrefs.GetInt("Score"));
        Assert.Equal("2", Player.Text("CurLevel"));
        Assert.Equal("3", Player.Text("NextLevel"));
        Assert.Equal("Level 1 Completed!", Player.Text("LevelComplete"));
        Player.Do("wait 2");
        Assert.NotNull(Player.Find("Background2"));
        Assert.Null(Player.Find("Background1"));
    }

    [Fact]
    public void ACakeOnTheBeltEndsTheRoundAndATapRestartsWithTheSavedScore()
    {
        Player.Start(("Score", 100));
        // Console output is captured so that the vibration, which is printed rather than felt, can
        // be checked; the real console is put back before the asserts.
        StringWriter printed = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(printed);
        Player.Do("tap Play");
        Player.Do("hold");
        string screen = Player.Do("wait 0.6");
        Console.SetOut(console);
        Assert.Contains("PlayText \"Tap to restart\"", screen);
        Assert.Contains("buttons: Play Missions Shop", screen);
        Assert.Contains("the phone vibrates", printed.ToString());
        Assert.Equal("Complete level0 100", GameAnalytics.Events.Last());
        // Vectors are compared through ToString, which keeps at most two decimals, so tiny float
        // differences do not fail the check.
        Assert.Equal(new Vector3(1.1f, 1.1f, 0.7f).ToString(), Player.Find("Cake").transform.localScale.ToString());
        Assert.NotEqual(new Vector3(0, 3, -10).ToString(), Player.Find("Main Camera").transform.position.ToString());
        Player.Do("release");
        Player.Do("wait 3");
        Assert.Equal(new Vector3(0, 3, -10).ToString(), Player.Find("Main Camera").transform.position.ToString());
        Player.Do("tap Play");
        Assert.Contains("PlayText \"Tap to play\"", Player.Do("wait 0.1"));
        Assert.Equal("100", Player.Text("Score"));
    }

    [Fact]
    public void TheVibrateButtonSwitchesItsSpriteAndTheSavedSetting()
    {
        Player.Start();
        Player.Do("tap Vibrate");
        Assert.Equal("VibrateOff", Player.Find("Vibrate").GetComponent<Image>().sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("Vibrate", 1));
        // A second start reads the setting back from PlayerPrefs, so the sprite stays VibrateOff.
        Program.Boot();
        Assert.Equal("VibrateOff", Player.Find("Vibrate").GetComponent<Image>().sprite.name);
        Player.Do("tap Vibrate");
        Assert.Equal("VibrateOn", Player.Find("Vibrate").GetComponent<Image>().sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("Vibrate", 1));
    }

    [Fact]
    public void TheTutorialShowsTwoPagesOnTheFirstStartOnly()
    {
        Player.Start();
        Assert.Equal("Tutorial_1", Player.Find("Tutorial").GetComponent<Image>().sprite.name);
        Player.Do("tap Tutorial");
        Assert.Equal("Tutorial_2", Player.Find("Tutorial").GetComponent<Image>().sprite.name);
        Assert.DoesNotContain("Tutorial", Player.Do("tap Tutorial"));
        // On the second start the tutorial is not shown at all.
        Program.Boot();
        Assert.Null(Player.Find("Tutorial"));
    }

    [Fact]
    public void CakesTakeTheCakeTypeColoursTheLevelsMeshesAndShadeDownTheTube()
    {
        Player.Start(("Level", 3));
        Player.Do("tap Play");
        Player.Stack(3);
        // Picks the cake whose stack, as World.Stack returns it, has the three entries just
        // stacked.
        Cake belt = Engine.Objects.Select(go => go.GetComponent<Cake>()).First(c => c != null && World.Stack(c).Length == 3);
        Assert.Equal("Cake3", belt.GetComponent<MeshFilter>().mesh.name);
        Assert.Equal(ShopManager.CurCakeType.StartColor, belt.GetComponent<Renderer>().colors["_Color"]);
        Assert.Contains(belt.transform.Find("Cap").GetComponent<Renderer>().colors["_Color"], ShopManager.CapColors);
        Transform[] stack = World.Stack(belt);
        Assert.Equal("TubeCake3", stack[0].GetComponent<MeshFilter>().mesh.name);
        // Each step down the tube shades 1/30 further from StartColor towards EndColor: index 0 is
        // StartColor, and index 2 is 2/30 of the way.
        for (int i = 0; i < 3; i++)
            Assert.Equal(Color.Lerp(ShopManager.CurCakeType.StartColor, ShopManager.CurCakeType.EndColor, i / 30f), stack[i].GetComponent<Renderer>().colors["_Color"]);
    }

    [Fact]
    public void CloudsDriftLeftAndWrapAround()
    {
        Player.Start();
        Player.Do("wait 5");
        // Checked to one decimal place: after 5 s the clouds have drifted to about -2.5, and
        // Cloud1 has wrapped round past 25.
        Assert.Equal(-2.5f, Player.Find("Clouds").transform.position.x, 1);
        Assert.True(Player.Find("Cloud1").transform.position.x > 25);
    }

    [Fact]
    public void TheFpsLabelShowsFrameTimeAndRate()
    {
        Player.Start();
        // One frame is 1/60 s, which prints as 16.7 ms and 60 fps.
        Assert.Contains("16.7 ms (60 fps)", Player.Do("wait 2"));
    }

    /// <summary>
    /// Loses a round: stacks five cakes, then holds for half a second so that a cake lands on the
    /// belt.
    /// </summary>
    static void LoseAfterAStackOfFive()
    {
        Player.Do("tap Play");
        Player.Stack(5);
        Player.Do("wait 1");
        Player.Do("hold");
        Player.Do("wait 0.5");
        Player.Do("release");
    }

    [Fact]
    public void ContinuingWithinEightSecondsResumesTheRoundWithoutTheStackedCakes()
    {
        Player.Start();
        LoseAfterAStackOfFive();
        Assert.Contains("Continue", Player.Do("wait 1"));
        string screen = Player.Do("tap Continue");
        Assert.Equal(1, GameControl.GameCondition);
        Assert.DoesNotContain("Continue", screen);
        Assert.Empty(Engine.Objects.Where(go => go.GetComponent<CakeFromTube>() != null));
        Player.Stack(4);
        // The five cakes before losing paid 64, and the four stacked after continuing add 39, so
        // 103 in all.
        Assert.Equal(64 + 39, GameControl.Score);
    }

    [Fact]
    public void WhenTheContinueBarRunsOutThePointsAlreadyOnTheLevelBarAreKeptAndSaved()
    {
        Player.Start(("Score", 100));
        LoseAfterAStackOfFive();
        // The saved 100 plus the 64 of the five-cake stack gives 164, and that total is kept and
        // saved once the wait runs past the continue bar.
        Assert.Equal(164, GameControl.Score);
        Assert.DoesNotContain("Continue", Player.Do("wait 8.5"));
        Assert.Equal(164, GameControl.Score);
        Assert.Equal(164, PlayerPrefs.GetInt("Score"));
    }
}
