// Stand-in for DOTween (DG.Tweening): Transform.DOLocalMove with OnComplete, run as a coroutine-free per-frame tween on the engine stand-in.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal Action onComplete;
    }

    public sealed class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            throw new NotImplementedException("DOLocalMove: issue 7");
        }
    }
}
