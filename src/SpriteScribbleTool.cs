/*
 * Makes a drag tool that paints onto RenderTexturePainter surfaces at the drag point's screen
 * position and finishes when every paired PaintCompleteChecker reaches checkOverRate. Start pairs
 * each painter with the checker on the same object by index and subscribes to the SpriteDrag
 * events. Every drag event feeds the same point to each painter and checker. On completion, OnOver
 * ends drawing, stops the drag and sends the tool back, restores the sprite and fires onComplete
 * immediately. Requires SpriteDrag and SpriteRenderer on this object.
 */
using System;
using UnityEngine;

public class SpriteScribbleTool : MonoBehaviour
{
    public System.Action onComplete;
    public System.Action<float> onProgress;
    public float checkOverRate = 0.9f;
    public Sprite usedSprite;
    public RenderTexturePainter[] painters;
    public GameObject tip;
    public GameObject draggingTip;
    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;

    private PaintCompleteChecker[] m_checkers;
    private SpriteDrag m_drag;
    private Sprite m_default;
    private SpriteRenderer m_render;
    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_render = GetComponent<SpriteRenderer>();
        m_default = m_render.sprite;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        // m_checkers runs parallel to painters, so index i in both always refers to the same
        // surface.
        m_checkers = new PaintCompleteChecker[painters.Length];
        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    private void OnBeginDragAction(SpriteDrag obj)
    {
        if (tip)
        {
            tip.SetActive(false);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
        if(usedSprite)
        {
            m_render.sprite = usedSprite;
        }
        if(!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
        if(!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }
    }

    private void OnDragAction(SpriteDrag obj)
    {
        Transform trigger = obj.triggerPos ? obj.triggerPos : obj.dragTarget;
        // The trigger's world position is converted through the main camera into screen
        // coordinates before it is passed to the painters.
        Vector3 mousePos = Camera.main.WorldToScreenPoint(trigger.position);
        var isContinue = true;
        float progress = 0;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(mousePos);
            m_checkers[i].Drawing(mousePos);
            // A single checker below the threshold keeps the tool going, even if the average is
            // high.
            if (m_checkers[i].Progress < checkOverRate)
            {
                isContinue = false;
            }
            progress += m_checkers[i].Progress;
        }
        if (isContinue)
        {
            OnOver();
        }
        else
        {
            if (onProgress != null)
            {
                // The average progress is shifted by (1 - rate): with checkers at 0.5 and 0.7 and
                // a rate of 0.9, it reports 0.6 + 0.1 = 0.7.
                onProgress(progress / painters.Length + (1 - checkOverRate));
            }
        }
    }

    /// <summary>
    /// Unlike the foam tool, onComplete fires right here, not after the return tween.
    /// </summary>
    private void OnOver()
    {
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_drag.canDrag = false;
        m_drag.BackPosition();
        m_drag.transform.localScale = Vector3.one;
        m_render.sprite = m_default;
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }
    /// <summary>
    /// Closes the current stroke on every painter and checker so the next drag starts a new one.
    /// </summary>
    private void OnEndDragAction(SpriteDrag obj)
    {
        m_render.sprite = m_default;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
    }
}
