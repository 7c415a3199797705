/*
 * Shows a translucent copy of the part snapped to another snap point, tinted white when placement
 * is valid and red when it is not. CreateGhost clones the part once, strips most of its components
 * and keeps a collision helper initialised without an owner; later calls only reactivate the
 * clone. HideGhostTrack deactivates the clone, and RemoveGhostTrack destroys it and resets every
 * field. SnapGhostTrack turns and moves the clone onto the target point, then rejects the spot on
 * an overlap with another part or a snap point outside the world grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ghost : PartComponent
{
    GameObject ghostGameObject;
    Transform ghostTransform;
    CollisionDetectionHelper ghostCollisionDetector;
    SnapPoint[] ghostSnapPoints;
    Renderer[] ghostRenderers;

    bool isShowingGhost;

    Color yesColor = new Color(1, 1, 1, 0.3f);
    Color noColor = new Color(1, 0, 0.1f, 0.3f);
    bool positionIsValid = true;

    public override void Init(Part initializer)
    {
        base.Init(initializer);
        initializer.MakeGhost(this);
    }

    void CreateGhost()
    {
        if (ghostGameObject == null)
        {
            // The clone is made 50 units above the part's flat position; Snap keeps this height
            // and changes only x and z, while the collider group is put at y 0.
            ghostGameObject = Instantiate(part.GameObject, part.PartMover.FlatPosition + Vector3.up * 50, part.Transform.rotation) as GameObject;
            Part ghostPart = ghostGameObject.GetComponent<Part>();
            GameObject.Destroy(ghostPart.shadow.gameObject); //shadow
            GameObject.Destroy(ghostGameObject.GetComponent<Collider>()); //collider
            GameObject.Destroy(ghostGameObject.GetComponent<iTween>()); //itweener
            PartComponent[] comps = ghostGameObject.GetComponentsInChildren<PartComponent>();
            for (int i = 0; i < comps.Length; i++)
            {
                // Only a collision helper on the clone's root is kept; its group is first moved to
                // the original's captured local position, so the no-owner Init records that as its
                // original, and every other PartComponent is destroyed.
                if (comps[i] is CollisionDetectionHelper && comps[i].gameObject == ghostGameObject)
                {
                    ghostCollisionDetector = (CollisionDetectionHelper)comps[i];
                    ghostCollisionDetector.partCollidersGroup.localPosition = part.CollisionDetector.GetCollidersGroupOriginalPosition();
                    ghostCollisionDetector.Init(null);
                }
                else
                {
                    Destroy(comps[i]);
                }
            }
            ghostTransform = ghostGameObject.transform;
            // ghostRenderers first holds only the renderers under the first child's Models object,
            // and IsGhostRenderer uses it to destroy every other renderer on the clone.
            Transform modelRoot = ghostTransform.GetChild(0).GetChildByName("Models");
            ghostRenderers = modelRoot.GetComponentsInChildren<Renderer>();
            Renderer[] renderers = ghostGameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                if (!IsGhostRenderer(renderers[i]))
                {
                    Destroy(renderers[i]);
                }
            }
            ghostSnapPoints = ghostPart.snapPoints;

            for (int i = 0; i < ghostSnapPoints.Length; i++)
            {
                ghostSnapPoints[i].InitAsGhost();
            }
            SetGhostMaterial();
            // Refetched after those destroys; Destroy takes effect at frame end, so removed
            // renderers still appear here and SetColor's null check skips them once they are gone.
            ghostRenderers = ghostGameObject.GetComponentsInChildren<Renderer>();

            Destroy(ghostPart);
            // Without an owner the helper skips grid snapping and only puts the colliders at world
            // y 0.
            ghostCollisionDetector.FloorCollidersGroup(true);
            ghostTransform.parent = GameController.PartsGroup;


        }
        else if (!ghostGameObject.activeSelf)
        {
            ghostGameObject.SetActive(true);
        }
    }

    bool IsGhostRenderer(Renderer renderer)
    {
        for (int i = 0; i < ghostRenderers.Length; i++)
        {
            if (ghostRenderers[i] == renderer)
            {
                return true;
            }
        }
        return false;
    }

    public void SnapGhostTrack(SnapPoint otherSnapPoint, int indexOfPointToSnap)
    {
        CreateGhost();
        isShowingGhost = true;
        SnapPoint ghostSnapPoint = ghostSnapPoints[indexOfPointToSnap];

        Snap(ghostSnapPoint, otherSnapPoint);

        Vector3 origLocalColPos = ghostCollisionDetector.partCollidersGroup.position;
        origLocalColPos.y = 0;
        ghostCollisionDetector.partCollidersGroup.position = origLocalColPos;

        positionIsValid = true;
        // Any overlapping part other than the original invalidates the spot; the bounds test that
        // follows requires every ghost snap point to lie inside the world grid.
        List<Part> parts = ghostCollisionDetector.CheckForOverlappingParts();
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i] != part)
            {
                positionIsValid = false;
            }
        }

        if (positionIsValid)
        {
            for (int i = 0; i < ghostSnapPoints.Length; i++)
            {
                if (!WorldGrid.IsPositionWithinBounds(ghostSnapPoints[i].Position))
                {
                    positionIsValid = false;
                }
            }
        }
        SetColor();
    }

    void Snap(SnapPoint mySnapPoint, SnapPoint otherSnapPoint)
    {
        // A dot near 1 turns the clone 180° so the points face each other, a dot near -1 needs no
        // turn, and otherwise the clone turns 90° with the sign taken from the cross product. For
        // own forward (1,0,0) and other (0,0,1), cross.y is -1, giving +90°, which turns own
        // forward to (0,0,-1), facing the other.
        float dot = Vector3.Dot(mySnapPoint.Fwd, otherSnapPoint.Fwd);
        if (Mathf.Approximately(dot, 1))//the two snapPoints face the same direction
        {
            ghostTransform.Rotate(Vector3.up, 180 * dot);
        }
        else if (!Mathf.Approximately(dot, -1)) //the two snap points are orthogonal
        {
            Vector3 cross = Vector3.Cross(mySnapPoint.Fwd, otherSnapPoint.Fwd);
            if (cross != Vector3.zero)
            {
                ghostTransform.Rotate(Vector3.up, -90 * cross.y);
            }
        }

        //We must snap along the Y axis because the track can be a stack of track bits
        Vector3 otherPosition = otherSnapPoint.Position;
        otherPosition.y = ghostTransform.position.y;
        ghostTransform.position = otherPosition;

        // A snap point 2 units in +x of the origin gives an offset of 2, so the clone moves -2 in
        // x and that point lands on the target.
        Vector3 offset = mySnapPoint.Position - ghostTransform.position;
        ghostTransform.position -= new Vector3(offset.x, 0.0f, offset.z);

        mySnapPoint.MatchEndToPoint(otherSnapPoint);

    }

    public void HideGhostTrack()
    {
        if (ghostGameObject != null)
        {
            ghostGameObject.SetActive(false);
        }
        isShowingGhost = false;
    }

    public void RemoveGhostTrack()
    {
        if (ghostGameObject != null)
        {
            GameObject.Destroy(ghostGameObject);
        }
        ghostGameObject = null;
        ghostTransform = null;
        ghostCollisionDetector = null;
        ghostSnapPoints = null;
        ghostRenderers = null;
        positionIsValid = true;
        isShowingGhost = false;
    }

    public void SetGhostMaterial()
    {
        Material material = Resources.Load<Material>("Materials/GhostMaterial");
        for (int i = 0; i < ghostRenderers.Length; i++)
        {
            ghostRenderers[i].material = material;
        }
    }

    public void SetColor()
    {
        Color color = positionIsValid ? yesColor : noColor;
        for (int i = 0; i < ghostRenderers.Length; i++)
        {
            if (ghostRenderers[i] != null)
            {
                // Reading material gives each renderer its own copy, so the tint leaves the loaded
                // GhostMaterial asset unchanged.
                ghostRenderers[i].material.SetColor("_Color", color);
            }
        }
    }

    public bool IsPositionValid()
    {
        return positionIsValid;
    }

    public bool IsShowingGhost()
    {
        return isShowingGhost;
    }

    /// <summary>
    /// The clone sits under PartsGroup, not under this part, so it is destroyed explicitly.
    /// </summary>
    void OnDestroy()
    {
        if (ghostGameObject != null)
        {
            RemoveGhostTrack();
        }
    }
}
