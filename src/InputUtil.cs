using UnityEngine.EventSystems;

public static class InputUtil
{
    /// <summary>
    /// True when the pointer is over a UI object that takes raycasts, so a tap there belongs to
    /// the UI and not to the sprites behind it.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }
}
