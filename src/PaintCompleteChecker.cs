using UnityEngine;

/// <summary>
/// Sits beside a RenderTexturePainter and follows the same screen points: Progress is the share of
/// checkData's points that a stroke has passed over, each point counting once.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public ScribbleCheckData checkData;

    private bool[] m_Covered;
    private int m_CoveredCount;
    private bool m_HasLast;
    private Vector2 m_Last;

    public float Progress
    {
        get { return m_CoveredCount / (float)checkData.checkPoints.Count; }
    }

    public void Drawing(Vector3 screenPos)
    {
        if (m_Covered == null)
        {
            m_Covered = new bool[checkData.checkPoints.Count];
        }
        Vector2 p = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
        float radius = checkData.gridSize.x * 0.01f;
        if (!m_HasLast)
        {
            Cover(p, radius);
        }
        else
        {
            // Samples the segment from the last point half a radius apart, so a quick stroke
            // misses no point in between.
            int n = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(m_Last, p) / (radius * 0.5f)));
            for (int i = 1; i <= n; i++)
            {
                Cover(Vector2.Lerp(m_Last, p, i / (float)n), radius);
            }
        }
        m_Last = p;
        m_HasLast = true;
    }

    public void EndDraw()
    {
        m_HasLast = false;
    }

    void Cover(Vector2 p, float radius)
    {
        for (int i = 0; i < m_Covered.Length; i++)
        {
            if (!m_Covered[i] && Vector2.Distance(p, checkData.checkPoints[i]) < radius)
            {
                m_Covered[i] = true;
                m_CoveredCount++;
            }
        }
    }
}
