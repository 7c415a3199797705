using UnityEngine;

/// <summary>
/// A cubic Bezier curve through four local control points that a path runs along. Its "generated" points are spaced
/// evenly by length, so that a time along the curve is a share of its length; the ray path is a few of those points,
/// for the collision checks along the track. Points and directions are in world space, following the part.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    public Vector3[] points = new Vector3[4];
    public int generatedPointCount = 32;
    public int raycastPointCount = 5;

    private Vector3[] generatedPoints;
    private float generatedLength;
    private Vector3[] raycastPath;
    private float[] raycastDistance;

    private void Generate()
    {
        if (generatedPoints != null)
        {
            return;
        }
        // Sample finely, then walk the samples to place points at equal lengths.
        int samples = generatedPointCount * 8;
        Vector3[] fine = new Vector3[samples + 1];
        float[] lengths = new float[samples + 1];
        for (int i = 0; i <= samples; i++)
        {
            fine[i] = Bezier((float)i / samples);
            lengths[i] = i == 0 ? 0f : lengths[i - 1] + Vector3.Distance(fine[i - 1], fine[i]);
        }
        generatedLength = lengths[samples];
        generatedPoints = new Vector3[generatedPointCount + 1];
        int j = 0;
        for (int i = 0; i <= generatedPointCount; i++)
        {
            float target = generatedLength * i / generatedPointCount;
            while (j < samples - 1 && lengths[j + 1] < target)
            {
                j++;
            }
            float segment = lengths[j + 1] - lengths[j];
            generatedPoints[i] = Vector3.Lerp(fine[j], fine[j + 1], segment > 0f ? (target - lengths[j]) / segment : 0f);
        }
        raycastPath = new Vector3[raycastPointCount];
        raycastDistance = new float[raycastPointCount - 1];
        for (int i = 0; i < raycastPointCount; i++)
        {
            raycastPath[i] = LocalGeneratedPoint((float)i / (raycastPointCount - 1));
            if (i > 0)
            {
                raycastDistance[i - 1] = Vector3.Distance(raycastPath[i - 1], raycastPath[i]);
            }
        }
    }

    private Vector3 Bezier(float t)
    {
        float u = 1f - t;
        return u * u * u * points[0] + 3f * u * u * t * points[1] + 3f * u * t * t * points[2] + t * t * t * points[3];
    }

    private Vector3 LocalGeneratedPoint(float t)
    {
        Generate();
        float index = Mathf.Clamp01(t) * generatedPointCount;
        int i = Mathf.Min(Mathf.FloorToInt(index), generatedPointCount - 1);
        return Vector3.Lerp(generatedPoints[i], generatedPoints[i + 1], index - i);
    }

    private Vector3 LocalGeneratedDirection(float t)
    {
        Generate();
        int i = Mathf.Min(Mathf.FloorToInt(Mathf.Clamp01(t) * generatedPointCount), generatedPointCount - 1);
        return (generatedPoints[i + 1] - generatedPoints[i]).normalized;
    }

    public Vector3[] RaycastPath
    {
        get { Generate(); return raycastPath; }
    }

    public float[] RaycastDistance
    {
        get { Generate(); return raycastDistance; }
    }

    public float GeneratedLength
    {
        get { Generate(); return generatedLength; }
    }

    public float GeneratedLengthDivisor
    {
        get { return 1f / GeneratedLength; }
    }

    public Vector3 GetRayPoint(int index)
    {
        return transform.TransformPoint(RaycastPath[index]);
    }

    public Vector3 GetPoint(float t)
    {
        return transform.TransformPoint(Bezier(Mathf.Clamp01(t)));
    }

    public Vector3 GetDirection(float t)
    {
        return transform.TransformDirection(LocalGeneratedDirection(t));
    }

    public Vector3 GetGeneratedPoint(float t, bool reversed)
    {
        return transform.TransformPoint(LocalGeneratedPoint(t));
    }

    public Vector3 GetGeneratedDirection(float t, bool reversed)
    {
        Vector3 direction = GetDirection(t);
        return reversed ? -direction : direction;
    }

    /// <summary>How much of the curve's time one unit of length is.</summary>
    public float GetGeneratedVelocity()
    {
        return GeneratedLengthDivisor;
    }

    public float GetGeneratedLength()
    {
        return GeneratedLength;
    }
}
