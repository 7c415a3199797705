/*
 * Plays scripted worlds built with the World helper and checks trains, wagons, switches and the
 * build/play toggle. Each test lays track with Line or Track, places trains with Train, calls Open
 * to start the scene, and then advances time with wait commands before inspecting the parts. Loco
 * finds locomotives by their z position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

public class PlayModeTests
{
    /// <summary>
    /// Locomotives are ordered by z, so index 0 is the one with the lowest z. OrderBy is stable, so
    /// locomotives with equal z keep the order Parts returns.
    /// </summary>
    static PathingAI Loco(int index = 0) { return World.Parts("Locomotive").OrderBy(p => p.Transform.position.z).ElementAt(index).GetComponent<PathingAI>(); }

    [Fact]
    public void SwitchingToPlayAndBackMovesTheCamerasMenusAndMusic()
    {
        // The level's parts are cleared so the toggle runs on an empty world. The first toggle
        // enters build mode and the second enters play mode, and each prints its mixer snapshot.
        World world = Line(1);
        world.Level.parts.Clear();
        world.Open();
        Assert.Contains("[Mixer] snapshot Build", world.Host.Printed("click GeneralGUI/GameModeToggle"));
        Assert.True(GameController.InBuildMode);
        Assert.True(GameController.BuildModePartsMenu.gameObject.activeSelf);

        Assert.Contains("[Mixer] snapshot Play", world.Host.Printed("click GeneralGUI/GameModeToggle"));

        Assert.True(GameController.InPlayMode);
        // Entering play mode writes a preview image of the world and makes the play camera the
        // main camera, while the build camera is turned off.
        Assert.True(WonderIO.FileExists("5_LEVEL_1_PREVIEW.png"));
        Assert.False(GameController.BuildModePartsMenu.gameObject.activeSelf);
        Assert.Same(CameraManager.GetCameraMatchingGameState(GameState.PlayMode), Camera.main);
        Assert.False(Host.Find("BuildCamera").activeSelf);
    }

    [Fact]
    public void ATrainRunsAlongTheTrackWithItsWagonsAndStopsAtTheOpenEnd()
    {
        World world = Line(3);
        // The third argument of Train is the wagon count; this test reads back two followers.
        world.Train(0f, 0f, 2);
        List<string> events = new List<string>();
        GameEventManager.OnTrainStopping stopping = train => events.Add("stopping");
        GameEventManager.OnTrainStarting starting = train => events.Add("starting");
        // The handlers are kept in locals so the same delegates can be removed afterwards, since
        // the events are static members and would otherwise keep firing in later tests.
        GameEventManager.onTrainStopping += stopping;
        GameEventManager.onTrainStarting += starting;
        world.Open();

        world.Run("wait 2");
        Assert.True(Loco().Transform.position.z > 1.5f);
        Part[] wagons = Loco().FollowerAIs.Select(f => f.Part).ToArray();
        Assert.Equal(2, wagons.Length);
        Assert.True(TrainSetManager.ArePartOfSameSet(Loco().Part, wagons[1]));
        // The gap between the two wagons matches the gap from the locomotive to the first wagon,
        // within 0.05.
        float spacing = Loco().Transform.position.z - wagons[0].Transform.position.z;
        Assert.InRange(wagons[0].Transform.position.z - wagons[1].Transform.position.z, spacing - 0.05f, spacing + 0.05f);

        world.Run("wait 20");
        GameEventManager.onTrainStopping -= stopping;
        GameEventManager.onTrainStarting -= starting;
        // After 22 seconds in all, the train has stopped at the line's open end, between 12 and 16
        // on z, and the last event raised was a stop.
        Assert.Equal(0f, Loco().CurrentSpeed);
        Assert.InRange(Loco().Transform.position.z, 12f, 16f);
        Assert.Equal("starting", events[1]);
        Assert.Equal("stopping", events.Last());
    }

    [Fact]
    public void ATrainKeepsItsWagonWhenItBacksUpOrRunsFlipped()
    {
        World world = Line(3);
        world.Train(0f, 4f, 1, 0.8f);
        world.Open();
        world.Run("wait 2");
        // A negative target speed backs the train up. While reversing, the locomotive stays 2.4
        // ahead of its wagon on z.
        Loco().RequestTargetSpeed(-0.5f);
        world.Run("wait 7");
        Assert.True(Loco().Transform.position.z < 2f);
        Assert.Equal(2.4f, Loco().Transform.position.z - Loco().FollowerAIs[0].Part.Transform.position.z, 2);

        // Flipped in build mode, the locomotive takes the wagon's end and runs the other way.
        world = Line(3);
        world.Train(0f, 4f, 1, 0f);
        world.Open();
        // Clicking the locomotive in build mode flips it. After the return to play mode, a
        // positive speed carries it toward negative z, with the wagon now on its far side.
        world.Run("click GeneralGUI/GameModeToggle", "click PartsGroup/Locomotive", "click GeneralGUI/GameModeToggle");
        Loco().RequestTargetSpeed(0.8f);
        world.Run("wait 3");
        Assert.True(Loco().Transform.position.z < -1f);
        Assert.Equal(2.4f, Loco().FollowerAIs[0].Part.Transform.position.z - Loco().Transform.position.z, 2);
    }

    [Fact]
    public void ATrainStopsBehindAnotherTrain()
    {
        World world = Line(5);
        // A train with no wagons stands at z 12 and a one-wagon train starts behind it at 0. The
        // rear train must stop with a gap of 2.4 to 5.
        world.Train(0f, 12f, 0, 0f);
        world.Train(0f, 0f, 1);
        world.Open();

        world.Run("wait 12");

        Assert.Equal(0f, Loco(0).CurrentSpeed);
        Assert.InRange(Loco(1).Transform.position.z - Loco(0).Transform.position.z, 2.4f, 5f);
    }

    [Fact]
    public void ATappedSwitchSendsTheTrainTheOtherWay()
    {
        World world = Line(0);
        world.Track("SwitchRight", 0f, 4f);
        world.Train(0f, 0f, 1);
        world.Open();

        // Tapping the switch in play mode turns it, so the train leaves along the branch and ends
        // at a positive x.
        world.Run("click PartsGroup/SwitchRight", "wait 12");

        Assert.True(Loco().Transform.position.x > 1f);
        Assert.Equal("SnapPointBranch", Loco().CurrentPath.to.name);
    }

    [Fact]
    public void ATrainDroppedOnTrackTakesItsPath()
    {
        World world = Line(1);
        world.Track("Straight4", -12f, 0f, 90f);
        world.Track("Straight4", -8f, 0f, 90f);
        world.Track("Straight4", -4f, 0f, 90f);
        world.Train(0f, 0f, 1);
        world.Open();
        world.Run("click GeneralGUI/GameModeToggle");

        // The drop point is the screen position of the middle straight at x -8. It is formatted
        // with the invariant culture so the numbers in the command do not depend on the machine's
        // locale.
        Vector3 target = Camera.main.WorldToScreenPoint(new Vector3(-8f, 0f, 0f));
        world.Run(string.Format(CultureInfo.InvariantCulture, "drag PartsGroup/Locomotive 700 360 {0:F0} {1:F0}", target.x, target.y));
        // Dropping the locomotive on that straight attaches it to the straight's path.
        Assert.Same(World.Parts("Straight4").Single(p => p.Transform.position.x == -8f), Loco().CurrentPath.to.Part);

        world.Run("click GeneralGUI/GameModeToggle", "wait 1");
        Assert.True(Loco().Transform.position.x > -7.8f);
        Assert.True(UserProfileManager.ActiveProfile.canPlaceTrains);
    }
}
