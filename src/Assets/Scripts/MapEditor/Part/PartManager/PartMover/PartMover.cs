/*
 * A drag first asks SetEventTarget whether another part should handle it. If so, every drag event
 * is passed on to that part until the drag ends. Otherwise, PickUp saves where the part was, takes
 * the interaction lock and lifts the part. OnDrag then keeps the part under the pointer, and
 * OnEndDrag puts it down and releases the lock through EndHold. The empty virtual hooks let
 * subclasses add their own behaviour at each of these steps.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Picks a part up, moves it with the pointer and drops it; the subclasses decide what a move and a drop do.
/// A drag on a part picks it up in the game states it is movable in; a drop over the tray puts it back in the tray;
/// a drop that overlaps another part returns it to where it was picked up. A tap in build mode flips or rotates it.
/// </summary>
public abstract class PartMover : PartComponent, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// This lock key is held from PickUp until EndHold. While it is held, InteractionLock is
    /// closed, so clicks and new drags are ignored.
    /// </summary>
    private const string dragKey = "PartMover_Drag";
    private const float pickUpHeight = 95f;
    /// <summary>
    /// Outside play mode, a held part is raised to the fixed height pickUpHeight. In play mode it
    /// is lifted only playModeLift above where it was.
    /// </summary>
    private const float playModeLift = 1.5f;

    protected bool movableInBuildMode = true;
    protected bool movableInPlayMode = false;
    protected bool movableInTrainGarageMode = false;
    protected Transform mTransform;
    protected bool isPickedUp;
    protected int rotationStepIndex;
    protected Vector3 dragDirection;
    protected Part eventTarget;
    protected PickupState pickupState = new PickupState();

    /// <summary>
    /// This is set only while a drag is being passed on to another part, and it is cleared in
    /// OnEndDrag.
    /// </summary>
    private GameObject forwardEventTarget;

    public class PickupState
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;
        public bool wasPlaced;
        public bool returnToTrainGarage;
    }

    public override void Init(Part initializer)
    {
        base.Init(initializer);
        mTransform = transform;
    }

    public Vector3 FlatPosition
    {
        get { return new Vector3(mTransform.position.x, 0f, mTransform.position.z); }
    }

    public bool IsPickedUp
    {
        get { return isPickedUp; }
    }

    public bool IsMoveableInPlayMode()
    {
        return movableInPlayMode;
    }

    private bool IsMovableNow()
    {
        return (GameController.InBuildMode && movableInBuildMode) || (GameController.InPlayMode && movableInPlayMode)
            || (GameController.InTrainGarageMode && movableInTrainGarageMode);
    }

    /// <summary>A part still held when the game state changes goes back to the tray.</summary>
    public static void DestroyCurrentSelectedPart()
    {
        Part held = Part.currentSelectedPart;
        // The part is destroyed only if it is actually held. EndHold runs first so the lock and
        // the camera scrolling are released.
        if (held != null && held.PartMover != null && held.PartMover.isPickedUp)
        {
            held.PartMover.EndHold();
            Destroy(held.GameObject);
        }
        Part.currentSelectedPart = null;
    }

    public void PickUp(PointerEventData eventData, bool isUnderPressGesture)
    {
        GameController.InteractionLock.TryLock(dragKey);
        pickupState.position = mTransform.position;
        pickupState.rotation = mTransform.rotation;
        pickupState.parent = mTransform.parent;
        // A part picked up under a press gesture has no earlier place to go back to, so a failed
        // drop destroys it. OnBeginDrag passes false, so a dragged part counts as placed.
        pickupState.wasPlaced = !isUnderPressGesture;
        pickupState.returnToTrainGarage = false;
        isPickedUp = true;
        Part.currentSelectedPart = part;
        // For example, in play mode a part at y 2 rises to 3.5. In build or garage mode it goes to
        // y 95, whatever its height was.
        mTransform.position = new Vector3(mTransform.position.x, GameController.InPlayMode ? mTransform.position.y + playModeLift : pickUpHeight, mTransform.position.z);
        part.ShowShadow(false);
        ForbiddenActionVisualizer.Attach(part);
        OnPickUp(eventData);
    }

    public void TryReturnToPickupState()
    {
        // Returning to the train garage takes priority over both other outcomes. The flag is reset
        // on every pickup.
        if (pickupState.returnToTrainGarage && this is VehicleMover)
        {
            ((VehicleMover)this).ReturnToTrainGarage();
        }
        else if (!pickupState.wasPlaced)
        {
            Destroy(gameObject);
        }
        else
        {
            mTransform.parent = pickupState.parent;
            mTransform.position = pickupState.position;
            mTransform.rotation = pickupState.rotation;
            ApplyStateData(null, null);
        }
    }

    protected int GetNextRotationStepIndex(int index)
    {
        // The index wraps around, so with four rotation steps, index 3 becomes 0.
        return (index + 1) % part.rotationSteps.Length;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that ends a drag, or one made while another interaction holds the lock, does
        // nothing.
        if (eventData.dragging || !GameController.InteractionLock.IsOpen)
        {
            return;
        }
        if (GameController.InBuildMode)
        {
            // Rotating happens only when the part did not flip.
            if (!TryFlip())
            {
                TryRotate();
            }
        }
        else if (GameController.InPlayMode)
        {
            if (part.TrackSwitch != null)
            {
                part.TrackSwitch.Switch();
            }
            if (part.ThievingMonkey != null)
            {
                part.ThievingMonkey.OnClick();
            }
            SetEventTarget();
            Part target = eventTarget != null ? eventTarget : part;
            CameraView view;
            // A camera view chosen by the subclass takes priority over the target's own view. If
            // neither gives a view, the camera stays where it is.
            if (!ShouldFocusOnCameraViewInsteadOfZoom(out view) && target.HasCameraView)
            {
                view = target.CameraView;
            }
            if (view != null)
            {
                CameraManager.SetPlayCameraView(view);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SetEventTarget();
        // Once the drag is handed to another part, forwardEventTarget makes OnDrag and OnEndDrag
        // go to that part as well.
        if (eventTarget != null && eventTarget != part)
        {
            forwardEventTarget = eventTarget.GameObject;
            ExecuteEvents.Execute(forwardEventTarget, eventData, ExecuteEvents.beginDragHandler);
            return;
        }
        if (!isPickedUp && IsMovableNow() && GameController.InteractionLock.IsOpen)
        {
            PickUp(eventData, false);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (forwardEventTarget != null)
        {
            ExecuteEvents.Execute(forwardEventTarget, eventData, ExecuteEvents.dragHandler);
            return;
        }
        if (!isPickedUp)
        {
            return;
        }
        // The pointer is projected onto the grid plane, and only x and z follow it, so the part
        // keeps its lifted height.
        Vector3 pointer = WorldGrid.GetWorldPositionOnGridPlane(Camera.main, eventData.position);
        mTransform.position = new Vector3(pointer.x, mTransform.position.y, pointer.z);
        // The screen delta becomes a direction on the ground: screen x maps to world x, and screen
        // y maps to world z.
        dragDirection = new Vector3(eventData.delta.x, 0f, eventData.delta.y);
        OnMove(eventData);
        if (GameController.InBuildMode)
        {
            BuildModeCameraMover.ScrollAtFixedSpeed(this, dragDirection, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (forwardEventTarget != null)
        {
            ExecuteEvents.Execute(forwardEventTarget, eventData, ExecuteEvents.endDragHandler);
            forwardEventTarget = null;
            return;
        }
        if (!isPickedUp)
        {
            return;
        }
        // The hold ends before the tray check, so the lock is released even when the part is then
        // destroyed.
        EndHold();
        // Outside play mode, dropping the part over the tray's touch shield removes it.
        if (!GameController.InPlayMode && BuildGUI.PointerIsOverTouchShield(eventData))
        {
            Destroy(gameObject);
            return;
        }
        // The part is put back on the grid's ground height before OnDrop runs and before overlaps
        // are checked.
        mTransform.position = new Vector3(mTransform.position.x, WorldGrid.Origin.y, mTransform.position.z);
        part.ShowShadow(true);
        OnDrop(eventData);
        // Only parts that detect collisions are checked. If any part overlaps after the drop, the
        // part goes back to its pickup state.
        if (this != null && part.DetectsCollision && part.CollisionDetector.CheckForOverlappingParts().Count > 0)
        {
            TryReturnToPickupState();
        }
    }

    private void EndHold()
    {
        isPickedUp = false;
        if (GameController.InBuildMode)
        {
            BuildModeCameraMover.StopScrollingAtFixedSpeed();
        }
        ForbiddenActionVisualizer.Detach();
        GameController.InteractionLock.Unlock(dragKey);
    }

    public virtual void OnPickUp(PointerEventData eventData)
    {
    }

    public virtual void OnMove(PointerEventData eventData)
    {
    }

    public virtual void OnDrop(PointerEventData eventData)
    {
    }

    public virtual void OnMovedCamera(Vector3 deltaPosition)
    {
        // Only the ground movement is applied, so the held part keeps its height.
        mTransform.position += new Vector3(deltaPosition.x, 0f, deltaPosition.z);
    }

    public virtual bool TryRotate()
    {
        return false;
    }

    public virtual bool TryFlip()
    {
        return false;
    }

    public virtual bool IgnoreCollisionWith(Part otherPart)
    {
        return false;
    }

    protected virtual void SetEventTarget()
    {
        // By default the part handles its own clicks and drags. A subclass can name another part
        // here to take them instead.
        eventTarget = part;
    }

    protected virtual bool ShouldFocusOnCameraViewInsteadOfZoom(out CameraView view)
    {
        view = null;
        return false;
    }
}
