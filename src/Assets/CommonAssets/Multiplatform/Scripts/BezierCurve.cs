using System;
using UnityEngine;

/// <summary>The curve a path runs along, with its generated points, directions and length, and the ray path for collision checks.</summary>
public class BezierCurve : MonoBehaviour
{
    public Vector3[] RaycastPath
    {
        get { throw new NotImplementedException("BezierCurve: issue 5"); }
    }

    public float[] RaycastDistance
    {
        get { throw new NotImplementedException("BezierCurve: issue 5"); }
    }

    public float GeneratedLength
    {
        get { throw new NotImplementedException("BezierCurve: issue 5"); }
    }

    public float GeneratedLengthDivisor
    {
        get { throw new NotImplementedException("BezierCurve: issue 5"); }
    }

    public Vector3 GetRayPoint(int index)
    {
        throw new NotImplementedException("BezierCurve: issue 5");
    }

    public Vector3 GetPoint(float t)
    {
        throw new NotImplementedException("BezierCurve: issue 5");
    }

    public Vector3 GetDirection(float t)
    {
        throw new NotImplementedException("BezierCurve: issue 5");
    }

    public Vector3 GetGeneratedPoint(float t, bool reversed)
    {
        throw new NotImplementedException("BezierCurve: issue 5");
    }

    public Vector3 GetGeneratedDirection(float t, bool reversed)
    {
        throw new NotImplementedException("BezierCurve: issue 5");
    }

    public float GetGeneratedVelocity()
    {
        throw new NotImplementedException("BezierCurve: issue 5");
    }

    public float GetGeneratedLength()
    {
        throw new NotImplementedException("BezierCurve: issue 5");
    }
}
