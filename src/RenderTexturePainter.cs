using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paints strokes into a canvas texture laid over this object's rectangle (its RectTransform, or
/// its sprite's bounds). Drawing takes screen points; the points of one stroke are joined by
/// stamping a round brush along each segment, until EndDraw.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine,
        DrawColorfulLine
    }

    // Stroke length in canvas pixels over which the colourful pen goes once round the rainbow.
    const float RAINBOW_LENGTH = 300f;

    public PaintType paintType = PaintType.DrawLine;
    public Color penColor = Color.white;
    /// <summary>
    /// Brush radius in canvas pixels.
    /// </summary>
    public float brushSize = 20f;
    /// <summary>
    /// Stretched over the canvas; paint only lands where its alpha is above one half.
    /// </summary>
    public Texture2D maskTexture;
    /// <summary>
    /// Shows the canvas: the renderer's material (or a new one for UI), set up by Init.
    /// </summary>
    [HideInInspector]
    public Material canvasMat;
    [HideInInspector]
    public bool isInited;

    private Texture2D m_Canvas;
    private Rect m_LocalRect;
    private bool m_HasLast;
    private Vector2 m_Last;
    private float m_StrokeLength;

    public void Init()
    {
        RectTransform rt = transform as RectTransform;
        float pixelsPerUnit = 1f;
        if (rt != null)
        {
            m_LocalRect = rt.rect;
        }
        else
        {
            // Without a sprite the canvas is a unit square around the origin.
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            Sprite sprite = sr != null ? sr.sprite : null;
            Bounds b = sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.one);
            m_LocalRect = new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
            pixelsPerUnit = sprite != null ? sprite.pixelsPerUnit : 100f;
        }
        m_Canvas = new Texture2D(Mathf.Max(1, Mathf.RoundToInt(m_LocalRect.width * pixelsPerUnit)), Mathf.Max(1, Mathf.RoundToInt(m_LocalRect.height * pixelsPerUnit)));
        Renderer render = GetComponent<Renderer>();
        canvasMat = render != null ? render.material : new Material(Shader.Find("UI/Default"));
        canvasMat.mainTexture = m_Canvas;
        RawImage raw = GetComponent<RawImage>();
        if (raw)
        {
            raw.texture = m_Canvas;
        }
        m_HasLast = false;
        isInited = true;
    }

    public void Drawing(Vector3 screenPos)
    {
        if (!isInited)
        {
            Init();
        }
        Vector3 local = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
        Vector2 p = new Vector2((local.x - m_LocalRect.x) / m_LocalRect.width * m_Canvas.width, (local.y - m_LocalRect.y) / m_LocalRect.height * m_Canvas.height);
        if (!m_HasLast)
        {
            Stamp(p);
        }
        else
        {
            // Stamps a quarter brush apart, so the segment shows as one line.
            float step = Mathf.Max(1f, brushSize * 0.25f);
            int n = Mathf.CeilToInt(Vector2.Distance(m_Last, p) / step);
            for (int i = 1; i <= n; i++)
            {
                m_StrokeLength += step;
                Stamp(Vector2.Lerp(m_Last, p, i / (float)n));
            }
        }
        m_Last = p;
        m_HasLast = true;
        m_Canvas.Apply();
    }

    public void EndDraw()
    {
        m_HasLast = false;
    }

    public void ResetCanvas()
    {
        if (!isInited)
        {
            return;
        }
        m_Canvas.SetPixels(new Color[m_Canvas.width * m_Canvas.height]);
        m_Canvas.Apply();
        m_HasLast = false;
    }

    /// <summary>
    /// Paints the whole canvas (where the mask allows) with the pen colour, as if every spot had
    /// been scribbled.
    /// </summary>
    public void ShowScribbleComplete()
    {
        if (!isInited)
        {
            Init();
        }
        for (int y = 0; y < m_Canvas.height; y++)
        {
            for (int x = 0; x < m_Canvas.width; x++)
            {
                if (MaskAllows(x, y))
                {
                    m_Canvas.SetPixel(x, y, penColor);
                }
            }
        }
        m_Canvas.Apply();
    }

    void Stamp(Vector2 center)
    {
        Color color = paintType == PaintType.DrawColorfulLine ? Rainbow(m_StrokeLength / RAINBOW_LENGTH) : penColor;
        int r = Mathf.CeilToInt(brushSize);
        int cx = Mathf.RoundToInt(center.x);
        int cy = Mathf.RoundToInt(center.y);
        for (int y = Mathf.Max(0, cy - r); y <= Mathf.Min(m_Canvas.height - 1, cy + r); y++)
        {
            for (int x = Mathf.Max(0, cx - r); x <= Mathf.Min(m_Canvas.width - 1, cx + r); x++)
            {
                float dx = x - center.x;
                float dy = y - center.y;
                if (dx * dx + dy * dy <= brushSize * brushSize && MaskAllows(x, y))
                {
                    m_Canvas.SetPixel(x, y, color);
                }
            }
        }
    }

    bool MaskAllows(int x, int y)
    {
        if (maskTexture == null)
        {
            return true;
        }
        return maskTexture.GetPixel(x * maskTexture.width / m_Canvas.width, y * maskTexture.height / m_Canvas.height).a > 0.5f;
    }

    // Fully saturated colour of hue h (0..1, wrapping).
    static Color Rainbow(float h)
    {
        h = (h - Mathf.Floor(h)) * 6f;
        return new Color(Mathf.Clamp01(Mathf.Abs(h - 3f) - 1f), Mathf.Clamp01(2f - Mathf.Abs(h - 2f)), Mathf.Clamp01(2f - Mathf.Abs(h - 4f)));
    }
}
