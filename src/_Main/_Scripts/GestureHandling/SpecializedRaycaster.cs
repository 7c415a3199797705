using System;
using UnityEngine;

/// <summary>Finds, under the pointer, the closest part that has a free slot for a dragged character.</summary>
public class SpecializedRaycaster : MonoBehaviour
{
    public static SpecializedRaycaster Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public Part RaycastSceneForClosestPartWithAvailableCharacterSlot(Part character, Vector2 screenPosition)
    {
        throw new NotImplementedException("SpecializedRaycaster: issue 7");
    }
}
