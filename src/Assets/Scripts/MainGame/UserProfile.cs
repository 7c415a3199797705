/*
 * Holds one player's save data (slot, name, avatar sprite names, level list and inventory mods)
 * and answers questions about its level list. Each entry in levels is a name: "TUTORIAL",
 * "PREDEFINED_n" for a built-in level, or a unique "<userID>_LEVEL_<n>" for a level the player
 * saved. selectedLevelIndex points into that list, and a value equal to levels.Count stands for a
 * level not yet saved. Unique IDs come from counters kept in PlayerPrefs, and level files and
 * previews are read and deleted through WonderIO. The tutorial-completed and medal flags are
 * stored in PlayerPrefs under keys built from userID, not in the profile fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the data of a single user: name, avatar, levels and inventory modifications.
/// </summary>
public class UserProfile
{
    /// <summary>
    /// PlayerPrefs keys for the counters that hand out profile and level IDs; both counters start
    /// at 1.
    /// </summary>
    const string idCounterPPKey = "ID_COUNTER_PPKEY";
    const string levelIDCounterPPKEY = "LEVELID_COUNTER_PPKEY";

    public int slotIndex;
    /// <summary>
    /// Index into levels; a value equal to levels.Count means a new level, which is appended on its
    /// first save.
    /// </summary>
    public int selectedLevelIndex;
    public string userName;
    public int userID;
    public List<string> levels;
    public string bodySpriteCollectionName;
    public string faceSpriteCollectionName;
    public string headSpriteName;
    public int profileJoy;
    public int profileLevel;
    public List<PartDataUserMod> userPartDataMods;
    public int positionInLevelMenu;
    public bool canPlaceTrains;

    public static UserProfile CreateEmptyProfile()
    {
        UserProfile profile = new UserProfile();
        profile.selectedLevelIndex = 0;
        profile.profileJoy = 0;
        profile.profileLevel = 1;
        profile.userName = Localization.Instance.Localize(LocalizationKeys.Name);
        // Each new profile takes the next value of the profile counter, so created profiles get
        // IDs 1, 2, 3 and so on.
        profile.userID = GetUniqueID();
        profile.levels = new List<string>();
        profile.levels.Add("TUTORIAL");
        // With nrofPredefinedLeves at 3 the list becomes TUTORIAL, PREDEFINED_1, PREDEFINED_2,
        // PREDEFINED_3, which puts the tutorial at index 0 where OnCompletedTutorial expects it.
        for (int i = 1; i <= UserProfileManager.nrofPredefinedLeves; i++)
        {
            profile.levels.Add("PREDEFINED_" + i.ToString());
        }
        profile.userPartDataMods = new List<PartDataUserMod>();
        profile.positionInLevelMenu = 0;

        // The int overload of Random.Range excludes 100, so the values 0 to 99 include 50 even
        // numbers and each flag is an even split.
        bool isGirl = Random.Range(0, 100) % 2 == 0;
        bool darkSkin = Random.Range(0, 100) % 2 == 0;
        Debug.Log("Is girl: " + isGirl + " with dark skin: " + darkSkin);
        if (isGirl)
        {
            profile.headSpriteName = AvatarAssetsDatabase.GetRandomGirlHeadAssetName(darkSkin);
            profile.faceSpriteCollectionName = AvatarAssetsDatabase.GetRandomGirlFaceAssetName();
        }
        else
        {
            profile.headSpriteName = AvatarAssetsDatabase.GetRandomBoyHeadAssetName(darkSkin);
            profile.faceSpriteCollectionName = AvatarAssetsDatabase.GetAvatarFaceSpriteCollectionName(AvatarAssetsDatabase.GetRandomFaceAssetIndex());
        }
        // The same darkSkin value picks both the head and the body, so a new avatar's skin tones
        // match.
        profile.bodySpriteCollectionName = AvatarAssetsDatabase.GetAvatarBodySpriteCollectionName(AvatarAssetsDatabase.GetRandomBodyAssetIndex(), darkSkin);
        profile.canPlaceTrains = false;
        return profile;
    }

    public void AddTutorial()
    {
        // Puts the tutorial back at the front, which shifts every other level index up by one.
        levels.Insert(0, "TUTORIAL");
    }

    public void DeleteAllSaveData()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            // A level's preview is looked for only when its level file exists; built-in levels
            // that have no file are skipped.
            if (WonderIO.FileExists(levels[i], string.Empty))
            {
                WonderIO.DeleteFile(levels[i], string.Empty);
                string previewFileName = BuildPreviewFileName(levels[i]);
                if (WonderIO.FileExists(previewFileName, string.Empty))
                {
                    WonderIO.DeleteFile(previewFileName, string.Empty);
                }
            }
        }
    }

    public bool DeleteLevel(int levelIndex)
    {
        if (levelIndex >= 0 && levelIndex < levels.Count)
        {
            if (WonderIO.FileExists(levels[levelIndex], string.Empty))
            {
                // The preview name is built before RemoveAt because after the removal this index
                // points to a different level.
                string previewFileName = BuildPreviewFileName(levels[levelIndex]);
                WonderIO.DeleteFile(levels[levelIndex], string.Empty);
                levels.RemoveAt(levelIndex);
                if (WonderIO.FileExists(previewFileName, string.Empty))
                {
                    WonderIO.DeleteFile(previewFileName, string.Empty);
                }
                // Returns true only when a saved file existed; a built-in level with no file stays
                // in the list and the method returns false.
                return true;
            }
            Debug.LogWarning("File does not exist " + levels[levelIndex]);
        }
        else
        {
            Debug.LogWarning("wrong level index: " + levelIndex + " nrof levels: " + levels.Count);
        }
        return false;
    }

    public bool IsTutorial(int levelIndex)
    {
        if (levelIndex < levels.Count && levelIndex >= 0)
        {
            return levels[levelIndex] == "TUTORIAL";
        }
        return false;
    }

    public bool IsPredefinedLevel(int levelIndex)
    {
        if (levelIndex < levels.Count && levelIndex >= 0)
        {
            return levels[levelIndex].Contains("PREDEFINED");
        }
        return false;
    }

    public bool IsNewLevel(int levelIndex)
    {
        // One past the last entry stands for a level that has not been saved yet.
        if (levelIndex == levels.Count)
        {
            return true;
        }
        return false;
    }

    public string GetPredefinedLevelName(int levelIndex)
    {
        if (levelIndex < levels.Count && levelIndex >= 0 && levels[levelIndex].Contains("PREDEFINED"))
        {
            // "PREDEFINED_2" splits into "PREDEFINED" and "2", which gives "Level2", the resource
            // name loaded under Levels.
            string[] nameParts = levels[levelIndex].Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);
            int levelNumber = int.Parse(nameParts[1]);
            return "Level" + levelNumber;
        }
        return string.Empty;
    }

    public void PrintLevels()
    {
        Debug.Log("---------LEVELS---------------");
        for (int i = 0; i < levels.Count; i++)
        {
            Debug.Log(i + " " + levels[i]);
        }
    }

    public Texture2D GetLevelPreview(string levelName)
    {
        string previewName = levelName + "_PREVIEW";
        Texture2D preview = WonderIO.LoadImage(previewName, string.Empty);
        return preview;
    }

    public LevelData GetSelectedLevelData()
    {
        if (selectedLevelIndex >= 0 && selectedLevelIndex < levels.Count)
        {
            // A saved file takes priority over the built-in resource, so a level the player saved
            // is loaded from disk.
            if (WonderIO.FileExists(levels[selectedLevelIndex], string.Empty))
            {
                return WonderIO.LoadObject<LevelData>(levels[selectedLevelIndex], string.Empty);
            }
            LevelDataWrapper wrapper = null;
            // Without a file, the tutorial and the predefined levels fall back to their Resources
            // assets, and any other name returns null.
            if (levels[selectedLevelIndex] == "TUTORIAL")
            {
                wrapper = Resources.Load("Levels/Tutorial") as LevelDataWrapper;
            }
            else if (levels[selectedLevelIndex].Contains("PREDEFINED"))
            {
                wrapper = Resources.Load("Levels/" + GetPredefinedLevelName(selectedLevelIndex)) as LevelDataWrapper;
            }
            if (wrapper != null)
            {
                return wrapper.levelData;
            }
        }
        else
        {
            // Any index out of range, such as a new level at levels.Count, loads a random map: 0
            // to 49 divided by 10, plus 1, gives 1 to 5, so 37 becomes Map4.
            int mapNumber = Random.Range(0, 50);
            mapNumber = mapNumber / 10 + 1;
            LevelDataWrapper randomMap = Resources.Load("Levels/Map" + mapNumber.ToString()) as LevelDataWrapper;
            return randomMap.levelData;
        }
        return null;
    }

    public bool CanSaveSelectedLevel()
    {
        return selectedLevelIndex >= 0;
    }

    public void OnWillSaveSelectedLevel()
    {
        if (selectedLevelIndex >= 0 && selectedLevelIndex < levels.Count)
        {
            // Tutorial and predefined entries do not contain "LEVEL", so saving one of them
            // replaces its entry with a unique name and the save gets its own file name.
            if (!levels[selectedLevelIndex].Contains("LEVEL"))
            {
                levels[selectedLevelIndex] = GetUniqueLevelName();
            }
        }
        else if (selectedLevelIndex == levels.Count)
        {
            // A new level at levels.Count is appended under a fresh name, so selectedLevelIndex
            // then points at it.
            levels.Add(GetUniqueLevelName());
        }
    }

    public string GetSelectedLevelName()
    {
        if (selectedLevelIndex >= 0 && selectedLevelIndex < levels.Count)
        {
            return levels[selectedLevelIndex];
        }
        return string.Empty;
    }

    static int GetUniqueID()
    {
        // Returns the stored value and stores the next one, so the first call gives 1 and leaves
        // 2; Save writes the new value to disk straight away.
        int id = PlayerPrefs.GetInt(idCounterPPKey, 1);
        PlayerPrefs.SetInt(idCounterPPKey, id + 1);
        PlayerPrefs.Save();
        return id;
    }

    static int GetUniqueLevelID()
    {
        int id = PlayerPrefs.GetInt(levelIDCounterPPKEY, 1);
        PlayerPrefs.SetInt(levelIDCounterPPKEY, id + 1);
        PlayerPrefs.Save();
        return id;
    }

    public static string BuildPreviewFileName(string levelName)
    {
        return levelName + "_PREVIEW.png";
    }

    public void UpdateInventory()
    {
        // The inventory is rebuilt only when both parts menus exist; otherwise the previous mods
        // are kept.
        if (GameController.BuildModePartsMenu != null && GameController.TrainStallPartsMenu != null)
        {
            userPartDataMods = new List<PartDataUserMod>();
            userPartDataMods.AddRange(GameController.BuildModePartsMenu.GetUserInventoryData());
            userPartDataMods.AddRange(GameController.TrainStallPartsMenu.GetUserInventoryData());
        }
    }

    public Dictionary<string, PartDataUserMod> GetPartModsForCategory(string categoryName)
    {
        Dictionary<string, PartDataUserMod> mods = new Dictionary<string, PartDataUserMod>();
        for (int i = 0; i < userPartDataMods.Count; i++)
        {
            if (userPartDataMods[i].partCategoryName == categoryName)
            {
                // Mods are keyed by prefab name; on a duplicate the first entry is kept and a
                // warning is logged.
                if (!mods.ContainsKey(userPartDataMods[i].partPrefabName))
                {
                    mods.Add(userPartDataMods[i].partPrefabName, userPartDataMods[i]);
                }
                else
                {
                    Debug.LogWarning("Mods already contains key: " + userPartDataMods[i].partPrefabName + " WAIIIII?!½");
                }
            }
        }
        return mods;
    }

    public void OnCompletedTutorial()
    {
        // Replaces the tutorial entry at index 0 with a unique name so the finished tutorial is
        // saved as the player's own level.
        levels[0] = GetUniqueLevelName();
        selectedLevelIndex = 0;
        PlayerPrefs.SetInt("TUTORIAL_COMPLETED_" + userID.ToString(), 1);
    }

    public string GetUniqueLevelName()
    {
        int levelID = GetUniqueLevelID();
        // With userID 7 and level counter value 12 this gives "7_LEVEL_12".
        string levelName = userID + "_LEVEL_" + levelID;
        Debug.Log("---------------------GET UNIQUE LEVEL ID: " + levelName);
        return levelName;
    }

    public bool HascompletedTutorial
    {
        // Read from PlayerPrefs by userID, so this flag is kept apart from the saved profile list.
        get { return PlayerPrefs.GetInt("TUTORIAL_COMPLETED_" + userID.ToString(), 0) == 1; }
    }

    public bool HasBeenAwardedMedal
    {
        get { return PlayerPrefs.GetInt("TUTORIAL_MEDAL_" + userID.ToString(), 0) == 1; }
    }

    public void OnAwardedMedal()
    {
        PlayerPrefs.SetInt("TUTORIAL_MEDAL_" + userID.ToString(), 1);
    }
}
