// Stand-in for the iTween plug-in: the component type, PunchScale and MoveTo with its arguments
// ("position", "time", "easetype", "islocal"); the tween runs on the target as an iTween component.
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component that moves or punch-scales its object in Update, then removes
/// itself; a MoveTo without "easetype" eases linearly here, while iTween defaults to easeOutExpo.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCubic }

    private Vector3 from;
    private Vector3 to;
    private float duration;
    private float elapsed;
    private bool local;
    private bool punch;
    private Vector3 startScale;
    private EaseType ease;

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.punch = true;
        tween.startScale = target.transform.localScale;
        tween.to = amount;
        tween.duration = time;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.local = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.from = tween.local ? target.transform.localPosition : target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.duration = args.ContainsKey("time") ? (float)args["time"] : 1f;
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        if (punch)
        {
            // Out to the punch and back, shaking less and less.
            transform.localScale = startScale + to * (Mathf.Sin(t * Mathf.PI * 3f) * (1f - t));
        }
        else
        {
            float eased = ease == EaseType.easeOutCubic ? 1f - Mathf.Pow(1f - t, 3f) : t;
            Vector3 position = Vector3.LerpUnclamped(from, to, eased);
            if (local) transform.localPosition = position; else transform.position = position;
        }
        if (t >= 1f)
        {
            if (punch) transform.localScale = startScale;
            Destroy(this);
        }
    }
}
