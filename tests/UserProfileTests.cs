/*
 * These tests check how UserProfile reads its level names and how it deletes a saved level.
 * "TUTORIAL", "PREDEFINED_n" and names such as "7_LEVEL_3" each lead to a different kind of level.
 * The assembly attribute turns off parallel runs for the whole test assembly, because tests here
 * and in the tutorial tests set shared static state such as Application.persistentDataPath and
 * UserProfileManager.ActiveProfile.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UserProfileTests
{
    static UserProfile ProfileWithLevels(params string[] levels)
    {
        return new UserProfile { levels = new List<string>(levels) };
    }

    [Fact]
    public void LevelKindsFollowTheLevelNames()
    {
        UserProfile profile = ProfileWithLevels("TUTORIAL", "PREDEFINED_2", "7_LEVEL_3");
        Assert.True(profile.IsTutorial(0));
        Assert.False(profile.IsTutorial(1));
        Assert.True(profile.IsPredefinedLevel(1));
        Assert.False(profile.IsPredefinedLevel(2));
        // "PREDEFINED_2" maps to "Level2"; a level that is not predefined gives an empty string.
        Assert.Equal("Level2", profile.GetPredefinedLevelName(1));
        Assert.Equal(string.Empty, profile.GetPredefinedLevelName(2));
        Assert.False(profile.IsTutorial(3));
        // Indexes 3 and -1 fall outside the list, and both calls give false rather than throwing.
        Assert.False(profile.IsPredefinedLevel(-1));
    }

    [Fact]
    public void OnlyTheIndexPastTheLastLevelIsANewLevel()
    {
        UserProfile profile = ProfileWithLevels("TUTORIAL", "PREDEFINED_1");
        // With two levels, only index 2 (equal to the count) is new; index 1 already exists and
        // index 3 is past it.
        Assert.True(profile.IsNewLevel(2));
        Assert.False(profile.IsNewLevel(1));
        Assert.False(profile.IsNewLevel(3));
    }

    [Fact]
    public void DeleteLevelRemovesASavedWorldAndItsPreview()
    {
        // A fresh temp folder keeps files saved by other tests out of this one.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        UserProfile profile = ProfileWithLevels("TUTORIAL", "7_LEVEL_3");
        WonderIO.SaveObject(new LevelData(), "7_LEVEL_3");
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, UserProfile.BuildPreviewFileName("7_LEVEL_3")), new byte[0]);

        Assert.True(profile.DeleteLevel(1));

        Assert.Equal(new[] { "TUTORIAL" }, profile.levels);
        Assert.False(WonderIO.FileExists("7_LEVEL_3"));
        // The preview name checked here is the one BuildPreviewFileName gave for "7_LEVEL_3".
        Assert.False(WonderIO.FileExists("7_LEVEL_3_PREVIEW.png"));
    }

    [Fact]
    public void DeleteLevelRefusesAWrongIndexOrAWorldWithoutAFile()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        UserProfile profile = ProfileWithLevels("TUTORIAL", "7_LEVEL_3");

        Assert.False(profile.DeleteLevel(2));
        Assert.False(profile.DeleteLevel(-1));
        // Index 2 is past the end, -1 is negative, and index 1 names a world that was never saved;
        // all three give false.
        Assert.False(profile.DeleteLevel(1));
        // The refused calls leave the list unchanged.
        Assert.Equal(2, profile.levels.Count);
    }
}
