/*
 * These tests follow joy rewards from start to finish. Rider stars fly to the meter and raise the
 * profile's joy; a level-up opens a gift that unlocks a part; missions that are completed spawn
 * joy effects; and the monkey reacts to taps and to passing cargo. The profile is static state,
 * set directly before the scene is restarted so the meter picks it up. Event handlers are added
 * only for as long as a test needs them.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

public class JoyTests
{
    [Fact]
    public void RidingCharactersGiveStarsThatFillTheMeterAndALevelUpGivesALockedPart()
    {
        World world = Line(5);
        PartStateData loco = world.Train(0f, 0f, 1, 0f, "PassengerWagon");
        world.Contain(world.Wagon(loco, 0), "Girl", "Characters", 0);
        world.Open();
        UserProfileManager.ActiveProfile.profileJoy = 9;
        // Restarting the scene makes the meter read the profile. 9 stars showing as 0.9 means
        // level 1 takes 10 stars.
        world.Host.Start("BuildScene");
        Assert.Equal(0.9f, Host.Find("GeneralGUI/JoyMeter/Meter").GetComponent<Slider>().value, 2);

        // The wagon's girl is a rider, so once the train moves she starts giving stars.
        World.Parts("Locomotive").Single().GetComponent<PathingAI>().RequestTargetSpeed(0.4f);
        world.Run("wait 4");
        // The stars fly from the rider to the meter.
        Assert.True((((RectTransform)Host.Find("GeneralGUI/JoyMeter").transform).anchoredPosition - ((RectTransform)Host.Find("GeneralGUI/Star0").transform).anchoredPosition).magnitude < 1f);
        // Two more seconds bring in the tenth star, which raises the profile to level 2 and opens
        // the gift.
        world.Run("wait 2");

        Assert.Equal(2, UserProfileManager.ActiveProfile.profileLevel);
        Assert.Equal("2", Host.Find("GeneralGUI/JoyMeter/Level").GetComponent<Text>().text);
        GameObject gift = Host.Find("GiftOpening(Clone)");
        Assert.Equal("Flowers", gift.GetComponent<Gift>().itemImage.sprite.name);

        // Tapping the box and then the item unlocks the Flowers part in the profile. The gift
        // window is gone a few seconds later.
        world.Run("click GiftOpening(Clone)/Foreground/Box", "click GiftOpening(Clone)/Foreground/Item", "wait 2");
        Assert.Contains(UserProfileManager.ActiveProfile.userPartDataMods, m => m.partPrefabName == "Flowers" && m.isUnlocked);
        world.Run("wait 3");
        Assert.Null(Host.Find("GiftOpening(Clone)"));

        // Each level takes more stars than the one before: level 2 takes 20.
        JoyReward last = null;
        // The handler keeps the last reward. It is removed right after the event fires, so the
        // static event does not keep calling it after the test.
        GameEventManager.OnWasRewardedJoy rewarded = reward => last = reward;
        GameEventManager.onWasRewardedJoy += rewarded;
        int stars = UserProfileManager.ActiveProfile.profileJoy;
        GameEventManager.ThrowRecieveJoyEvent(JoyEffect.Type.regular, 5);
        GameEventManager.onWasRewardedJoy -= rewarded;
        // The progress is the joy left after the reward divided by 20. For example, 1 star plus 5
        // gives 6 / 20 = 0.3.
        Assert.Equal((stars + 5) / 20f, last.joyProgress, 3);
    }

    [Fact]
    public void ACharacterIsSentToAPlaceAndIsHappyThere()
    {
        World world = Line(5, "Station");
        world.Add("Boy", "Characters", -8f, -12f);
        Mission completed = null;
        GameEventManager.OnMissionComplete done = m => completed = m;
        // The handler is added before Open, so it also catches a mission completed while the level
        // loads. It is removed once the drop is done.
        GameEventManager.onMissionComplete += done;
        world.Open();
        Part boy = One("Boy");
        Assert.IsType<TravelToLocationMission>(boy.Mission);
        Assert.NotNull(Host.Find("PartsGroup/Boy/SpeachBubble(Clone)/Content/BubbleContentStation(Clone)"));

        Vector3 seat = Camera.main.WorldToScreenPoint(One("Station").CharacterContainer.characterSlots[1].transform.position);
        // Dropping the boy on the station's slot 1 finishes his trip to the station.
        world.Run(string.Format(CultureInfo.InvariantCulture, "drag PartsGroup/Boy 600 300 {0:F0} {1:F0}", seat.x, seat.y), "wait 0.5");
        GameEventManager.onMissionComplete -= done;

        Assert.IsType<TravelToLocationMission>(completed);
        Assert.Contains("Happy", Shown(boy.Character.animator));
        Assert.NotNull(Object.FindObjectOfType<JoyEffectController>());
    }

    [Fact]
    public void AHungryAnimalAsksForHayAndAMonkeyForCargo()
    {
        World world = Line(5);
        PartStateData loco = world.Train(0f, 0f, 1, 0f, "CargoWagon");
        world.Contain(world.Wagon(loco, 0), "HayBale", "Cargo", 0);
        world.Add("Cow", "Characters", 6f, 0f);
        world.Add("Monkey", "Nature", -6f, 0f);
        world.Open();

        Assert.IsType<FeedAnimalMission>(One("Cow").Mission);
        LoadCargoMission monkeyMission = Assert.IsType<LoadCargoMission>(One("Monkey").Mission);
        // The monkey wants the cargo that is on the train, which here is the hay bale.
        Assert.Equal("HayBale", monkeyMission.targetCargoName);
    }

    [Fact]
    public void ATappedMonkeyReactsAgainOnlyOnceItsAnimationHasEnded()
    {
        World world = Line(5);
        world.Add("Monkey", "Nature", -6f, 0f);
        world.Open();
        // Of three taps, only two print MonkeyIdle: the tap made before OnAnimationEnded is
        // ignored.
        string printed = world.Host.Printed("click PartsGroup/Monkey", "click PartsGroup/Monkey", "call PartsGroup/Monkey ThievingMonkey OnAnimationEnded", "click PartsGroup/Monkey");
        // Split gives one more piece than there are matches. Two matches give three pieces, so one
        // is taken away.
        Assert.Equal(2, printed.Split("MonkeyIdle").Length - 1);
    }

    [Fact]
    public void TheMonkeyTakesCargoFromAPassingTrainAndThrowsItAway()
    {
        World world = Line(5);
        PartStateData loco = world.Train(0f, 0f, 1, 0.4f, "CargoWagon");
        world.Contain(world.Wagon(loco, 0), "Crate", "Cargo", 0);
        world.Add("Monkey", "Nature", 2f, 8f);
        world.Open();
        // Eight seconds take the moving train past the monkey standing at (2, 8). The monkey takes
        // the crate and drops its mission.
        world.Run("wait 8");
        Part monkey = One("Monkey");
        Part crate = monkey.CargoContainer.GetCargoInSlot(0);
        Assert.Equal("Crate", crate.name);
        Assert.Null(monkey.Mission);
        Assert.Contains("TakeBox", Shown(monkey.ThievingMonkey.animator));

        // Throwing the crate away removes it from the scene and leaves a smoke puff.
        world.Run("call PartsGroup/Monkey ThievingMonkey ThrowAwayCargo", "wait 1");
        Assert.Empty(World.Parts("Crate"));
        Assert.NotNull(Object.FindObjectOfType<SmokePuff>());
    }
}
