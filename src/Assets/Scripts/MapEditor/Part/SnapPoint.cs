using UnityEngine;

/// <summary>
/// An end of a track part where another part snaps on. It faces out of the part (Fwd) and holds the paths that leave the part here;
/// a switch point has more than one and switches between them.
/// </summary>
public class SnapPoint : MonoBehaviour
{
    public Ixrinix.Path[] paths = new Ixrinix.Path[0];
    public GameObject highlight;

    private int currentPathIndex;
    private Part part;
    private bool inverted;
    private bool isGhost;
    private Transform ghostTransform;

    public bool IsGhost
    {
        get { return isGhost; }
    }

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
        get { return inverted ? -transform.forward : transform.forward; }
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

    /// <summary>
    /// The path of the connected part that ends at the connected point, which a wagon behind the leader is on (the one that
    /// starts there while the leader runs against its path's direction); where several do (a switch), the one the switch is set to.
    /// </summary>
    public Ixrinix.Path GetTrailingPath(PathingAI leader)
    {
        SnapPoint connected = ConnectedSnapPoint;
        if (connected == null)
        {
            return null;
        }
        bool backwards = leader.CurrentDir * leader.CurrentFlip < 0;
        Ixrinix.Path result = null;
        foreach (SnapPoint point in connected.Part.snapPoints)
        {
            foreach (Ixrinix.Path path in point.paths)
            {
                bool endsHere = (path.isReversed != backwards ? path.from : path.to) == connected;
                if (endsHere && (result == null || (connected.CurrentPath != null && path.curve == connected.CurrentPath.curve)))
                {
                    result = path;
                }
            }
        }
        return result;
    }

    public void Invert(bool invert)
    {
        inverted = invert;
    }

    public void Highlight(bool show)
    {
        if (highlight != null)
        {
            highlight.SetActive(show);
        }
    }

    /// <summary>Moves the part on the ground so that this end meets the other point exactly.</summary>
    public void MatchEndToPoint(SnapPoint other)
    {
        Vector3 difference = other.Position - Position;
        Transform owner = isGhost ? ghostTransform : Part.Transform;
        owner.position += new Vector3(difference.x, 0f, difference.z);
    }

    /// <summary>A ghost's points are never snapped to.</summary>
    public void InitAsGhost()
    {
        isGhost = true;
        ghostTransform = Part.Transform;
        Highlight(false);
    }

    void OnDestroy()
    {
        SnapPointManager.OnDeleteSnapPoint(this);
    }
}
