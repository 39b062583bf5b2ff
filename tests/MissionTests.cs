/*
 * Drives mission levels through the Player host and checks the menu, the win and loss paths, and
 * the mission score for each task type. OpenLevel boots with a count of opened levels, enters the
 * level from the missions menu and taps Play. AssertWon then checks saved progress, the coin
 * reward and the last analytics event.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// Level n loads scene build index n + 1. Callers pass openedLevels = n - 1 so the level is
    /// open, and a win raises it to n.
    /// </summary>
    static void OpenLevel(int level, int openedLevels)
    {
        Player.Start(("OpenedLevels", openedLevels));
        Player.Do("tap Missions");
        Player.Do("tap Level" + level);
        Assert.Equal(level + 1, SceneManager.GetActiveScene().buildIndex);
        Player.Do("tap Play");
    }

    static void AssertWon(int level)
    {
        Player.Do("wait 0.1");
        Assert.Equal(level, PlayerPrefs.GetInt("OpenedLevels"));
        // Score is added to Coins as well, so subtracting it leaves only the win reward: 100 per
        // level number, for example 300 for level 3.
        Assert.Equal(100 * level, PlayerPrefs.GetInt("Coins") - GameControl.Score);
        Assert.Equal("Complete level" + level + " " + MissionsControl.MissionScore, GameAnalytics.Events.Last());
    }

    [Fact]
    public void TheMenuMarksLevelsAndOpensOnlyOpenOnes()
    {
        Player.Start(("OpenedLevels", 2));
        Player.Do("tap Missions");
        // marks[i] belongs to level i + 1. With 2 levels opened, level 2 is complete, level 3 is
        // open but unmarked and level 4 is locked, so tapping level 4 leaves the menu at index 1.
        Image[] marks = Enumerable.Range(1, 12).Select(i => Player.Find("CheckMark" + i).GetComponent<Image>()).ToArray();
        Assert.Equal("CompleteIcon", marks[1].sprite.name);
        Assert.False(marks[2].enabled);
        Assert.Equal("LockIcon", marks[3].sprite.name);
        Player.Do("tap Level4");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("TaskText \"Stack 6 cakes on one cake\"", Player.Do("tap Level3"));
        Player.Do("tap Missions");
        Player.Do("tap Back");
        Assert.Equal(14, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void APointsLevelIsWonWithConfettiCoinsTheBannerAndTheNextLevelOpen()
    {
        OpenLevel(1, 0);
        Player.Stack(5);
        Player.Stack(5);
        AssertWon(1);
        Assert.Equal(1, Player.Find("Confetti").GetComponent<ParticleSystem>().plays);
        Assert.Equal("+100", Player.Text("CoinsReward"));
        Assert.Contains("LevelComplete \"Level 1 Completed!\"", Player.Do("wait 0.5"));
        Player.Do("tap Missions2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("CompleteIcon", Player.Find("CheckMark1").GetComponent<Image>().sprite.name);
        Assert.Equal("1 / 12", Player.Text("CompleteText"));
    }

    [Fact]
    public void ALevelIsLostWhenAllItsCakesHavePassed()
    {
        OpenLevel(1, 0);
        Player.Stack(5);
        // One stack of 5 falls short of the goal, so the level fails once the cakes have passed
        // and progress stays at 0.
        Assert.Contains("PlayText \"Tap to restart\"", Player.Do("wait 15"));
        Assert.Equal("Fail level1 64", GameAnalytics.Events.Last());
        Assert.Equal(0, PlayerPrefs.GetInt("OpenedLevels"));
    }

    [Fact]
    public void APerfectsLevelIsWonByStacksOfThePerfectHeight()
    {
        OpenLevel(2, 1);
        Player.Stack(3);
        Player.Stack(2);
        Assert.Equal(1, MissionsControl.MissionScore);
        Player.Stack(3);
        AssertWon(2);
    }

    [Fact]
    public void AHeightLevelIsWonByOneTallStack()
    {
        OpenLevel(3, 2);
        Player.Stack(5);
        Player.Stack(6);
        AssertWon(3);
    }

    [Fact]
    public void ATapLevelCountsOnlyCakesLandedOnTheMiddleOfABeltCake()
    {
        OpenLevel(4, 3);
        Player.Do("wait 2.4");
        Player.Do("hold");
        Player.Do("release");
        Player.Do("wait 1");
        // An untimed hold and release misses the middle of a belt cake and scores nothing, while
        // Drop times its tap so the cake lands on the middle.
        Assert.Equal(0, MissionsControl.MissionScore);
        Player.Drop();
        Player.Drop();
        AssertWon(4);
    }
}
