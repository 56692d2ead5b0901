// Part of a plain headless stand-in for the Unity engine (not the real engine): pointer events from the player's one pointer to the object under it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
        public bool isValid { get { return gameObject != null; } }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public InputButton button { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public int clickCount { get; set; }
    }

    /// <summary>
    /// The one event system, fed each frame from Engine.OnInput. Raycasts: the UI graphics first (raycastTarget, active and
    /// enabled; topmost = highest Canvas.sortingOrder, then later in draw order), then the 2D colliders as Physics2D orders them.
    /// A press goes down the handler chain from the hit object; moving over 10 px starts a drag; the release sends up, the click
    /// (same click handler as at the press, no drag) and the end of the drag.
    /// </summary>
    public class EventSystem : Object
    {
        private const float DragThreshold = 10f;
        private static PointerEventData press;   // the pointer's data from press to release
        private static GameObject clickHandlerAtPress;

        public static EventSystem current { get; private set; }

        /// <summary>Called once by Engine: hooks the dispatch to each frame's input and clears it on reset.</summary>
        internal static void Install()
        {
            current = new EventSystem { name = "EventSystem" };
            Engine.OnInput += Dispatch;
            Engine.OnReset += () => { press = null; clickHandlerAtPress = null; Input.multiTouchEnabled = true; };
        }

        /// <summary>Whether the pointer is over a UI raycast target (the world's colliders do not count).</summary>
        public bool IsPointerOverGameObject() { return UiHits(Engine.PointerPosition).Any(); }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(Raycast(eventData.position));
        }

        private static Vector3 UiWorldPoint(Vector2 screen)
        {
            return new Vector3((screen.x - Screen.width * 0.5f) * 0.01f, (screen.y - Screen.height * 0.5f) * 0.01f, 0f);
        }

        private static Vector3 CameraWorldPoint(Vector2 screen)
        {
            var cam = Camera.main;
            return cam != null ? cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f)) : UiWorldPoint(screen);
        }

        private static IEnumerable<GameObject> UiHits(Vector2 screen)
        {
            Vector2 wp = UiWorldPoint(screen);
            return Engine.AllActiveInOrder()
                .SelectMany(go => go.GetComponents<Graphic>())
                .Where(g => g.enabled && g.raycastTarget && g.Contains(wp))
                .Select((g, i) => (g, i, canvas: g.canvas))
                .OrderByDescending(t => t.canvas != null ? t.canvas.sortingOrder : 0)
                .ThenByDescending(t => t.i)
                .Select(t => t.g.gameObject);
        }

        private static IEnumerable<RaycastResult> Raycast(Vector2 screen)
        {
            var ui = UiHits(screen).Select(go => new RaycastResult { gameObject = go, worldPosition = UiWorldPoint(screen), screenPosition = screen });
            Vector3 wp = CameraWorldPoint(screen);
            var world = Physics2D.OverlapPointAll(wp).Select(c => new RaycastResult { gameObject = c.gameObject, worldPosition = wp, screenPosition = screen });
            return ui.Concat(world);
        }

        private static RaycastResult Topmost(Vector2 screen) { return Raycast(screen).FirstOrDefault(); }

        /// <summary>The handlers of T on the object that the event is sent to: only active and enabled behaviours.</summary>
        private static List<T> HandlersOn<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return new List<T>();
            return go.GetComponents<Component>().OfType<T>()
                .Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
        }

        /// <summary>The first object from go up its parents that has a handler of T.</summary>
        private static GameObject HandlerUp<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (HandlersOn<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        private static void Send<T>(GameObject go, System.Action<T> call) where T : class, IEventSystemHandler
        {
            foreach (var h in HandlersOn<T>(go))
                if (h is Object o && o) call(h);
        }

        private static void Dispatch()
        {
            Vector2 pos = Engine.PointerPosition;
            if (Engine.PointerDownThisFrame) Press(pos);
            if (press == null) return;
            if (Engine.PointerPressed || Engine.PointerUpThisFrame)
            {
                press.delta = pos - press.position;
                press.position = pos;
                press.pointerCurrentRaycast = Topmost(pos);
                press.pointerEnter = press.pointerCurrentRaycast.gameObject;
            }
            if (Engine.PointerUpThisFrame) Release();
            else if (Engine.PointerPressed) Drag();
        }

        private static void Press(Vector2 pos)
        {
            var hit = Topmost(pos);
            var go = hit.gameObject;
            press = new PointerEventData(current)
            {
                position = pos, pressPosition = pos, delta = Vector2.zero, clickCount = 1, eligibleForClick = true,
                pointerCurrentRaycast = hit, pointerPressRaycast = hit, pointerEnter = go,
            };
            var down = HandlerUp<IPointerDownHandler>(go);
            clickHandlerAtPress = HandlerUp<IPointerClickHandler>(go);
            press.pointerPress = down ?? clickHandlerAtPress;
            press.pointerDrag = HandlerUp<IDragHandler>(go);
            if (down != null) Send<IPointerDownHandler>(down, h => h.OnPointerDown(press));
        }

        private static void Drag()
        {
            if (press.pointerDrag == null) return;
            if (!press.dragging && (press.position - press.pressPosition).magnitude > DragThreshold)
            {
                press.dragging = true;
                press.eligibleForClick = false;
                Send<IBeginDragHandler>(press.pointerDrag, h => h.OnBeginDrag(press));
            }
            if (press.dragging) Send<IDragHandler>(press.pointerDrag, h => h.OnDrag(press));
        }

        private static void Release()
        {
            var data = press;
            Send<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            var clickHandler = HandlerUp<IPointerClickHandler>(data.pointerCurrentRaycast.gameObject);
            if (data.eligibleForClick && clickHandler != null && clickHandler == clickHandlerAtPress)
                Send<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(data));
            if (data.dragging) Send<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            data.dragging = false;
            data.pointerPress = null;
            data.pointerDrag = null;
            press = null;
            clickHandlerAtPress = null;
        }
    }
}
