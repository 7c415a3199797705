using System;
using System.Collections.Generic;

/// <summary>A world: its parts' state data, the parts held by other parts, and the level's own tray amounts.</summary>
[Serializable]
public class LevelData
{
    public List<PartStateData> parts = new List<PartStateData>();
    public List<ContainedPartStateData> containedObjects = new List<ContainedPartStateData>();
    public List<PartAmountLevelMod> partAmountAdjustments = new List<PartAmountLevelMod>();

    /// <summary>Keeps the contained part's data and returns the index it is kept under.</summary>
    public int AddContainedPartStateData(ContainedPartStateData containedPartStateData)
    {
        containedObjects.Add(containedPartStateData);
        return containedObjects.Count - 1;
    }

    public ContainedPartStateData GetContainedPartState(int index)
    {
        if (index >= 0 && index < containedObjects.Count)
        {
            return containedObjects[index];
        }
        return null;
    }

    public Dictionary<string, PartAmountLevelMod> GetPartAmountModsForCategory(string categoryName)
    {
        Dictionary<string, PartAmountLevelMod> mods = new Dictionary<string, PartAmountLevelMod>();
        for (int i = 0; i < partAmountAdjustments.Count; i++)
        {
            if (partAmountAdjustments[i].partCategoryName == categoryName)
            {
                mods[partAmountAdjustments[i].partPrefabName] = partAmountAdjustments[i];
            }
        }
        return mods;
    }
}
