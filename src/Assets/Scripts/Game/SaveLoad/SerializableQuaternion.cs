/*
 * Copies the four components on save and rebuilds the same rotation with ConvertToQuaternion; the
 * parameterless constructor leaves every field at 0.
 */
using System;
using UnityEngine;

/// <summary>A Quaternion as plain fields, for save files.</summary>
[Serializable]
public class SerializableQuaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    public SerializableQuaternion()
    {
    }

    public SerializableQuaternion(Quaternion rotation)
    {
        x = rotation.x;
        y = rotation.y;
        z = rotation.z;
        w = rotation.w;
    }

    public Quaternion ConvertToQuaternion()
    {
        return new Quaternion(x, y, z, w);
    }
}
