using System;
using UnityEngine;

/// <summary>Makes parts from their prefabs (by PartDatabase name, from saved state data, flipped, or as characters and consumables).</summary>
public static class PartCreator
{
    public static Part Create(string prefabName, string category, Vector3 position)
    {
        throw new NotImplementedException("PartCreator.Create: issue 4");
    }

    public static Part Create(PartStateData partStateData, LevelData levelData, Transform parent)
    {
        throw new NotImplementedException("PartCreator.Create: issue 4");
    }

    public static Part CreateFlipped(Part part)
    {
        throw new NotImplementedException("PartCreator.CreateFlipped: issue 4");
    }

    public static Part CreateRandomCharacter()
    {
        throw new NotImplementedException("PartCreator.CreateRandomCharacter: issue 7");
    }

    public static Part CreateSpecificCharacter(string prefabName)
    {
        throw new NotImplementedException("PartCreator.CreateSpecificCharacter: issue 7");
    }

    public static Part CreateConsumableItem(ConsumableItemType type, Vector3 position)
    {
        throw new NotImplementedException("PartCreator.CreateConsumableItem: issue 7");
    }
}
