using System;
using UnityEngine;

/// <summary>The puff of smoke left where cargo vanishes.</summary>
public class SmokePuff : MonoBehaviour
{
    public static SmokePuff Create(Vector3 position)
    {
        throw new NotImplementedException("SmokePuff.Create: issue 7");
    }
}
