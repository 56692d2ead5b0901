using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Drags dragTarget with the pointer while this UI object is dragged. A drag stops for good when
/// the component is disabled, canDrag is cleared or BackPosition is called; only a new press
/// starts another. A tool that is still locked (a BaseTool on this object) cannot be dragged.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum DragBackEffect
    {
        None,
        TweenPosition,
        TweenScale
    }

    [Serializable]
    public class DragEvent : UnityEvent<UGUIDrag> { }

    const float BACK_TIME = 0.3f;

    public Transform dragTarget;
    public bool canDrag = true;
    /// <summary>
    /// Sends the target back when a drag ends that nothing stopped before.
    /// </summary>
    public bool releaseAutoBack = true;
    public DragBackEffect backEffect = DragBackEffect.TweenPosition;
    /// <summary>
    /// Set at each drag start: the target's origin minus the point where the pointer pressed it. The
    /// trigger point of the tool is dragTarget.position - orginToTriggerOffset, so it stays under
    /// the pointer while dragging.
    /// </summary>
    [HideInInspector]
    public Vector3 orginToTriggerOffset;

    public DragEvent onBeginDrag = new DragEvent();
    public DragEvent onEndDrag = new DragEvent();

    public Action<UGUIDrag, PointerEventData> OnDragAction;
    public Action<UGUIDrag, PointerEventData> OnEndDragAction;
    /// <summary>
    /// Runs when the target is back home, after BackPosition (at once with DragBackEffect.None).
    /// </summary>
    public Action<UGUIDrag> OnTweenOverAction;

    private Vector3 m_DefaultPosition;
    private Vector3 m_DefaultScale;
    private bool m_IsDragging;
    private Tween m_BackTween;

    /// <summary>
    /// A drag is going on that nothing has stopped.
    /// </summary>
    public bool IsDragging
    {
        get { return m_IsDragging && canDrag && isActiveAndEnabled; }
    }

    void Awake()
    {
        RecordDefault();
    }

    void OnDisable()
    {
        m_IsDragging = false;
    }

    void RecordDefault()
    {
        m_DefaultPosition = dragTarget.localPosition;
        m_DefaultScale = dragTarget.localScale;
    }

    Vector3 PointerWorld(Vector2 screenPos)
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(screenPos);
        p.z = dragTarget.position.z;
        return p;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        BaseTool tool = GetComponent<BaseTool>();
        if (!canDrag || (tool != null && tool.IsLocked))
        {
            return;
        }
        if (m_BackTween != null)
        {
            // Taking the target while it flies home finishes the way back first.
            m_BackTween.Kill(true);
            m_BackTween = null;
            if (!canDrag || !isActiveAndEnabled)
            {
                return;
            }
        }
        // Home is where the drag starts, so a target moved into place by the game returns there.
        RecordDefault();
        // Taken from the press, so the point that was pressed stays under the pointer.
        orginToTriggerOffset = dragTarget.position - PointerWorld(eventData.pressPosition);
        m_IsDragging = true;
        onBeginDrag.Invoke(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!IsDragging)
        {
            m_IsDragging = false;
            return;
        }
        dragTarget.position = PointerWorld(eventData.position) + orginToTriggerOffset;
        if (OnDragAction != null)
        {
            OnDragAction(this, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsDragging)
        {
            m_IsDragging = false;
            return;
        }
        m_IsDragging = false;
        onEndDrag.Invoke(this);
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }
        if (releaseAutoBack && canDrag && isActiveAndEnabled)
        {
            BackPosition();
        }
    }

    /// <summary>
    /// Ends any drag and returns the target home with backEffect; time below 0 takes the usual
    /// 0.3 s.
    /// </summary>
    public void BackPosition(float time = -1)
    {
        m_IsDragging = false;
        if (time < 0)
        {
            time = BACK_TIME;
        }
        if (m_BackTween != null)
        {
            m_BackTween.Kill();
            m_BackTween = null;
        }
        switch (backEffect)
        {
            case DragBackEffect.TweenPosition:
                m_BackTween = dragTarget.DOLocalMove(m_DefaultPosition, time).OnComplete(TweenOver);
                break;
            case DragBackEffect.TweenScale:
                // Reappears at home, growing from nothing.
                dragTarget.localPosition = m_DefaultPosition;
                dragTarget.localScale = Vector3.zero;
                m_BackTween = dragTarget.DOScale(m_DefaultScale, time).OnComplete(TweenOver);
                break;
            default:
                dragTarget.localPosition = m_DefaultPosition;
                TweenOver();
                break;
        }
    }

    /// <summary>
    /// Puts the target home at once, without effect or callback.
    /// </summary>
    public void SetDefaultPosition()
    {
        dragTarget.localPosition = m_DefaultPosition;
    }

    void TweenOver()
    {
        m_BackTween = null;
        if (OnTweenOverAction != null)
        {
            OnTweenOverAction(this);
        }
    }
}
