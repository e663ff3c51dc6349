/*
 * Checks start-up: the splash timing and the defaults and data it sets up, the opening scene's
 * intro and play button, and how language and pay switch are read back from saved values. Tests
 * that do not call StartAt begin in SplashScene, as the first test shows.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashSetsTheGameUpAndPlaysBothLogosBeforeTheOpening()
    {
        // Timeline: at 1.5 s only the first logo is at scale 1, at 3.0 s only the second, and at
        // 4.2 s the opening scene has loaded.
        Do("wait 1.5");
        Assert.Equal(1, Find("logoLido").transform.localScale.x);
        Assert.Equal(0, Find("logoLorrofen").transform.localScale.x);
        Do("wait 1.5");
        Assert.Equal(0, Find("logoLido").transform.localScale.x);
        Assert.Equal(1, Find("logoLorrofen").transform.localScale.x);
        Assert.Equal("SplashScene", Scene);
        Do("wait 1.2");
        Assert.Equal("OpenScene", Scene);
        Assert.Equal("cn", Configs.languageSuffix);
        Assert.True(Configs.isPaySwitchEnable);
        // Once the splash has run, map m1_21 reports 8 steps and item train01_2 costs 20.
        ProgramGameManager.GetInstance().curMap = "m1_21";
        Assert.Equal(8, ProgramGameManager.GetInstance().GetCurMapStep());
        Assert.Equal(20, ProgramGameManager.GetInstance().GetPriceWithItem("train01_2"));
    }

    [Fact]
    public void OpeningIgnoresPlayUntilTheIntroEndsThenLoadsTheThemes()
    {
        StartAt("OpenScene");
        Assert.Null(Find("logoEN"));
        Assert.NotNull(Find("OpenSceneControl").GetComponent<AudioSource>().clip);
        // A press one second in, while the intro audio still plays, leaves the scene unchanged; a
        // press at two seconds plays the click animation, and one second later ThemeScene is
        // loaded.
        Do("send OpenSceneControl StarGame", "wait 1");
        Assert.Equal("OpenScene", Scene);
        Assert.True(Find<AudioSource>("OpenSceneControl").isPlaying);
        Do("wait 1", "send OpenSceneControl StarGame");
        Assert.Equal("click", Find<UnityArmatureComponent>("play").animation.lastAnimationName);
        Do("wait 1");
        Assert.Equal("ThemeScene", Scene);
        Assert.Contains("[android] youmengJishu guide_1", output.ToString());
    }

    [Fact]
    public void EnglishPlayersKeepTheEnglishLogo()
    {
        Configs.setLanguage(SystemLanguage.English);
        StartAt("OpenScene");
        Assert.Null(Find("logoCN"));
        Assert.NotNull(Find("logoEN"));
    }

    [Fact]
    public void UnsupportedLanguagesFallBackToChineseAndTheChoiceIsSaved()
    {
        Configs.setLanguage(SystemLanguage.Japanese);
        Assert.Equal("cn", Configs.languageSuffix);
        Configs.setLanguage(SystemLanguage.French);
        // Clearing the suffix in memory shows that readLanguage restores fr from PlayerPrefs, and
        // a stored 99 outside the known languages falls back to cn.
        Configs.languageSuffix = "";
        Configs.readLanguage();
        Assert.Equal("fr", Configs.languageSuffix);
        PlayerPrefs.SetInt(Configs.KEY_LANGUAGE, 99);
        Configs.readLanguage();
        Assert.Equal("cn", Configs.languageSuffix);
    }

    [Fact]
    public void PaySwitchSurvivesARestart()
    {
        Configs.isPaySwitchEnable = false;
        Configs.savePaySwitch();
        // The in-memory value is set back to true, so only the saved false can make the assertion
        // pass after the reboot.
        Configs.isPaySwitchEnable = true;
        Host.Boot();
        Do("wait 0.1");
        Assert.False(Configs.isPaySwitchEnable);
    }

    [Fact]
    public void StringSerializationRoundTrips()
    {
        var maps = new Dictionary<string, int> { { "m1_1", 3 }, { "m1_2", 0 } };
        string text = StringSerializationAPI.Serialize(typeof(Dictionary<string, int>), maps);
        Assert.Equal(maps, StringSerializationAPI.Deserialize(typeof(Dictionary<string, int>), text));
    }
}
