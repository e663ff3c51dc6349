/*
 * Opens MapScene for a theme with chosen saved progress and theme stars, then checks level
 * sprites, locks, bonus levels, dragging, and the shop, rating and store canvases. The base
 * constructor passes the showMarket switch, and some tests replace it through the environment
 * variable before opening. Open always overwrites the theme's star key but writes progress only
 * when it is given, so earlier saves in a test survive a reopen.
 */
using DragonBones;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    public MapTests() : base("showMarket") { }

    static void Open(int theme, string progress = null, int themeStars = 0)
    {
        Do("wait 0.1");
        ProgramGameManager.GetInstance().curSceneType = theme;
        if (progress != null) PlayerPrefs.SetString("Scene_" + theme, progress);
        PlayerPrefs.SetInt("KEY_STAR_THEME_" + theme, themeStars);
        StartAt("MapScene");
    }

    /// <summary>
    /// A star counts as tinted when its green channel is not exactly 1.
    /// </summary>
    static bool Tinted(string level, int star) => Find(level).transform.Find("star" + star).GetComponent<SpriteRenderer>().color.g != 1;
    /// <summary>
    /// Grants a product through the same giftSucc callback that Android uses.
    /// </summary>
    static void Own(string product) => Find("IAPHelper").SendMessage("giftSucc", product);

    [Fact]
    public void TheMapShowsItsThemeAndANewPlayerReachesLevelOneOnly()
    {
        Open(3);
        Assert.Equal("s3_map_bg", Find<SpriteRenderer>("bg").sprite.name);
        Assert.Equal(Find("bg").transform, Find("decorate_s3(Clone)").transform.parent);
        Assert.Equal(Vector3.zero, Find("decorate_s3(Clone)").transform.localPosition);
        Assert.Equal("1_pass", Find<SpriteRenderer>("Level_1").sprite.name);
        // Level_2 is not reached yet, so it has no sprite, and selecting it keeps the map open.
        Assert.Null(Find<SpriteRenderer>("Level_2").sprite);
        Do("send Level_2 SelectMap", "wait 1");
        Assert.Equal("MapScene", Scene);
        Do("send DiyEntry DiyBtnDidClick");
        Assert.Equal("DiyScene", Scene);
    }

    [Fact]
    public void SavedProgressGivesStarsAndAReachedLevelBouncesIntoTheGame()
    {
        // m2_3 at 0 stars is reached but unplayed, and it still shows the pass sprite.
        Open(2, "{\"m2_1\":3,\"m2_2\":1,\"m2_3\":0}");
        Assert.True(Tinted("Level_1", 3));
        Assert.True(Tinted("Level_2", 1));
        Assert.False(Tinted("Level_2", 2));
        Assert.Equal("3_pass", Find<SpriteRenderer>("Level_3").sprite.name);
        Do("send Level_3 SelectMap", "wait 0.3");
        // Mid-bounce the level is scaled to 0.7. After 0.8 s in total, the game has started on
        // m2_3.
        Assert.Equal(0.7f, Scale("Level_3"), 2);
        Do("wait 0.5");
        Assert.Equal("GameScene", Scene);
        Assert.Equal("m2_3", ProgramGameManager.GetInstance().curMap);
    }

    [Theory]
    [InlineData(false, 60, 0)]
    [InlineData(true, 40, 6)]
    [InlineData(true, 75, 10)]
    public void EverySixStarsOfTheThemeRevealABonusLevelForABuyer(bool buyer, int stars, int shown)
    {
        Do("wait 0.1");
        if (buyer) Own("5");
        Open(1, null, stars);
        // Levels 21 through 20 + shown get scale 1 and the rest get 0. 40 stars shows 6, 75 shows
        // all 10, and a non-buyer sees none even with 60.
        for (int n = 21; n <= 30; n++) Assert.Equal(n < 21 + shown ? 1 : 0, Scale("Level_" + n));
    }

    [Fact]
    public void ThemeOnesLaterLevelsAreLockedUntilProductOneOrAVideo()
    {
        // Set before Open so that the opened scene uses the pay_estimate switch instead of
        // showMarket.
        System.Environment.SetEnvironmentVariable("ANDROID_SWITCHES", "pay_estimate");
        Open(1, "{\"m1_10\":3,\"m1_11\":0}");
        Assert.NotNull(Find("Level_11").transform.Find("lock"));
        Do("send Level_11 SelectMap", "wait 0.5");
        Assert.Equal(1, Scale("panel3"));
        Assert.Equal("MapScene", Scene);
        // The video lifts Level_11's lock in place, without reopening the map.
        Do("send shopCanvas watchVideoAds", "wait 0.1");
        Assert.True(IAPHelper.watchVideoUnlock);
        Assert.Null(Find("Level_11").transform.Find("lock"));
        // Reset because the static flag would otherwise hide the lock in the reopened maps below.
        IAPHelper.watchVideoUnlock = false;
        Own("1");
        // With product one, Level_11 has no lock on reopening theme 1, and it has none in theme 2
        // either.
        Open(1);
        Assert.Null(Find("Level_11").transform.Find("lock"));
        Open(2);
        Assert.Null(Find("Level_11").transform.Find("lock"));
    }

    [Fact]
    public void DraggingMovesTheMapUpAndDownAndStopsAtItsEdges()
    {
        Open(1);
        Assert.Equal(-8.34f, Find("bg").transform.position.y, 2);
        // Dragging 400 px upward, from 834 to 1234, raises bg from -8.34 to -4.34, so 100 px move
        // it one unit.
        Do("drag bg 1112 834 1112 1234");
        Assert.Equal(-4.34f, Find("bg").transform.position.y, 2);
        // A 2400 px drag would reach 19.66, but the map stops at its top edge of 8.34.
        Do("drag bg 1112 834 1112 3234");
        Assert.Equal(8.34f, Find("bg").transform.position.y, 2);
        // Two 1600 px drags downward, -16 units each, stop at the bottom edge of -8.34.
        Do("drag bg 1112 1634 1112 34", "drag bg 1112 1634 1112 34");
        Assert.Equal(-8.34f, Find("bg").transform.position.y, 2);
    }

    [Fact]
    public void UnpaidMapShopClosesItsPanelAndOffersTheRatePanel()
    {
        Open(1);
        Do("send shopCanvas showShopPanel1", "wait 0.5", "send shopCanvas btnBuyAllClick", "wait 0.5",
            "send shopCanvas showShopPanel2", "wait 0.5", "send shopCanvas btnBuyClickCurrent", "wait 0.5");
        // The default activity logs both Purchase calls but pays nothing. No product is owned,
        // both panels close, and the rating panel appears.
        Assert.Contains("[android] Purchase 7", output.ToString());
        Assert.Contains("[android] Purchase 1", output.ToString());
        Assert.Equal(0, Scale("panel1"));
        Assert.Equal(0, Scale("panel2"));
        Assert.False(IAPHelper.Helper.HasPurchased());
        Assert.True(Find("rattingPanel").activeSelf);
    }

    [Theory]
    [InlineData("showMarket", false, true)]
    [InlineData("", false, false)]
    [InlineData("showMarket", true, false)]
    public void ClosingAShopPanelOffersRatingOnlyWithTheSwitchBeforeRating(string switches, bool rated, bool offered)
    {
        System.Environment.SetEnvironmentVariable("ANDROID_SWITCHES", switches);
        Open(1);
        if (rated) PlayerPrefs.SetInt("rated_game", 1);
        Do("send shopCanvas showShopPanel3", "wait 0.5", "send shopCanvas closeShopPanel3", "wait 0.5");
        // Find returns null for an inactive panel, so a found rating panel means it was offered.
        Assert.Equal(offered, Find("rattingPanel") != null);
    }

    [Fact]
    public void RateCanvasShowsItsFirstHintOnceAndHidesRateOnceRated()
    {
        Open(1);
        Assert.Equal(1, Scale("firstPanel"));
        Do("send RateCanvas hideFirstHint", "send RateCanvas showRatePanel", "wait 0.6");
        Assert.Equal(0, Scale("firstPanel"));
        Assert.Equal(1, Scale("rattingBg"));
        Do("send RateCanvas rattingClick", "send RateCanvas closeRatePanel", "wait 0.6");
        // The rate click calls gotoStore. After rattingSucc and a reboot, the first hint and the
        // rate and shop buttons all stay at scale 0.
        Assert.Contains("[android] gotoStore", output.ToString());
        Assert.Null(Find("rattingPanel"));
        Find("IAPHelper").SendMessage("rattingSucc");
        Do("wait 0.1");
        Host.Boot();
        Open(1);
        Assert.Equal(0, Scale("firstPanel"));
        Assert.Equal(0, Scale("btnRate"));
        Assert.Equal(0, Scale("btnShop"));
    }

    [Fact]
    public void StoreMarksEachOwnedProductOnItsOwnTile()
    {
        Open(1);
        Own("3");
        Own("6");
        Do("send store ShowStore", "wait 0.5");
        Assert.Equal(1, Scale("store"));
        // s2 is not owned and keeps its lock, while gifted s3 loses it. Gifted s6 shows owned, but
        // s5 and the all-products tile do not.
        Assert.True(Find("store_s2").transform.Find("lock").gameObject.activeSelf);
        Assert.False(Find("store_s3").transform.Find("lock").gameObject.activeSelf);
        Assert.Equal(1, Find("store_s6").transform.Find("owned").localScale.x);
        Assert.Equal(0, Find("store_s5").transform.Find("owned").localScale.x);
        Assert.Equal(1, Scale("Close"));
        Assert.Equal(0, Find("store_all").transform.Find("owned").localScale.x);
        Do("send store btnCloseStore", "wait 0.6");
        Assert.Equal(0, Scale("store"));
    }

    [Fact]
    public void StorePurchasesChangeNothingUnpaidAndPaidOwnTheTileAddStarsAndReload()
    {
        Open(1);
        Do("send store ShowStore", "wait 0.5", "send store btnS4DidClick @store_s4", "send store btnAllDidClick", "wait 1");
        Assert.False(IAPHelper.Helper.HasPurchased());
        Assert.True(Find("store_s4").transform.Find("lock").gameObject.activeSelf);
        // From here on, every purchase is paid by PaidActivity.
        UnityPlayerActivity.current = new PaidActivity();
        Do("send store btnS4DidClick @store_s4");
        // Buying product 4 adds 50 stars. Buying all later raises the total to 350, which is 300
        // more.
        Assert.Equal(50, ProgramGameManager.GetInstance().GetStarCount());
        Do("wait 0.6", "send store ShowStore", "wait 0.5");
        Assert.False(Find("store_s4").transform.Find("lock").gameObject.activeSelf);
        Do("send store btnAllDidClick", "wait 1");
        Assert.Equal(350, ProgramGameManager.GetInstance().GetStarCount());
        Assert.True(IAPHelper.hasBuyAll());
        // Searches only the output after the Purchase 7 line, so the MapScene load found there
        // follows that purchase.
        Assert.Contains("[scene] MapScene\n", output.ToString().Substring(output.ToString().IndexOf("Purchase 7")));
    }
}
