/*
 * Adds press feedback to a UI element. Pointer down fires onTouchDown and may play a squash tween
 * and the click sound. Click plays the sound unless it already played on down, then fires
 * onTouchClick. Both go through CheckEnable, which refuses while this component is disabled or
 * while a Button or Toggle on target is disabled or not interactable. Those components are looked
 * up once in Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
{
    public Transform target;
    public bool onlyScale = false;
    public float changeScale = 0.14f;
    public float during = 0.5f;
    public bool animable = true;
    public Vector3 baseScale = Vector3.one;
    public string clickSound = "UI/button_common";
    public UnityEngine.Events.UnityEvent onTouchDown;
    public UnityEngine.Events.UnityEvent onTouchClick;
    public bool downPlaySound;

    private UnityEngine.UI.Button m_btn;
    private UnityEngine.UI.Toggle m_Toggle;

    void Start()
    {
        if (!target)
        {
            target = transform;
        }
        m_btn = target.GetComponent<UnityEngine.UI.Button>();
        m_Toggle = target.GetComponent<UnityEngine.UI.Toggle>();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (CheckEnable())
        {
            onTouchDown.Invoke();
            if (animable)
            {
                Anim();
            }

            // downPlaySound chooses whether the sound plays on down or on click, so one press
            // plays it once.
            if (downPlaySound && !string.IsNullOrEmpty(clickSound))
            {
                AudioManager.Instance.PlaySoundEffect(clickSound);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (CheckEnable())
        {

            if (!downPlaySound && !string.IsNullOrEmpty(clickSound))
            {
                AudioManager.Instance.PlaySoundEffect(clickSound);
            }
            onTouchClick.Invoke();
        }
    }

    private bool CheckEnable()
    {
        if (!enabled)
        {
            return false;
        }
        if (m_Toggle != null)
        {
            if (!m_Toggle.IsInteractable() || !m_Toggle.enabled)
            {
                return false;
            }
        }
        if (m_btn != null)
        {
            if (!m_btn.IsInteractable() || !m_btn.enabled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// With onlyScale, the target grows by the changeScale fraction over half of during and returns
    /// over the other half; baseScale 1, 0.14 and 0.5 s give 1.14 at 0.25 s. Otherwise, changeScale
    /// is added to or taken from each axis in two quarter-steps, then the target settles over a
    /// third, 0.417 s in all for 0.5.
    /// </summary>
    public void Anim()
    {
        if (onlyScale)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(target.DOScale(baseScale * (1 + changeScale), during / 2f));
            sequence.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during / 2f));
            sequence.Play();
        }
        else
        {
            Sequence sequence = DOTween.Sequence();
            // When x and y share a sign, one axis stretches while the other squashes, then they
            // swap; otherwise, both axes shrink and then both grow.
            if (baseScale.x * baseScale.y > 0)
            {
                sequence.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y - changeScale, 1), during / 4f));
                sequence.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, 1), during / 4f));
            }
            else
            {
                sequence.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, 1), during / 4f));
                sequence.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, 1), during / 4f));
            }

            // Each step ends with a z of 1, whatever baseScale.z holds.
            sequence.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during / 3f));
            sequence.Play();
        }
    }
}
