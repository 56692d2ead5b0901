using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An icon of a second bar that can be locked. An icon with a lock type other than None is locked
/// until UnlockManager says it is bought or unlocked by video; while locked its own button or
/// toggle does nothing and a tap asks for a video (Video lock, when one is ready) or opens the
/// purchase popup.
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public enum LockType
    {
        None,
        Video
    }

    public IapPopUp.IapShopType iapShopType;
    public LockType lockType = LockType.None;
    /// <summary>
    /// Key of the 24 hour video unlock.
    /// </summary>
    public string id;
    /// <summary>
    /// Shown while the icon is locked.
    /// </summary>
    public GameObject lockIcon;

    // Read from UnlockManager on first use; an Unlock() before that wins.
    private bool? m_Locked;

    public bool IsLocked
    {
        get
        {
            if (m_Locked == null)
            {
                m_Locked = lockType != LockType.None && !UnlockManager.instance.GetSideIconUnlockStatus(this);
            }
            return m_Locked.Value;
        }
    }

    void Start()
    {
        if (IsLocked)
        {
            SetInteractable(false);
        }
        if (lockIcon)
        {
            lockIcon.SetActive(IsLocked);
        }
    }

    void SetInteractable(bool value)
    {
        Selectable selectable = GetComponent<Selectable>();
        if (selectable)
        {
            selectable.interactable = value;
        }
    }

    /// <summary>
    /// anim: the lock shrinks away instead of going at once.
    /// </summary>
    public void Unlock(bool anim = false)
    {
        if (IsLocked)
        {
            SetInteractable(true);
        }
        m_Locked = false;
        if (!lockIcon || !lockIcon.activeSelf)
        {
            return;
        }
        if (anim)
        {
            lockIcon.transform.DOScale(Vector3.zero, 0.3f).OnComplete(() =>
            {
                lockIcon.SetActive(false);
            });
        }
        else
        {
            lockIcon.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!IsLocked)
        {
            return;
        }
        if (lockType == LockType.Video && PluginManager.Instance.IsRewardVideoReady())
        {
            PluginManager.Instance.ShowRewardVideo((watched) =>
            {
                if (watched)
                {
                    UnlockManager.instance.SaveSideIconUnlock(this);
                    Unlock(true);
                }
            });
            return;
        }
        IapPopUp popup = BasePopUp.Show<IapPopUp>("IapPopUp");
        popup.shopType = iapShopType;
    }
}
