using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A bar or popup tool dragged by its UGUIDrag onto target colliders. Each frame of a drag its
/// trigger point (the point of the target under the pointer) is tested against colliders:
/// onEnter when it comes into one, onStay every frame it is inside one (the entering frame too);
/// currentCollider is the one it is in. Events carry the tool for the scene to wire.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    [Serializable]
    public class ToolEvent : UnityEvent<CollisionTriggerTool> { }

    public UGUIDrag drager;
    public Collider2D[] colliders = new Collider2D[0];
    [HideInInspector]
    public Collider2D currentCollider;
    /// <summary>
    /// Hints shown while the tool is dragged; an entry set to null is not shown again.
    /// </summary>
    public GameObject[] draggingTips = new GameObject[0];
    public string startDragVoicePath;

    /// <summary>
    /// Raised by the game's own code when it ends the tool's use.
    /// </summary>
    public UnityEvent onToolEnd = new UnityEvent();
    public ToolEvent onBeginDrag = new ToolEvent();
    public ToolEvent onEndDrag = new ToolEvent();
    public ToolEvent onClick = new ToolEvent();
    public ToolEvent onEnter = new ToolEvent();
    public ToolEvent onStay = new ToolEvent();

    private Collider2D m_Inside;

    void Awake()
    {
        drager.onBeginDrag.AddListener(OnDragerBegin);
        drager.onEndDrag.AddListener(OnDragerEnd);
    }

    void OnDragerBegin(UGUIDrag drag)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        m_Inside = null;
        if (!string.IsNullOrEmpty(startDragVoicePath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragVoicePath);
        }
        ShowDraggingTip(true);
        onBeginDrag.Invoke(this);
    }

    void OnDragerEnd(UGUIDrag drag)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        HideDraggingTip();
        onEndDrag.Invoke(this);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (IsLocked)
        {
            base.OnPointerClick(eventData);
            return;
        }
        onClick.Invoke(this);
    }

    void Update()
    {
        if (!drager || !drager.IsDragging)
        {
            m_Inside = null;
            return;
        }
        Vector2 trigger = drager.dragTarget.position - drager.orginToTriggerOffset;
        Collider2D hit = null;
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i] && colliders[i].isActiveAndEnabled && colliders[i].OverlapPoint(trigger))
            {
                hit = colliders[i];
                break;
            }
        }
        if (hit == null)
        {
            m_Inside = null;
            return;
        }
        currentCollider = hit;
        if (hit != m_Inside)
        {
            m_Inside = hit;
            onEnter.Invoke(this);
        }
        // An enter handler that stops the drag or turns the tool off ends the frame's checks.
        if (drager.IsDragging && isActiveAndEnabled)
        {
            onStay.Invoke(this);
        }
    }

    public void SetDragEnable(bool enable)
    {
        drager.canDrag = enable;
    }

    public void HideDraggingTip()
    {
        ShowDraggingTip(false);
    }

    void ShowDraggingTip(bool show)
    {
        for (int i = 0; i < draggingTips.Length; i++)
        {
            if (draggingTips[i])
            {
                draggingTips[i].SetActive(show);
            }
        }
    }
}
