// Stand-in for Unity's UI package: UnityEngine.EventSystems (the event system, pointer data, raycasters, handler interfaces, ExecuteEvents, EventTrigger).
// The host's pointer (PointerInput) presses, taps and drags; the raycasters find what is under it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, while Unity's BaseEventData keeps it to
        /// answer currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public bool dragging;
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public int index;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public virtual Camera eventCamera { get { return null; } }
        public virtual int sortOrderPriority { get { return int.MinValue; } }
    }

    public class PhysicsRaycaster : BaseRaycaster
    {
        public LayerMask eventMask = -1;
        public override Camera eventCamera { get { return GetComponent<Camera>(); } }
        /// <summary>
        /// Unity's finalEventMask also masks with the event camera's culling mask, but this stub
        /// uses eventMask alone, so layers the camera does not render can still be hit.
        /// </summary>
        public int finalEventMask { get { return eventMask; } }
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera camera = eventCamera;
            Ray ray = camera.ScreenPointToRay(eventData.position);
            foreach (RaycastHit hit in Physics.RaycastAll(ray, camera.farClipPlane - camera.nearClipPlane, finalEventMask).OrderBy(h => h.distance))
                resultAppendList.Add(new RaycastResult { gameObject = hit.collider.gameObject, module = this, distance = hit.distance, worldPosition = hit.point, worldNormal = hit.normal, index = resultAppendList.Count });
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
        public int pixelDragThreshold = 10;
        public bool sendNavigationEvents = true;
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Unlike Unity, this sends no OnDeselect to the old selection and no OnSelect to the new
        /// one; it only stores the object.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        /// <summary>What is under the pointer's position: every active raycaster's hits, the UI's (topmost first) before the world's;
        /// as Unity sorts them, a raycaster's hits nearest along the ray first, the order it gave them breaking ties.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Unity orders hits from different raycasters by sort and render order priority,
            // camera depth and sorting layer and order before distance, but this stub puts every
            // graphic raycaster ahead of every physics raycaster whatever their cameras.
            List<BaseRaycaster> raycasters = FindObjectsOfType<BaseRaycaster>().OrderBy(r => r is PhysicsRaycaster).ThenByDescending(r => r.sortOrderPriority).ToList();
            foreach (BaseRaycaster r in raycasters)
            {
                Camera camera = r.eventCamera;
                if (r is PhysicsRaycaster && (camera == null || !camera.isActiveAndEnabled)) continue;
                r.Raycast(eventData, raycastResults);
            }
            List<RaycastResult> sorted = raycastResults.OrderBy(h => raycasters.IndexOf(h.module)).ThenBy(h => h.distance).ThenBy(h => h.index).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown((PointerEventData)d); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp((PointerEventData)d); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick((PointerEventData)d); } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag((PointerEventData)d); } }
        public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag((PointerEventData)d); } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag((PointerEventData)d); } }

        /// <summary>The object, from root upward, whose components handle T.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                foreach (T handler in t.gameObject.GetComponents<T>())
                    if (!(handler is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            Execute(handler, eventData, callbackFunction);
            return handler;
        }

        /// <summary>Calls the handler on every active, enabled component of the target that implements it.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool handled = false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                // Unity catches an exception from a handler, logs it and goes on to the next
                // component, but here the exception leaves Execute and the remaining components
                // get nothing.
                functor(handler, eventData);
                handled = true;
            }
            return handled;
        }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16 }

    /// <summary>
    /// Unity's EventTrigger also handles enter, exit, drop, scroll, select, deselect, move, submit,
    /// cancel and the other listed types, but this stub implements only these six, so entries for
    /// the rest never fire.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
        void Fire(EventTriggerType id, BaseEventData data) { foreach (Entry e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data); }
        public void OnPointerDown(PointerEventData eventData) { Fire(EventTriggerType.PointerDown, eventData); }
        public void OnPointerUp(PointerEventData eventData) { Fire(EventTriggerType.PointerUp, eventData); }
        public void OnPointerClick(PointerEventData eventData) { Fire(EventTriggerType.PointerClick, eventData); }
        public void OnBeginDrag(PointerEventData eventData) { Fire(EventTriggerType.BeginDrag, eventData); }
        public void OnDrag(PointerEventData eventData) { Fire(EventTriggerType.Drag, eventData); }
        public void OnEndDrag(PointerEventData eventData) { Fire(EventTriggerType.EndDrag, eventData); }
    }

    /// <summary>The host's pointers (the touch screen's stand-in): presses, taps and drags reach an object's handlers
    /// as the EventSystem delivers them after its raycast. A press that is held gives the next press the next pointer id.
    /// A UI object gets its own press; a press on a world object or a camera goes, as in Unity's input module, to the first
    /// hit of EventSystem.current.RaycastAll at the press's screen point (to nothing when nothing is hit).</summary>
    public static class PointerInput
    {
        static readonly List<PointerEventData> held = new List<PointerEventData>();

        static PointerEventData Data(GameObject target, Vector2 position, int pointerId)
        {
            PointerEventData data = new PointerEventData(EventSystem.current) { pointerId = pointerId, position = position, pressPosition = position };
            RaycastResult hit = new RaycastResult { gameObject = target, index = 0 };
            if (!(target.transform is RectTransform) && EventSystem.current != null)
            {
                List<RaycastResult> hits = new List<RaycastResult>();
                EventSystem.current.RaycastAll(data, hits);
                hit = hits.FirstOrDefault();
            }
            data.pointerCurrentRaycast = data.pointerPressRaycast = hit;
            return data;
        }

        /// <summary>Presses on the target and holds.</summary>
        public static void Down(GameObject target, Vector2 position)
        {
            PointerEventData data = Data(target, position, held.Count);
            target = data.pointerPressRaycast.gameObject;
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) ?? target;
            held.Add(data);
            Input.Press(data.pointerId, position);
        }

        /// <summary>Lets go of the pointer pressed last.</summary>
        public static void Up()
        {
            if (held.Count == 0) return;
            PointerEventData data = held[held.Count - 1];
            held.RemoveAt(held.Count - 1);
            Input.Release(data.pointerId);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
        }

        public static void Click(GameObject target, Vector2 position)
        {
            Down(target, position);
            PointerEventData data = held[held.Count - 1];
            Up();
            ExecuteEvents.ExecuteHierarchy(data.pointerPressRaycast.gameObject, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>Presses at the first point, drags through the others and lets go at the last; frame runs once per step.</summary>
        public static void Drag(GameObject target, Vector2[] points, Action frame)
        {
            Down(target, points[0]);
            PointerEventData data = held[held.Count - 1];
            target = data.pointerPressRaycast.gameObject;
            frame();
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(target);
            data.dragging = true;
            for (int i = 1; i < points.Length; i++)
            {
                data.delta = points[i] - points[i - 1];
                data.position = points[i];
                Input.Move(data.pointerId, points[i]);
                if (i == 1) ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IBeginDragHandler>(target), data, ExecuteEvents.beginDragHandler);
                // As in Unity, no drag event while the pointer holds still.
                if (data.delta != Vector2.zero) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                frame();
            }
            ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IEndDragHandler>(target), data, ExecuteEvents.endDragHandler);
            Up();
            data.dragging = false;
        }

        public static void Reset() { held.Clear(); Input.Reset(); }
    }
}
