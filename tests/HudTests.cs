/*
 * Tests for the play-mode HUDs. Tapping a part points the play camera at that part's view, opens
 * its HUD and shows its selection effect. The HUD's controls are worked by scripted drags and
 * presses, and tapping the empty view or switching modes closes it again. Parts are placed on
 * short lines, and the asserts read the live camera, the HUD objects and the physics state.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

public class HudTests
{
    /// <summary>
    /// Both helpers read the scene again on each use. The camera state changes between steps, so a
    /// cached value would be stale.
    /// </summary>
    static PathingAI Loco() { return World.Parts("Locomotive").Single().GetComponent<PathingAI>(); }
    static CameraMover PlayCamera { get { return CameraManager.PlayCameraMover; } }

    [Fact]
    public void ATappedLocomotiveIsFollowedAndDrivenFromItsHUD()
    {
        World world = Line(4);
        world.Train(0f, 0f, 1);
        world.Open();
        world.Run("click PartsGroup/Locomotive", "wait 0.5");

        Assert.Same(Loco().Part.CameraView, PlayCamera.CurrentView);
        Assert.Equal(CameraState.Third, PlayCamera.CurrentCameraState);
        Assert.True(Host.Find("LocomotiveHUD(Clone)").GetComponent<Animator>().GetBool("HUDVisible"));
        Assert.True(Loco().Part.GetComponent<SelectionEffect>().selectedEffectGroup.activeSelf);

        // Dragging the lever from y 300 up to y 420 asks for speed 1, checked at one decimal
        // place. After one second the locomotive is faster than 0.5.
        world.Run("drag LocomotiveHUD(Clone)/SpeedLever 120 300 120 420", "wait 1");
        Assert.Equal(1f, Loco().RequestedSpeed, 1);
        Assert.True(Loco().CurrentSpeed > 0.5f);
        world.Run("click LocomotiveHUD(Clone)/Stop", "wait 2");
        Assert.Equal(0f, Loco().CurrentSpeed);

        world.Run("click LocomotiveHUD(Clone)/CameraButton");
        Assert.Equal(CameraState.First, PlayCamera.CurrentCameraState);

        // A tap on the empty view drops the followed view. After 1.2 s the HUD is destroyed and
        // the camera is back on World.
        world.Run("click PlayCamera", "wait 1.2");
        Assert.Null(PlayCamera.CurrentView);
        Assert.Null(Host.Find("LocomotiveHUD(Clone)"));
        Assert.Equal(CameraState.World, PlayCamera.CurrentCameraState);
    }

    [Fact]
    public void TappingAnotherPartMovesTheViewAndHUDAndBuildModeClosesIt()
    {
        World world = Line(1);
        world.Train(0f, 0f, 0, 0f);
        world.Add("FerrisWheel", "Buildings", 8f, 0f);
        world.Open();
        // Two taps in a row: the second one takes over the view, and the first part's HUD is
        // removed.
        world.Run("click PartsGroup/Locomotive", "click PartsGroup/FerrisWheel", "wait 1.2");

        Assert.Same(World.Parts("FerrisWheel").Single().CameraView, PlayCamera.CurrentView);
        Assert.Null(Host.Find("LocomotiveHUD(Clone)"));
        Assert.NotNull(Host.Find("FerrisWheelHUD(Clone)"));

        world.Run("click GeneralGUI/GameModeToggle", "wait 1.2");
        Assert.Null(PlayCamera.CurrentView);
        Assert.Null(Host.Find("FerrisWheelHUD(Clone)"));
    }

    [Fact]
    public void TheFerrisWheelTurnsAtTheSpeedOfItsSlider()
    {
        World world = Line(1);
        world.Add("FerrisWheel", "Buildings", 8f, 0f);
        world.Open();
        Transform wheel = Host.Find("PartsGroup/FerrisWheel/Wheel").transform;
        // Dragging the slider from y 300 to y 410 puts it at its top value.
        world.Run("click PartsGroup/FerrisWheel", "drag FerrisWheelHUD(Clone)/Speed 120 300 120 410", "wait 1");

        Assert.Equal(1f, World.Parts("FerrisWheel").Single().Carousel.GetRotationValueForHUDSlider(), 1);
        // A slider value of 1 goes with a hinge velocity of 100, and the wheel has actually
        // turned.
        Assert.Equal(100f, wheel.GetComponent<HingeJoint>().velocity, 1);
        Assert.NotEqual(0f, wheel.localEulerAngles.z);
    }

    [Fact]
    public void TheCarDrivesAndSteersFromItsHUD()
    {
        World world = Line(1);
        world.Add("Car", "Buildings", 8f, 0f);
        world.Open();
        Part car = World.Parts("Car").Single();
        // The shift drag puts the car in gear. Holding Gas for one second moves it forward beyond
        // z 1.
        world.Run("click PartsGroup/Car", "drag CarTestHud(Clone)/Shift 940 160 940 320", "down CarTestHud(Clone)/Gas", "wait 1", "up");

        Assert.True(car.Transform.position.z > 1f);
        // With gas held, dragging the wheel turns the car off its starting heading.
        world.Run("down CarTestHud(Clone)/Gas", "drag CarTestHud(Clone)/Wheel 190 160 290 260 320 300", "up", "wait 0.5");
        Assert.NotEqual(0f, car.Transform.rotation.eulerAngles.y);
    }
}
