using UnityEngine;

public static class Utilities
{
    /// <summary>The distance between two points seen from above (height ignored).</summary>
    public static float DistanceXZ(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return Mathf.Sqrt(dx * dx + dz * dz);
    }
}
