using UnityEngine;

/// <summary>
/// Taps on world sprites: a press that starts on a 2D collider (and not on the UI) and is
/// released over the same collider sends OnClick(TouchEvent) upwards from the object hit, so
/// the view that holds the sprite receives it.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        // The object the press started on.
        public GameObject pressObject;
        // The object under the pointer when it was released.
        public GameObject pointerOnObject;
    }

    private GameObject m_PressObject;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI())
        {
            m_PressObject = HitObject();
        }
        if (Input.GetMouseButtonUp(0) && m_PressObject)
        {
            GameObject onObject = HitObject();
            if (onObject == m_PressObject)
            {
                TouchEvent evt = new TouchEvent();
                evt.pressObject = m_PressObject;
                evt.pointerOnObject = onObject;
                m_PressObject.SendMessageUpwards("OnClick", evt, SendMessageOptions.DontRequireReceiver);
            }
            m_PressObject = null;
        }
    }

    private GameObject HitObject()
    {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        return hit.collider ? hit.collider.gameObject : null;
    }
}
