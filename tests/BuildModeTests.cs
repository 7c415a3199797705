using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static World;

public class BuildModeTests
{
    /// <summary>
    /// The paths carry quotes for host.Run commands, and Count and Host.Find take them with the
    /// quotes trimmed. Straight, Curve and Switch lie in the same panel and differ only by their #
    /// suffix.
    /// </summary>
    const string Tracks = "\"BuildGUI/Scroll/ButtonPanel(Clone)#3/CreatePartButton(Clone)";
    const string Straight = Tracks + "\"", Curve = Tracks + "#1\"", Switch = Tracks + "#2\"";
    const string Tree = "\"BuildGUI/Scroll/ButtonPanel(Clone)#2/CreatePartButton(Clone)\"";
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own temporary directory.
    /// </summary>
    readonly Host host = new Host(Directory.CreateTempSubdirectory().FullName, true);

    // A new world (no profile): build mode and an empty grid.
    void StartNewWorld()
    {
        host.Start("BuildScene");
    }

    // Drags a part out of the tray to the world point (x, z).
    void DragOut(string button, float x, float z)
    {
        // The numbers after the button are the screen points of the drag, ending over the world
        // point (x, z).
        host.Run("drag " + button + " 1000 440 800 400 " + At(x, z));
    }

    /// <summary>
    /// Positions count as equal within a distance of 0.01.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }
    static string Count(string button) { return Host.Find(button.Trim('"') + "/Counter/Text").GetComponent<Text>().text; }

    [Fact]
    public void StartingAWorldLoadsItsPartsAndTheTrayAmounts()
    {
        UserProfile profile = new UserProfile { levels = new List<string> { "TUTORIAL", "PREDEFINED_1" }, selectedLevelIndex = 1,
            userPartDataMods = new List<PartDataUserMod> { new PartDataUserMod { partCategoryName = "Tracks", partPrefabName = "Curve4", amount = 10 } } };
        UserProfileManager.ActiveProfile = profile;
        host.Start("BuildScene");

        // Sorted by z, the three straights form a chain: [0] ends on [1], and [2] ends on the
        // curve.
        Part[] straights = Parts("Straight4").OrderBy(p => p.Transform.position.z).ToArray();
        Assert.Equal(3, straights.Length);
        Assert.Same(straights[1].snapPoints[0], straights[0].snapPoints[1].ConnectedSnapPoint);
        Assert.Same(Parts("Curve4")[0].snapPoints[0], straights[2].snapPoints[1].ConnectedSnapPoint);
        Assert.True(GameController.InPlayMode);
        // The profile mod raises the curves to 10, and the level's one placed curve leaves 9,
        // against 8 in a new world.
        Assert.Equal("9", Count(Curve));

        // Index 2 lies past the two listed levels, and the world started then is in build mode
        // with trees.
        profile.selectedLevelIndex = 2;
        host.Start("BuildScene");
        Assert.True(GameController.InBuildMode);
        Assert.NotEmpty(Parts("Tree"));
    }

    [Fact]
    public void TheTrayHasATabPerCategoryAndTabsSwitch()
    {
        StartNewWorld();
        Assert.True(Host.Find("BuildGUI/Scroll/ButtonPanel(Clone)#3").activeSelf);
        Assert.Equal("8", Count(Curve));
        // The straight's counter is hidden while the curve's shows 8.
        Assert.False(Host.Find(Straight.Trim('"') + "/Counter").activeSelf);

        host.Run("click BuildGUI/Tabs/Nature");

        Assert.False(Host.Find("BuildGUI/Scroll/ButtonPanel(Clone)#3").activeSelf);
        GameObject nature = Host.Find("BuildGUI/Scroll/ButtonPanel(Clone)#2");
        Assert.True(nature.activeSelf);
        Assert.Equal(new Color(0f, 0f, 0f, 0.5f), nature.transform.GetChild(2).GetComponent<CreatePartButton>().iconImage.color);
        Assert.Equal("PartsMenuFrameGreen", GameController.BuildModePartsMenu.menuBorderImage.sprite.name);
    }

