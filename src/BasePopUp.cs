using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base of the popups. Show opens the prefab of that name over the page; Start preloads, waits
/// for checkViewLoaded, runs OnStart and the content unlocks, plays the show animation and then
/// OnShow. Close plays the hide animation, runs OnClose and onCloseEvent and destroys the popup.
/// </summary>
public class BasePopUp : BaseView
{
    public enum PopUpAnimType
    {
        Scale,
        SlideBottom
    }

    /// <summary>
    /// Holds the popup's content; it is what the animations scale or slide.
    /// </summary>
    public RectTransform container;
    /// <summary>
    /// Full-screen shade under the container; it takes every touch meant for the page.
    /// </summary>
    public Image mask;
    public PopUpAnimType animType;
    /// <summary>
    /// With the Scale animation, the container grows out of this point and shrinks back into it.
    /// </summary>
    public Transform scaleCenter;
    /// <summary>
    /// Graphics that take no touch while the popup animates.
    /// </summary>
    public Graphic[] animDisables = new Graphic[0];
    /// <summary>
    /// A view whose preload the popup waits for before it starts.
    /// </summary>
    public BaseView checkViewLoaded;
    public UnityEvent onCloseEvent = new UnityEvent();

    public static T Show<T>(string prefabName, Transform scaleCenter = null) where T : BasePopUp
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(prefabName));
        T popup = go.GetComponent<T>();
        if (scaleCenter)
        {
            popup.scaleCenter = scaleCenter;
        }
        return popup;
    }

    protected virtual IEnumerator Start()
    {
        // The content stays hidden and the shade clear until the show animation; the shade takes
        // touches from the start.
        Vector3 containerPos = container.position;
        Vector3 containerScale = container.localScale;
        Vector2 containerAnchoredPos = container.anchoredPosition;
        container.localScale = Vector3.zero;
        float maskAlpha = mask.color.a;
        Color c = mask.color;
        c.a = 0;
        mask.color = c;
        SetAnimDisables(false);

        StartPreLoad();
        while (!isPreloaded)
        {
            yield return null;
        }
        if (checkViewLoaded)
        {
            while (!checkViewLoaded.isPreloaded)
            {
                yield return null;
            }
        }

        OnStart();
        if (UnlockManager.instance.GetUnlockAllContent())
        {
            OnUnlockContents();
        }

        mask.DOFade(maskAlpha, 0.35f);
        if (animType == PopUpAnimType.SlideBottom)
        {
            // Drops in from where Close slides it out to.
            container.localScale = containerScale;
            container.anchoredPosition = new Vector2(containerAnchoredPos.x, 1200);
            yield return container.DOAnchorPosY(containerAnchoredPos.y, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        else
        {
            if (scaleCenter)
            {
                container.position = scaleCenter.position;
                container.DOMove(containerPos, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(containerScale, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        SetAnimDisables(true);
        OnShow();
    }

    void SetAnimDisables(bool raycast)
    {
        foreach (var item in animDisables)
        {
            if (item != null)
            {
                item.raycastTarget = raycast;
            }
        }
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    /// <summary>
    /// Unlocks the contents of each open popup, for a purchase of all content made over them.
    /// </summary>
    public static void UnlockOpenPopups()
    {
        foreach (BasePopUp popup in FindObjectsOfType<BasePopUp>())
        {
            popup.OnUnlockContents();
        }
    }

    public virtual void Close()
    {
        StartCoroutine(CloseAnim());
    }

    IEnumerator CloseAnim()
    {
        SetAnimDisables(false);
        yield return new WaitForSeconds(0.5f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        if (animType == PopUpAnimType.SlideBottom)
        {
            yield return container.DOAnchorPosY(1200, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
        }
        else
        {
            if (scaleCenter)
            {
                container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
        }
        OnClose();
        mask.raycastTarget = false;
        yield return mask.DOFade(0, 0.35f).WaitForCompletion();
        onCloseEvent.Invoke();
        Destroy(gameObject);
    }

    /// <summary>
    /// Unlocks every icon under icons, inactive ones too; a null or destroyed icons is skipped.
    /// </summary>
    protected void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (ToolIconButton icon in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                icon.Unlock(false);
            }
        }
    }
}
