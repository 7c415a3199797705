/*
 * Drives the level menu scene through a scripted host and checks profile slots, the profile
 * editor, world selection, deletion and the Escape key against both the UI and the saved profile
 * list. Each test gets its own temporary data folder. Start builds a host on that folder, writes
 * any given profiles under PROFILES before the scene starts so the menu loads them, then starts
 * LevelMenu. Host.Run takes command strings such as click with a hierarchy path, type, key and
 * wait. Assertions then read UI state back through Host.Find, or saved files through WonderIO.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// xunit builds a new instance for each test, so every test gets a fresh temporary folder and
    /// no saved file carries over from another test.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory().FullName;
    Host host;

    /// <summary>
    /// Profiles are saved after the host is built but before the scene starts, so the menu finds
    /// them as it loads. With no profiles given, nothing is written and the menu starts empty.
    /// </summary>
    Host Start(params UserProfile[] savedProfiles)
    {
        host = new Host(data, true);
        if (savedProfiles.Length > 0)
        {
            WonderIO.SaveObject(new List<UserProfile>(savedProfiles), "PROFILES");
        }
        host.Start("LevelMenu");
        return host;
    }

    /// <summary>
    /// Every profile already lists the four predefined worlds, and extraLevels are appended after
    /// them. An extra world therefore sits at index 4, which is why tests look for it at World4.
    /// </summary>
    static UserProfile Profile(int slot, string name, params string[] extraLevels)
    {
        List<string> levels = new List<string> { "TUTORIAL", "PREDEFINED_1", "PREDEFINED_2", "PREDEFINED_3" };
        levels.AddRange(extraLevels);
        return new UserProfile { slotIndex = slot, userID = 5, userName = name, levels = levels, headSpriteName = "GirlHead1",
            faceSpriteCollectionName = "GirlFace1", bodySpriteCollectionName = "BodyOveralls", userPartDataMods = new List<PartDataUserMod>() };
    }

    /// <summary>
    /// Shorthands for reading a UI text, for checking activeInHierarchy (an object under a hidden
    /// parent counts as inactive), and for loading the profile list stored under a file name.
    /// </summary>
    static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }
    static bool Active(string path) { return Host.Find(path).activeInHierarchy; }
    static List<UserProfile> SavedProfiles(string file = "PROFILES") { return WonderIO.LoadObject<List<UserProfile>>(file); }

    [Fact]
    public void SlotsShowTheSavedProfiles()
    {
        Start(Profile(1, "Mia"));

        // Slot0 has no saved profile and shows its empty placeholder. Slot1 shows the portrait
        // built for Mia, whose head sprite is named by headSpriteName.
        Assert.True(Active("Canvas/Profiles/Slot0/EmptyProfile"));
        Assert.True(Active("Canvas/Profiles/Slot1/ActiveProfile"));
        Assert.Equal("Mia", Text("Canvas/Profiles/Slot1/ActiveProfile/AvatarPortrait(Clone)/Name"));
        Assert.Equal("GirlHead1", Host.Find("Canvas/Profiles/Slot1/ActiveProfile/AvatarPortrait(Clone)/Head").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void MissingProfilesFallBackToTheBackupThenToNone()
    {
        // The main file is made unparseable, so loading has to fall back to PROFILES_BACKUP. The
        // second host on the same folder then finds neither a readable file nor a backup and
        // starts with no profiles.
        host = new Host(data, true);
        WonderIO.SaveObject(new List<UserProfile> { Profile(2, "Backup") }, "PROFILES_BACKUP");
        File.WriteAllText(Path.Combine(data, "PROFILES"), "not json");
        host.Start("LevelMenu");
        Assert.Equal("Backup", UserProfileManager.GetUserProfileInSlot(2).userName);

        File.Delete(Path.Combine(data, "PROFILES_BACKUP"));
        new Host(data, true).Start("LevelMenu");
        Assert.Equal(0, UserProfileManager.GetNrofProfiles());
    }

    [Fact]
    public void CreatingAProfileSavesItAndShowsItInItsSlot()
    {
        Start();
        // Clicking an empty slot opens the editor showing the placeholder name.
        host.Run("click Canvas/Profiles/Slot2");
        Assert.True(Active("Canvas/ProfileEditor"));
        Assert.Equal("Name", Text("Canvas/ProfileEditor/AvatarPortrait/Name"));

        host.Run("click Canvas/ProfileEditor/Done");

        // Done writes both the profile list and its backup, each holding the single new profile in
        // slot 2, and makes that profile active.
        Assert.Equal(2, SavedProfiles().Single().slotIndex);
        Assert.Equal(2, SavedProfiles("PROFILES_BACKUP").Single().slotIndex);
        // activeSelf checks the object's own flag, not whether its parents are shown.
        Assert.True(Host.Find("Canvas/Profiles/Slot2/ActiveProfile").activeSelf);
        Assert.Equal(2, UserProfileManager.ActiveProfile.slotIndex);
    }

    [Fact]
    public void EditingStepsTheAvatarAndTypesTheName()
    {
        Start(Profile(0, "Mia"));
        // The editor is opened from the level select portrait, then heads and bodies are stepped
        // once each and a name is typed. The asserts pin the sprites that one Next step reaches
        // from the starting GirlHead1 and BodyOveralls.
        host.Run("click Canvas/Profiles/Slot0", "click Canvas/LevelSelect/SelectedUser", "click Canvas/ProfileEditor/HeadsNext",
            "click Canvas/ProfileEditor/BodiesNext", "click Canvas/ProfileEditor/Name", "type Olle", "click Canvas/ProfileEditor/Done");

        UserProfile saved = SavedProfiles().Single();
        Assert.Equal("Olle", saved.userName);
        Assert.Equal("BoyHeadDarkSkin1", saved.headSpriteName);
        Assert.Equal("BodyShirtDarkSkin", saved.bodySpriteCollectionName);
        Assert.Equal("BoyHeadDarkSkin1", Host.Find("Canvas/ProfileEditor/AvatarPortrait/Head").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void PickingAProfileOpensItsWorldsAndAWorldLoadsTheGame()
    {
        Start(Profile(0, "Mia", "5_LEVEL_1"));
        // wait 1 lets the camera move down to the level select, where y ends at -12. The profiles
        // view sits at y 0, as the Escape test shows.
        host.Run("click Canvas/Profiles/Slot0", "wait 1");

        Assert.Equal("Mia", UserProfileManager.ActiveProfile.userName);
        Assert.Equal(-12f, Camera.main.transform.position.y, 3);
        // The four predefined worlds show their labels, the extra world shows its own name, and a
        // trailing + slot follows it.
        Assert.Equal(new[] { "Tutorial", "Level1", "Level2", "Level3", "5_LEVEL_1", "+" },
            Enumerable.Range(0, 6).Select(i => Text("Canvas/LevelSelect/Worlds/World" + i + "/Label")));

        string loaded = null;
        // The scene builder is replaced by a recorder, so the scene load requested by the click
        // can be checked without building that scene.
        PlayerLoop.SceneBuilder = scene => loaded = scene;
        host.Run("click Canvas/LevelSelect/Worlds/World2");
        // World2 is index 2 in the profile's level list. It is stored as selectedLevelIndex before
        // BuildScene is requested.
        Assert.Equal(2, UserProfileManager.ActiveProfile.selectedLevelIndex);
        Assert.Equal("BuildScene", loaded);
    }

    [Fact]
    public void DeletingAProfileRemovesItsWorldsAndEmptiesTheSlot()
    {
        Start(Profile(1, "Mia", "5_LEVEL_1"));
        WonderIO.SaveObject(new LevelData(), "5_LEVEL_1");
        // Delete buttons are switched on first, because the editor's trash stays hidden while they
        // are off.
        host.Run("click Canvas/Settings/DeleteButtons", "click Canvas/Profiles/Slot1", "click Canvas/LevelSelect/SelectedUser",
            "click Canvas/ProfileEditor/Trash", "click Canvas/DeleteProfileDialogue/Delete");

        Assert.Empty(SavedProfiles());
        Assert.False(WonderIO.FileExists("5_LEVEL_1"));
        Assert.True(Active("Canvas/Profiles/Slot1/EmptyProfile"));
        Assert.False(Active("Canvas/ProfileEditor"));
    }

    [Fact]
    public void DeletingAWorldRemovesItFromTheProfile()
    {
        Start(Profile(0, "Mia", "5_LEVEL_1"));
        WonderIO.SaveObject(new LevelData(), "5_LEVEL_1");
        host.Run("click Canvas/Profiles/Slot0");
        // World3, a predefined world, shows no trash button.
        Assert.False(Active("Canvas/LevelSelect/Worlds/World3/Trash"));

        // With delete buttons off, the user world's trash opens a dialogue asking to turn them on
        // instead of deleting.
        host.Run("click Canvas/LevelSelect/Worlds/World4/Trash");
        Assert.True(Active("Canvas/TurnOnDeleteButtonsDialogue"));

        host.Run("click Canvas/Settings/DeleteButtons", "click Canvas/LevelSelect/Worlds/World4/Trash", "click Canvas/DeleteWorldDialogue/Delete");
        Assert.False(WonderIO.FileExists("5_LEVEL_1"));
        // After the deletion the profile holds only the four predefined worlds, and index 4 turns
        // into the + slot.
        Assert.Equal(4, SavedProfiles().Single().levels.Count);
        Assert.Equal("+", Text("Canvas/LevelSelect/Worlds/World4/Label"));
    }


    [Fact]
    public void EscapeClosesTheTopDialogueOrScreenAndQuitsOnlyFromTheProfiles()
    {
        Start(Profile(0, "Mia"));
        // The first Escape closes only the topmost delete dialogue and leaves the editor open
        // beneath it.
        host.Run("click Canvas/Settings/DeleteButtons", "click Canvas/Profiles/Slot0", "click Canvas/LevelSelect/SelectedUser",
            "click Canvas/ProfileEditor/Trash", "key Escape");
        Assert.False(Active("Canvas/DeleteProfileDialogue"));
        Assert.True(Active("Canvas/ProfileEditor"));

        // Escape from the editor keeps the typed name: it is saved before the editor closes.
        host.Run("click Canvas/ProfileEditor/Name", "type Ida", "key Escape");
        Assert.Equal("Ida", SavedProfiles().Single().userName);
        Assert.False(Active("Canvas/ProfileEditor"));

        // From the level select, Escape returns to the profiles with the camera back at y 0, and
        // no quit is requested.
        host.Run("wait 1", "key Escape", "wait 1");
        Assert.True(Active("Canvas/Profiles"));
        Assert.Equal(0f, Camera.main.transform.position.y, 3);
        Assert.False(PlayerLoop.QuitRequested);

        // Level select reached by a tap, and again as the menu opens on the way back from a world.
        host.Run("click Canvas/Profiles/Slot0", "wait 1", "key Escape", "wait 1");
        Assert.Equal(0f, Camera.main.transform.position.y, 3);
        host.Start("LevelMenu");
        host.Run("wait 1", "key Escape", "wait 1");
        Assert.Equal(0f, Camera.main.transform.position.y, 3);
        Assert.False(PlayerLoop.QuitRequested);

        // The final Escape on the profiles screen makes Execute return false, unlike the earlier
        // presses that were handled by a dialogue or screen.
        Assert.False(host.Execute("key Escape"));
    }

    [Fact]
    public void TheSlotsTrashFollowsTheStoredSwitchAndDeletesItsProfile()
    {
        // The switch is stored in PlayerPrefs before the host starts, so the menu reads it as on
        // when it builds the slots and shows their trash.
        Application.persistentDataPath = data;
        PlayerPrefs.SetInt("DELETE_BUTTONS_ENABLED", 1);
        Start(Profile(0, "Mia"), Profile(1, "Olle"));
        Assert.True(Active("Canvas/Profiles/Slot1/ActiveProfile/Trash"));

        // The slot trash removes its profile at once, with no dialogue, leaving only Mia saved and
        // slot 1 empty.
        host.Run("click Canvas/Profiles/Slot1/ActiveProfile/Trash");
        Assert.Equal("Mia", SavedProfiles().Single().userName);
        Assert.True(Active("Canvas/Profiles/Slot1/EmptyProfile"));

        // Clicking the settings switch turns it off, and each slot's trash is swapped for its
        // disabled variant.
        host.Run("click Canvas/Settings/DeleteButtons");
        Assert.False(Active("Canvas/Profiles/Slot0/ActiveProfile/Trash"));
        Assert.True(Active("Canvas/Profiles/Slot0/ActiveProfile/TrashDisabled"));
    }

    [Fact]
    public void TheLevelSelectPortraitShowsTheMedalOfAFinishedTutorial()
    {
        // The second profile gets userID 6 so that it differs from Mia's 5. Its tutorial is
        // completed after the host starts, then it is picked through the profile menu button.
        UserProfile done = Profile(1, "Olle");
        done.userID = 6;
        Start(Profile(0, "Mia"), done);
        done.OnCompletedTutorial();
        host.Run("click Canvas/Profiles/Slot0", "click Canvas/LevelSelect/ProfileMenuButton", "click Canvas/Profiles/Slot1");

        Assert.True(Active("Canvas/LevelSelect/SelectedUser/Medal"));
    }

    [Fact]
    public void TheSettingsSwitchShowsTheTrashButtons()
    {
        Start(Profile(0, "Mia"));
        host.Run("click Canvas/Profiles/Slot0", "click Canvas/LevelSelect/SelectedUser");
        Assert.False(Active("Canvas/ProfileEditor/Trash"));

        host.Run("click Canvas/Settings/DeleteButtons");
        Assert.True(Active("Canvas/ProfileEditor/Trash"));
        Assert.False(Active("Canvas/ProfileEditor/TrashDisabled"));
        // The same switch state can also be read through the settings window's static query.
        Assert.True(IxrinixSettingsWindow.AreDeleteButtonsEnabled());
    }
}
