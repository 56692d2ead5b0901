using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A drag tool that can be locked. A tool with a lock type other than None is locked until
/// UnlockManager says it is bought or unlocked by video; while locked it cannot be dragged and a
/// tap asks for a video (Video lock, when one is ready) or opens the purchase popup.
/// </summary>
public class BaseTool : MonoBehaviour, IPointerClickHandler, IDragHandler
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
    /// Shown while the tool is locked.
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
                m_Locked = lockType != LockType.None && !UnlockManager.instance.GetToolUnlockStatus(this);
            }
            return m_Locked.Value;
        }
    }

    protected virtual void Start()
    {
        if (lockIcon)
        {
            lockIcon.SetActive(IsLocked);
        }
    }

    public void Unlock()
    {
        m_Locked = false;
        if (lockIcon)
        {
            lockIcon.SetActive(false);
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (IsLocked)
        {
            AskUnlock();
        }
    }

    /// <summary>
    /// Hook for tools that act on each drag frame; the base does nothing.
    /// </summary>
    public virtual void OnDrag(PointerEventData eventData)
    {
    }

    void AskUnlock()
    {
        if (lockType == LockType.Video && PluginManager.Instance.IsRewardVideoReady())
        {
            PluginManager.Instance.ShowRewardVideo((watched) =>
            {
                if (watched)
                {
                    UnlockManager.instance.SaveToolUnlock(this);
                    Unlock();
                }
            });
            return;
        }
        IapPopUp popup = BasePopUp.Show<IapPopUp>("IapPopUp");
        popup.shopType = iapShopType;
    }
}
