/*
 * These tests drive the tutorial in BuildScene through a Host that runs text commands such as
 * click, drag and wait, then check the scene, the active profile and the tutorial events. Each
 * test first calls StartTutorial, which sets a fresh profile whose only level is TUTORIAL and
 * starts the scene on the host this instance owns. One test follows the tutorial from the first
 * click to the diploma gift, the end event and the medal, one checks that the train holds at the
 * station until Go is pressed, and one checks what building is blocked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    readonly Host host = new Host(Directory.CreateTempSubdirectory().FullName, true);

    void StartTutorial()
    {
        // With TUTORIAL as the only level, index 0 is the tutorial, as IsTutorial(0) in the
        // profile tests shows.
        UserProfileManager.ActiveProfile = new UserProfile { userID = 9, userName = "Ida", slotIndex = 0, levels = new List<string> { "TUTORIAL" },
            headSpriteName = "GirlHead1", faceSpriteCollectionName = "GirlFace1", bodySpriteCollectionName = "BodyOveralls", userPartDataMods = new List<PartDataUserMod>() };
        host.Start("BuildScene");
    }

    [Fact]
    public void TheTutorialRunsFromItsStartToTheDiplomaAndTheMedal()
    {
        StartTutorial();
        Assert.True(Tutorial.TutorialInProgress);
        Assert.False(GeneralGUI.GameModeToggle.interactable);
        Assert.False(Host.Find("GeneralGUI/TrainGarageButton").activeSelf);
        bool ended = false;
        // The handler is attached before any command runs, so the end event cannot fire unseen.
        TutorialEventManager.Instance.onTutorialEndedEvent += () => ended = true;

        host.Run("click PartsGroup/Locomotive", "wait 0.5");
        Assert.NotNull(Host.Find("LocomotiveHUD(Clone)/SpeedLever/TutorialHandDragLever(Clone)"));
        // The drag moves the lever 30 pixels up, and the eight-second wait lets the tutorial go on
        // as far as the gift.
        host.Run("drag LocomotiveHUD(Clone)/SpeedLever 120 300 120 330", "wait 8");
        Assert.Equal("Diploma", Host.Find("GiftOpening(Clone)").GetComponent<Gift>().itemImage.sprite.name);

        host.Run("click GiftOpening(Clone)/Foreground/Box", "click GiftOpening(Clone)/Foreground/Item", "wait 2");
        Assert.True(ended);
        Assert.False(Tutorial.TutorialInProgress);
        Assert.True(UserProfileManager.ActiveProfile.HascompletedTutorial);
        // The guide, hidden through the tutorial, is back once play mode comes again.
        Assert.False(Host.Find("GeneralGUI/Guide").activeSelf);
        // Two clicks go through the other mode once and end back in the mode the game was in.
        host.Run("click GeneralGUI/GameModeToggle", "click GeneralGUI/GameModeToggle");
        Assert.True(Host.Find("GeneralGUI/Guide").activeSelf);

        host.Run("click GeneralGUI/HomeButton", "wait 0.5");
        Assert.True(UserProfileManager.ActiveProfile.HasBeenAwardedMedal);
        Assert.True(Host.Find("Canvas/LevelSelect/SelectedUser/Medal").GetComponent<Animator>().GetBool("GetMedalEffect"));
    }

    [Fact]
    public void TheTutorialTrainWaitsAtTheStationUntilGoIsShownAndPressed()
    {
        StartTutorial();
        // Asking the locomotive for speed 0.9 directly lets it reach the station within the
        // 14-second wait; a taken docking spot shows that it is held there.
        World.Parts("Locomotive").Single().GetComponent<PathingAI>().RequestTargetSpeed(0.9f);
        host.Run("wait 14");
        Part station = World.Parts("Station").Single();
        Assert.False(station.VehicleDockingSpot.IsFree());

        host.Run("click PartsGroup/Station", "wait 0.5");
        Assert.NotNull(Host.Find("StationHUD(Clone)/Go/TutorialHand(Clone)"));
        host.Run("click StationHUD(Clone)/Go", "wait 1");
        Assert.True(station.VehicleDockingSpot.IsFree());
        // Once Go is pressed, the hand is gone and the docking spot is free again.
        Assert.Null(Host.Find("StationHUD(Clone)/Go/TutorialHand(Clone)"));
    }

    [Fact]
    public void TheTutorialBlocksTheTabsTheCameraAndAllButTheStraightTrack()
    {
        StartTutorial();
        GameController.ToggleGameMode();
        host.Run("wait 0.1");
        const string tracks = "BuildGUI/Scroll/ButtonPanel(Clone)#3/CreatePartButton(Clone)";
        Assert.NotNull(Host.Find("BuildGUI/TutorialHandDragTrack(Clone)"));

        host.Run("click BuildGUI/Tabs/Nature");
        // The track panel stays active after the Nature tab is clicked, so switching tabs has no
        // effect.
        Assert.True(Host.Find("BuildGUI/Scroll/ButtonPanel(Clone)#3").activeSelf);

        Vector3 camera = Camera.main.transform.position;
        host.Run("drag BuildCamera 640 360 600 300 300 300");
        // Exact equality means the drag did not move the camera at all.
        Assert.Equal(camera, Camera.main.transform.position);

        int parts = World.Parts("Curve4").Length + World.Parts("Straight4").Length;
        host.Run("drag \"" + tracks + "#1\" 1000 440 800 400 640 200", "drag \"" + tracks + "\" 1000 440 800 400 300 200", "wait 0.1");
        Assert.Empty(World.Parts("Curve4"));
        // The count taken before both drags rises by one Straight4 and no Curve4 appears, so only
        // the straight piece was placed.
        Assert.Equal(parts + 1, World.Parts("Straight4").Length);
    }
}
