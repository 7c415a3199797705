using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Picks a part up, moves it with the pointer and drops it; the subclasses decide what a move and a drop do.</summary>
public abstract class PartMover : PartComponent
{
    protected bool movableInBuildMode = true;
    protected bool movableInPlayMode = false;
    protected bool movableInTrainGarageMode = false;
    protected Transform mTransform;
    protected bool isPickedUp;
    protected int rotationStepIndex;
    protected Vector3 dragDirection;
    protected Part eventTarget;
    protected PickupState pickupState = new PickupState();

    public class PickupState
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;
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

    public bool IsMoveableInPlayMode()
    {
        return movableInPlayMode;
    }

    public static void DestroyCurrentSelectedPart()
    {
        throw new NotImplementedException("PartMover.DestroyCurrentSelectedPart: issue 4");
    }

    public void PickUp(PointerEventData eventData, bool isUnderPressGesture)
    {
        throw new NotImplementedException("PartMover.PickUp: issue 4");
    }

    public void TryReturnToPickupState()
    {
        throw new NotImplementedException("PartMover.TryReturnToPickupState: issue 4");
    }

    protected int GetNextRotationStepIndex(int index)
    {
        return (index + 1) % part.rotationSteps.Length;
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
        eventTarget = part;
    }

    protected virtual bool ShouldFocusOnCameraViewInsteadOfZoom(out CameraView view)
    {
        view = null;
        return false;
    }
}
