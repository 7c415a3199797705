/*
 * Drag behaviour for cargo: movable in train garage mode, never in build mode, and in play mode
 * only for consumable cargo. SetEventTarget points drag events at the cargo itself, except in play
 * mode, where a consumable that can move creates a new consumable item, hands events to it and
 * throws the picked-up event. On drop it looks for a cargo container first straight below the
 * cargo, then under the pointer, and adds the cargo there. If no container is found or the
 * container refuses, the cargo part is destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CargoMover : PartMover
{
    public override void Init(Part initializer)
    {
        base.Init(initializer);

        movableInTrainGarageMode = true;
        movableInBuildMode = false;

        // Only cargo with a consumable item type can be moved in play mode.
        movableInPlayMode = this.Part.Cargo.consumableItemType != ConsumableItemType.None;
    }

    protected override void SetEventTarget()
    {
        eventTarget = part;

        if (GameController.InPlayMode)
        {
            if (this.Part.Cargo.consumableItemType != ConsumableItemType.None)
            {
                if (IsMoveableInPlayMode())
                {
                    Vector3 position = part.Transform.position;
                    // The new item becomes the drag target, so the cargo part itself is not the
                    // one dragged.
                    eventTarget = PartCreator.CreateConsumableItem(part.Cargo.consumableItemType, position);

					GameEventManager.ThrowOnPickedUpConsumableItemEvent(this.Part.Cargo.consumableItemType);
                }
            }
        }
    }

    public override void OnDrop(PointerEventData eventData)
    {
        // The first search casts straight down from the cargo's own position.
        Part dropTarget = GetDropTarget(part.Transform.position);
        if (dropTarget == null)
        {
            // The fallback casts a main-camera ray through the pointer.
            dropTarget = GetDropTarget(Camera.main.ScreenPointToRay(eventData.position));
        }

        if (dropTarget != null && dropTarget.CargoContainer.TryAddCargo(part))
        {
            return;
        }

        // Reached when no container is found or TryAddCargo refuses, for example on a type
        // mismatch, or when every slot is full outside garage mode.
        GameObject.Destroy(part.GameObject);
    }

    private Part GetDropTarget(Vector3 raycastOrigin)
    {
        Part bestTarget = null;
        Part target = null;

        // RaycastAll returns hits in no guaranteed order, so the first container found in the
        // array wins, not necessarily the nearest.
        RaycastHit[] hits = Physics.RaycastAll(raycastOrigin, Vector3.down, 200f);
        for (int i = 0; i < hits.Length; i++)
        {
            target = ReferenceManager.GetPart(hits[i].collider);

            if (target != null && target.IsCargoContainer)
            {
                bestTarget = target;
                break;
            }
        }

        return bestTarget;
    }

    private Part GetDropTarget(Ray ray)
    {
        Part bestTarget = null;
        Part target = null;

        RaycastHit[] hits = Physics.RaycastAll(ray, 200f);
        for (int i = 0; i < hits.Length; i++)
        {
            target = ReferenceManager.GetPart(hits[i].collider);

            if (target != null && target.IsCargoContainer)
            {
                // On the pointer path, cargo that is also a character container drops only when it
                // is empty; the first container hit ends the search either way.
                if((part.IsCharacterContainer && part.CharacterContainer.IsEmpty()) || !part.IsCharacterContainer) 
                {
                    bestTarget = target;
                }
                
                break;
            }
        }

        return bestTarget;
    }
}
