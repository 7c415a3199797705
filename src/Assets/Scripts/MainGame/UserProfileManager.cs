/*
 * Keeps the list of all profiles and the active one in a lazily created singleton that survives
 * scene loads. The first access to Instance builds its GameObject and loads the list from the main
 * file, then from the backup, and starts with an empty list if both fail. Every static method goes
 * through Instance. Saves and deletions rewrite the whole list to the main file and, when that
 * succeeds, to the backup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads, saves and deletes the user profiles and keeps track of the active one.
/// </summary>
public class UserProfileManager : MonoBehaviour
{
    public const int nrofPredefinedLeves = 3;
    public const int nrofRandomMaps = 5;
    const string profilesSaveFile = "PROFILES";
    const string profilesSaveFileBackup = "PROFILES_BACKUP";

    List<UserProfile> profiles;
    UserProfile activeProfile;

    static UserProfileManager instance = null;
    public static UserProfileManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject managerObject = new GameObject("UserProfileManager");
                instance = managerObject.AddComponent<UserProfileManager>();
                DontDestroyOnLoad(managerObject);
                if (!instance.TryLoadProfiles(profilesSaveFile) && !instance.TryLoadProfiles(profilesSaveFileBackup))
                {
                    instance.profiles = new List<UserProfile>();
                }
            }
            return instance;
        }
    }

    bool TryLoadProfiles(string fileName)
    {
        profiles = WonderIO.LoadObject<List<UserProfile>>(fileName, string.Empty);
        if (profiles == null)
        {
            return false;
        }
        return true;
    }

    public static UserProfile ActiveProfile
    {
        get { return Instance.activeProfile; }
        set { Instance.activeProfile = value; }
    }

    public static void SaveUserProfile(UserProfile profile, bool throwEvent)
    {
        // A profile not yet in the list is added once; saving one already in the list only
        // rewrites the list.
        if (!Instance.profiles.Contains(profile))
        {
            Instance.profiles.Add(profile);
        }
        // The backup is written only after the main save succeeds, so a failed main write leaves
        // the last backup untouched.
        if (WonderIO.SaveObject<List<UserProfile>>(Instance.profiles, profilesSaveFile, string.Empty))
        {
            WonderIO.SaveObject<List<UserProfile>>(Instance.profiles, profilesSaveFileBackup, string.Empty);
        }
        if (throwEvent)
        {
            // Raised whether or not the file write succeeded.
            GameEventManager.ThrowSavedProfileEvent(profile);
        }
    }

    public static void DeleteUserProfile(UserProfile profile)
    {
        IxrinixAnalytics.DeletedProfile();
        // Level files are deleted first, while the profile still lists them.
        profile.DeleteAllSaveData();
        Instance.profiles.Remove(profile);
        if (WonderIO.SaveObject<List<UserProfile>>(Instance.profiles, profilesSaveFile, string.Empty))
        {
            WonderIO.SaveObject<List<UserProfile>>(Instance.profiles, profilesSaveFileBackup, string.Empty);
        }
    }

    public static UserProfile GetUserProfileInSlot(int slotIndex)
    {
        for (int i = 0; i < Instance.profiles.Count; i++)
        {
            if (Instance.profiles[i].slotIndex == slotIndex)
            {
                return Instance.profiles[i];
            }
        }
        return null;
    }

    public static int GetNrofProfiles()
    {
        return Instance.profiles.Count;
    }
}
