// Part of a plain headless stand-in for the Unity engine (not the real engine): pointer events from the player's one pointer to the object under it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    /// <summary>
    /// The one event system, fed each frame from Engine.OnInput. Raycasts: the UI graphics first (raycastTarget, active and
    /// enabled; topmost = highest Canvas.sortingOrder, then later in draw order), then the 2D colliders as Physics2D orders them; a point off the screen hits nothing.
    /// A press goes to the first down handler from the hit object up; moving over 10 px starts a drag (then a drag event each
    /// frame); the release sends the click (when the click handler under it is the one found at the press and no drag began)
    /// or the end of the drag. Only active and enabled behaviours get events.
    /// </summary>
    public class EventSystem : Object
    {
        private const float DragThreshold = 10f;
        // One press, from down to up: its data, the objects found at the down, and whether a drag began.
        private static PointerEventData press;
        private static GameObject clickTarget, dragTarget;
        private static bool dragging;

        public static EventSystem current { get; private set; }

        /// <summary>Called once by Engine: hooks the dispatch to each frame's input and clears it on reset.</summary>
        internal static void Install()
        {
            current = new EventSystem { name = "EventSystem" };
            Engine.OnInput += Dispatch;
            Engine.OnReset += () => { EndPress(); Input.multiTouchEnabled = true; };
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
            if (!Engine.OnScreen(screen)) return Enumerable.Empty<RaycastResult>();
            var world = Physics2D.OverlapPointAll(CameraWorldPoint(screen)).Select(c => c.gameObject);
            return UiHits(screen).Concat(world).Select(go => new RaycastResult { gameObject = go });
        }

        private static GameObject Topmost(Vector2 screen) { return Raycast(screen).FirstOrDefault().gameObject; }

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
            press.position = pos;
            if (Engine.PointerUpThisFrame) Release(pos);
            else if (Engine.PointerPressed) Drag();
        }

        private static void Press(Vector2 pos)
        {
            var hit = Topmost(pos);
            press = new PointerEventData(current) { position = pos, pressPosition = pos };
            var down = HandlerUp<IPointerDownHandler>(hit);
            clickTarget = HandlerUp<IPointerClickHandler>(hit);
            dragTarget = HandlerUp<IDragHandler>(hit);
            dragging = false;
            if (down != null) Send<IPointerDownHandler>(down, h => h.OnPointerDown(press));
        }

        private static void Drag()
        {
            if (dragTarget == null) return;
            if (!dragging && (press.position - press.pressPosition).magnitude > DragThreshold)
            {
                dragging = true;
                Send<IBeginDragHandler>(dragTarget, h => h.OnBeginDrag(press));
            }
            if (dragging) Send<IDragHandler>(dragTarget, h => h.OnDrag(press));
        }

        private static void Release(Vector2 pos)
        {
            var data = press;
            if (!dragging && clickTarget != null && HandlerUp<IPointerClickHandler>(Topmost(pos)) == clickTarget)
                Send<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(data));
            if (dragging) Send<IEndDragHandler>(dragTarget, h => h.OnEndDrag(data));
            EndPress();
        }

        private static void EndPress()
        {
            press = null;
            clickTarget = dragTarget = null;
            dragging = false;
        }
    }
}
