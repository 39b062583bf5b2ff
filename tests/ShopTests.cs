/*
 * Tests the shop's Upgrade button, which buys items in the order cake 3, tube 3, cake 4. Also
 * checks the saved choice of cake and tube and how the scroll lists snap to items when dragged.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static string Sprite(string name) { return Player.Find(name).GetComponent<Image>().sprite.name; }

    [Fact]
    public void UpgradeBuysTheNextItemAndTheGameUsesTheChosenOnes()
    {
        // 2100 coins pay for the 500 and 1500 items and leave 100. That is too little for the 2500
        // item, so coins stay at 100 after the third tap.
        Player.Start(("Coins", 2100));
        Player.Do("tap Shop");
        Player.Do("tap Upgrade");
        Player.Do("wait 1.1");
        Assert.Equal("1600", Player.Text("Coins"));
        Assert.Equal(3, PlayerPrefs.GetInt("CurCake"));
        // Item n sits at -155 × (n - 1), so item 3 is at -310. The precision argument compares to
        // one decimal place.
        Assert.Equal(-310, Player.Find("ScrollCakes").GetComponent<RectTransform>().anchoredPosition.x, 1);
        Assert.Equal("CakeIcon3", Sprite("ScrollCakesItem3"));
        Assert.Equal("2 / 12", Player.Text("OpenCakes"));
        Assert.Equal("1500", Player.Text("Price"));
        Player.Do("tap Upgrade");
        Player.Do("wait 1.1");
        Assert.Equal(3, PlayerPrefs.GetInt("CurTube"));
        Assert.Equal("2 / 8", Player.Text("OpenTubes"));
        Player.Do("tap Upgrade");
        Assert.Equal("100", Player.Text("Coins"));
        Assert.Equal("2500", Player.Text("Price"));
        // Dragging right by 207 from item 3 selects bought item 1, whose powder the next game uses
        // while tube 3 stays chosen.
        Player.Do("drag ScrollCakes 207");
        Assert.Equal(1, PlayerPrefs.GetInt("CurCake"));
        Player.Do("tap Back");
        Player.Do("tap Play");
        Player.Do("wait 0.1");
        Assert.Equal("Powder1", Player.Find("Cake_0").transform.Find("Powder").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Tube3", Player.Find("TubeModel").GetComponent<Renderer>().material.mainTexture.name);
    }

    [Fact]
    public void PurchasesFollowTheUnlockOrderAndPricesAndAreRestored()
    {
        // 4500 is exactly 500 + 1500 + 2500, so three upgrades spend all of it. Reopening the shop
        // shows the bought items restored from saved data, while cake 2 stays locked.
        Player.Start(("Coins", 4500));
        Player.Do("tap Shop");
        for (int i = 0; i < 3; i++)
            Player.Do("tap Upgrade");
        Assert.Equal("0", Player.Text("Coins"));
        Assert.Equal("5000", Player.Text("Price"));
        Player.Do("tap Back");
        Player.Do("tap Shop");
        Assert.Equal("CakeIcon3", Sprite("ScrollCakesItem3"));
        Assert.Equal("CakeIcon4", Sprite("ScrollCakesItem4"));
        Assert.Equal("TubeIcon3", Sprite("ScrollTubesItem3"));
        Assert.Equal("LockedCake", Sprite("ScrollCakesItem2"));
        Assert.Equal("3 / 12", Player.Text("OpenCakes"));
    }

    [Fact]
    public void DraggingSelectsOnlyBoughtItems()
    {
        Player.Start(("Coins", 2000));
        Player.Do("tap Shop");
        Player.Do("tap Upgrade");
        Player.Do("tap Upgrade");
        Player.Do("wait 1.1");
        // A drag of 103 from item 3 stops at locked item 2's slot, -155, without changing the
        // choice. For tubes, a second drag reaches item 1 and selects it.
        Player.Do("drag ScrollCakes 103");
        Assert.Equal(-155, Player.Find("ScrollCakes").GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(3, PlayerPrefs.GetInt("CurCake"));
        Player.Do("drag ScrollTubes 103");
        Assert.Equal(3, PlayerPrefs.GetInt("CurTube"));
        Player.Do("drag ScrollTubes 103");
        Assert.Equal(1, PlayerPrefs.GetInt("CurTube"));
    }
}
