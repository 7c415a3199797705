/*
 * Collects a part's box colliders, turns them into triggers and uses them for two placement
 * checks: raycasts along each box's footprint to find overlapping parts, and clamping of the
 * footprints into the world grid bounds. Init must run first, because it builds boxes and
 * triggeredColliders, which every other method reads. With an owner, each box gets a
 * TriggerEventForwarder and is registered with ReferenceManager, and TriggerEnter and TriggerExit
 * keep triggeredColliders current in build mode. CheckIfCurrentPositionIsSafe combines that list
 * with the raycast check to record the last collision-free position, while Ghost initialises its
 * copy with no owner and uses only the query methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionDetectionHelper : PartComponent
{
    public Transform partCollidersGroup;
    public BoxCollider[] additionalCollisionColliders;
    /// <summary>
    /// Init overwrites this with true, so forwarders are added whenever there is an owner.
    /// </summary>
    public bool keepTrackOfLastSafePosition;
    private BoxCollider[] boxes;
    /// <summary>
    /// A collider entering twice is listed twice and needs two exits to leave; Reset empties the
    /// list.
    /// </summary>
    private List<Collider> triggeredColliders;

    private Vector3 lastSafePosition;
    private Vector3 collidersOrgLocalPos;
    private bool safePositionFound;

    public override void Init(Part owner)
    {
        this.part = owner;
        BoxCollider[] childBoxes = partCollidersGroup.GetComponentsInChildren<BoxCollider>();
        boxes = new BoxCollider[childBoxes.Length + additionalCollisionColliders.Length];
        if (childBoxes.Length > 0)
        {
            childBoxes.CopyTo(boxes, 0);
        }
        if (additionalCollisionColliders.Length > 0)
        {
            additionalCollisionColliders.CopyTo(boxes, childBoxes.Length);
        }
        // Captured at Init, which is why Ghost sets the clone's group position before calling Init
        // so this value matches the original part.
        collidersOrgLocalPos = partCollidersGroup.localPosition;
        keepTrackOfLastSafePosition = true;

        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].isTrigger = true;
            // A helper initialised without an owner gets no forwarders and its boxes are never
            // registered.
            if (keepTrackOfLastSafePosition && owner != null)
            {
                boxes[i].gameObject.AddComponent<TriggerEventForwarder>().ForwardEventsTo(this);
            }
        }

        triggeredColliders = new List<Collider>();

        if (owner != null)
        {
            part.MakeCollisionDetector(this);
            RegisterColliders();
        }
    }


    public Vector3 GetCollidersGroupOriginalPosition()
    {
        return collidersOrgLocalPos;
    }

    public void RegisterColliders()
    {
        for (int i = 0; i < boxes.Length; i++)
        {
            ReferenceManager.RegisterCollisionCollider(part, boxes[i]);
        }
    }

    /// <summary>
    /// Returns each distinct other part hit by GetIntersectingColliders for any box, or an empty
    /// list while the collider group is inactive. With no owner every found part is kept; with an
    /// owner a part counts only if the owner has a PartMover that does not ignore it, so an owner
    /// without a PartMover gets an empty list.
    /// </summary>
    public List<Part> CheckForOverlappingParts()
    {

        List<Part> overlappingParts = new List<Part>();
        if (partCollidersGroup.gameObject.activeSelf)
        {
            for (int i = 0; i < boxes.Length; i++)
            {
                List<Collider> collidersFound = GetIntersectingColliders(boxes[i]);
                for (int j = 0; j < collidersFound.Count; j++)
                {
                    Part foundPart = ReferenceManager.GetPart(collidersFound[j]);
                    // With no owner, foundPart != part filters nothing extra, so a ghost can
                    // report the part it was cloned from; Ghost excludes that part itself.
                    if (foundPart != null && foundPart != part && !overlappingParts.Contains(foundPart))
                    {
                        if (part == null)
                        {
                            overlappingParts.Add(foundPart);
                        }
                        else
                        {
                            if (part.PartMover != null && !part.PartMover.IgnoreCollisionWith(foundPart))
                            {
                                overlappingParts.Add(foundPart);
                            }
                        }
                    }
                }
            }
        }
        return overlappingParts;

    }

    public bool IsWithinWorldBounds()
    {
        Vector3 correctionOffset = Vector3.zero;
        for (int i = 0; i < boxes.Length; i++)
        {
            correctionOffset = DetermineForceToGridOffset(boxes[i], correctionOffset);
        }

        return Mathf.Approximately(correctionOffset.sqrMagnitude, 0);
    }

    /// <summary>
    /// The shift is measured from where the boxes are now and only added to the given position,
    /// e.g. a corner clamped from x 52 to 50 moves position by -2 in x.
    /// </summary>
    public Vector3 GetPlacementPositionWithinWorldBounds(Vector3 position)
    {
        Vector3 correctionOffset = Vector3.zero;
        for (int i = 0; i < boxes.Length; i++)
        {
            correctionOffset = DetermineForceToGridOffset(boxes[i], correctionOffset);
        }

        return position + correctionOffset;

    }

    /// <summary>
    /// Tests the four footprint corners in turn; each is built from the centre plus the offset
    /// gathered so far, rotated about that shifted centre, and the horizontal gap to WorldGrid's
    /// closest in-bounds point is added to the offset. Y never changes. With zero incoming offset,
    /// a first corner at x 52 clamped to 50 adds (-2, 0, 0), and the remaining corners are tested 2
    /// units further toward -x.
    /// </summary>
    private Vector3 DetermineForceToGridOffset(BoxCollider box, Vector3 correctionOffset)
    {
        Vector3 centerPos = box.transform.TransformPoint(box.center);
        Vector3 size = Vector3.Scale(box.size, box.transform.lossyScale);
        Quaternion angle = box.transform.rotation;


        // Half sizes are applied along world x and z before rotation, so for a box 4 wide and 2
        // deep this corner starts at the centre plus (-2, 0, 1).
        Vector3 colDot1 = (centerPos) + correctionOffset; // center
        colDot1.x -= (size.x / 2);
        colDot1.z += (size.z / 2);
        colDot1 = RotateAroundPivot(colDot1, centerPos + correctionOffset, angle);
        Vector3 point = WorldGrid.GetClosestPointWithinBounds(colDot1);
        correctionOffset += new Vector3((point.x - colDot1.x), 0, (point.z - colDot1.z));



        Vector3 colDot2 = centerPos + correctionOffset; // center
        colDot2.x += (size.x / 2);
        colDot2.z += (size.z / 2);
        colDot2 = RotateAroundPivot(colDot2, centerPos + correctionOffset, angle);
        point = WorldGrid.GetClosestPointWithinBounds(colDot2);
        correctionOffset += new Vector3((point.x - colDot2.x), 0, (point.z - colDot2.z));

        Vector3 colDot3 = (centerPos) + correctionOffset; // center
        colDot3.x += (size.x / 2);
        colDot3.z -= (size.z / 2);
        colDot3 = RotateAroundPivot(colDot3, centerPos + correctionOffset, angle);
        point = WorldGrid.GetClosestPointWithinBounds(colDot3);
        correctionOffset += new Vector3((point.x - colDot3.x), 0, (point.z - colDot3.z));

        Vector3 colDot4 = centerPos + correctionOffset; // center
        colDot4.x -= (size.x / 2);
        colDot4.z -= (size.z / 2);
        colDot4 = RotateAroundPivot(colDot4, centerPos + correctionOffset, angle);
        point = WorldGrid.GetClosestPointWithinBounds(colDot4);
        correctionOffset += new Vector3((point.x - colDot4.x), 0, (point.z - colDot4.z));



        return correctionOffset;
    }

    /// <summary>
    /// Safe only when no trigger overlap is recorded and the raycast check finds no part; the list
    /// is checked first, so the raycasts run only when it is empty. Needs an owning part, because
    /// success stores part.Transform.position.
    /// </summary>
    public bool CheckIfCurrentPositionIsSafe()
    {
        if (triggeredColliders.Count == 0 && CheckForOverlappingParts().Count == 0)
        {
            lastSafePosition = part.Transform.position;
            safePositionFound = true;
            return true;
        }
        return false;
    }

    public bool IsColliding()
    {
        return triggeredColliders.Count > 0;
    }

    public Vector3 GetLastSafePosition()
    {
        Vector3 result = part.Transform.position;
        if (keepTrackOfLastSafePosition && safePositionFound)
        {
            result = lastSafePosition;
        }

        return result;
    }

    public bool SafePositionExists()
    {
        return safePositionFound;
    }

    /// <summary>
    /// Leaves safePositionFound set, so after any earlier success GetLastSafePosition returns the
    /// position from the time of Reset.
    /// </summary>
    public void Reset()
    {
        if (triggeredColliders != null)
        {
            triggeredColliders.Clear();
        }
        lastSafePosition = part.Transform.position;
    }

    /// <summary>
    /// Both branches first restore the original local position, so repeated calls do not add up.
    /// With floor true, the group is then put at world y 0 and, for a grid-snapping owner, shifted
    /// horizontally by the gap to WorldGrid's closest grid position; if that is x 3.0 for a
    /// reference at x 3.4, the group moves -0.4 in x.
    /// </summary>
    public void FloorCollidersGroup(bool floor)
    {
        if (floor)
        {
            partCollidersGroup.localPosition = collidersOrgLocalPos;
            Vector3 position = partCollidersGroup.position;
            position.y = 0.0f;
            partCollidersGroup.position = position;

            if (part != null && part.SnapsToGrid)
            {
                Vector3 closestGridPosition = WorldGrid.GetClosestGridPosition(part.gridReferenceTransform.position, false);
                Vector3 deltaGridPosition = closestGridPosition - part.gridReferenceTransform.position;
                deltaGridPosition.y = 0.0f;
                partCollidersGroup.position += deltaGridPosition;
            }
        }
        else
        {
            partCollidersGroup.localPosition = collidersOrgLocalPos;
        }

    }

    /// <summary>
    /// Deactivating the group disables its box triggers and makes CheckForOverlappingParts return
    /// an empty list.
    /// </summary>
    public void DetectCollisions(bool detect)
    {
        partCollidersGroup.gameObject.SetActive(detect);
    }

    // x --|-- x
    // | <-R-> |
    // x --|-- x
    private List<Collider> GetIntersectingColliders(BoxCollider box)
    {

        Vector3[] corners = new Vector3[4];
        Vector3 centerPos = box.transform.TransformPoint(box.center);
        Vector3 size = Vector3.Scale(box.size, box.transform.lossyScale);
        Quaternion angle = box.transform.rotation;


        Vector3 colDot1 = centerPos; // center
        colDot1.x -= (size.x / 2);
        colDot1.z += (size.z / 2);
        colDot1 = RotateAroundPivot(colDot1, centerPos, angle);
        corners[0] = colDot1;

        Vector3 colDot2 = centerPos; // center
        colDot2.x += (size.x / 2);
        colDot2.z += (size.z / 2);
        colDot2 = RotateAroundPivot(colDot2, centerPos, angle);
        corners[1] = colDot2;

        Vector3 colDot3 = centerPos; // center
        colDot3.x += (size.x / 2);
        colDot3.z -= (size.z / 2);
        colDot3 = RotateAroundPivot(colDot3, centerPos, angle);
        corners[2] = colDot3;

        Vector3 colDot4 = centerPos; // center
        colDot4.x -= (size.x / 2);
        colDot4.z -= (size.z / 2);
        colDot4 = RotateAroundPivot(colDot4, centerPos, angle);
        corners[3] = colDot4;


        List<Collider> cols = new List<Collider>();

        // Every corner pair is cast, covering the four edges and two diagonals, and each pair in
        // both directions, because a Unity raycast does not report a collider its origin starts
        // inside.
        for (int i = 0; i < corners.Length; i++)
        {
            for (int j = i + 1; j < corners.Length; j++)
            {
                Vector3 direction = corners[j] - corners[i]; ;
                Ray ray = new Ray(corners[i], direction);
                RaycastHit[] hits = Physics.RaycastAll(ray, direction.magnitude, Layers.buildModeMask);
                for (int h = 0; h < hits.Length; h++)
                {
                    if (!cols.Contains(hits[h].collider))
                    {
                        cols.Add(hits[h].collider);
                    }
                }

                direction = corners[i] - corners[j]; ;
                ray = new Ray(corners[j], direction);
                hits = Physics.RaycastAll(ray, direction.magnitude, Layers.buildModeMask);
                for (int h = 0; h < hits.Length; h++)
                {
                    if (!cols.Contains(hits[h].collider))
                    {
                        cols.Add(hits[h].collider);
                    }
                }
            }
        }

        // The vertical ray starts size.y below the centre and is 1.5 × size.y long, so with size.y
        // 2 and centre y 1 it spans y -1 to 2.
        Ray centerToAbove = new Ray((centerPos) - (Vector3.up * size.y), Vector3.up);
        RaycastHit[] hitsOfTop = Physics.RaycastAll(centerToAbove, size.y * 1.5f, Layers.buildModeMask);
        for (int h = 0; h < hitsOfTop.Length; h++)
        {
            if (!cols.Contains(hitsOfTop[h].collider))
            {
                cols.Add(hitsOfTop[h].collider);
            }
        }

        return cols;

    }



    /// <summary>
    /// With a zero pivot and a 90° turn about up, (1, 0, 0) becomes (0, 0, -1).
    /// </summary>
    private Vector3 RotateAroundPivot(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        return angle * (point - pivot) + pivot;
    }

    /// <summary>
    /// Records a collider only in build mode while this part is selected, and only if it belongs to
    /// another part, is a collision collider and is not ignored by the PartMover; that last check
    /// needs an owner with a PartMover.
    /// </summary>
    public void TriggerEnter(Collider enteringCollider)
    {
        if (GameController.InBuildMode && (part == Part.currentSelectedPart))
        {
            Part collidingPart = ReferenceManager.GetPart(enteringCollider);
            if (collidingPart != part &&
                ReferenceManager.IsCollisionCollider(enteringCollider) &&
                (!part.PartMover.IgnoreCollisionWith(collidingPart)))
            {
                triggeredColliders.Add(enteringCollider);
            }
        }
    }

    /// <summary>
    /// No ignore check is made here, so an exit for a collider that was never recorded removes
    /// nothing; exits outside build mode or for an unselected part are not processed.
    /// </summary>
    public void TriggerExit(Collider exitingCollider)
    {
        if (GameController.InBuildMode && (part == Part.currentSelectedPart))
        {
            Part collidingPart = ReferenceManager.GetPart(exitingCollider);
            if (collidingPart != part && ReferenceManager.IsCollisionCollider(exitingCollider))
            {
                triggeredColliders.Remove(exitingCollider);
            }
        }
    }
}
