/*
 * Drives SettingScene through command strings and checks scales, sprite names, scene names and the
 * captured output for each settings action: gift codes, terms and contact links, rating, the
 * language and pay-switch popup, and going back. A scale of 1 is read as shown and 0 as hidden.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingTests : GameTest
{
    public SettingTests() : base("kefu") => StartAt("SettingScene");

    /// <summary>
    /// Returns the sprite name of the named renderer, whose suffix (_cn, _fr) tells which
    /// language's picture is on the button.
    /// </summary>
    static string Sprite(string name) => Find<SpriteRenderer>(name).sprite.name;

    [Fact]
    public void ButtonsShowTheLanguagesPicturesAndHideShareWithoutItsSwitch()
    {
        Assert.Equal("gift_cn", Sprite("btn_gift"));
        Assert.Equal("ratting_cn", Sprite("btn_ratting"));
        Assert.Equal(0, Scale("btn_share"));
        Assert.Equal(1, Scale("btn_contact"));
    }

    [Fact]
    public void GiftCodesAreSentAndRefused()
    {
        Assert.Equal(0, Scale("panel"));
        Do("send SettingControl restoreClick", "wait 0.5");
        Assert.Equal(1, Scale("giftBg"));
        Do("send giftCodeCanvas confirmInput", "send giftCode SetTextWithoutNotify CODE42", "send giftCodeCanvas confirmInput");
        // Because . stops at a line end, the regex needs a bare useGiftCode line from the empty
        // first confirm, followed by a next line ending in useGiftCode CODE42.
        Assert.Matches(new Regex(@"useGiftCode\n.*useGiftCode CODE42\n"), output.ToString());
        // The sent code is refused, so no purchase is recorded.
        Assert.False(IAPHelper.Helper.HasPurchased());
        Do("send giftCodeCanvas hideGiftPanel", "wait 0.7");
        Assert.Equal(0, Scale("panel"));
    }

    [Fact]
    public void TermsAboutLinksWeixinAndRate()
    {
        Do("send SettingControl termsClick", "wait 0.6");
        Assert.Equal(1, Scale("termsBg"));
        Do("send giftCodeCanvas hideTerms", "send SettingControl contactClick", "wait 0.6");
        Assert.False(Find("termsPanel"));
        Assert.Equal("当前版本： standin 1.0.0", Find<Text>("version").text);
        Do("send giftCodeCanvas url1Click", "send giftCodeCanvas url2Click", "send giftCodeCanvas weixinClick",
            "send SettingControl rattingClick", "wait 0.6", "send giftCodeCanvas rattingClick");
        Assert.Equal(1, Scale("rattingBg"));
        foreach (var call in new[] { "[url] http://www.studio.example/ios/Terms_of_sevrice.html", "[url] http://www.studio.example/ios/Privacy_policy.html", "[android] weixinClick", "[android] gotoStore" })
            Assert.Contains(call, output.ToString());
    }

    [Fact]
    public void PopupSavesTheLanguageAndThePaySwitchForTheNextStart()
    {
        // Language index 6 ends up as the fr suffix, the scene is SettingScene again after the
        // change, and the settings button swaps to its _fr picture.
        Do("send SettingControl SettingClick", "wait 0.5", "send popUp languageClick 6", "wait 1");
        Assert.Equal("SettingScene", Scene);
        Assert.Equal("setting_fr", Sprite("btn_setting"));
        Do("send popUp paySwitchClick 2");
        // Booting again and waiting 0.1 s lets start-up read back the saved switch and language.
        Host.Boot();
        Do("wait 0.1");
        Assert.False(Configs.isPaySwitchEnable);
        Assert.Equal("fr", Configs.languageSuffix);
    }

    [Fact]
    public void BackGoesToTheOpening()
    {
        Do("send SettingControl backClick");
        Assert.Equal("OpenScene", Scene);
    }
}
