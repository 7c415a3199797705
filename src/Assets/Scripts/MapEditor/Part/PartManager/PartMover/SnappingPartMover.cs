/*
 * Moves a track part in build mode by snapping one of its snap points onto a nearby,
 * opposite-facing snap point of another part, falling back to the world grid or world bounds.
 * During a drag, OnMove picks the best pair through GetBestSnapPointMatch and keeps the highlight
 * and ghost preview on it. OnDrop then rotates and shifts the part onto that pair and registers
 * the connection. Rotate and TryFlip adjust an already placed part: Flip replaces it with a
 * flipped copy from PartCreator and hands over this mover's snapping and rotation state, and Step
 * reattaches the part by its next snap point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SnappingPartMover : PartMover
{
    /// <summary>
    /// currentSnapPoint is the other part's snap point being targeted; matchingSnapPoint is this
    /// part's snap point that goes onto it.
    /// </summary>
    protected SnapPoint currentSnapPoint;
    protected SnapPoint matchingSnapPoint;
    /// <summary>
    /// When set, the next TryFlip steps to the next snap point instead of flipping. Flip(false)
    /// sets it and Step clears it, so flip presses alternate between flipping and stepping.
    /// </summary>
    protected bool stepSnapPointOnFlip = false;

    // for pregenerated ShopParts
    protected bool flipOnRotate = false;
    /// <summary>
    /// Counts rotate clicks, wrapping at part.nrofClicksToRotate360; see StepNrofRotations.
    /// </summary>
    protected int nrofRotations = 0;

    public override void Init(Part initializer)
    {
        base.Init(initializer);
        movableInBuildMode = true;
        movableInPlayMode = false;
        movableInTrainGarageMode = false;
    }

    public override void ApplyStateData(PartStateData partStateData, LevelData levelData)
    {
        base.ApplyStateData(partStateData, levelData);
        // Connects restored snap points that land on a facing snap point.
        TrySnapAllPoints();
    }

    public override void OnPickUp(PointerEventData eventData)
    {
        if(GameController.InBuildMode && part.HasSnapPoints)
        {
            // Picking up resets the flip state and breaks every connection of the part before it
            // is dragged.
            stepSnapPointOnFlip = false;

            // for pregenerated ShopParts
            flipOnRotate = false;

            for(int i = 0; i < part.snapPoints.Length; i++)
            {
                SnapPointManager.BreakConnectionsTo(part.snapPoints[i]);
                part.snapPoints[i].Invert(false);
            }
        }
    }

    public override void OnMove(PointerEventData eventData)
    {
        // This local shadows the field, so the newly found target can be compared with the one
        // held before.
        SnapPoint currentSnapPoint;

        GetBestSnapPointMatch(out matchingSnapPoint, out currentSnapPoint, eventData);

        // The highlight and ghost change only when the target changes, not on every move.
        if(currentSnapPoint != this.currentSnapPoint)
        {
            if(this.currentSnapPoint != null)
            {
                this.currentSnapPoint.Highlight(false);
                if(Part.Ghost != null)
                {
                    Part.Ghost.HideGhostTrack();
                }
            }

            this.currentSnapPoint = currentSnapPoint;

            if(this.currentSnapPoint != null)
            {
                this.currentSnapPoint.Highlight(true);
                if(Part.Ghost != null)
                {
                    Part.Ghost.SnapGhostTrack(currentSnapPoint, GetIndexOfMatchingSnapPoint());
                }
            }
        }

        if(Part.Ghost != null && Part.Ghost.IsShowingGhost())
        {
            ForbiddenActionVisualizer.Show(false);
        }
    }

    public override void OnDrop(PointerEventData eventData)
    {
        OnDrop(eventData, false);
    }

    private void OnDrop(PointerEventData eventData, bool ignoreBounds)
    {
        if(GameController.InBuildMode)
        {
            SnapPointManager.RemoveAllHighlights();
        }

        // An invalid ghost placement removes the ghost, asks TryReturnToPickupState to restore the
        // part and skips all snapping.
        if(Part.Ghost != null && Part.Ghost.IsShowingGhost() && !Part.Ghost.IsPositionValid())
        {
            Part.Ghost.RemoveGhostTrack();
            TryReturnToPickupState();
            return;
        }

        // Snap rotates and moves this part so matchingSnapPoint sits on currentSnapPoint, then the
        // pair is registered.
        if(part.HasSnapPoints && currentSnapPoint != null)
        {
            Snap(matchingSnapPoint, currentSnapPoint);
            SnapPointManager.RegisterConnection(matchingSnapPoint, currentSnapPoint);
        }

        // Grid snapping applies only when no snap point was used. ignoreBounds, which Rotate, Step
        // and Flip pass as true, skips clamping to the world bounds.
        if(part.SnapsToGrid && currentSnapPoint == null)
        {
            Vector3 snapPosition = WorldGrid.GetClosestGridPosition(part.gridReferenceTransform.position, ignoreBounds);
            if(!ignoreBounds)
            {
                snapPosition = part.CollisionDetector.GetPlacementPositionWithinWorldBounds(snapPosition);
            }
            Vector3 difference = snapPosition - part.gridReferenceTransform.position;
            mTransform.position += difference;
        }
        else if(!part.SnapsToGrid)
        {
            mTransform.position = WorldGrid.GetPositionWithinBounds(mTransform.position);
        }

        // Connects any further snap points that now touch other track after the move.
        if(part.HasSnapPoints)
        {
            TrySnapAllPoints();
        }

        if(Part.Ghost != null)
        {
            Part.Ghost.RemoveGhostTrack();
        }

        if(Tutorial.TutorialInProgress)
        {
            // Tells the tutorial whether every snap point of the part is now connected.
            TutorialEventManager.ThrowPlacedTrackEvent(part.GetNrofSnappedPoints() == part.snapPoints.Length);
        }
    }

    public override void OnMovedCamera(Vector3 deltaPosition)
    {
        base.OnMovedCamera(deltaPosition);
        // A camera move changes what lies under the part, so the match is recomputed; the null
        // eventData skips the finger-position fallback.
        OnMove(null);
    }

    /// <summary>
    /// Rotates by the part's rotation steps until the two forward vectors face opposite ways (dot
    /// of -1), stopping after at most 12 steps. It then moves the transform onto the target and
    /// shifts it back by mySnapPoint's offset. Example: target at (5,0,0) and mySnapPoint 2 units
    /// ahead along x leaves the transform at (3,0,0), with the point on the target.
    /// </summary>
    public void Snap(SnapPoint mySnapPoint, SnapPoint otherSnapPoint)
    {
        float dot = Vector3.Dot(mySnapPoint.Fwd, otherSnapPoint.Fwd);
        int index = 0;
        
        while(!Mathf.Approximately(dot, -1.0f))
        {
            mTransform.Rotate(Vector3.up, part.rotationSteps[rotationStepIndex]);
            rotationStepIndex = GetNextRotationStepIndex(rotationStepIndex);
            
            dot = Vector3.Dot(mySnapPoint.Fwd, otherSnapPoint.Fwd);
            if(index > 10)
            {
                Debug.LogError("ENDLESS LOOP WARNING: SnappingPartMover.Snap() " + part.gameObject.name);
                break;
            }
            index++;
        }

        mTransform.position = otherSnapPoint.Position;
        Vector3 difference = mySnapPoint.Position - mTransform.position;
        mTransform.position -=  difference;
        mySnapPoint.MatchEndToPoint(otherSnapPoint);
    }

    /// <summary>
    /// Connects each free snap point to a snap point within half the snapping range, but only if
    /// the two face exactly opposite ways.
    /// </summary>
    private void TrySnapAllPoints()
    {
        for(int i = 0; i < part.snapPoints.Length; i++)
        {
            if(part.snapPoints[i].ConnectedSnapPoint == null)
            {
                SnapPoint other = SnapPointManager.GetSnapPointInRangeOf(part.snapPoints[i], WorldGrid.SnappingRange * 0.5f);

                if(other != null)
                {
                    float dot = Vector3.Dot(part.snapPoints[i].Fwd, other.Fwd);

                    if(Mathf.Approximately(dot, -1.0f))
                    {
                        SnapPointManager.RegisterConnection(part.snapPoints[i], other);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects pairs made of one of this part's snap points and a nearby snap point it can be
    /// rotated to face, then returns the best pair. With no candidates it returns false and both
    /// outputs are null.
    /// </summary>
    public bool GetBestSnapPointMatch(out SnapPoint mySnapPoint, out SnapPoint otherSnapPoint, PointerEventData eventData)
    {
        dragDirection.Normalize();

        mySnapPoint = null;
        otherSnapPoint = null;

        List<SnapPointMatch> matches = new List<SnapPointMatch>();

        for(int i = 0; i < part.snapPoints.Length; i++)
        {
            SnapPoint matchingPoint = SnapPointManager.GetSnapPointInRangeOf(part.snapPoints[i], WorldGrid.SnappingRange);

            if(matchingPoint != null && CanRotateToSnap(part.snapPoints[i], matchingPoint))
            {
                // directionMatch is the squared gap between the drag direction and the unit
                // direction from the part's centre to the candidate. For a non-zero drag it is 0
                // when dragging straight at the candidate, 2 at right angles and 4 when dragging
                // away.
                Vector3 snapPositionDifference = matchingPoint.FlatPosition - part.snapPoints[i].FlatPosition;
                Vector3 toMatchingPosition = matchingPoint.FlatPosition - FlatPosition;
                Vector3 directionDifference = (matchingPoint.FlatPosition - FlatPosition);
                Vector3 dragDirectionDifference = dragDirection - directionDifference.normalized;

                SnapPointMatch match = new SnapPointMatch();
                match.snapPoint = matchingPoint;
                match.indexOfMatchingSnapPoint = i;
                match.distanceToSnapPoint = snapPositionDifference.sqrMagnitude;
                match.distanceToMid = toMatchingPosition.sqrMagnitude;
                match.directionMatch = dragDirectionDifference.sqrMagnitude;
                matches.Add(match);
            }
        }
        
        // If none of the part's own snap points is in range, the fallback looks for a snap point
        // near the finger's flattened world position at 1.25 times the range, then pairs it with
        // each of this part's points that can rotate to face it.
        if(matches.Count == 0 && eventData != null)
        {
            Vector3 fingerPosition = Camera.main.ScreenToWorldPoint(eventData.position);
            Vector3 worldFingerPosition = new Vector3(fingerPosition.x, 0, fingerPosition.z);
            SnapPoint matchingPoint = SnapPointManager.GetSnapPointInRangeOf(worldFingerPosition, part, WorldGrid.SnappingRange * 1.25f);

            if(matchingPoint != null)
            {
                for(int i = 0; i < part.snapPoints.Length; i++)
                {
                    if(CanRotateToSnap(part.snapPoints[i], matchingPoint))
                    {
                        Vector3 snapPositionDifference = matchingPoint.FlatPosition - part.snapPoints[i].FlatPosition;
                        Vector3 toMatchingPosition = matchingPoint.FlatPosition - FlatPosition;
                        Vector3 directionDifference = (matchingPoint.FlatPosition - FlatPosition);
                        Vector3 dragDirectionDifference = dragDirection - directionDifference.normalized;

                        SnapPointMatch match = new SnapPointMatch();
                        match.snapPoint = matchingPoint;
                        match.indexOfMatchingSnapPoint = i;
                        match.distanceToSnapPoint = snapPositionDifference.sqrMagnitude;
                        match.distanceToMid = toMatchingPosition.sqrMagnitude;
                        match.directionMatch = dragDirectionDifference.sqrMagnitude;
                        matches.Add(match);
                    }
                }
            }
        }

        if(matches.Count > 0)
        {
            SnapPointMatch[] sortedMatches = matches.ToArray();

            // Sorts by directionMatch first, then by the distance between the two points, then by
            // the distance from the part's centre. For example, a candidate with directionMatch
            // 0.1 beats one with 0.3, even if the second is closer.
            System.Array.Sort(sortedMatches, (match1, match2) => {
                int distanceToSnapPointComparison = match1.distanceToSnapPoint.CompareTo(match2.distanceToSnapPoint);
                int distanceToMidComparison = match1.distanceToMid.CompareTo(match2.distanceToMid);
                int directionMatchComparison = match1.directionMatch.CompareTo(match2.directionMatch);

                if(directionMatchComparison == 0)
                {
                    if(distanceToSnapPointComparison == 0)
                    {
                        return distanceToMidComparison;
                    }
                    else
                    {
                        return distanceToSnapPointComparison;
                    }
                }
                else
                {
                    return directionMatchComparison;
                }
            });

            mySnapPoint = part.snapPoints[sortedMatches[0].indexOfMatchingSnapPoint];
            otherSnapPoint = sortedMatches[0].snapPoint;

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Test-rotates through the rotation steps from the current step index until 360 degrees are
    /// covered, looking for an opposite-facing pair; with 90-degree steps it tries 90, 180, 270 and
    /// 360. The original rotation is restored in every outcome, and rotationStepIndex is left
    /// unchanged.
    /// </summary>
    private bool CanRotateToSnap(SnapPoint myPoint, SnapPoint otherPoint)
    {
        Quaternion orgRotation = mTransform.rotation;
        int index = rotationStepIndex;
        float total = 0;
        float dot = Vector3.Dot(myPoint.Fwd, otherPoint.Fwd);

        if(Mathf.Approximately(dot, -1.0f))
        {
            return true;
        }

        while(total < 360)
        {
            mTransform.Rotate(Vector3.up, part.rotationSteps[index]);
            dot = Vector3.Dot(myPoint.Fwd, otherPoint.Fwd);

            if(Mathf.Approximately(dot, -1.0f))
            {
                mTransform.rotation = orgRotation;
                return true;
            }
            else
            {
                total += part.rotationSteps[index];
                index = GetNextRotationStepIndex(index);
            }
        }

        mTransform.rotation = orgRotation;
        return false;
    }

    public override bool TryRotate()
    {
        if(part.CanRotate)
        {
            Rotate();
            return true;
        }

        return false;
    }

    public override bool TryFlip()
    {
        // Flipping or stepping needs at least one connected snap point and no interaction block.
        if(part.CanFlip && !part.IsInteractionBlocked && part.GetNrofSnappedPoints() >= 1)
        {
            if(stepSnapPointOnFlip)
            {
                Step();
            }
            else
            {
                Flip(false);
            }

            return true;
        }
        return false;
    }

    private void Rotate()
    {
        // Initiate flip call by rotate instead of waiting for a flip button press.
        if(flipOnRotate && part.CanFlip && part.flipAfter360Rotation)
        {
            Flip(true);
        }
        else
        {
            // The part is treated as picked up while OnDrop resnaps it after the rotation step,
            // without clamping to the bounds.
            isPickedUp = true;
            mTransform.Rotate(Vector3.up, part.rotationSteps[rotationStepIndex]);
            OnDrop(null, true);
            isPickedUp = false;

            rotationStepIndex = GetNextRotationStepIndex(rotationStepIndex);
            // Once a full set of rotation clicks has passed, the counter is back at 0, so the next
            // Rotate flips the part instead.
            if(part.flipAfter360Rotation)
            {
                StepNrofRotations();
                if(nrofRotations == 0)
                {
                    flipOnRotate = true;
                }
            }

            if(part.DetectsCollision)
            {
                // If the new orientation overlaps other parts or puts a snap point out of bounds,
                // the part rotates again.
                if(part.CollisionDetector.CheckForOverlappingParts().Count > 0 || !AreAllSnapPointsWithinBounds())
                {
                    Rotate();
                }
            }
        }
    }

    private bool AreAllSnapPointsWithinBounds()
    {
        if(part.HasSnapPoints)
        {
            for(int i = 0; i < part.snapPoints.Length; i++)
            {
                if(!WorldGrid.IsPositionWithinBounds(part.snapPoints[i].Position))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Wraps at part.nrofClicksToRotate360; with 4, successive calls give 1, 2, 3, 0.
    /// </summary>
    public void StepNrofRotations()
    {
        nrofRotations++;

        if(nrofRotations == part.nrofClicksToRotate360)
        {
            nrofRotations = 0;
        }
    }

    private void Step()
    {
        // Breaks all connections and reattaches the part by the snap point after the first
        // connected one, wrapping to 0. With 2 points and point 1 connected, point 0 goes onto the
        // target still held in currentSnapPoint. If that placement overlaps or leaves the bounds,
        // the part is flipped.
        int index = part.GetIndexOfFirstSnappedPoint();

        for(int i = 0; i < part.snapPoints.Length; i++)
        {
            SnapPointManager.BreakConnectionsTo(part.snapPoints[i]);
        }

        stepSnapPointOnFlip = false;

        int otherPointIndex = index + 1;

        if(otherPointIndex >= part.snapPoints.Length)
        {
            otherPointIndex = 0;
        }

        matchingSnapPoint = part.snapPoints[otherPointIndex];
        isPickedUp = true;
        OnDrop(null, true);
        isPickedUp = false;

        if(part.CollisionDetector.CheckForOverlappingParts().Count > 0 || !AreAllSnapPointsWithinBounds())
        {
            Flip(false);
        }
    }

    private void Flip(bool calledFromRotate)
    {
        // Replaces this part with a flipped copy. The old snap points are removed from
        // SnapPointManager, then the copy drops its same-index point onto the point this part was
        // connected to. With a negative index, the copy takes this part's rotation instead. The
        // flip flags and rotation count carry over before this object is destroyed. The copy gets
        // the rotation button if it fits; otherwise it retries by rotating or stepping, depending
        // on the caller.
        part.DetectCollisions(false);
        part.dontThrowEventOnDestroy = true;

        if(calledFromRotate)
        {
            flipOnRotate = false;
        }
        else
        {
            stepSnapPointOnFlip = true;
        }

        int index = part.GetIndexOfFirstSnappedPoint();
        SnapPoint connectedPoint = null;
        if(index >= 0)
        {
            connectedPoint = part.snapPoints[index].ConnectedSnapPoint;

            for(int i = 0; i < part.snapPoints.Length; i++)
            {
                SnapPointManager.OnDeleteSnapPoint(part.snapPoints[i]);
            }
        }

        Part newPart = PartCreator.CreateFlipped(part);
        SnappingPartMover newPartMover = newPart.PartMover as SnappingPartMover;
        newPartMover.isPickedUp = true;
        newPartMover.currentSnapPoint = connectedPoint;
        newPartMover.matchingSnapPoint = index >= 0 ? newPart.snapPoints[index] : null;
        newPartMover.OnDrop(null, true);
        newPartMover.isPickedUp = false;

        if(index < 0)
        {
            newPart.Transform.localRotation = part.Transform.localRotation;
            newPartMover.rotationStepIndex = rotationStepIndex;
        }

        newPartMover.stepSnapPointOnFlip = stepSnapPointOnFlip;
        newPartMover.flipOnRotate = flipOnRotate;
        newPartMover.nrofRotations = nrofRotations;

        Destroy(gameObject);

        if(newPart.CollisionDetector.CheckForOverlappingParts().Count == 0 && newPartMover.AreAllSnapPointsWithinBounds())
        {
            RotationButton.Show(newPart);
        }
        else
        {
            if(calledFromRotate)
            {
                newPartMover.Rotate();
            }
            else
            {
                newPartMover.Step();
            }
        }
    }

    /// <summary>
    /// Returns -1 when matchingSnapPoint is not one of this part's snap points.
    /// </summary>
    private int GetIndexOfMatchingSnapPoint()
    {
        for(int i = 0; i < part.snapPoints.Length; i++)
        {
            if(part.snapPoints[i] == matchingSnapPoint)
            {
                return i;
            }
        }

        return -1;
    }

    public void GetCurrentAndMatchingSnapPoint(out SnapPoint current, out SnapPoint matching)
    {
        current = currentSnapPoint;
        matching = matchingSnapPoint;
    }

    public void SetCurrentAndMatchingSnapPoint(SnapPoint current, SnapPoint matching)
    {
        currentSnapPoint = current;
        matchingSnapPoint = matching;
    }
}

/// <summary>
/// One candidate pairing ranked in GetBestSnapPointMatch, where smaller directionMatch and
/// distances rank higher.
/// </summary>
struct SnapPointMatch
{
    public SnapPoint snapPoint;
    public int indexOfMatchingSnapPoint;
    public float distanceToSnapPoint;
    public float distanceToMid;
    public float distanceToFinger;
    public float directionMatch;

    public override string ToString()
    {
        string output = "SnapPointMatch, dist to snappoint " + distanceToSnapPoint + "; dist to mid " + distanceToMid + "; direction " + directionMatch;
        return output;
    }
}
