using UnityEngine;

/// <summary>
/// Keeps the connections between the snap points of the placed parts and answers range queries over the free points,
/// measured on the ground (a held part is above the others).
/// </summary>
public static class SnapPointManager
{
    public static void RegisterConnection(SnapPoint a, SnapPoint b)
    {
        BreakConnectionsTo(a);
        BreakConnectionsTo(b);
        a.ConnectedSnapPoint = b;
        b.ConnectedSnapPoint = a;
    }

    public static void BreakConnectionsTo(SnapPoint snapPoint)
    {
        if (snapPoint.ConnectedSnapPoint != null && snapPoint.ConnectedSnapPoint.ConnectedSnapPoint == snapPoint)
        {
            snapPoint.ConnectedSnapPoint.ConnectedSnapPoint = null;
        }
        snapPoint.ConnectedSnapPoint = null;
    }

    public static void OnDeleteSnapPoint(SnapPoint snapPoint)
    {
        BreakConnectionsTo(snapPoint);
        snapPoint.Highlight(false);
    }

    public static void RemoveAllHighlights()
    {
        foreach (SnapPoint snapPoint in Object.FindObjectsOfType<SnapPoint>())
        {
            snapPoint.Highlight(false);
        }
    }

    public static SnapPoint GetSnapPointInRangeOf(SnapPoint snapPoint, float range)
    {
        return GetSnapPointInRangeOf(snapPoint.FlatPosition, snapPoint.Part, range);
    }

    /// <summary>The closest free point of another placed part within range of the position, or null.</summary>
    public static SnapPoint GetSnapPointInRangeOf(Vector3 position, Part ignoredPart, float range)
    {
        position.y = 0f;
        SnapPoint closest = null;
        float closestSqrDistance = range * range;
        foreach (SnapPoint candidate in Object.FindObjectsOfType<SnapPoint>())
        {
            Part owner = candidate.Part;
            if (candidate.IsGhost || candidate.ConnectedSnapPoint != null || owner == null || owner == ignoredPart || owner == Part.currentSelectedPart && owner.PartMover != null && owner.PartMover.IsPickedUp)
            {
                continue;
            }
            float sqrDistance = (candidate.FlatPosition - position).sqrMagnitude;
            if (sqrDistance <= closestSqrDistance)
            {
                closest = candidate;
                closestSqrDistance = sqrDistance;
            }
        }
        return closest;
    }
}
