using System;
using UnityEngine;

/// <summary>Keeps the connections between the snap points of the placed parts and answers range queries over them.</summary>
public static class SnapPointManager
{
    public static void RegisterConnection(SnapPoint a, SnapPoint b)
    {
        throw new NotImplementedException("SnapPointManager: issue 4");
    }

    public static void BreakConnectionsTo(SnapPoint snapPoint)
    {
        throw new NotImplementedException("SnapPointManager: issue 4");
    }

    public static void OnDeleteSnapPoint(SnapPoint snapPoint)
    {
        throw new NotImplementedException("SnapPointManager: issue 4");
    }

    public static void RemoveAllHighlights()
    {
        throw new NotImplementedException("SnapPointManager: issue 4");
    }

    public static SnapPoint GetSnapPointInRangeOf(SnapPoint snapPoint, float range)
    {
        throw new NotImplementedException("SnapPointManager: issue 4");
    }

    public static SnapPoint GetSnapPointInRangeOf(Vector3 position, Part ignoredPart, float range)
    {
        throw new NotImplementedException("SnapPointManager: issue 4");
    }
}
