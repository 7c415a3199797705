using System.Collections.Generic;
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
        Object.FindObjectOfType<CameraManager>().Init();
    }

    /// <summary>
    /// Writes every placed part (the parts they hold go with them) and what the tray has left to the selected level's file,
    /// and the profile with its inventory; with savePreview, the level's preview picture too.
    /// </summary>
    public static void AutoSave(bool savePreview)
    {
        UserProfile profile = UserProfileManager.ActiveProfile;
        if (profile == null || !profile.CanSaveSelectedLevel())
        {
            return;
        }
        profile.OnWillSaveSelectedLevel();

        LevelData levelData = new LevelData();
        foreach (Transform group in new[] { GameController.PartsGroup, GameController.VehiclesGroup })
        {
            foreach (Transform child in group)
            {
                Part part = child.GetComponent<Part>();
                if (part != null && part.PartMover != null && !part.PartMover.IsPickedUp)
                {
                    levelData.parts.Add(part.GetPartStateData(levelData));
                }
            }
        }
        AddTrayAdjustments(levelData);

        string levelName = profile.GetSelectedLevelName();
        WonderIO.SaveObject(levelData, levelName);
        if (savePreview)
        {
            Texture2D preview = TakePreview(Screen.width / 4, Screen.height / 4);
            WonderIO.SaveImagePNG(preview, levelName + "_PREVIEW");
            Object.Destroy(preview);
        }
        profile.UpdateInventory();
        UserProfileManager.SaveUserProfile(profile, false);
    }

    // The world as the build camera sees it, rendered into a texture and read back.
    private static Texture2D TakePreview(int width, int height)
    {
        Camera camera = CameraManager.GetCameraMatchingGameState(GameState.BuildMode);
        RenderTexture target = new RenderTexture(width, height, 24);
        camera.targetTexture = target;
        camera.Render();
        RenderTexture.active = target;
        Texture2D preview = new Texture2D(width, height);
        preview.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        preview.Apply();
        camera.targetTexture = null;
        RenderTexture.active = null;
        Object.Destroy(target);
        return preview;
    }

    // What a level takes from the tray: for each limited part, minus the number the level holds.
    private static void AddTrayAdjustments(LevelData levelData)
    {
        Dictionary<string, PartAmountLevelMod> mods = new Dictionary<string, PartAmountLevelMod>();
        foreach (List<PartData> category in PartDatabase.Instance.GetAllPartsWithAmounts())
        {
            foreach (PartData data in category)
            {
                mods[data.partPrefabName] = new PartAmountLevelMod { partCategoryName = data.partCategory, partPrefabName = data.partPrefabName };
                levelData.partAmountAdjustments.Add(mods[data.partPrefabName]);
            }
        }
        List<PartStateData> placed = new List<PartStateData>(levelData.parts);
        for (int i = 0; i < levelData.containedObjects.Count; i++)
        {
            placed.Add(levelData.containedObjects[i].containedPart);
        }
        for (int i = 0; i < placed.Count; i++)
        {
            PartAmountLevelMod mod;
            if (mods.TryGetValue(placed[i].partPrefabName.Replace("Flipped", string.Empty), out mod))
            {
                mod.amount--;
            }
        }
    }
}
