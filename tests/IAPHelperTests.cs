/*
 * Sends Android callback messages straight to the IAPHelper object, as the Android side would, and
 * checks which products are owned, what is saved and which scene loads. Every test starts at
 * ThemeScene. FromAndroid sends the message with or without a string argument. Static IAPHelper
 * fields are set directly to choose the video type and theme.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class IAPHelperTests : GameTest
{
    public IAPHelperTests() => StartAt("ThemeScene");

    static void FromAndroid(string method, string arg = null)
    {
        // Sends with no argument when none is given, because some callbacks take no parameter.
        if (arg == null) Find("IAPHelper").SendMessage(method); else Find("IAPHelper").SendMessage(method, arg);
    }

    [Fact]
    public void ProductSevenOwnsOneToSixWhetherBoughtGivenOrFoundPaid()
    {
        // A gift of 3 and a found payment of 4 own only those products. Buying 7 is what makes
        // hasBuyAll true.
        FromAndroid("giftSucc", "3");
        Assert.True(Owns(3));
        Assert.False(Owns(4));
        FromAndroid("checkpay", "4");
        Assert.True(Owns(4));
        Assert.False(IAPHelper.hasBuyAll());
        FromAndroid("BuyProductCallback", "7");
        Assert.True(IAPHelper.hasBuyAll());
        // After a reboot, ownership of everything is read back from the save, and the gift and
        // request failures leave it unchanged.
        Host.Boot();
        Do("wait 0.1");
        FromAndroid("giftFail");
        FromAndroid("RequestFailed");
        Assert.True(IAPHelper.hasBuyAll());
    }

    [Fact]
    public void RatingGivesProductOne()
    {
        FromAndroid("rattingSucc");
        Assert.True(Owns(1));
        Assert.Equal(1, PlayerPrefs.GetInt("rated_game"));
    }

    [Fact]
    public void PurchasesAndRatingReloadThemeOnesMap()
    {
        ProgramGameManager.GetInstance().curSceneType = 1;
        StartAt("MapScene");
        FromAndroid("BuyProductCallback", "2");
        Do("wait 0.1");
        FromAndroid("rattingSucc");
        Do("wait 0.1");
        // Three MapScene loads are expected: the initial start plus one reload each for the
        // purchase and the rating.
        Assert.Equal(3, Regex.Matches(output.ToString(), @"\[scene\] MapScene").Count);
    }

    [Fact]
    public void VideoTypesOneAndTwoOpenAMapForOnePlay()
    {
        // Video type 2 keeps ThemeScene for theme 3 but opens the map for theme 1. Type 1 sets the
        // theme and raises the one-play unlock flag.
        IAPHelper.videoType = 2;
        IAPHelper.selectedTheme = 3;
        FromAndroid("watchVideoSucc");
        Do("wait 0.1");
        Assert.Equal("ThemeScene", Scene);
        IAPHelper.selectedTheme = 1;
        FromAndroid("watchVideoSucc");
        Do("wait 0.1");
        Assert.Equal("MapScene", Scene);
        Assert.Equal(1, ProgramGameManager.GetInstance().curSceneType);
        IAPHelper.videoType = 1;
        IAPHelper.selectedTheme = 6;
        FromAndroid("watchVideoSucc");
        Do("wait 0.1");
        Assert.Equal(6, ProgramGameManager.GetInstance().curSceneType);
        Assert.True(IAPHelper.watchVideoUnlock);
        // The flag is static and outlives this test, so it is reset here.
        IAPHelper.watchVideoUnlock = false;
    }

    [Fact]
    public void EveryThirdInterstitialCallShowsAVideo()
    {
        // Each page is called 6 times. With a video on every third call, 6 / 3 = 2 videos per page
        // are expected.
        for (int i = 0; i < 6; i++)
        {
            IAPHelper.showChapingVideo1();
            IAPHelper.showChapingVideo2();
            IAPHelper.showChapingVideo3();
        }
        foreach (var page in new[] { "categorypage", "detailpage", "success" })
            Assert.Equal(2, Regex.Matches(output.ToString(), "showAdsChapingVideo " + page).Count);
    }
}
