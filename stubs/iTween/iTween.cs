// Stand-in for the iTween plug-in: the component type, PunchScale and MoveTo with its arguments (their motion comes with the issues that use them).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCubic }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        throw new NotImplementedException("iTween.PunchScale: issue 8");
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        throw new NotImplementedException("iTween.MoveTo: issue 7");
    }
}
