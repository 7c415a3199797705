// Stand-in for DOTween (DG.Tweening): Transform.DOLocalMove with OnComplete, run by a tween component on the target.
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
        /// <summary>
        /// This stub ignores snapping and moves linearly, while DOTween snaps to whole numbers when
        /// asked and eases with OutQuad by default.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            LocalMoveTween tween = target.gameObject.AddComponent<LocalMoveTween>();
            tween.tweener = new Tweener();
            tween.from = target.localPosition;
            tween.to = endValue;
            tween.duration = duration;
            return tween.tweener;
        }
    }

    internal class LocalMoveTween : MonoBehaviour
    {
        internal Tweener tweener;
        internal Vector3 from, to;
        internal float duration, elapsed;

        void Update()
        {
            elapsed += Time.deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            transform.localPosition = Vector3.Lerp(from, to, t);
            if (t < 1f) return;
            Destroy(this);
            if (tweener.onComplete != null) tweener.onComplete();
        }
    }
}
