/*
 * Copies x, y and z on save and rebuilds the same vector with ConvertToVector3; the empty
 * constructor leaves them at 0.
 */
using System;
using UnityEngine;

/// <summary>A Vector3 as plain fields, for save files.</summary>
[Serializable]
public class SerializableVector3
{
    public float x;
    public float y;
    public float z;

    public SerializableVector3()
    {
    }

    public SerializableVector3(Vector3 vector)
    {
        x = vector.x;
        y = vector.y;
        z = vector.z;
    }

    public Vector3 ConvertToVector3()
    {
        return new Vector3(x, y, z);
    }
}
