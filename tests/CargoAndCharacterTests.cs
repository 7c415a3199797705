/*
 * Each test lays out a small level with Line and the placement helpers (Train, Wagon, Contain,
 * Add), opens it, then plays it through Run's scripted commands and checks the scene that results.
 * Run takes timed waits, clicks on scene paths, press-and-hold (down … up) and drags through
 * screen points. The static lookups One and Parts search the scene that is loaded at that moment,
 * so every assert reads the world the test opened last. Timings matter: each wait is sized so that
 * the train reaches a dock, or the crane finishes a swing, before the next check.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

public class CargoAndCharacterTests
{
    /// <summary>
    /// The locomotive is looked up again on every call, never cached. This keeps it correct after
    /// the garage test moves the train between the garage and the track.
    /// </summary>
    static PathingAI Loco() { return One("Locomotive").GetComponent<PathingAI>(); }

    [Fact]
    public void ATrainDocksAtAStationWaitsWhileWatchedAndGoSendsItOn()
    {
        World world = Line(5, "Station");
        world.Train(0f, 0f, 1, 0.4f, "PassengerWagon");
        world.Open();
        // With the train moving at 0.4 from the origin, 13 seconds is enough for it to reach the
        // station and dock. Every later step of this test starts from that docked state.
        world.Run("wait 13");
        VehicleDockingSpot spot = One("Station").VehicleDockingSpot;
        Assert.Same(Loco().Vehicle, spot.DockedVehicle);

        // While the station is being watched, the train stays docked after 5 s. An unwatched train
        // in the next test is gone within 6 s.
        world.Run("click PartsGroup/Station", "wait 5");
        Assert.Same(Loco().Vehicle, spot.DockedVehicle);
        Assert.True(Host.Find("StationHUD(Clone)/Go").activeSelf);

        // Go frees the spot within half a second and shows the event camera. Three seconds later
        // the train is beyond z 12 and the camera is back on World.
        world.Run("click StationHUD(Clone)/Go", "wait 0.5");
        Assert.True(spot.IsFree());
        Assert.Equal(CameraState.EventView, CameraManager.PlayCameraMover.CurrentCameraState);
        world.Run("wait 3");
        Assert.True(Loco().Transform.position.z > 12f);
        Assert.Equal(CameraState.World, CameraManager.PlayCameraMover.CurrentCameraState);
    }

    [Fact]
    public void AnUnwatchedTrainLeavesTheStationByItself()
    {
        World world = Line(5, "Station");
        world.Train(0f, 0f, 1, 0.4f, "PassengerWagon");
        world.Open();
        world.Run("wait 13");
        Assert.False(One("Station").VehicleDockingSpot.IsFree());
        // With no one watching, six more seconds are enough for the train to leave the station by
        // itself and pick up speed again.
        world.Run("wait 6");
        Assert.True(One("Station").VehicleDockingSpot.IsFree());
        Assert.True(Loco().CurrentSpeed > 0.2f);
    }

    [Fact]
    public void TheCraneLiftsCargoOffTheDockedWagonAndSetsItDown()
    {
        World world = Line(5, "Crane");
        PartStateData loco = world.Train(0f, 0f, 2, 0.4f, "CargoWagon");
        // Two cargo wagons: the crate goes in wagon 0 and the hay bale in wagon 1, each in slot 0.
        world.Contain(world.Wagon(loco, 0), "Crate", "Cargo", 0);
        world.Contain(world.Wagon(loco, 1), "HayBale", "Cargo", 0);
        world.Open();
        world.Run("wait 13");
        // The wagon is chosen by what it holds, not by its index, so the asserts follow the
        // crate's wagon whichever one is docked under the crane.
        CargoContainer wagon = Parts("CargoWagon").Single(w => w.CargoContainer.GetCargoInSlot(0) == One("Crate")).CargoContainer;
        // The hook's position is taken while the first wagon is docked. It is used later to show
        // that the hay bale's wagon was moved under that same point, compared at one decimal
        // place.
        Vector3 hook = One("Crane").Crane.magnet.position;
        Assert.Same(Loco().Vehicle, One("Crane").VehicleDockingSpot.DockedVehicle);

        // Opening the HUD and tapping Lift takes the crate off the wagon, which then reports no
        // cargo.
        world.Run("click PartsGroup/Crane", "wait 0.5", "click CraneYellowHUD(Clone)/Lift", "wait 1.5");
        Assert.False(wagon.HasCargo());
        // Holding the rotation control for 8 s swings the crane round. A second Lift sets the
        // crate down, and it ends up in the crane's own slot 0.
        world.Run("down CraneYellowHUD(Clone)/Rotation 200 110", "wait 8", "up", "click CraneYellowHUD(Clone)/Lift", "wait 1.5");
        Assert.NotNull(One("Crane").CargoContainer.GetCargoInSlot(0));

        // Switch wagon moves the train on until the hay bale's wagon is under the crane, and it waits there.
        world.Run("click CraneYellowHUD(Clone)/SwitchWagon", "wait 10");
        Assert.Same(Loco().Vehicle, One("Crane").VehicleDockingSpot.DockedVehicle);
        Assert.Equal(hook.z, One("HayBale").Transform.position.z, 1);
        world.Run("click CraneYellowHUD(Clone)/Go", "wait 2");
        Assert.True(One("Crane").VehicleDockingSpot.IsFree());
    }

    [Fact]
    public void TheCraneKeepsCargoThatHasNoPlaceOnTheVehicleUnderIt()
    {
        World world = Line(5, "Crane");
        // The crate starts in the crane's own slot. The locomotive stands still at z 8, has no
        // wagons and so has no place for cargo.
        world.Contain(world.Level.parts.Single(p => p.partPrefabName == "Crane"), "Crate", "Cargo", 0);
        world.Train(0f, 8f, 0, 0f);
        world.Open();
        // The crate is lifted off the ground, turned over the locomotive and let go: it stays on the hook.
        world.Run("click PartsGroup/Crane", "wait 0.5", "down CraneYellowHUD(Clone)/Rotation 200 110", "wait 8", "up", "click CraneYellowHUD(Clone)/Lift", "wait 1.5",
            "drag CraneYellowHUD(Clone)/Rotation 340 110 " + string.Join(" ", Enumerable.Repeat("480 110", 40)), "wait 1", "click CraneYellowHUD(Clone)/Lift", "wait 1.5");
        // Still being held by the crane, the crate keeps CargoSpot as its parent.
        Assert.Equal("CargoSpot", One("Crate").Transform.parent.name);
        // The crane works on: back over the ground it sets the crate down.
        world.Run("down CraneYellowHUD(Clone)/Rotation 200 110", "wait 8", "up", "click CraneYellowHUD(Clone)/Lift", "wait 1.5");
        Assert.Same(One("Crate"), One("Crane").CargoContainer.GetCargoInSlot(0));
    }

    [Fact]
    public void CargoGoesIntoAWagonThatHasRoomForIt()
    {
        World world = Line(5, "Station");
        PartStateData loco = world.Train(0f, 0f, 1, 0f, "CargoWagon");
        PartStateData wagonState = world.Wagon(loco, 0);
        world.Contain(wagonState, "Crate", "Cargo", 0);
        world.Add("Boy", "Characters", 6f, 0f);
        world.Open();
        // The toggle leaves play mode before the first TryAddCargo calls.
        world.Run("click GeneralGUI/GameModeToggle");
        CargoContainer wagon = One("CargoWagon").CargoContainer;

        // A new crate is made at the origin. The wagon's only tested slot already holds the crate
        // from the level data.
        Part crate = PartCreator.Create("Crate", "Cargo", Vector3.zero);
        // In this mode both the extra crate and a character are refused.
        Assert.False(wagon.TryAddCargo(crate));
        Assert.False(wagon.TryAddCargo(One("Boy")));

        world.Run("click GeneralGUI/TrainGarageButton");
        // With the garage open, the same call accepts the new crate. After 0.1 s it sits in slot
        // 0.
        Assert.True(wagon.TryAddCargo(crate));
        world.Run("wait 0.1");
        Assert.Same(crate, wagon.GetCargoInSlot(0));
    }

    [Fact]
    public void HayFromAWagonFeedsTheAnimalItIsDroppedOn()
    {
        World world = Line(5, "Station");
        PartStateData loco = world.Train(0f, 0f, 1, 0f, "CargoWagon");
        world.Contain(world.Wagon(loco, 0), "HayBale", "Cargo", 0);
        world.Add("Cow", "Characters", 4f, 0f);
        world.Open();
        Part cow = One("Cow");
        // The drop point is 0.7 units above the cow's position, turned into screen pixels.
        // Invariant culture and F0 give whole numbers with no separator that depends on the
        // locale.
        Vector3 cowOnScreen = Camera.main.WorldToScreenPoint(cow.Transform.position + Vector3.up * 0.7f);

        // The bale was put in slot index 0, yet its path names Slot1: slot objects are numbered
        // from one.
        world.Run(string.Format(CultureInfo.InvariantCulture, "drag PartsGroup/Locomotive/CargoWagon/Slots/Slot1/HayBale 600 300 {0:F0} {1:F0}", cowOnScreen.x, cowOnScreen.y), "wait 0.1");

        Assert.Contains("Eat", Shown(cow.Character.animator));
        // The cow eats. No part named Hay is left over, while the bale itself still exists.
        Assert.Empty(World.Parts("Hay"));
        Assert.NotNull(One("HayBale"));
    }

    [Fact]
    public void ACharacterGoesIntoAFreeSlotThatFitsItOrOnTheGround()
    {
        World world = Line(5, "Station");
        world.Add("Boy", "Characters", 6f, -4f);
        world.Add("Cow", "Characters", 6f, 0f);
        world.Open();
        world.Run("click GeneralGUI/GameModeToggle");
        Part boy = One("Boy"), cow = One("Cow");
        CharacterContainer station = One("Station").CharacterContainer;
        // The target is character slot index 1, which appears in the scene path as Waiting2.
        Vector3 seat = Camera.main.WorldToScreenPoint(station.characterSlots[1].transform.position);
        string toSeat = string.Format(CultureInfo.InvariantCulture, "{0:F0} {1:F0}", seat.x, seat.y);

        // The cow cannot take a seat, so it has no slot after the drop. The boy, dropped on the
        // same point, fills slot 1.
        world.Run("drag PartsGroup/Cow 500 300 " + toSeat, "wait 0.1");
        Assert.Null(cow.Character.Slot);
        world.Run("drag PartsGroup/Boy 500 300 " + toSeat, "wait 0.1");
        Assert.Same(station.characterSlots[1], boy.Character.Slot);

        // At turns world x and z into the screen point of the drag's end. The boy leaves his slot
        // and lands within 1 unit of (-6, 0, 2).
        world.Run("drag PartsGroup/Station/Waiting/Waiting2/Boy 500 300 " + At(-6f, 2f), "wait 0.1");
        Assert.Null(boy.Character.Slot);
        Assert.True((boy.Transform.position - new Vector3(-6f, 0f, 2f)).magnitude < 1f);
    }

    [Fact]
    public void CharactersInAMovingTrainCannotBePickedUp()
    {
        World world = Line(5, "Station");
        PartStateData loco = world.Train(0f, 0f, 1, 0.4f, "PassengerWagon");
        world.Contain(world.Wagon(loco, 0), "Girl", "Characters", 0);
        world.Open();
        // After a second the train is moving. Dragging the girl out of Seat1 (slot index 0) leaves
        // her seated.
        world.Run("wait 1", "drag PartsGroup/Locomotive/PassengerWagon/Seats/Seat1/Girl 600 300 " + At(6f, 0f));
        Assert.NotNull(One("Girl").Character.Slot);
    }

    [Fact]
    public void ATrainAssembledInTheGarageRollsOutAndIsDraggedOntoTheTrack()
    {
        World world = Line(5, "Station");
        world.Open();
        world.Run("click GeneralGUI/GameModeToggle", "click GeneralGUI/TrainGarageButton");
        // The opening quote is closed after the suffix that each drag adds, so the whole button
        // path with its # parts is passed as a single argument.
        const string trains = "\"TrainStallGUI/Scroll/ButtonPanel(Clone)#1/CreatePartButtonSmall(Clone)";
        // The #2 button is dropped at x 500 and the other button at x 640, both on the same garage
        // row.
        world.Run("drag " + trains + "#2\" 1000 440 800 400 500 360", "drag " + trains + "\" 1000 440 800 400 640 360");
        // The passenger wagon comes with a character already in seat 0.
        Assert.NotNull(One("PassengerWagon").CharacterContainer.characterSlots[0].GetCharacter());

        // Closing the garage and waiting 1.5 s leaves the locomotive and wagon joined as one train
        // set in the build camera.
        world.Run("click GeneralGUI/TrainGarageButton", "wait 1.5");
        Assert.True(TrainSetButton.IsPartOfSet(One("Locomotive")));
        Assert.True(TrainSetManager.ArePartOfSameSet(One("Locomotive"), One("PassengerWagon")));

        // Dropping the set's locomotive at world (0, 4) puts it on a track path and takes it out
        // of the set.
        world.Run("drag BuildCamera/TrainSetGroup/TrainSet/Locomotive 300 200 " + At(0f, 4f));
        Assert.NotNull(Loco().CurrentPath);
        Assert.False(TrainSetButton.IsPartOfSet(One("Locomotive")));
        world.Run("click GeneralGUI/GameModeToggle", "wait 1");
        Assert.True(Loco().CurrentSpeed > 0.1f);

        // Dropped on the garage button, the train goes back into the garage and comes out again.
        world.Run("click GeneralGUI/GameModeToggle", "drag VehiclesGroup/Locomotive 60 560", "wait 0.5");
        Assert.True(GameController.InTrainGarageMode);
        Assert.Equal("TrainGarage", One("PassengerWagon").Transform.parent.name);
        world.Run("click GeneralGUI/TrainGarageButton", "wait 1.5");
        Assert.True(TrainSetButton.IsPartOfSet(One("Locomotive")));
        Assert.True(TrainSetManager.ArePartOfSameSet(One("Locomotive"), One("PassengerWagon")));
    }
}
