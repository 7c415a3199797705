using System;
using UnityEngine;

/// <summary>A tween's shape: an animation curve over the tween's normalized time.</summary>
[Serializable]
public class TweenCurve
{
    public AnimationCurve curve = new AnimationCurve();

    public float Evaluate(float time)
    {
        return curve.Evaluate(time);
    }
}
