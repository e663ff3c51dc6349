/*
 * Drives the garage scene through host commands to check buying parts with stars, that bought
 * parts survive a reboot, and that the game scene's vehicle wears the saved parts. OpenGarage sets
 * the theme and star balance, then starts DiyScene. Shown reads which display index a vehicle's
 * DragonBones slot is showing, so each test compares slot indices and star counts before and after
 * part clicks.
 */
using DragonBones;
using UnityEngine;
using Xunit;

public class DiyTests : GameTest
{
    static ProgramGameManager Game => ProgramGameManager.GetInstance();

    static void OpenGarage(int theme, int stars)
    {
        Do("wait 0.1");
        Game.curSceneType = theme;
        PlayerPrefs.SetInt("Star", stars);
        StartAt("DiyScene");
    }

    /// <summary>
    /// Reads the display index of one slot on the vehicle's armature. An untouched slot reads 0, as
    /// train03 does after a refused purchase.
    /// </summary>
    static int Shown(string vehicle, string slot) => Find<UnityArmatureComponent>(vehicle).armature.GetSlot(slot).displayIndex;

    [Fact]
    public void ALockedPartIsBoughtWithStarsStaysUnlockedAndFreePartsGoOnAtOnce()
    {
        OpenGarage(2, 50);
        // Starting from 50 stars, buying truck05_1_3 leaves 20, so this part costs 30, and its
        // slot switches to index 2.
        Do("send DiyControl PartClick truck05_1_3");
        Assert.Equal(2, Shown("vehicle_2", "truck05_1"));
        Assert.Equal(20, Game.GetStarCount());
        // truck02_1 ends in _1, so it goes on without spending, and the balance stays 20.
        Do("send DiyControl PartClick truck02_1");
        Assert.Equal(20, Game.GetStarCount());
        // After a reboot on the same PlayerPrefs file, the part must still be worn and unlocked,
        // so these checks read saved data.
        Host.Boot();
        OpenGarage(2, 20);
        Assert.Equal(2, Shown("vehicle_2", "truck05_1"));
        Assert.False(Game.IsLockWithItem("truck05_1_3"));
        // Switching to the free variant and back to the owned one costs nothing more.
        Do("send DiyControl PartClick truck05_1_1", "send DiyControl PartClick truck05_1_3");
        Assert.Equal(20, Game.GetStarCount());
        Do("send DiyControl BackClick");
        Assert.Equal("MapScene", Scene);
    }

    [Fact]
    public void TooFewStarsGiveAToastAndChangeNothing()
    {
        OpenGarage(1, 25);
        Do("send DiyControl PartClick train03_3");
        Assert.Contains("[android] showAndroidToastShort 星星不足", output.ToString());
        Assert.Equal(0, Shown("vehicle_1", "train03"));
        Assert.Equal(25, Game.GetStarCount());
        Assert.True(Game.IsLockWithItem("train03_3"));
        // No look has been saved for vehicle 1, so loading it gives null.
        Assert.Null(Game.LoadTransport("transportation_1"));
    }

    [Fact]
    public void TheGameVehicleWearsTheSavedLook()
    {
        OpenGarage(3, 100);
        Do("send DiyControl PartClick submarine04_2", "send DiyControl PartClick submarine01_3");
        // The map is set before starting GameScene so that the vehicle loads on a theme 3 level.
        Game.curMap = "m3_1";
        StartAt("GameScene");
        Assert.Equal(1, Shown("vehicle_3", "submarine04"));
        Assert.Equal(2, Shown("vehicle_3", "submarine01"));
        Assert.Equal(0, Shown("vehicle_3", "submarine02"));
    }

    [Fact]
    public void OnlyPartsEndingInOneAreFreeAndStarsCannotGoBelowZero()
    {
        Do("wait 0.1");
        // Parts whose names end in _1 start unlocked and others start locked, whatever the middle
        // number is.
        Assert.False(Game.IsLockWithItem("augersmachine05_4_1"));
        Assert.True(Game.IsLockWithItem("augersmachine05_1_2"));
        PlayerPrefs.SetInt("Star", 5);
        // Asking for 6 of 5 stars is refused and leaves the balance alone, while exactly 5 brings
        // it to 0.
        Assert.False(Game.PurchaseStar(6));
        Assert.Equal(5, Game.GetStarCount());
        Assert.True(Game.PurchaseStar(5));
        Assert.Equal(0, Game.GetStarCount());
    }
}
