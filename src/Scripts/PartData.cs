using System;
using UnityEngine;

/// <summary>
/// A part in the PartDatabase: its prefab, tray icon and amount, and the profile's and the level's changes to them
/// (the profile's total and unlocks, the level's adjustment of what is left in the tray).
/// </summary>
[Serializable]
public class PartData
{
    public string partPrefabName;
    public string partCategory;
    public Sprite menuIcon;
    public bool ignore;
    public bool isPartOfGiftPackage;
    public string packageName;
    public bool isAvailableFromStart = true;
    public bool amountIsUnlimited = true;
    public int amount;

    [NonSerialized]
    private PartDataUserMod userMod;
    [NonSerialized]
    private PartAmountLevelMod levelMod;

    public void AddUserModification(PartDataUserMod mod)
    {
        userMod = mod;
    }

    public void AddLevelModification(PartAmountLevelMod mod)
    {
        levelMod = mod;
    }

    public bool IsUnlockedByUser()
    {
        return userMod != null && userMod.isUnlocked;
    }

    public bool IsNew()
    {
        return userMod != null && userMod.isNew;
    }

    /// <summary>How many the profile owns.</summary>
    public int GetUserModifiedAmount()
    {
        return userMod != null ? userMod.amount : amount;
    }

    /// <summary>How many are left in the tray in this level; below zero where the level holds more than the profile owns.</summary>
    public int GetLevelModifiedAmount()
    {
        return GetUserModifiedAmount() + (levelMod != null ? levelMod.amount : 0);
    }
}
