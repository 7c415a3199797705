using UnityEngine;

public static class Extensions
{
    /// <summary>The part a collider belongs to (ReferenceManager.GetPart).</summary>
    public static Part Part(this Collider collider)
    {
        return ReferenceManager.GetPart(collider);
    }

    /// <summary>The first descendant with the given name, searched child by child, depth first.</summary>
    public static Transform GetChildByName(this Transform transform, string name)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.GetChildByName(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Where a world point appears on a screen-space canvas, relative to the canvas centre.</summary>
    public static Vector3 WorldToCanvas(this Canvas canvas, Vector3 worldPosition, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
        Vector3 screenPoint = camera.WorldToScreenPoint(worldPosition);
        return new Vector3((screenPoint.x - Screen.width * 0.5f) / canvas.scaleFactor, (screenPoint.y - Screen.height * 0.5f) / canvas.scaleFactor, 0f);
    }
}
