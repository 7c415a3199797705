/*
 * Turns the live hierarchy into indented text, one line per object. Show starts from a given root
 * or from every root in PlayerLoop.Roots, and Append walks each object's children two spaces
 * deeper. On each line Describe adds a short phrase for every component it recognises. Numbers are
 * written with the invariant culture, so the text is the same in any locale. ScreenPoint is
 * separate: it turns an object into a screen position.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The renderer's stand-in: the hierarchy as text, with active flags, positions and what the UI shows.</summary>
public static class Renderer
{
    public static string Show(GameObject root)
    {
        StringBuilder text = new StringBuilder();
        // A null root prints the whole scene, one root after another in PlayerLoop.Roots order.
        if (root != null) Append(text, root, 0);
        else foreach (GameObject go in PlayerLoop.Roots) Append(text, go, 0);
        return text.ToString();
    }

    static void Append(StringBuilder text, GameObject go, int depth)
    {
        text.Append(' ', depth * 2).Append(go.name);
        // An inactive object shows only its name, and its children are not visited, so a hidden
        // subtree takes a single line.
        if (!go.activeSelf) { text.AppendLine(" (inactive)"); return; }
        Transform t = go.transform;
        // UI objects show their anchored position rounded to whole pixels; other objects use
        // Vector3's own ToString of the world position.
        text.Append(" at ").Append(t is RectTransform rt ? Format(rt.anchoredPosition) : t.position.ToString());
        // Only turned non-UI objects get this part; a camera built with Euler (90, 0, 0) prints "
        // turned (90, 0, 0)".
        if (!(t is RectTransform) && t.localRotation != Quaternion.identity) text.Append(" turned ").Append(Format(t.localEulerAngles));
        foreach (Component c in go.GetComponents<Component>()) text.Append(Describe(c));
        text.AppendLine();
        foreach (Transform child in t) Append(text, child.gameObject, depth + 1);
    }

    static string Tint(Color c)
    {
        // The default white adds nothing. Any other colour prints all four channels to one
        // decimal, so (1, 1, 1, 0) becomes " tinted (1.0, 1.0, 1.0, 0.0)".
        return c == Color.white ? "" : string.Format(CultureInfo.InvariantCulture, " tinted ({0:F1}, {1:F1}, {2:F1}, {3:F1})", c.r, c.g, c.b, c.a);
    }

    static string Format(Vector2 v) { return string.Format(CultureInfo.InvariantCulture, "({0:F0}, {1:F0})", v.x, v.y); }

    static string Format(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:F0}, {1:F0}, {2:F0})", v.x, v.y, v.z); }

    static string Describe(Component c)
    {
        switch (c)
        {
            case Text t: return " text \"" + t.text + "\"";
            // A disabled image says only "image off"; otherwise the override sprite takes
            // precedence over the base sprite.
            case Image i: return !i.enabled ? " image off" : " image " + ((i.overrideSprite ?? i.sprite)?.name ?? "none") + Tint(i.color);
            case RawImage r: return " picture " + (r.texture != null ? r.texture.name : "none");
            case Button b: return b.interactable ? " button" : " button (disabled)";
            case Toggle t: return t.isOn ? " toggle on" : " toggle off";
            case Slider s: return " slider " + s.value.ToString("F2", CultureInfo.InvariantCulture);
            case Camera cam: return !cam.enabled ? " camera off" : cam.orthographic ? " camera size " + cam.orthographicSize.ToString("F1", CultureInfo.InvariantCulture) : " camera";
            // Idle components return an empty string, so only what is happening reaches the line.
            case AudioSource au: return au.isPlaying ? " playing " + au.clip?.name : "";
            case Animator a: string on = a.ActiveBools(); return on.Length > 0 ? " animator [" + on + "]" : "";
            case CanvasRenderer cr: return cr.GetAlpha() < 1f ? " alpha " + cr.GetAlpha().ToString("F2", CultureInfo.InvariantCulture) : "";
            case ParticleSystem p: return p.isPlaying ? " particles playing" : "";
            // Only a main texture offset other than zero is printed.
            case UnityEngine.Renderer r: Vector2 offset = r.material != null ? r.material.GetTextureOffset("_MainTex") : Vector2.zero;
                return offset != Vector2.zero ? string.Format(CultureInfo.InvariantCulture, " texture offset ({0:F2}, {1:F2})", offset.x, offset.y) : "";
            default: return "";
        }
    }

    /// <summary>Where an object is on the screen: UI objects are placed in screen pixels, others through the main camera
    /// (the middle of their collider where they have one).</summary>
    public static Vector2 ScreenPoint(GameObject go)
    {
        // UI objects use the camera of the nearest GraphicRaycaster above them; when there is
        // none, the camera passed is null.
        if (go.transform is RectTransform) return RectTransformUtility.WorldToScreenPoint(go.GetComponentInParent<GraphicRaycaster>()?.eventCamera, go.transform.position);
        // Without a main camera the world position is returned, and its z is dropped by the
        // conversion to Vector2.
        if (Camera.main == null) return go.transform.position;
        Collider collider = go.GetComponent<Collider>();
        return Camera.main.WorldToScreenPoint(collider != null ? collider.bounds.center : go.transform.position);
    }
}
