/*
 * Casts a ray 1000 units long from the main camera through the screen point. It returns the
 * nearest hit part that is not the character itself and whose character container accepts it, or
 * null if there is none.
 */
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
        Part closest = null;
        float closestDistance = float.MaxValue;
        // RaycastAll returns hits in no set order, which is why the closest distance is tracked as
        // the loop runs.
        foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(screenPosition), 1000f))
        {
            Part part = ReferenceManager.GetPart(hit.collider);
            if (part != null && part != character && part.IsCharacterContainer && part.CharacterContainer.CanPlaceCharacter(character.Character) && hit.distance < closestDistance)
            {
                closest = part;
                closestDistance = hit.distance;
            }
        }
        return closest;
    }
}
