/*
 * Plays GameScene levels by setting the current theme and map, sending command names to the GameUI
 * bar and letting simulated time pass. Each test then checks the vehicle, the win board, the saved
 * stars and the loaded scenery. Load takes the theme from the map name and seeds that theme's
 * saved progress when none exists, so the map counts as reached. Play adds GoClick and a 20 second
 * wait, which is long enough for every run here to end. Stars gives -1 for a map that is absent
 * from saved progress.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;

public class GameSceneTests : GameTest
{
    static ProgramGameManager Game => ProgramGameManager.GetInstance();

    /// <summary>Loads a reached map and lays the commands in the bar, as a player does.</summary>
    static void Load(string map, params string[] commands)
    {
        Do("wait 0.1");
        // The character after 'm' is the theme, so m1_3 gives '1' - '0' = 1. This reads one digit
        // only.
        Game.curSceneType = map[1] - '0';
        Game.curMap = map;
        // Saves {"m1_3":0} for m1_3, but only when the theme has no progress yet. Progress saved
        // by an earlier Load in the same test is therefore kept.
        if (!PlayerPrefs.HasKey("Scene_" + Game.curSceneType)) PlayerPrefs.SetString("Scene_" + Game.curSceneType, "{\"" + map + "\":0}");
        StartAt("GameScene");
        foreach (var c in commands) Do("send GameUI AddCommand " + c);
    }

    static void Play(string map, params string[] commands)
    {
        Load(map, commands);
        Do("send GameUI GoClick", "wait 20");
    }

    static int Stars(string map) => Game.LoadAllMapsInfo().TryGetValue(map, out var s) ? s : -1;
    static Transform Vehicle => Object.FindObjectOfType<TransportControl>().transform;
    /// <summary>
    /// The win board counts as shown once its x scale is exactly 1.
    /// </summary>
    static bool Won => Find("WinBoard").transform.localScale.x == 1;

    [Fact]
    public void ALevelLoadsItsMusicPictureRoadsPropsVehicleChestAndTip()
    {
        Load("m1_3");
        Assert.Equal("bgm_s01", Find<AudioSource>("GameControl").clip.name);
        Assert.Equal("Ambience01", Find<AudioSource>("bg").clip.name);
        Assert.Equal("s1_bg", Find<SpriteRenderer>("bg").sprite.name);
        Assert.Equal("road3", Find<SpriteRenderer>("road_2_3").sprite.name);
        Assert.Equal("road_2_2", Find("switch_1").transform.parent.name);
        Assert.Equal("road_5_3", Find("organ_1").transform.parent.name);
        // In m1_3 the vehicle starts on road_0_3, and the chest sits on road_7_3.
        Assert.Equal(Find("road_0_3").transform.position, Vehicle.position);
        Assert.Equal(Find("road_7_3").transform.position, Find("Chest_7_3").transform.position);
        Assert.Equal("tip_m1_3", Find<SpriteRenderer>("tipImage").sprite.name);
        // BarBg holds one child per command step the map allows, which is 20 here. The bonus-level
        // test checks the same count against mapStep.
        Assert.Equal(20, Find("BarBg").transform.childCount);
        Load("m1_4");
        Assert.Equal("road_4_5", Find("portal_out_1").transform.parent.name);
        Load("m1_5");
        Assert.NotNull(Find("road_4_3").transform.Find("roadblock"));
        Load("m1_6");
        Assert.Equal(2, Find("Decorates").transform.childCount);
    }

    [Theory]
    [InlineData("m4_2", 1)]
    [InlineData("m5_2", 4)]
    public void SpaceAndDesertHaveBackgroundDecorationsAndSpaceNoAmbience(string map, int decorations)
    {
        Load(map);
        // Counts objects whose names start with bg_decorate or star_. m4_2 expects 1 and m5_2
        // expects 4.
        Assert.Equal(decorations, Engine.Walk(true).Count(g => g.name.StartsWith("bg_decorate") || g.name.StartsWith("star_")));
        // The bg audio source is expected to play on m4_2 and to be silent on m5_2.
        Assert.Equal(map == "m4_2", Find<AudioSource>("bg").isPlaying);
    }

    [Fact]
    public void TheGuideArrowShowsOnlyTheFirstTime()
    {
        Load("m1_1");
        // After 0.6 s the guide arrow is fully scaled and plays go_1.
        Do("wait 0.6");
        Assert.Equal(1, Scale("guideRoad"));
        Assert.Equal("go_1", Find("guideRoad").transform.GetChild(0).GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        // Loading the same map again keeps the guide panel at scale 0, so the first showing was
        // remembered.
        Load("m1_1");
        Assert.Equal(0, Scale("guidePanel"));
    }

    [Fact]
    public void TheRightCommandsDriveToTheChestForThreeStarsAndOpenTheNextLevel()
    {
        Load("m1_1", "Up", "Right", "Left");
        // After Up, Right, Left, the delete removes Left, and Down, Right are added, giving four
        // commands. The Up sent after GoClick must not land, which Bar5 staying empty checks.
        Do("send GameUI DeleteCommand", "send GameUI AddCommand Down", "send GameUI AddCommand Right", "send GameUI GoClick", "send GameUI AddCommand Up");
        Assert.Equal(0, Find("Bar5").transform.childCount);
        Do("wait 2");
        // Two seconds in, the first command's icon has switched to its disabled sprite, marking it
        // as run.
        Assert.Equal("cmd_Up_disabled", Find("Bar1").transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name);
        Do("wait 18");
        Assert.True(Won);
        // m1_2 appearing at 0 stars shows that the win opened the next level. The total of 3
        // counts m1_1 alone.
        Assert.Equal(3, Stars("m1_1"));
        Assert.Equal(0, Stars("m1_2"));
        Assert.Equal(3, Game.GetStarCount());
        // The third result star settles at scale 0.9, compared to two decimals.
        Assert.Equal(0.9f, Find("star3").transform.Find("star").localScale.x, 2);
    }

    [Theory]
    [InlineData("m1_1")]
    [InlineData("m1_1", "Down")]
    [InlineData("m1_3", "Right", "Right")]
    [InlineData("m1_5", "Right")]
    [InlineData("m1_4", "Down", "Right")]
    public void MissingOrWrongCommandsClosedOrgansRoadblocksAndPortalExitsCrashAndReset(string map, params string[] commands)
    {
        Play(map, commands);
        Assert.False(Won);
        // Builds the next map's name, so m1_3 becomes "m1_" + 4 = m1_4. -1 shows that the failed
        // run did not open it. This works only for single-digit level numbers like these.
        Assert.Equal(-1, Stars(map.Substring(0, 3) + (map[3] - '0' + 1)));
        // After a failed run the vehicle is back on the start tile and playing wait, and no bar
        // icon is left disabled.
        Assert.Equal(Find("road_0_3").transform.position, Vehicle.position);
        Assert.Equal("wait", Vehicle.GetChild(0).GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.All(Enumerable.Range(1, commands.Length), i => Assert.DoesNotContain("disabled", Find("Bar" + i).transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name));
    }

    [Fact]
    public void ARetryAfterACrashWinsTwoStarsAndTheOrgansReset()
    {
        Load("m1_3", "Up", "Right", "Down", "Left");
        Do("send GameUI GoClick", "wait 4");
        // Four seconds in, the switch is pressed and the organ is open. After the crash and reset,
        // both are back at rest.
        Assert.Equal(1, Find("switch_1").transform.Find("pressed").localScale.x);
        Assert.True(Find<OrganBehaviour>("organ_1").isOrganOpen);
        Do("wait 10");
        Assert.False(Find<OrganBehaviour>("organ_1").isOrganOpen);
        Assert.Equal(0, Find("switch_1").transform.Find("pressed").localScale.x);
        // Replacing the last command with Right wins. The stars saved after the earlier crashed
        // run are 2, not 3.
        Do("send GameUI DeleteCommand", "send GameUI AddCommand Right", "send GameUI GoClick", "wait 20");
        Assert.True(Won);
        Assert.Equal(2, Stars("m1_3"));
    }

    [Fact]
    public void CommandsLeftUnrunWinTwoStars()
    {
        // Three commands still reach the chest on m1_5, but only 2 stars are saved.
        Play("m1_5", "Down", "Right", "Up");
        Assert.True(Won);
        Assert.Equal(2, Stars("m1_5"));
    }

    [Fact]
    public void APortalSendsTheVehicleOutOfItsExitWhoseDoorsOpenAndClose()
    {
        Load("m1_4", "Right");
        Do("send GameUI GoClick", "wait 4.5");
        // At 4.5 s the vehicle stands on the exit road_4_5 with the upper door raised to y 1.5.
        // Two seconds later the door is back at 0.5; both are compared to one decimal.
        Assert.Equal(Find("road_4_5").transform.position, Vehicle.position);
        Assert.Equal(1.5f, Find("door_up").transform.localPosition.y, 1);
        Do("wait 2");
        Assert.Equal(0.5f, Find("door_up").transform.localPosition.y, 1);
        Do("wait 10");
        Assert.Equal(3, Stars("m1_4"));
    }

    [Fact]
    public void ALastDownTakenRightAboveTheChestFinishes()
    {
        Play("m1_2", "Up", "Right", "Down");
        Assert.True(Won);
        Assert.Equal(3, Stars("m1_2"));
    }

    [Fact]
    public void TipsGoThroughTheVideoToThePictureAndAOneStarResult()
    {
        Load("m1_1", "Up", "Right", "Down", "Right");
        // The tips button logs a rewarded-ad call and then shows the tip picture. A later win on
        // the same load saves only 1 star.
        Do("send GameUI TipsClick", "wait 0.5");
        Assert.Contains("[android] showAdsJili free", output.ToString());
        Assert.Equal(1, Scale("tipImage"));
        Do("send GameUI GoClick", "wait 20");
        Assert.True(Won);
        Assert.Equal(1, Stars("m1_1"));
    }

    [Theory]
    [InlineData("m1_9", false, true)]
    [InlineData("m1_10", false, false)]
    [InlineData("m1_10", true, true)]
    [InlineData("m2_20", false, false)]
    public void NextIsHiddenAtTheLastReachableLevelAndAtThemeOnesTenthWithoutProductOne(string map, bool productOne, bool next)
    {
        Load(map);
        // giftSucc with "1" grants product one before the board opens.
        if (productOne) Find("IAPHelper").SendMessage("giftSucc", "1");
        Find("WinBoard").SendMessage("ShowWinBoard", 3);
        // GameObject.Find skips inactive objects, so null means the next button is hidden. m1_9
        // shows it, m1_10 shows it only with product one, and m2_20 never does.
        Assert.Equal(next, Find("nextBtn") != null);
    }

    [Fact]
    public void WinBoardGoesToTheNextLevelRetriesOrGoesHomeAndHidesNextAndRetryAfterAVideo()
    {
        Load("m3_4");
        // NextMap moves curMap from m3_4 to m3_5, and Retry reloads GameScene on that same map.
        Do("send WinBoard NextMap");
        Assert.Equal("GameScene", Scene);
        Assert.Equal("m3_5", Game.curMap);
        Do("send WinBoard Retry");
        Assert.Equal("GameScene", Scene);
        Assert.Equal("m3_5", Game.curMap);
        // The static video-unlock flag is cleared as soon as the win board shows. That board then
        // offers neither next nor retry.
        IAPHelper.watchVideoUnlock = true;
        Find("WinBoard").SendMessage("ShowWinBoard", 2);
        Assert.False(IAPHelper.watchVideoUnlock);
        Assert.Null(Find("nextBtn"));
        Assert.Null(Find("retryBtn"));
        Do("send WinBoard BackHome");
        Assert.Equal("ThemeScene", Scene);
    }

    [Fact]
    public void AWorseReplayKeepsTheBestStarsAndTheTotals()
    {
        Do("wait 0.1");
        Game.curSceneType = 1;
        Game.curMap = "m1_5";
        PlayerPrefs.SetString("Scene_1", "{\"m1_5\":0}");
        // Saving 3 and then 1 keeps the best score of 3. Both the overall total and the theme
        // total count this level once.
        Game.SaveMapProgress(3);
        Game.SaveMapProgress(1);
        Assert.Equal(3, Stars("m1_5"));
        Assert.Equal(3, Game.GetStarCount());
        Assert.Equal(3, Game.GetStarCountWithCurTheme());
    }

    [Fact]
    public void EveryBonusLevelHasItsTipAndTheStepsOfMapStep()
    {
        // mapStep is a JSON object that maps each map name to its step count.
        var steps = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, int>>(Resources.Load("Scenes/GameScene/mapStep").ToString());
        // Visits levels 21 to 30 of themes 1 to 6, which is 60 loads in all.
        for (int theme = 1; theme <= 6; theme++)
            for (int n = 21; n <= 30; n++)
            {
                Load("m" + theme + "_" + n);
                Assert.Equal(steps["m" + theme + "_" + n], Find("BarBg").transform.childCount);
                Assert.Equal("tip_m" + theme + "_" + n, Find<SpriteRenderer>("tipImage").sprite.name);
                Assert.Contains(Engine.Walk(true), g => g.name.StartsWith("Chest_"));
            }
    }
}
