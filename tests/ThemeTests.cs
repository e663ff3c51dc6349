/*
 * Exercises the theme wheel and the shop around it. Taps and drags at pixel positions scroll the
 * wheel and snap a theme to the centre at x 1112, where its anchored x becomes 0. A locked theme
 * goes through a parent question and then a shop panel picked by the comma-separated
 * ANDROID_SWITCHES variable. With PaidActivity set as UnityPlayerActivity.current a purchase
 * unlocks themes and adds stars, while without it the purchase only logs its call.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ThemeTests : GameTest
{
    public ThemeTests() => StartAt("ThemeScene");

    static float X(string theme) => Find<RectTransform>(theme).anchoredPosition.x;
    /// <summary>
    /// Reads the price label of theme n; an empty string means the theme is open, as theme 1 is
    /// from the start.
    /// </summary>
    static string Price(int theme) => Find("theme" + theme).transform.Find("price").GetComponent<Text>().text;

    /// <summary>Brings theme 2 (locked for a new player) to the centre and taps it.</summary>
    static void TapLockedTheme() => Do("tap wheel 2112 834", "wait 1", "tap wheel 1112 834", "wait 0.5");

    [Fact]
    public void DragScrollsTheWheelAndSnapsTheNearestThemeToTheCentre()
    {
        // A 600 px drag right settles with theme7 centred at full scale, and after a 300 px drag
        // left the snap settles on theme7 again.
        Do("drag wheel 1112 834 1712 834", "wait 1");
        Assert.Equal(0, X("theme7"));
        Assert.Equal(1, Scale("theme7"));
        Do("drag wheel 1112 834 812 834", "wait 1");
        Assert.Equal(0, X("theme7"));
    }

    [Fact]
    public void TapsScrollASideThemeToTheCentreAndOpenTheCentreThemesMap()
    {
        // 112 is 1000 px left of the centre, so this tap scrolls rather than opens. Tapping the
        // centred theme7 stays in this scene, while a tap 1000 px right followed by a centre tap
        // opens MapScene with curSceneType 1.
        Do("tap wheel 112 834", "wait 1");
        Assert.Equal(0, X("theme7"));
        Do("tap wheel 1112 834", "wait 1");
        Assert.Equal("ThemeScene", Scene);
        Do("tap wheel 2112 834", "wait 1", "tap wheel 1112 834", "wait 0.1");
        Assert.Equal("MapScene", Scene);
        Assert.Equal(1, ProgramGameManager.GetInstance().curSceneType);
    }

    [Fact]
    public void ItemsShowLocksAndPricesAndRefreshAfterAPurchase()
    {
        Assert.Equal("", Price(1));
        Assert.Equal("￥6.00", Price(2));
        Assert.Equal("敬请期待", Price(7));
        Assert.Equal("wait_lock", Find("theme2").transform.Find("Armature").GetComponent<DragonBones.UnityArmatureComponent>().animation.lastAnimationName);
        UnityPlayerActivity.current = new PaidActivity();
        IAPHelper.selectedTheme = 2;
        Do("send shopCanvas btnBuyClickCurrent");
        Assert.Equal("", Price(2));
        Assert.True(Owns(2));
        // One theme bought gives 50 stars; buying all then raises the count to 350, which is 300
        // more.
        Assert.Equal(50, ProgramGameManager.GetInstance().GetStarCount());
        Do("send shopCanvas btnBuyAllClick");
        Assert.Equal("", Price(6));
        Assert.Equal(350, ProgramGameManager.GetInstance().GetStarCount());
    }

    [Theory]
    [InlineData("pay_estimate,incentive_ad_2,hasAdsJili,isAdsPackage", "panel1")]
    [InlineData("incentive_ad_2,hasAdsJili,isAdsPackage", "panel2")]
    [InlineData("pay_estimate,incentive_ad_2,hasAdsJili", "panel3")]
    [InlineData("incentive_ad_2,isAdsPackage", null)]
    public void ALockedThemeAsksTheParentThenShowsTheShopTheSwitchesPick(string switches, string panel)
    {
        // In the data rows, pay_estimate with isAdsPackage gives panel1, isAdsPackage without
        // pay_estimate gives panel2, and pay_estimate without isAdsPackage gives panel3. With
        // neither pay_estimate nor hasAdsJili, no panel opens and a toast is sent instead.
        System.Environment.SetEnvironmentVariable("ANDROID_SWITCHES", switches);
        TapLockedTheme();
        Assert.Equal(1, Scale("popBg"));
        Answer(right: true);
        Do("wait 1.5");
        foreach (var p in new[] { "panel1", "panel2", "panel3" }) Assert.Equal(p == panel ? 1 : 0, Scale(p));
        Assert.Equal(panel == null, output.ToString().Contains("[android] showAndroidToastShort 即将开放，敬请期待"));
        Assert.Equal(2, IAPHelper.selectedTheme);
    }

    [Fact]
    public void AWrongAnswerOrCloseGoesNoFurther()
    {
        System.Environment.SetEnvironmentVariable("ANDROID_SWITCHES", "pay_estimate");
        TapLockedTheme();
        Answer(right: false);
        // A wrong answer turns the result text red, and then the popup closes without any shop
        // panel; closing the popup ends the same way.
        Assert.Equal(Color.red, Find<Text>("result").color);
        Do("wait 1.5");
        Assert.Equal(0, Scale("popBg"));
        Assert.Equal(0, Scale("panel3"));
        TapLockedTheme();
        Do("send ParentConfirmCanvas closeDidClick", "wait 2");
        Assert.Equal(0, Scale("popBg"));
        Assert.Equal(0, Scale("panel3"));
    }

    [Fact]
    public void UnpaidOrSwitchedOffPurchasesCloseThePanelsAndUnlockNothing()
    {
        Do("send shopCanvas showShopPanel1", "wait 0.5", "send shopCanvas btnBuyAllClick", "wait 0.5");
        Assert.Contains("[android] Purchase 7", output.ToString());
        Assert.Equal(0, Scale("panel1"));
        // With the pay switch off, even a paying activity only gets a toast: the panel closes, no
        // loading hub appears and nothing is bought.
        Configs.isPaySwitchEnable = false;
        UnityPlayerActivity.current = new PaidActivity();
        Do("send shopCanvas showShopPanel3", "wait 0.5", "send shopCanvas btnBuyAllClick", "wait 0.5");
        Assert.Contains("[android] showAndroidToastLong 请在设置界面打开支付开关", output.ToString());
        Assert.Equal(0, Scale("panel3"));
        Assert.False(Find("LoadingHub"));
        Assert.False(IAPHelper.Helper.HasPurchased());
        Assert.Equal(0, ProgramGameManager.GetInstance().GetStarCount());
    }

    [Fact]
    public void WatchingTheVideoOpensTheSelectedThemeForOnePlay()
    {
        IAPHelper.selectedTheme = 4;
        Do("send shopCanvas watchVideoAds", "wait 0.1");
        Assert.Equal("MapScene", Scene);
        Assert.Equal(4, ProgramGameManager.GetInstance().curSceneType);
        Assert.True(IAPHelper.watchVideoUnlock);
        // The flag is static, so it is cleared to keep later tests from starting with it set.
        IAPHelper.watchVideoUnlock = false;
    }

    [Fact]
    public void ThemeButtonsOpenTheirMapAndTheNoAdsHintFollowsItsSwitchesAndThePayment()
    {
        Assert.Equal("", Find<Text>("noAdsText").text);
        System.Environment.SetEnvironmentVariable("ANDROID_SWITCHES", "isShowNoAds,removead");
        UnityPlayerActivity.current = new PaidActivity();
        Do("send ThemeControl refreshAdsHint");
        // The hint counts spending toward 30, and once theme 3 is bought the text goes empty.
        Assert.Equal("累积消费 0/30 元去广告", Find<Text>("noAdsText").text);
        IAPHelper.selectedTheme = 3;
        Do("send shopCanvas btnBuyClickCurrent");
        Assert.Equal("", Find<Text>("noAdsText").text);
        Do("send ThemeControl btnClick 5", "wait 0.1");
        Assert.Equal("MapScene", Scene);
        Assert.Equal(5, ProgramGameManager.GetInstance().curSceneType);
    }

    [Fact]
    public void RatePanelOpensClosesAndRatesAtTheStore()
    {
        Assert.False(Find("rattingPanel"));
        Do("send rateCanvas showRatePanel", "wait 0.6");
        Assert.Equal(1, Scale("rattingBg"));
        // The rate panel opens with its sale part kept at scale 0.
        Assert.Equal(0, Scale("rattingSale"));
        Do("send rateCanvas rattingClick", "send rateCanvas closeRatePanel", "wait 0.6");
        Assert.Contains("[android] gotoStore", output.ToString());
        // Closing removes the panel, so Find no longer yields a live object and the check reads
        // false.
        Assert.False(Find("rattingPanel"));
    }
}
