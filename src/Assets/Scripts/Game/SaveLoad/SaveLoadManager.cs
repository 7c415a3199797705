using System;
using UnityEngine;

/// <summary>
/// Opens the world of the selected level (its parts, the profile's and the level's tray amounts, the cameras)
/// and writes it to its file with the profile.
/// </summary>
public static class SaveLoadManager
{
    /// <summary>Called when the game scene starts, before the trays are made.</summary>
    public static void LoadSelectedLevel()
    {
        UserProfile profile = UserProfileManager.ActiveProfile;
        LevelData levelData = profile != null ? profile.GetSelectedLevelData() : null;
        if (profile != null)
        {
            PartDatabase.Instance.ModifyForUser(profile);
        }
        if (levelData != null)
        {
            PartDatabase.Instance.ModifyForLevel(levelData);
            for (int i = 0; i < levelData.parts.Count; i++)
            {
                PartCreator.Create(levelData.parts[i], levelData, GameController.PartsGroup);
            }
        }
        UnityEngine.Object.FindObjectOfType<CameraManager>().Init();
    }

    public static void AutoSave(bool savePreview)
    {
        throw new NotImplementedException("SaveLoadManager.AutoSave: issue 9");
    }
}