    [Fact]
    public void APartDraggedOutOfTheTrayIsPlacedOnTheGrid()
    {
        StartNewWorld();
        DragOut(Curve, 3.3f, -0.6f);

        Part curve = Parts("Curve4").Single();
        // The drop point (3.3, -0.6) lands on the grid point (4, 0, 0), and the tray count drops
        // from 8 to 7.
        Near(new Vector3(4f, 0f, 0f), curve.Transform.position);
        Assert.Equal("7", Count(Curve));
    }

    [Fact]
    public void TrackSnapsToTheMatchingFreeEnd()
    {
        StartNewWorld();
        DragOut(Straight, 0f, 0f);
        // The curve is dropped near the straight's free end and snaps onto it at (0, 0, 4).
        DragOut(Curve, 0.4f, 4.3f);

        Part straight = Parts("Straight4").Single(), curve = Parts("Curve4").Single();
        Assert.Same(curve.snapPoints[0], straight.snapPoints[1].ConnectedSnapPoint);
        Near(new Vector3(0f, 0f, 4f), curve.Transform.position);

        // This straight attaches to the curve's far end and is turned 90 degrees to follow it.
        DragOut(Straight, 5.5f, 6.8f);
        Part second = Parts("Straight4").Single(p => p != straight);
        Assert.Same(curve.snapPoints[1], second.snapPoints[0].ConnectedSnapPoint);
        Assert.Equal(90f, second.Transform.rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void ADropOntoAnotherPartIsRefused()
    {
        StartNewWorld();
        DragOut(Straight, 0f, 0f);
        host.Run("click BuildGUI/Tabs/Nature");
        DragOut(Tree, 0f, 0.5f);
        host.Run("wait 0.1");
        // The tree overlaps the straight, so nothing is placed and the tray keeps all 3 trees.
        Assert.Empty(Parts("Tree"));
        Assert.Equal("3", Count(Tree));

        DragOut(Tree, 6f, 0f);
        // Moving the placed tree onto the straight is refused too, and it stays at (6, 0, 0).
        host.Run("drag PartsGroup/Tree " + At(3f, 0f) + " " + At(0f, 0f), "wait 0.1");
        Near(new Vector3(6f, 0f, 0f), Parts("Tree").Single().Transform.position);
    }

    [Fact]
    public void TappingRotatesAFreePartAndFlipsASnappedOne()
    {
        StartNewWorld();
        DragOut(Straight, 0f, 0f);
        host.Run("click PartsGroup/Straight4");
        Assert.Equal(90f, Parts("Straight4").Single().Transform.rotation.eulerAngles.y, 3);
        host.Run("click PartsGroup/Straight4");

        DragOut(Curve, 0.4f, 4.3f);
        // Tapping the snapped curve swaps it for Curve4Flipped, which stays on the straight. The
        // tray count stays at 7, so the swap takes nothing from the tray.
        host.Run("click PartsGroup/Curve4", "wait 0.1");

        Part flipped = Parts("Curve4Flipped").Single();
        Assert.Empty(Parts("Curve4"));
        Assert.Same(Parts("Straight4").Single(), flipped.snapPoints[0].ConnectedSnapPoint.Part);
        Near(new Vector3(-4f, 0f, 6f), flipped.snapPoints[1].Position);
        Assert.Equal("7", Count(Curve));

        // A turn that would put the curve's end onto a tree is passed over.
        host.Run("click BuildGUI/Tabs/Nature");
        DragOut(Tree, -10f, -4f);
        host.Run("click BuildGUI/Tabs/Tracks");
        DragOut(Curve, -12.7f, -0.6f);
        host.Run("click PartsGroup/Curve4");
        // The curve turns 180 degrees, because the 90 degree turn is passed over.
        Assert.Equal(180f, Parts("Curve4").Single().Transform.rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void APartDroppedOnTheTrayIsDeletedAndCountedBack()
    {
        StartNewWorld();
        DragOut(Curve, 0f, 0f);
        Assert.Equal("7", Count(Curve));

        // The screen point (1180, 400) is over the tray, and the deleted curve takes the count
        // from 7 back to 8.
        host.Run("drag PartsGroup/Curve4 900 400 1180 400", "wait 0.1");

        Assert.Empty(Parts("Curve4"));
        Assert.Equal("8", Count(Curve));

        // A new world's tree, whose tab was never opened.
        UserProfileManager.ActiveProfile = new UserProfile { levels = new List<string> { "TUTORIAL" }, selectedLevelIndex = 1, userPartDataMods = new List<PartDataUserMod>() };
        host.Start("BuildScene");
        Assert.Equal("2", Count(Tree));
        host.Run("drag PartsGroup/Tree 900 400 1180 400", "wait 0.1");
        // The count must still go from 2 to 3 although the Nature panel was never shown.
        Assert.Equal("3", Count(Tree));
    }

    [Fact]
    public void TheTrayCountStaysWithinItsLimits()
    {
        StartNewWorld();
        DragOut(Switch, -8f, 0f);
        DragOut(Switch, 8f, 0f);
        DragOut(Switch, 0f, 8f);
        // Only two switches are placed from the tray, and the empty counter's text is hidden.
        Assert.Equal(2, Parts("SwitchRight").Length);
        Assert.False(Host.Find(Switch.Trim('"') + "/Counter/Text").activeSelf);

        CreatePartButton button = Host.Find(Switch.Trim('"')).GetComponent<CreatePartButton>();
        // Amounts stay between 0 and 2: 0 + 5 gives 2, and 2 - 5 gives 0.
        button.AdjustItemAmount(5);
        Assert.Equal("2", Count(Switch));
        button.AdjustItemAmount(-5);
        Assert.Equal("0", Count(Switch));
    }

    [Fact]
    public void TheBuildCameraPansWithinItsBoundsAndPinchZooms()
    {
        StartNewWorld();
        host.Run("drag BuildCamera 640 360 600 360 500 360");
        float panned = Camera.main.transform.position.x;
        Assert.True(panned > 2f);

        // Repeated long drags must not carry the camera past x = 30.
        host.Run("drag BuildCamera 640 360 100 360 1000 360 100 360 1000 360 100 360 1000 360 100 360", "wait 2");
        Assert.True(Camera.main.transform.position.x < 30f);

        // The second finger held at (500, 360) makes the drag a pinch, which ends at an
        // orthographic size of 5.
        host.Run("down BuildCamera 500 360", "drag BuildCamera 640 360 700 360 800 360", "up");
        Assert.Equal(5f, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void HoldingAPartAtTheScreenEdgeScrollsTheCamera()
    {
        StartNewWorld();
        DragOut(Straight, 0f, 0f);
        // The part is held at screen x = 40 for 60 frames, long enough to scroll the camera left
        // and carry the part past x = -10.
        string hold = string.Join(" ", Enumerable.Repeat("40 360", 60));
        host.Run("drag PartsGroup/Straight4 300 360 100 360 " + hold);

        Assert.True(Camera.main.transform.position.x < -3f);
        Assert.True(Parts("Straight4").Single().Transform.position.x < -10f);
    }

    [Fact]
    public void APressGoesToThePartUnderItOrElseToTheBuildCamera()
    {
        StartNewWorld();
        DragOut(Straight, 0f, 0f);

        // With the camera at x = 0, the screen centre is over the straight at the origin, so the
        // drag moves the part and not the camera.
        host.Run("drag BuildCamera 640 360 " + At(8f, 0f), "wait 0.1");
        Near(new Vector3(8f, 0f, 0f), Parts("Straight4").Single().Transform.position);
        Assert.Equal(0f, Camera.main.transform.position.x, 3);

        // The straight now stands at x = 8, so the same press finds no part and pans the camera.
        host.Run("drag BuildCamera 640 360 600 360 500 360");
        Assert.True(Camera.main.transform.position.x > 2f);
        Near(new Vector3(8f, 0f, 0f), Parts("Straight4").Single().Transform.position);
    }

    [Fact]
    public void EscapeInTheGameGoesBackToTheMenu()
    {
        StartNewWorld();
        host.Run("key Escape", "wait 0.1");
        Assert.Equal("LevelMenu", SceneManager.GetActiveScene().name);
    }
}
