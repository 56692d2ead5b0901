using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Drags a world sprite: a press on this object's Collider2D takes dragTarget (this transform
/// when none is set) until the release. One sprite is dragged at a time. While dragged, the
/// trigger point (triggerPos, else dragTarget) coming into one of targets raises onEnterTarget.
/// A drag stops without its end action when canDrag is cleared, the component is disabled or
/// BackPosition is called.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    [Serializable]
    public class DragEvent : UnityEvent<SpriteDrag> { }

    const float BACK_TIME = 0.3f;

    public Transform dragTarget;
    public Transform triggerPos;
    public bool canDrag = true;
    /// <summary>
    /// A press over a UI raycast target does not start a drag.
    /// </summary>
    public bool dragCheckUGUI = true;
    /// <summary>
    /// Added to the target's z while it is dragged, so it draws in front.
    /// </summary>
    public float dragOffsetZ;
    /// <summary>
    /// The target's origin follows the pointer instead of keeping where it was taken.
    /// </summary>
    public bool isDragOriginPoint;
    public Vector2 dragOffset;
    public Collider2D[] targets = new Collider2D[0];
    public DragEvent onEnterTarget = new DragEvent();

    public Action<SpriteDrag> OnBeginDragAction;
    public Action<SpriteDrag> OnDragAction;
    public Action<SpriteDrag> OnEndDragAction;
    public Action<SpriteDrag> OnTweenBackAction;

    private static SpriteDrag s_Dragging;
    private bool m_IsDragging;
    private bool m_InTarget;
    private Vector3 m_GrabOffset;
    private Vector3 m_DefaultPosition;
    private float m_StartZ;

    void Awake()
    {
        if (!dragTarget)
        {
            dragTarget = transform;
        }
        m_DefaultPosition = dragTarget.localPosition;
    }

    void OnDisable()
    {
        StopDrag();
    }

    Vector3 PointerWorld()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    void Update()
    {
        if (m_IsDragging)
        {
            if (!canDrag)
            {
                StopDrag();
            }
            else if (!Input.GetMouseButton(0))
            {
                EndDrag();
            }
            else
            {
                Drag();
            }
        }
        else if (canDrag && s_Dragging == null && Input.GetMouseButtonDown(0))
        {
            Collider2D coll = GetComponent<Collider2D>();
            if (coll && coll.isActiveAndEnabled && coll.OverlapPoint(PointerWorld()) && !(dragCheckUGUI && InputUtil.CheckMouseOnUI()))
            {
                BeginDrag();
            }
        }
    }

    void BeginDrag()
    {
        m_IsDragging = true;
        m_InTarget = false;
        s_Dragging = this;
        m_DefaultPosition = dragTarget.localPosition;
        m_StartZ = dragTarget.position.z;
        m_GrabOffset = isDragOriginPoint ? Vector3.zero : dragTarget.position - PointerWorld();
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
        if (m_IsDragging)
        {
            Drag();
        }
    }

    void Drag()
    {
        Vector3 p = PointerWorld() + m_GrabOffset + (Vector3)dragOffset;
        p.z = m_StartZ + dragOffsetZ;
        dragTarget.position = p;
        if (OnDragAction != null)
        {
            OnDragAction(this);
        }
        if (!m_IsDragging)
        {
            return;
        }
        Vector2 trigger = (triggerPos ? triggerPos : dragTarget).position;
        bool inside = false;
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i] && targets[i].isActiveAndEnabled && targets[i].OverlapPoint(trigger))
            {
                inside = true;
            }
        }
        if (inside && !m_InTarget)
        {
            m_InTarget = true;
            onEnterTarget.Invoke(this);
        }
        else if (!inside)
        {
            m_InTarget = false;
        }
    }

    void EndDrag()
    {
        StopDrag();
        Vector3 p = dragTarget.position;
        p.z = m_StartZ;
        dragTarget.position = p;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
    }

    void StopDrag()
    {
        if (s_Dragging == this)
        {
            s_Dragging = null;
        }
        m_IsDragging = false;
    }

    /// <summary>
    /// Ends any drag and tweens the target back to where its last drag started.
    /// </summary>
    public void BackPosition()
    {
        StopDrag();
        dragTarget.DOLocalMove(m_DefaultPosition, BACK_TIME).OnComplete(() =>
        {
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }
}
