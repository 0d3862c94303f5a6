// Stand-in for UnityEngine.EventSystems (Unity engine core): the event system that the host's clicks
// go through; a click calls IPointerClickHandler on the clicked object's components (not under a
// CanvasGroup whose blocksRaycasts is off). A finger put down anywhere (Input.TouchAt) goes down on the
// topmost touch area, an active object stretched over the whole screen by its RectTransform anchors with
// pointer down/up handlers, and its lift goes up on the same object. EventTrigger runs its entries for
// the events it receives.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        /// <summary>
        /// Unlike Unity, where selectedObject reads and sets the event system's current selection,
        /// this stub keeps a separate value and ignores the event system given to the constructor.
        /// </summary>
        public GameObject selectedObject { get; set; }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; } = 1;
    }

    public class EventSystem : MonoBehaviour
    {
        private static EventSystem _current;
        public static EventSystem current { get => _current; set => _current = value; }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject { get; set; }
        protected virtual void OnEnable() { _current = this; }
        /// <summary>
        /// This only records the selection; Unity also sends deselect and select events to the old
        /// and new selected objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => currentSelectedGameObject = selected;

        private GameObject pressed;

        protected virtual void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Unity raycasts at the pointer position; this stub ignores the position and takes
                // the last live scene object that passes IsTouchArea.
                pressed = Engine.SceneObjects().LastOrDefault(IsTouchArea);
                foreach (var h in Handlers<IPointerDownHandler>(pressed)) h.OnPointerDown(new PointerEventData(this) { pointerPress = pressed, position = Input.mousePosition });
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                foreach (var h in Handlers<IPointerUpHandler>(pressed)) h.OnPointerUp(new PointerEventData(this) { pointerPress = pressed, position = Input.mousePosition });
                pressed = null;
            }
        }

        private static bool IsTouchArea(GameObject go) =>
            go.activeInHierarchy && go.transform is RectTransform rt && rt.anchorMin == Vector2.zero && rt.anchorMax == Vector2.one
            && !CanvasGroup.IsRaycastBlocked(go) && (Handlers<IPointerDownHandler>(go).Any() || Handlers<IPointerUpHandler>(go).Any());

        private static List<T> Handlers<T>(GameObject go) =>
            go == null ? new List<T>() : go.GetComponents<IEventSystemHandler>().Where(h => !(h is Behaviour b) || b.enabled).OfType<T>().ToList();

        /// <summary>What a tap on the object does: down, up and click on its handlers, if it is active.</summary>
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy || CanvasGroup.IsRaycastBlocked(target)) return false;
            var data = new PointerEventData(_current) { pointerPress = target };
            var handlers = target.GetComponents<IEventSystemHandler>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
            foreach (var h in handlers.OfType<IPointerDownHandler>().ToList()) h.OnPointerDown(data);
            foreach (var h in handlers.OfType<IPointerUpHandler>().ToList()) h.OnPointerUp(data);
            var clicks = handlers.OfType<IPointerClickHandler>().ToList();
            foreach (var h in clicks) h.OnPointerClick(data);
            return clicks.Count > 0;
        }
    }

    /// <summary>
    /// The numbers match Unity's, but Unity has more event types than these six.
    /// </summary>
    public enum EventTriggerType { PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, BeginDrag = 13, EndDrag = 14 }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [System.Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in m_Delegates.ToArray()) if (e.eventID == id) e.callback?.Invoke(eventData);
        }
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }
}
