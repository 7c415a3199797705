/*
 * One profile's state for a part, read by PartData: whether it is unlocked, how many are owned,
 * and whether it is new.
 */
using System;

[Serializable]
public class PartDataUserMod
{
    public string partCategoryName;
    public string partPrefabName;
    public bool isUnlocked;
    public int amount;
    public bool isNew;
}
