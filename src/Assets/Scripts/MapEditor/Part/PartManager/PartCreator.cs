using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes parts from their prefabs (Resources Parts/&lt;category&gt;/&lt;name&gt;): by PartDatabase name, from saved state data,
/// flipped, or as characters and consumables. A made part is named after its prefab and initialized.
/// </summary>
public static class PartCreator
{
    private const string charactersCategory = "Characters";

    public static Part Create(string prefabName, string category, Vector3 position)
    {
        GameObject prefab = Resources.Load("Parts/" + category + "/" + prefabName) as GameObject;
        GameObject partObject = UnityEngine.Object.Instantiate(prefab, position, prefab.transform.rotation, GameController.PartsGroup);
        partObject.name = prefabName;
        Part part = partObject.GetComponent<Part>();
        part.category = category;
        part.IsFlipped = prefabName.EndsWith("Flipped");
        part.Init();
        return part;
    }

    public static Part Create(PartStateData partStateData, LevelData levelData, Transform parent)
    {
        Part part = Create(partStateData.partPrefabName, partStateData.partCategory, partStateData.position.ConvertToVector3());
        part.Transform.rotation = partStateData.rotation.ConvertToQuaternion();
        part.Transform.SetParent(parent, true);
        part.ApplyStateData(partStateData, levelData);
        return part;
    }

    /// <summary>The mirrored twin of a part (Name and NameFlipped), where the part is.</summary>
    public static Part CreateFlipped(Part part)
    {
        string name = part.CleanName;
        string flippedName = name.EndsWith("Flipped") ? name.Substring(0, name.Length - "Flipped".Length) : name + "Flipped";
        Part flipped = Create(flippedName, part.category, part.Transform.position);
        flipped.Transform.rotation = part.Transform.rotation;
        return flipped;
    }

    /// <summary>One of the people (not the animals) of the Characters category.</summary>
    public static Part CreateRandomCharacter()
    {
        List<string> people = new List<string>();
        foreach (PartData data in PartDatabase.Instance.GetPartsInCategory(charactersCategory))
        {
            GameObject prefab = Resources.Load("Parts/" + charactersCategory + "/" + data.partPrefabName) as GameObject;
            if (!prefab.GetComponent<Character>().isAnimal)
            {
                people.Add(data.partPrefabName);
            }
        }
        return CreateSpecificCharacter(people[UnityEngine.Random.Range(0, people.Count)]);
    }

    public static Part CreateSpecificCharacter(string prefabName)
    {
        return Create(prefabName, charactersCategory, Vector3.zero);
    }

    /// <summary>The item a consumable cargo hands out (Parts/Consumables/&lt;type&gt;), such as hay for an animal.</summary>
    public static Part CreateConsumableItem(ConsumableItemType type, Vector3 position)
    {
        return Create(type.ToString(), "Consumables", position);
    }
}
