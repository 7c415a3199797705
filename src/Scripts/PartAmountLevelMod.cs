using System;

/// <summary>A level's own amount of a part in the tray.</summary>
[Serializable]
public class PartAmountLevelMod
{
    public string partCategoryName;
    public string partPrefabName;
    public int amount;
}
