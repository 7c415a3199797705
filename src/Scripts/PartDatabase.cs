/*
 * Holds the part catalogue, grouped by category, as a Resources asset that is loaded once and
 * cached in a static field. Per-user and per-level modifications are pushed onto every part by
 * ModifyForUser and ModifyForLevel. Later queries filter parts by their ignore flag and by
 * gift-package unlock state. Unlocked gift packages are saved in PlayerPrefs as a pipe-delimited
 * string, and GetPartsInCategory reads it on every call, so an unlock affects later lookups. The
 * locked-part, limited-amount and prefab-name lookups all go through GetPartsInCategory.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PartDatabase : ScriptableObject
{
    private const string giftPackagesPPKey = "GIFT_PACKAGES_PPKEY";
    
    public List<PartCategory> partCategories;

    /// <summary>
    /// When true, GetPartsInCategory returns every non-ignored part and skips the gift-package
    /// check.
    /// </summary>
    private bool ignoreItemAmountAndAvailability;
    
    private static PartDatabase instance;

    public bool IgnoreItemAmountAndAvailability
    {
        get
        {
            return ignoreItemAmountAndAvailability;
        }
        set
        {
            ignoreItemAmountAndAvailability = value;
        }
    }

	public static PartDatabase Instance
	{  
		get {
			// If loading fails or the asset is not a PartDatabase, instance stays null and the
			// next access tries again.
			if(instance == null)
				instance = Resources.Load("PartDatabase") as PartDatabase;
			return instance;
		}
	}
	
	public void ModifyForUser(UserProfile user)
	{
	    // Each part gets exactly one AddUserModification call, with null when the user has no mod
	    // for its prefab name. GetPartModsForCategory must return a dictionary, even an empty one,
	    // for every category name, or ContainsKey throws.
	    for (int categoryIdx = 0; categoryIdx < partCategories.Count; categoryIdx++)
	    {
            Dictionary<string, PartDataUserMod> currentMods = user.GetPartModsForCategory(partCategories[categoryIdx].categoryName);
            string currentPartName;
            for (int partIdx = 0; partIdx < partCategories[categoryIdx].parts.Count; partIdx++)
            {
                currentPartName = partCategories[categoryIdx].parts[partIdx].partPrefabName;
                if (currentMods.ContainsKey(currentPartName))
                {
                    partCategories[categoryIdx].parts[partIdx].AddUserModification(currentMods[currentPartName]);
                }
                else
                {
                    partCategories[categoryIdx].parts[partIdx].AddUserModification(null);
                }
            }
        }
    }
	
	public void ModifyForLevel(LevelData levelData)
	{
        // Without adjustments, AddLevelModification is not called on any part.
        if (levelData.partAmountAdjustments != null && levelData.partAmountAdjustments.Count > 0)
        {
            for (int categoryIdx = 0; categoryIdx < partCategories.Count; categoryIdx++)
            {
                Dictionary<string, PartAmountLevelMod> currentMods = levelData.GetPartAmountModsForCategory(partCategories[categoryIdx].categoryName);
                string currentPartName;
                for (int partIdx = 0; partIdx < partCategories[categoryIdx].parts.Count; partIdx++)
                {
                    currentPartName = partCategories[categoryIdx].parts[partIdx].partPrefabName;
                    if (currentMods.ContainsKey(currentPartName))
                    {
                        partCategories[categoryIdx].parts[partIdx].AddLevelModification(currentMods[currentPartName]);
                    }
                    else
                    {
                        partCategories[categoryIdx].parts[partIdx].AddLevelModification(null);
                    }
                }
            }
        }
	}

    public List<PartData> GetPartsInCategory(string categoryName)
    {
        // After unlocking 3 and then 5, this string is "|3|5|".
        string packages = PlayerPrefs.GetString(giftPackagesPPKey, string.Empty);

        List<PartData> partsReturn = new List<PartData>();
        // Only the first category with a matching name is used, and an unknown name yields an
        // empty list.
        for (int idx = 0; idx < partCategories.Count; idx++)
            if (partCategories[idx].categoryName == categoryName)
            {
                for (int i = 0; i < partCategories[idx].parts.Count; i++)
                    if (!partCategories[idx].parts[i].ignore)
                        if (ignoreItemAmountAndAvailability)
                            partsReturn.Add(partCategories[idx].parts[i]);
                        else
                        {
                            if (partCategories[idx].parts[i].isPartOfGiftPackage)
                            {
                                // Wrapping the name in pipes keeps partial matches out: with
                                // stored "|12|" and packageName "1", the search for "|1|" fails.
                                if (packages.Contains(string.Format("|{0}|", partCategories[idx].parts[i].packageName)))
                                    partsReturn.Add(partCategories[idx].parts[i]);
                            }
                            else
                                partsReturn.Add(partCategories[idx].parts[i]);
                        }

                return partsReturn;
            }

        return new List<PartData>();
    }

    public List<Queue<PartData>> GetAllLockedPartsForUser()
    {
        List<Queue<PartData>> partsReturn = new List<Queue<PartData>>();
        for (int i = 0; i < partCategories.Count; i++)
        {
            Queue<PartData> thisCategoryLockedParts = new Queue<PartData>();
            // A part counts as locked when it is neither available from the start nor unlocked by
            // the user. Categories with no locked parts are left out, so outer indices need not
            // line up with partCategories.
            List<PartData> parts = GetPartsInCategory(partCategories[i].categoryName);
            for (int idx = 0; idx < parts.Count; idx++)
                if (!parts[idx].isAvailableFromStart && !parts[idx].IsUnlockedByUser())
                    thisCategoryLockedParts.Enqueue(parts[idx]);

            if (thisCategoryLockedParts.Count > 0)
                partsReturn.Add(thisCategoryLockedParts);
        }
        return partsReturn;
    }

    public PartData GetPartData(string partPrefabName)
    {
        for (int i = 0; i < partCategories.Count; i++)
        {
            // Searches only the parts GetPartsInCategory returns, so an ignored part, or a part
            // from a package not yet unlocked, gives null.
            List<PartData> parts = GetPartsInCategory(partCategories[i].categoryName);
            for (int idx = 0; idx < parts.Count; idx++)
                if (parts[idx].partPrefabName == partPrefabName)
                    return parts[idx];
        }

        return null;
    }

    public List<List<PartData>> GetAllPartsWithAmounts()
    {
        List<List<PartData>> partsReturn = new List<List<PartData>>();
        for (int i = 0; i < partCategories.Count; i++)
        {
            List<PartData> thisCategoryPartsWithAmount = new List<PartData>();
            // Empty categories are skipped here too, so outer indices need not match category
            // order.
            List<PartData> parts = GetPartsInCategory(partCategories[i].categoryName);
            for (int idx = 0; idx < parts.Count; idx++)
                if (!parts[idx].amountIsUnlimited)
                    thisCategoryPartsWithAmount.Add(parts[idx]);

            if (thisCategoryPartsWithAmount.Count > 0)
                partsReturn.Add(thisCategoryPartsWithAmount);
        }
        return partsReturn;
    }

    public string GetCategory(Part part)
    {
        // Removes "Flipped" wherever it appears, so "WheelFlipped" becomes "Wheel". The search
        // then covers the raw part lists, ignored parts included.
        string currentName = part.GameObject.name;
        if (currentName.Contains("Flipped"))
            currentName = currentName.Replace("Flipped", string.Empty);
         
        for (int catIdx = 0; catIdx < partCategories.Count; catIdx++)
            for (int i = 0; i < partCategories[catIdx].parts.Count; i++)
                if (partCategories[catIdx].parts[i].partPrefabName == currentName)
                    return partCategories[catIdx].categoryName;
        
        Debug.LogWarning("Couldn't find " + currentName + " in any part category!");
        return string.Empty;
    }

    public void UnlockGiftPackage(int forGameVersion)
    {
        string packagesAfterUnlock = PlayerPrefs.GetString(giftPackagesPPKey, string.Empty);            
        // The first unlock adds a leading pipe: empty then 3 gives "|3|", then 5 gives "|3|5|".
        // Unlocking the same version twice appends it again.
        packagesAfterUnlock += (packagesAfterUnlock.Length == 0 ? "|" : string.Empty) + string.Format("{0}|", forGameVersion);
        PlayerPrefs.SetString(giftPackagesPPKey, packagesAfterUnlock);
        Debug.Log("packagesAfterUnlock: " + packagesAfterUnlock);
    }

    public int[] GetUnlockedPackages()
    {
        string packages = PlayerPrefs.GetString(giftPackagesPPKey, string.Empty);
        Debug.Log("unlockedPackages: " + packages);
        // RemoveEmptyEntries drops the empty pieces around the outer pipes, so "|3|5|" yields [3,
        // 5]. Each entry must parse as an integer, as UnlockGiftPackage writes it.
        string[] packageVersions = packages.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
        int[] unlockedPackages = new int[packageVersions.Length];
        for(int idx = 0; idx < packageVersions.Length; idx++)
            unlockedPackages[idx] = int.Parse(packageVersions[idx]);

        return unlockedPackages;
    }

    public bool IsRecievedPackagesEmpty()
    {
        // True only while nothing has been stored under the key.
        return (PlayerPrefs.GetString(giftPackagesPPKey, string.Empty).Length == 0);
    }

}
