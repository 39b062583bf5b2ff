/*
 * Checks the main game's scoring rules: points per cake listed newest first, the perfect-height
 * streak, and the score a level needs before it is passed.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void EachStackedCakePays1Then3Then15Then20ThenAtMost25()
    {
        Player.Start();
        Player.Do("tap Play");
        Player.Stack(7);
        Assert.Equal("+25\n+25\n+20\n+15\n+3\n+1\n", Player.Text("PrevCounter"));
        Assert.Equal(1 + 3 + 15 + 20 + 25 + 25 + 25, GameControl.Score);
        Assert.Equal(GameControl.Score, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void AStackShortOfThePerfectHeightBreaksTheStreak()
    {
        Player.Start();
        Player.Do("tap Play");
        Player.Stack(4);
        Player.Stack(4);
        Assert.Equal("2x PERFECT", Player.Text("Perfect"));
        // Three cakes are short of the perfect height of four, so the streak text clears and the
        // next perfect stack counts from 1 again.
        Player.Stack(3);
        Player.Do("wait 2");
        Assert.Equal("", Player.Text("Perfect"));
        Player.Stack(4);
        Assert.Equal("1x PERFECT", Player.Text("Perfect"));
    }

    [Fact]
    public void ALevelNeeds500PointsAnd100MoreForEachLevelBefore()
    {
        Player.Start(("Level", 2));
        Player.Do("tap Play");
        for (int i = 0; i < 3; i++)
            Player.Stack(10);
        Player.Do("wait 3");
        // A stack of 10 pays 1 + 3 + 15 + 20 + 6 × 25 = 189, so three stacks make 567, short of
        // the 600 that level 2 needs, and a fourth stack passes it.
        Assert.Equal(567, GameControl.Score);
        Assert.Equal(2, PlayerPrefs.GetInt("Level", 1));
        Player.Stack(10);
        Player.Do("wait 3");
        Assert.Equal(3, PlayerPrefs.GetInt("Level", 1));
    }
}
