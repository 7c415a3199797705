/*
 * Adapts the generic PartMover drag cycle to characters: pickup, move and drop are forwarded to
 * the Character component, and slot and ground tests decide where the character lands. While
 * dragging in play mode, currentDropSlot tracks the slot under the pointer and tells containers to
 * open or close roofs and fronts as the pointer enters or leaves. In build mode, the
 * forbidden-action marker shows when there is neither a slot nor free ground. A drop tries a slot
 * first, then free ground, and finally falls back to Character.OnCantDropCharacter, and tutorial
 * events are raised on pickup and drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterMover : PartMover {

    CharacterSlot currentDropSlot;

    public override void Init(Part initializer) {
        base.Init(initializer);

        // Characters can be dragged in play and build mode but not in the train garage.
        movableInPlayMode       = true;
        movableInBuildMode      = true;
        movableInTrainGarageMode = false;
    }

    public override void OnPickUp(PointerEventData eventData) {
        if(GameController.InBuildMode && part.Character.Slot != null) {
            part.Transform.rotation = Quaternion.identity;
        }

        // Character.OnPickUp makes the old slot open its roof or front, so tracking starts from
        // that slot. The first move away from it then closes the opening again.
        currentDropSlot = part.Character.Slot;
        part.Character.OnPickUp();

        if (Tutorial.TutorialInProgress) {
            TutorialEventManager.ThrowPickedUpCharacterEvent();
        }
    }

    public override void OnMove(PointerEventData eventData) {
        CharacterSlot emptySlot = CheckForEmptySlotUnderCharacter(eventData);

        if(GameController.InPlayMode) {

            // Open and close calls happen only when the slot under the pointer changes, not on
            // every move event.
            if(emptySlot != currentDropSlot) {

                if(currentDropSlot != null) {
                    currentDropSlot.CharacterContainer.OnHoverOverSlot(currentDropSlot, true);
                }

                if(emptySlot != null) {
                    emptySlot.CharacterContainer.OnHoverOverSlot(emptySlot, false);
                }

                currentDropSlot = emptySlot;
            }
        }
        else if(GameController.InBuildMode) {
            Vector3 dropPosition;

            // World bounds are not enforced here, while the drop check uses the default of true.
            // The position found is discarded.
            ForbiddenActionVisualizer.Show(emptySlot == null && !CheckForEmptyGroundUnderCharacter(eventData, out dropPosition, false));
        }
    }

    public override void OnDrop(PointerEventData eventData) {
        CharacterSlot dropSlot = CheckForEmptySlotUnderCharacter(eventData);

        part.ShowShadow(true);

        if (dropSlot != null) {
           part.Character.OnDropInSlot(dropSlot);
        } else {
            Vector3 dropPosition;
            bool emptyGround = CheckForEmptyGroundUnderCharacter(eventData, out dropPosition);
            // The ground test has already moved the part to dropPosition while checking it.
            if (emptyGround ) {
                part.Character.OnDropOnGround(dropPosition);
            }
            else {
                part.Character.OnCantDropCharacter();
            }
        }

        if(Tutorial.TutorialInProgress) {
            if(dropSlot == null) {
                TutorialEventManager.ThrowPutDownCharacterEvent(null);
            }
            else {
                TutorialEventManager.ThrowPutDownCharacterEvent(dropSlot.CharacterContainer.Part);
            }
        }
    }

    public override bool IgnoreCollisionWith( Part otherPart ) 
    {
        // Containers that could seat this character are not treated as collisions, so dragging
        // over one doesn't count as overlap.
        if( otherPart.IsCharacterContainer && otherPart.CharacterContainer.CanContain( part ) ) {
            return true;
        }
        return false;
    }

    protected override bool ShouldFocusOnCameraViewInsteadOfZoom(out CameraView view) {
        view = null;

        // IF inside remote control vehicle, row restaurant etc
        if(part.Character.Slot != null) {
            Part container = part.Character.Slot.CharacterContainer.Part;
            // A seated character whose container has a camera view focuses that view instead of
            // zooming.
            if(container.HasCameraView) {
                view = container.CameraView;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if there is an empty slot under the drag position
    /// </summary>
    CharacterSlot CheckForEmptySlotUnderCharacter(PointerEventData eventData)
    {
        CharacterSlot dropSlot = null;

        if (eventData != null)
        {
            // The local part is the container found by the raycast, and this.part is the dragged
            // character. The raycast picks the container, and the container picks its slot nearest
            // the pointer.
            Part part = SpecializedRaycaster.Instance.RaycastSceneForClosestPartWithAvailableCharacterSlot(this.part, eventData.position);
            if(part != null ) {
                dropSlot = part.CharacterContainer.GetClosestEmptySlotFittingCharacter(eventData.position, this.part.Character);
            }
        }

        return dropSlot;
    }

    private bool CheckForEmptyGroundUnderCharacter(PointerEventData eventData, out Vector3 emptySpot, bool enforceWorldBounds = true)
    {
        if (eventData != null)
        {
            // With no event data, the current position counts as free without any collision test.
            return CheckForEmptyGroundUnderCharacter(eventData.position, out emptySpot, enforceWorldBounds);
        }
        else
        {
            emptySpot = part.Transform.position;
            return true;
        }
    }

    private bool CheckForEmptyGroundUnderCharacter(Vector3 screenPoint, out Vector3 emptySpot, bool enforceWorldBounds)
    {
        emptySpot = Vector3.zero;
        Vector3 partScreenPosition = Camera.main.WorldToScreenPoint(part.Transform.position);
        // The spot on the grid under the character's own screen position is tried first. The
        // pointer's spot is used only if that spot is occupied.
        emptySpot = WorldGrid.GetWorldPositionOnGridPlane(Camera.main, partScreenPosition);

        if (enforceWorldBounds) {
            emptySpot = WorldGrid.GetPositionWithinPlacementBounds(emptySpot);
        }

        if (IsPositionFree(emptySpot)) {
            return true;
        }

        emptySpot = WorldGrid.GetWorldPositionOnGridPlane(Camera.main, screenPoint);
        if (enforceWorldBounds)
        {
            emptySpot = WorldGrid.GetPositionWithinPlacementBounds(emptySpot);
        }

        return IsPositionFree(emptySpot);
    }

    private bool IsPositionFree(Vector3 groundPosition)
    {
        bool freeSpace = false;
        
        if( part.DetectsCollision ) {
            // Testing moves the character to the candidate spot, so its transform stays at the
            // last position tested. A part that doesn't detect collisions is never reported free.
            part.Transform.position = groundPosition;

            if( GameController.InPlayMode ) {
                part.Transform.rotation = Quaternion.identity;
                part.Transform.localScale = Vector3.one;
            }

            // Free means the collision detector reports no overlapping parts at that spot.
            freeSpace = part.CollisionDetector.CheckForOverlappingParts().Count == 0;
        }

        return freeSpace;
    }

    protected override void SetEventTarget()
    {
        eventTarget = part;
        
        // IF inside Remote Control Vehicle, Rowing Restaurant
        if (part.Character.Slot != null) {
            Part container = part.Character.Slot.CharacterContainer.Part;
			// In the garage, or in build mode when the container belongs to a train set, pointer
			// events go to the container rather than the seated character.
			if (GameController.InTrainGarageMode) {
				eventTarget = container;
			} else if (GameController.InBuildMode && TrainSetButton.IsPartOfSet(container)) {
				eventTarget = container;
			}
        }
    }
}
