using System;
using UnityEngine;

/// <summary>
/// An end of a track part where another part snaps on. It faces out of the part (Fwd) and holds the paths that leave the part here;
/// a switch point has more than one and switches between them.
/// </summary>
public class SnapPoint : MonoBehaviour
{
    public Ixrinix.Path[] paths = new Ixrinix.Path[0];

    private int currentPathIndex;
    private Part part;

    public SnapPoint ConnectedSnapPoint { get; set; }

    public Part Part
    {
        get
        {
            if (part == null)
            {
                part = GetComponentInParent<Part>();
            }
            return part;
        }
    }

    public Vector3 Fwd
    {
        get { return transform.forward; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public Vector3 FlatPosition
    {
        get { return new Vector3(transform.position.x, 0f, transform.position.z); }
    }

    public Ixrinix.Path CurrentPath
    {
        get { return paths.Length > 0 ? paths[currentPathIndex] : null; }
    }

    public void SwitchCurrentPath()
    {
        if (paths.Length > 0)
        {
            currentPathIndex = (currentPathIndex + 1) % paths.Length;
        }
    }

    public Ixrinix.Path FindPathWithCurve(BezierCurve curve)
    {
        for (int i = 0; i < paths.Length; i++)
        {
            if (paths[i].curve == curve)
            {
                return paths[i];
            }
        }
        return null;
    }

    public Ixrinix.Path GetTrailingPath(PathingAI leader)
    {
        throw new NotImplementedException("SnapPoint.GetTrailingPath: issue 5");
    }

    public void Invert(bool inverted)
    {
        throw new NotImplementedException("SnapPoint.Invert: issue 4");
    }

    public void Highlight(bool highlight)
    {
        throw new NotImplementedException("SnapPoint.Highlight: issue 4");
    }

    public void MatchEndToPoint(SnapPoint other)
    {
        throw new NotImplementedException("SnapPoint.MatchEndToPoint: issue 4");
    }

    public void InitAsGhost()
    {
        throw new NotImplementedException("SnapPoint.InitAsGhost: issue 4");
    }
}
