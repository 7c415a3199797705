// Stand-in for Unity's UI package: UnityEngine.UI (graphics that keep their values, and the controls with their UnityEvents).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
        [NonSerialized] Coroutine crossFade;
        /// <summary>Fades the canvas renderer's alpha from where it is to alpha over duration seconds.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (crossFade != null) StopCoroutine(crossFade);
            crossFade = StartCoroutine(CrossFade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }
        System.Collections.IEnumerator CrossFade(float from, float to, float duration, bool ignoreTimeScale)
        {
            for (float t = 0f; t < duration; t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t / duration));
                yield return null;
            }
            canvasRenderer.SetAlpha(to);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        /// <summary>
        /// Unity sizes from overrideSprite when one is set, but this stub always takes sprite's
        /// rect.
        /// </summary>
        public void SetNativeSize() { if (sprite != null && sprite.texture != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Unity's Button also ignores any button but the left one, but this stub's pointer data
        /// has no button, so any click counts.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
    }

    /// <summary>A press or drag on the slider sets its value from where the pointer is along it.</summary>
    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        /// <summary>
        /// Unity's Slider.Direction also has RightToLeft and TopToBottom, and BottomToTop is 2
        /// there, not 1, so serialized values differ.
        /// </summary>
        public enum Direction { LeftToRight, BottomToTop }
        public Direction direction;
        public void OnPointerDown(PointerEventData eventData) { SetFromPointer(eventData.position); }
        public void OnDrag(PointerEventData eventData) { SetFromPointer(eventData.position); }
        void SetFromPointer(Vector2 position)
        {
            if (!interactable || !isActiveAndEnabled) return;
            Vector3[] corners = new Vector3[4];
            ((RectTransform)transform).GetWorldCorners(corners);
            int axis = direction == Direction.BottomToTop ? 1 : 0;
            Camera cam = GetComponentInParent<GraphicRaycaster>()?.eventCamera;
            float t = Mathf.InverseLerp(RectTransformUtility.WorldToScreenPoint(cam, corners[0])[axis], RectTransformUtility.WorldToScreenPoint(cam, corners[2])[axis], position[axis]);
            value = Mathf.Lerp(minValue, maxValue, t);
        }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// In Unity, setting minValue or maxValue clamps value again at once, but here they are
        /// plain fields and value is clamped only when next set.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        /// <summary>
        /// In Unity, setting this moves content and reading it gives content's place, but here it
        /// is a plain number and content never moves.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera { get { Canvas canvas = GetComponent<Canvas>(); return canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null; } }

        /// <summary>The canvas's raycast targets whose screen rectangle holds the point, topmost (last drawn) first.</summary>
        public override void Raycast(PointerEventData eventData, System.Collections.Generic.List<RaycastResult> resultAppendList)
        {
            // Unity also honours blocking objects, reversed graphics, alpha hit tests and masks,
            // but this stub tests each rectangle alone.
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                RectTransform rt = graphics[i].rectTransform;
                if (!graphics[i].raycastTarget || !graphics[i].isActiveAndEnabled || rt == null) continue;
                Vector3[] corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                Vector2 p = eventData.position, min = RectTransformUtility.WorldToScreenPoint(eventCamera, corners[0]), max = RectTransformUtility.WorldToScreenPoint(eventCamera, corners[2]);
                if (p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y)
                    resultAppendList.Add(new RaycastResult { gameObject = graphics[i].gameObject, module = this, index = resultAppendList.Count });
            }
        }
    }
}
