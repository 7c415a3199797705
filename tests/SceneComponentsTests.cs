/*
 * Each test opens a fresh World in its field initializer, so every test starts from the default
 * scene. Time moves through wait commands or through direct PlayerLoop.Frame calls with a fixed
 * step. Results are read from components found by hierarchy path with Get, and animator checks go
 * through Shown.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>The scene components with rules of their own: the fade, the guide, the cheat button, the loading cover, the effects.</summary>
public class SceneComponentsTests
{
    /// <summary>
    /// xunit builds the class once per test, so this initializer opens a new world for each one.
    /// </summary>
    readonly World world = new World().Open();

    static T Get<T>(string path) { return Host.Find(path).GetComponent<T>(); }

    [Fact]
    public void TheFadeRunsItsAlphaToTheEndThenLetsTapsThroughAndCallsBack()
    {
        int completed = 0;
        // The fade runs from alpha 1 to 0 over 1 second in black. At 0.5 s the alpha is about half
        // and the image still blocks raycasts.
        Fade.FadeScreen(1f, 0f, 1f, new Color(0f, 0f, 0f), () => completed++);
        Image image = Get<Image>("FadeCanvas(Clone)/Image");
        world.Run("wait 0.5");
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Assert.True(image.raycastTarget);
        // A second fade while one runs is ignored.
        Fade.FadeScreen(0f, 1f, 1f, Color.white, () => completed += 10);
        // By 1.2 s the first fade has ended: its callback ran once and the second callback never
        // ran. The image no longer catches taps, and its red stays 0, because the ignored white
        // fade never started.
        world.Run("wait 0.7");
        Assert.Equal(1, completed);
        Assert.False(image.raycastTarget);
        Assert.Equal(0f, image.color.r);
    }

    [Fact]
    public void TheGuideWavesWhenTappedAndShowsASpeechBubbleForItsTime()
    {
        Animator animator = Get<Animator>("GeneralGUI/Guide/Character");
        // Tapping the joy meter does not make the guide wave; tapping the guide does.
        world.Run("click GeneralGUI/JoyMeter");
        Assert.DoesNotContain("Wave", Shown(animator));
        world.Run("click GeneralGUI/Guide");
        Assert.Contains("Wave", Shown(animator));

        // A 2 second bubble spawns its prefab under the guide and sets the animator flag, which is
        // cleared once the time has passed.
        GameEventManager.ThrowCharacter2DShowSpeechBubbleEvent("TutorialBubbleDragTrain", 2f);
        Assert.NotNull(Host.Find("GeneralGUI/Guide/SpeechBubble/TutorialBubbleDragTrain(Clone)"));
        Assert.Contains("SpeachBubble", Shown(animator));
        world.Run("wait 2.1");
        Assert.False(animator.GetBool("SpeachBubble"));
    }

    [Fact]
    public void ThreeQuickTapsShowTheCheatAndTheNextTogglesEveryPartUnlocked()
    {
        const string cheat = "GeneralGUI/ItemUnlockCheatButton";
        // Taps 0.5 and 0.6 s apart do not count as three quick taps, so the text stays empty; a
        // null text is read as empty too. Three taps with no wait between them show the label, and
        // a fourth tap turns on ignoring item amounts and hides the button.
        world.Run("click " + cheat, "wait 0.5", "click " + cheat, "wait 0.6", "click " + cheat);
        Assert.Equal("", Get<Text>(cheat + "/Text").text ?? "");
        world.Run("wait 1", "click " + cheat, "click " + cheat, "click " + cheat);
        Assert.Equal("Set All Items Unlocked", Get<Text>(cheat + "/Text").text);
        world.Run("click " + cheat);
        Assert.True(PartDatabase.Instance.IgnoreItemAmountAndAvailability);
        Assert.Equal(0f, Get<Image>(cheat).color.a);
        // The flag lives on the shared PartDatabase instance, so it is reset here to keep later
        // tests unaffected.
        PartDatabase.Instance.IgnoreItemAmountAndAvailability = false;
    }

    [Fact]
    public void InTheGarageAPinchZoomsAndTheHomeButtonLeavesItElsewhereItGoesToTheMenu()
    {
        world.Run("click GeneralGUI/GameModeToggle", "click GeneralGUI/TrainGarageButton", "wait 1.5");
        Assert.Equal(GameState.TrainGarageMode, GameController.CurrentGameState);
        // One pointer is held at 600 while a second is dragged from 700 to 720, moving away from
        // it. The garage camera's orthographic size drops below 10.
        world.Run("down GeneralGUI 600 360", "drag GeneralGUI 700 360 720 360", "up");
        Assert.True(Get<Camera>("TrainStallCamera").orthographicSize < 10f);
        world.Run("click TrainStallGUI/HomeButton", "wait 1.5");
        Assert.NotEqual(GameState.TrainGarageMode, GameController.CurrentGameState);
        Assert.Equal("BuildScene", SceneManager.GetActiveScene().name);
        UserProfile profile = UserProfileManager.ActiveProfile;
        // The active profile is given avatar sprite names before the home button loads the menu,
        // which draws portraits from those names.
        profile.headSpriteName = "GirlHead1"; profile.faceSpriteCollectionName = "GirlFace1"; profile.bodySpriteCollectionName = "BodyOveralls";
        world.Run("click GeneralGUI/HomeButton", "wait 0.5");
        Assert.Equal("LevelMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheLoadingCoverFadesAway()
    {
        // The cover starts mostly opaque and after 1.1 s settles at alpha 0.01.
        CanvasRenderer cover = Get<CanvasRenderer>("LoadingBarOverlay/FadePanel");
        Assert.InRange(cover.GetAlpha(), 0.5f, 1f);
        world.Run("wait 1.1");
        Assert.Equal(0.01f, cover.GetAlpha(), 3);
    }

    [Fact]
    public void TheRobotRunsOnAlongItsPathBothWaysAndTheWaterFlows()
    {
        Transform robot = Host.Find("Scenery/Robot").transform;
        BezierTraveler traveler = robot.GetComponent<BezierTraveler>();
        // Over the changes of curve, forwards and then backwards, it moves on in steps with no jump.
        foreach (float speed in new[] { 0.4f, -0.4f })
        {
            traveler.targetSpeed = speed;
            float travelled = 0f, longestStep = 0f;
            // Each pass runs 300 frames of Host.FrameTime. More than 40 units travelled with no
            // step over 0.5 means the robot kept moving across curve joins without jumping.
            for (int frame = 0; frame < 300; frame++)
            {
                Vector3 before = robot.position;
                PlayerLoop.Frame(Host.FrameTime);
                travelled += Vector3.Distance(before, robot.position);
                longestStep = Mathf.Max(longestStep, Vector3.Distance(before, robot.position));
            }
            Assert.True(travelled > 40f);
            Assert.True(longestStep < 0.5f);
        }

        // After one second the water texture offset has moved 0.1 in x and 0.05 in y.
        Material water = Host.Find("Scenery/Pond").GetComponent<UnityEngine.Renderer>().material;
        Vector2 offset = water.GetTextureOffset("_MainTex");
        world.Run("wait 1");
        Vector2 flowed = water.GetTextureOffset("_MainTex") - offset;
        Assert.Equal(0.1f, flowed.x, 2);
        Assert.Equal(0.05f, flowed.y, 2);
    }

    [Fact]
    public void APlaneHasTwoTrianglesOfItsSizeItsColourAndAThinCollider()
    {
        // For a 2 by 3 plane, vertex 2 is the corner at (2, 3, 0), the triangles are 0-3-2 and
        // 0-2-1, and the collider measures 4 by 6 and is 0.1 thick.
        GameObject plane = PlaneMaker.CreatePlane("Shadow", Color.red, new Vector3(1f, 2f, 3f), new Vector3(90f, 0f, 0f), new Vector2(2f, 3f));
        Mesh mesh = plane.GetComponent<MeshFilter>().mesh;
        Assert.Equal("Shadow", plane.name);
        Assert.Equal(new Vector3(2f, 3f, 0f), mesh.vertices[2]);
        Assert.Equal(new[] { 0, 3, 2, 0, 2, 1 }, mesh.triangles);
        Assert.Equal(new Vector3(4f, 6f, 0.1f), plane.GetComponent<BoxCollider>().size);
        Assert.Equal(Color.red, plane.GetComponent<UnityEngine.Renderer>().material.color);
        Material material = plane.GetComponent<UnityEngine.Renderer>().material;
        Assert.Equal("Unlit/UnlitAlphaWithFade", material.shader.name);
        // Its mesh and material go with it.
        Object.DestroyImmediate(plane);
        // Unity's overloaded == reports destroyed objects as null, so this checks that the mesh
        // and material were destroyed along with the plane.
        Assert.True(material == null && mesh == null);
        // Passing false as the last argument leaves the collider out.
        Assert.Null(PlaneMaker.CreatePlane("Flat", Color.red, Vector3.zero, Vector3.zero, new Vector2(1f, 1f), false).GetComponent<BoxCollider>());
    }

    [Fact]
    public void TheCatmullRomSplinePassesThroughItsInnerPoints()
    {
        Vector3 a = new Vector3(0f, 0f, 0f), b = new Vector3(1f, 0f, 0f), c = new Vector3(2f, 1f, 0f), d = new Vector3(3f, 1f, 0f);
        // At t 0 and t 1 the spline returns the two inner points, b and c. With the float overload
        // and the symmetric inputs 0, 0, 1, 1, t 0.5 gives 0.5.
        Assert.Equal(b, CatmullRom.GetPoint(a, b, c, d, 0f));
        Assert.Equal(c, CatmullRom.GetPoint(a, b, c, d, 1f));
        Assert.Equal(0.5f, CatmullRom.GetPoint(0f, 0f, 1f, 1f, 0.5f), 4);
    }

    [Fact]
    public void TheFrameCounterColoursItsText()
    {
        // 70 frames at 1/60 s read 60.00 FPS in green. 30 frames at 20 FPS turn the text yellow,
        // and 6 frames at 5 FPS turn it red.
        Text fps = Get<Text>("IxrinixAudioManager/FPS");
        for (int i = 0; i < 70; i++) PlayerLoop.Frame(1f / 60f);
        Assert.Equal("60.00 FPS", fps.text);
        Assert.Equal(Color.green, fps.color);
        for (int i = 0; i < 30; i++) PlayerLoop.Frame(1f / 20f);
        Assert.Equal(Color.yellow, fps.color);
        for (int i = 0; i < 6; i++) PlayerLoop.Frame(1f / 5f);
        Assert.Equal(Color.red, fps.color);
    }
}
