using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A drag tool that paints through painterCanvas at its trigger point on every frame of a drag.
/// Each painter needs a PaintCompleteChecker beside it; when every checker reaches checkOverRate
/// the tool goes back and onComplete is raised. The tool stays usable, so a later drag completes
/// again at once.
/// </summary>
public class ScribbleCleanTool : BaseTool
{
    [Serializable]
    public class CleanEvent : UnityEvent<ScribbleCleanTool> { }

    public UGUIDrag drager;
    public RenderTexturePainter[] painterCanvas = new RenderTexturePainter[0];
    [Range(0, 1)]
    public float checkOverRate = 0.9f;
    public CleanEvent onComplete = new CleanEvent();

    private PaintCompleteChecker[] m_Checkers;
    private bool m_Painting;

    protected override void Start()
    {
        base.Start();
        m_Checkers = new PaintCompleteChecker[painterCanvas.Length];
        for (int i = 0; i < painterCanvas.Length; i++)
        {
            m_Checkers[i] = painterCanvas[i].GetComponent<PaintCompleteChecker>();
        }
    }

    void Update()
    {
        if (!drager.IsDragging)
        {
            if (m_Painting)
            {
                EndDraw();
            }
            return;
        }
        m_Painting = true;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(drager.dragTarget.position - drager.orginToTriggerOffset);
        bool over = true;
        for (int i = 0; i < painterCanvas.Length; i++)
        {
            painterCanvas[i].Drawing(screenPos);
            m_Checkers[i].Drawing(screenPos);
            if (m_Checkers[i].Progress < checkOverRate)
            {
                over = false;
            }
        }
        if (over)
        {
            EndDraw();
            drager.BackPosition();
            onComplete.Invoke(this);
        }
    }

    void EndDraw()
    {
        m_Painting = false;
        for (int i = 0; i < painterCanvas.Length; i++)
        {
            painterCanvas[i].EndDraw();
            m_Checkers[i].EndDraw();
        }
    }
}
