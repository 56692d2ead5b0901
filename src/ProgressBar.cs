using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A filled bar: progress from 0 (empty) to 1 (full) is the fill amount of bar.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image bar;

    private float m_Progress;
    public float progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = value;
            bar.fillAmount = value;
        }
    }
}
