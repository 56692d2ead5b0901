// Part of a plain headless stand-in for the Unity engine (not the real engine): input, read from the pointer and keys the player sets on Engine.
namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    /// <summary>One pointer, button 0, which is also the one touch.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get { var p = Engine.PointerPosition; return new Vector3(p.x, p.y, 0f); } }
        public static bool GetMouseButton(int button) { return button == 0 && Engine.PointerPressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.PointerDownThisFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.PointerUpThisFrame; }
        public static int touchCount { get { return Engine.PointerPressed ? 1 : 0; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) { return Engine.KeysDownThisFrame.Contains(key); }
    }
}
