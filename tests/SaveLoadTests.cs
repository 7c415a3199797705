/*
 * Checks that worlds built or changed through the UI are written to the data folder and read back
 * unchanged, and that nothing is written without a profile. Tests start the menu on a temporary
 * folder and create or pick a profile and world by clicks. They build by dragging part buttons,
 * leave through the home button, and restart the menu to load what was saved. RoundTripTests does
 * the same for a world laid out in code with the World helper: it saves by toggling play mode and
 * reloads by starting BuildScene again.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static World;

public class SaveLoadTests
{
    /// <summary>
    /// The path opens with a quote that callers close after any suffix, so the whole path goes into
    /// a drag command as one quoted argument.
    /// </summary>
    const string Tracks = "\"BuildGUI/Scroll/ButtonPanel(Clone)#3/CreatePartButton(Clone)";
    readonly string data = Directory.CreateTempSubdirectory().FullName;
    Host host;

    /// <summary>
    /// Only parts parented directly under the parts group count.
    /// </summary>
    static Part[] Parts() { return Object.FindObjectsOfType<Part>().Where(p => p.Transform.parent == GameController.PartsGroup).ToArray(); }

    // The menu with one profile, its world at index 'world' chosen.
    void OpenWorld(int world)
    {
        host.Run("click Canvas/Profiles/Slot0", "click Canvas/LevelSelect/Worlds/World" + world, "wait 0.1");
    }

    void StartMenu()
    {
        host = new Host(data, true);
        host.Start("LevelMenu");
    }

    [Fact]
    public void ABuiltWorldComesBackAsItWas()
    {
        StartMenu();
        // The empty slot opens the editor and Done creates the profile. World4, the + slot after
        // the four predefined worlds, then starts a new world.
        host.Run("click Canvas/Profiles/Slot0", "click Canvas/ProfileEditor/Done", "click Canvas/LevelSelect/Worlds/World4", "wait 0.1");
        // Two track pieces are dragged to world points built by At. The snapshot string lists each
        // part's name, position and rotation, sorted so that creation order does not matter.
        host.Run("drag " + Tracks + "\" 1000 440 800 400 " + At(-10f, 10f), "drag " + Tracks + "#1\" 1000 440 800 400 " + At(-10f, 14f));
        string before = string.Join(";", Parts().Select(p => p.name + p.Transform.position + p.Transform.rotation.eulerAngles).OrderBy(s => s));

        // Switching to play mode and going home saves the new world as 1_LEVEL_1 at index 4,
        // together with its preview image.
        host.Run("click GeneralGUI/GameModeToggle", "click GeneralGUI/HomeButton", "wait 0.1");
        Assert.Equal("LevelMenu", SceneManager.GetActiveScene().name);
        Assert.Equal("1_LEVEL_1", UserProfileManager.ActiveProfile.levels[4]);
        Assert.True(WonderIO.FileExists("1_LEVEL_1_PREVIEW.png"));

        // A new host on the same folder starts the menu again and loads the world from disk, so
        // the snapshot comparison checks what was saved.
        StartMenu();
        OpenWorld(4);
        Assert.Equal(before, string.Join(";", Parts().Select(p => p.name + p.Transform.position + p.Transform.rotation.eulerAngles).OrderBy(s => s)));
        Part curve = Parts().Single(p => p.name == "Curve4");
        // The loaded curve is joined to its neighbour, and the second button's counter reads 7.
        Assert.NotNull(curve.snapPoints[0].ConnectedSnapPoint);
        Assert.Equal("7", Host.Find(Tracks.Trim('"') + "#1/Counter/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void APredefinedWorldIsSavedUnderANewNameAndTheProfileKeepsIt()
    {
        StartMenu();
        host.Run("click Canvas/Profiles/Slot0", "click Canvas/ProfileEditor/Done");
        // World1 is a predefined world, and it opens straight into play mode.
        OpenWorld(1);
        Assert.True(GameController.InPlayMode);

        // Going to build mode and back saves the world. Because it is predefined, it is stored as
        // 1_LEVEL_1, which replaces the entry at index 1 and stays selected.
        host.Run("click GeneralGUI/GameModeToggle", "click GeneralGUI/GameModeToggle");

        UserProfile saved = WonderIO.LoadObject<List<UserProfile>>("PROFILES").Single();
        Assert.Equal("1_LEVEL_1", saved.levels[1]);
        Assert.Equal(1, saved.selectedLevelIndex);
        LevelData level = WonderIO.LoadObject<LevelData>("1_LEVEL_1");
        Assert.Equal(6, level.parts.Count);
        // The Curve4 adjustment is -1 and the SwitchRight adjustment is 0.
        Assert.Equal(-1, level.partAmountAdjustments.Single(m => m.partPrefabName == "Curve4").amount);
        Assert.Equal(0, level.partAmountAdjustments.Single(m => m.partPrefabName == "SwitchRight").amount);
    }

    [Fact]
    public void WithoutAProfileNothingIsSaved()
    {
        host = new Host(data, true);
        // BuildScene started directly has no active profile. After play mode is entered,
        // PlayerPrefs.json is the only file allowed in the folder.
        host.Start("BuildScene");
        host.Run("click GeneralGUI/GameModeToggle");
        Assert.True(GameController.InPlayMode);
        Assert.DoesNotContain(Directory.GetFiles(data), f => !f.EndsWith("PlayerPrefs.json"));
    }

    [Fact]
    public void TheDebugButtonDeletesTheAutosave()
    {
        host = new Host(data, true);
        host.Start("BuildScene");
        // The autosave is written after the host starts, so the button has a file to delete.
        WonderIO.SaveObject(new LevelData(), "AUTOSAVE");
        host.Run("click GeneralGUI/DeleteAutoSaveButton");
        Assert.False(WonderIO.FileExists("AUTOSAVE"));
    }
}

public class RoundTripTests
{
    [Fact]
    public void TrainsCargoCharactersAndSwitchesComeBackAsTheyWere()
    {
        // The world is laid out in code: three straights and a switch along z, a station off to
        // one side, and a locomotive at z 4 with two cargo wagons, the second of which is renamed
        // to a passenger wagon.
        World world = new World();
        for (int i = 0; i < 3; i++) world.Track("Straight4", 0f, -4f + 4f * i);
        world.Track("SwitchRight", 0f, 8f);
        world.Add("Station", "Buildings", -8f, 0f);
        PartStateData loco = world.Train(0f, 4f, 2, 0f, "CargoWagon");
        world.Wagon(loco, 1).partPrefabName = "PassengerWagon";
        // The crate goes into slot 0 of the first wagon and the girl into slot 1 of the second.
        // The boy is added to the station only after the scene has started.
        world.Contain(world.Wagon(loco, 0), "Crate", "Cargo", 0);
        world.Contain(world.Wagon(loco, 1), "Girl", "Characters", 1);
        world.Open();
        world.Run("click PartsGroup/SwitchRight");
        Part station = World.Parts("Station").Single();
        Part boy = PartCreator.CreateSpecificCharacter("Boy");
        station.CharacterContainer.characterSlots[0].AddCharacter(boy);
        Vector3 locoAt = World.Parts("Locomotive").Single().Transform.position;

        // Toggling twice saves the world. Both characters are among the contained objects, and the
        // locomotive lists no cargo.
        world.Run("click GeneralGUI/GameModeToggle", "click GeneralGUI/GameModeToggle");
        LevelData saved = WonderIO.LoadObject<LevelData>("5_LEVEL_1");
        Assert.Equal(2, saved.containedObjects.Count(c => c.containedPart.partCategory == "Characters"));
        Assert.Empty(saved.parts.Single(p => p.partPrefabName == "Locomotive").indexesOfContainedCargo);
        // Starting BuildScene again reloads the save. Each assert then compares against the state
        // before saving: the position within 0.1, the wagon order, the cargo, the characters, and
        // the turned switch with its arrow animation.
        world.Host.Start("BuildScene");

        PathingAI train = World.Parts("Locomotive").Single().GetComponent<PathingAI>();
        Assert.True((train.Transform.position - locoAt).magnitude < 0.1f);
        Assert.Equal(new[] { "CargoWagon", "PassengerWagon" }, train.FollowerAIs.Select(f => f.Part.name));
        Assert.Equal("Crate", train.FollowerAIs[0].Part.CargoContainer.GetCargoInSlot(0).name);
        Assert.Single(World.Parts("Girl"));
        Assert.Equal("Girl", train.FollowerAIs[1].Part.CharacterContainer.characterSlots[1].GetCharacter().name);
        Assert.Equal("Boy", World.Parts("Station").Single().CharacterContainer.characterSlots[0].GetCharacter().name);
        Assert.Equal("SnapPointBranch", World.Parts("SwitchRight").Single().snapPoints[0].CurrentPath.to.name);
        Assert.Contains("Turn", World.Shown(Host.Find("PartsGroup/SwitchRight/Arrow").GetComponent<Animator>()));
    }
}
