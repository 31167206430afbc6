// Stand-in for Unity: UnityEngine.EventSystems (pointer handlers, EventTrigger); no raycasting: UIInput (the start's, not Unity's) sends a tap or drag on a named object to its handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Press stores one pointer per object in a shared table that Drag and Release read, and
    /// EventTrigger passes the four pointer calls it receives to its entries of the matching type.
    /// </summary>
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>
        /// The last EventSystem enabled becomes current, and disabling it does not clear it; Unity
        /// instead keeps a list and returns the first enabled one still in it.
        /// </summary>
        void OnEnable() { current = this; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// This stub drops the argument, while Unity's BaseEventData keeps the event system.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>
    /// Only four pointer interfaces are implemented, so entries for enter, exit, scroll, select,
    /// submit and the other types never fire; Unity's EventTrigger handles them all.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
    }

    // Not Unity's: the start's touch. An object is hit when it is active and has an enabled Graphic with
    // raycastTarget; events go, as in Unity, to the nearest object up the hierarchy that handles them.
    // One pointer per pressed object, so several can be held at once; a release or drag with none is ignored. A
    // handler's exception is logged and the event goes on, as Unity's ExecuteEvents does.
    public static class UIInput
    {
        class Pointer { public PointerEventData data; public GameObject pressed, dragged; }

        static readonly Dictionary<GameObject, Pointer> held = new Dictionary<GameObject, Pointer>();

        public static bool Click(GameObject go, Vector2 position)
        {
            if (!Press(go, position)) return false;
            Pointer p = held[go];
            Release(go);
            if (p.pressed != null && p.pressed == Handler<IPointerClickHandler>(go))
                Send<IPointerClickHandler>(p.pressed, h => h.OnPointerClick(p.data));
            return true;
        }

        public static bool Press(GameObject go, Vector2 position)
        {
            if (!go.activeInHierarchy) return false;
            Graphic graphic = go.GetComponent<Graphic>();
            if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget) return false;
            Pointer p = new Pointer { data = new PointerEventData(EventSystem.current) { position = position } };
            p.pressed = Handler<IPointerDownHandler>(go);
            Send<IPointerDownHandler>(p.pressed, h => h.OnPointerDown(p.data));
            if (p.pressed == null) p.pressed = Handler<IPointerClickHandler>(go);
            p.dragged = Handler<IDragHandler>(go);
            held[go] = p;
            return true;
        }

        public static void Drag(GameObject go, Vector2 to)
        {
            if (!held.TryGetValue(go, out Pointer p)) return;
            p.data.delta = to - p.data.position;
            p.data.position = to;
            if (p.dragged == null) return;
            if (p.pressed != null && p.pressed != p.dragged)
            {
                Send<IPointerUpHandler>(p.pressed, h => h.OnPointerUp(p.data));
                p.pressed = null;
            }
            Send<IDragHandler>(p.dragged, h => h.OnDrag(p.data));
        }

        public static void Release(GameObject go)
        {
            if (!held.TryGetValue(go, out Pointer p)) return;
            held.Remove(go);
            p.data.delta = Vector2.zero;
            Send<IPointerUpHandler>(p.pressed, h => h.OnPointerUp(p.data));
        }

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static List<T> Handlers<T>(GameObject go)
        {
            List<T> list = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(handler);
            return list;
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            if (go == null) return;
            foreach (T handler in Handlers<T>(go))
                try { call(handler); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
