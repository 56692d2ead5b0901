/*
 * Drives the makeup scene's controls with DOTween: a first bar of tools slides in and out, a
 * second bar shows one icon panel at a time inside a scroll content, corner buttons drop into
 * place, and a hand tip loops between two points. ShowUI is a coroutine and must be run with
 * StartCoroutine. ShowSecondBar and HideSecondBar swap the two bars on staggered delays while a
 * block layer holds input until the incoming bar lands. Tool callbacks disable the tool's drager,
 * play a scripted motion, then return the drag target and open the second bar, open a popup, or
 * set a MakeupPageManager step and ask it to check level completion.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MakeupUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform firstBar;
    public RectTransform secondBar;
    /// <summary>
    /// Holds the one panel the second bar is showing; ClearSecondBarContent and HideSecondBar only
    /// look at child 0.
    /// </summary>
    RectTransform m_SecondContent;
    
    public RectTransform colorHairIcons;
    public RectTransform blusherIcons;
    public RectTransform handTip;
    Sequence m_HandTipQue;

    public GameObject FaceNotice, faceColor;
    public Vector3[] movePos;
    //以下给face 用
    public Sprite[] faceColors;

    /// <summary>
    /// Resolves the scroll content before any ShowSecondBar call can use it; bars and icon panels
    /// start hidden so the show methods can reveal them.
    /// </summary>
    void Awake()
    {
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
        colorHairIcons.gameObject.SetActive(false);
        blusherIcons.gameObject.SetActive(false);
    }

    public void UnlockToolsAndDecoras()
    {
        UnlockToolIcons(colorHairIcons);
        UnlockToolIcons(blusherIcons);
    }

    /// <summary>
    /// Passing true includes inactive children, so icons inside panels hidden by Awake are unlocked
    /// too; a null panel is skipped.
    /// </summary>
    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (ToolIconButton icon in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                icon.Unlock(false);
            }
        }
    }

    /// <summary>
    /// Only tools whose iapShopType is Full_Level are unlocked, inactive ones included.
    /// </summary>
    public void UnlockLevels()
    {
        foreach(BaseTool tool in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            if (tool.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                tool.Unlock();
            }
        }
    }

    public void HideHandTip()
    {
        // Kill(false) stops the loop where it is without completing it, so the hand can vanish
        // mid-motion.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // The previous loop may have been killed mid-fade at alpha 0, so the colour is reset to
        // opaque white first; SetAsLastSibling then draws the hand above its siblings.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();

        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // One cycle is fade in 0.2s, move for during, fade out 0.2s, pause 0.2s; with during 1
        // that is 1.6s. It repeats until HideHandTip or another ShowHandTip kills it.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public void HideUI()
    {
        // The first bar slides away animated, but the corner buttons are only deactivated, not
        // moved back.
        HideFirstBar();
        btnStore.gameObject.SetActive(false);
        btnHome.gameObject.SetActive(false);
        btnMoregame.gameObject.SetActive(false);
        btnProgress.gameObject.SetActive(false);
    }

    public IEnumerator ShowUI(float delay = 0.0f)
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Children 1 to 6 are pushed 200 units left so they can pop back in after the bar lands;
        // child 0 and any child past index 6 are left alone.
        for (int i = 1; i < firstBar.childCount && i < 7; ++i)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 pos = child.anchoredPosition;
            pos.x -= 200.0f;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.0f);
        yield return firstBar.DOAnchorPosX(85.0f, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        // Each child tweens back by +200 over 0.25s with a 0.1s stagger, so six children take 0.6s
        // of waiting.
        for (int i = 1; i < firstBar.childCount && i < 7; ++i)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            child.DOAnchorPosX(child.anchoredPosition.x + 200.0f, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0.0f);
            yield return new WaitForSeconds(0.1f);
        }
        // Input is unblocked once the last child has started moving, not when its tween ends.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.0f);
        // The buttons move to fixed anchored positions with delays of 0, 0.1, 0.2 and 0.5s; each
        // sound call's third argument uses the same value as the matching tween delay.
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);

        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);

        btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.2f);

        btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.5f);
    }

    public void HideFirstBar()
    {
        // Any slide already running is killed so the hide tween does not fight it; deactivation
        // waits for OnComplete.
        firstBar.DOKill(false);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.0f);
        firstBar.DOAnchorPosX(-90.0f, 0.4f).SetEase(Ease.InBack).OnComplete(()=> {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");

        // 第二步 右二棒按钮消失
        ClearSecondBarContent();
        firstBar.DOKill(false);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        // Timeline: the first bar leaves from 0.4s to 0.8s, the second bar enters from 1.0s to
        // 1.4s and then unblocks input, and the panel scrolls up from 1.4s to 2.15s.
        firstBar.DOAnchorPosX(-90.0f, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);

        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // The panel starts half its own height up and later tweens to y 0; a 400-high panel starts
        // at y 200.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // Content height is set to the panel height so the scroll range fits it, and the content
        // is reset to its start position.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;
        secondBar.DOKill(false);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
        secondBar.DOAnchorPosX(85.0f, 0.4f).SetDelay(1.0f).SetEase(Ease.OutBack).OnComplete(() => {
            BlockLayer.Remove();
        });

        bar.DOKill(false);
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        // 第二步 右二棒按钮消失
        secondBar.DOKill(false);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        // Mirrors ShowSecondBar: the second bar leaves from 0.4s to 0.8s and the first bar returns
        // from 0.9s to 1.3s, then input is unblocked.
        secondBar.DOAnchorPosX(-120.0f, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => {
            secondBar.gameObject.SetActive(false);
        });

        firstBar.gameObject.SetActive(true);
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85.0f, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() => {
            // The hidden panel stays in the content, so child 0 shows which panel was last open;
            // this relies on ShowSecondBar having placed one there.
            BlockLayer.Remove();
            //将工具第一次点击的关闭二级页面执行的任务
            if (m_SecondContent.GetChild(0) == blusherIcons)
            {
                // The step flag makes the particles, completion check and sound run only on the
                // first close of each panel.
                if (MakeupPageManager.Instance.STEP_5 == false)
                {
                    MakeupPageManager.Instance.STEP_5 = true;
                    MakeupPageManager.Instance.quanpingParticle.Play();
                    MakeupPageManager.Instance.CheckLevelComplete(true);
                    AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0.0f);
                }
            }
            else if (m_SecondContent.GetChild(0) == colorHairIcons)
            {
                if (MakeupPageManager.Instance.STEP_3 == false)
                {
                    MakeupPageManager.Instance.STEP_3 = true;
                    MakeupPageManager.Instance.quanpingParticle.Play();
                    MakeupPageManager.Instance.CheckLevelComplete(true);
                    AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0.0f);
                }
            }
        });
    }

    /// <summary>
    /// ShowSecondBar always clears before adding, so at most one panel sits in the content and only
    /// child 0 needs handling.
    /// </summary>
    void ClearSecondBarContent()
    {
        if(m_SecondContent.childCount > 0)
        {
            RectTransform lastContent = m_SecondContent.GetChild(0) as RectTransform;
            // The panel goes back under this controller, is parked off screen at (2000, 2000) and
            // is deactivated, ready to be reused later.
            lastContent.SetParent(transform);
            lastContent.anchoredPosition = new Vector2(2000.0f, 2000.0f);
            lastContent.gameObject.SetActive(false);
        }
    }

    //下一关弹窗
    public void ShowBagPopup(Transform btn)
    {
        BasePopUp.Show<PackBagPopupController>("PackBagPopup", btn);
    }

    //显示进度框弹窗
    public void ShowProgressPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("MakeupChecklistPopup", btn);
    }

    public void ShowProgressChangeAnim()
    {
        // Killing first lets repeated calls restart the spin; FastBeyond360 makes a 360 target a
        // full turn rather than no rotation, and the rotation is reset to identity afterwards.
        btnProgress.DOKill(false);
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360.0f), 1.0f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).
            OnComplete(() => { btnProgress.localRotation = Quaternion.identity; });
    }

    public void OnTouchFaceBrush(CollisionTriggerTool tool)
    {
        // Dragging is disabled while the scripted motion plays and is enabled again in the last
        // step's callback.
        tool.drager.enabled = false;

        Sequence seq = DOTween.Sequence();
        // Visits each movePos point for 0.3s, so three points take 0.9s; movePos needs at least
        // one entry for the final index to be valid.
        for (int i = 0; i < movePos.Length - 1; ++i)
        {
            seq.Append(tool.drager.dragTarget.transform.DOLocalMove(movePos[i], 0.3f));
        }

        seq.Append(tool.drager.dragTarget.transform.DOLocalMove(movePos[movePos.Length - 1], 0.3f).OnComplete(()=> {
            tool.drager.enabled = true;
            tool.drager.BackPosition();
            ShowSecondBar(blusherIcons);
            seq.Kill();

        }));
        seq.Play();
    }
    

    public void Tool4Click(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;

        Sequence seq = DOTween.Sequence();
        // The drag target rocks between two anchored positions twice, 2s in all, then goes back
        // and opens the blusher popup.
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-21f, 132f), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 98), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-21, 132), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 98), 0.5f).OnComplete(() => {
            tool.drager.BackPosition();
            BasePopUp.Show<BlusherPopup>("MakeupBlusherPopup", tool.drager.dragTarget.transform);
        }));
        seq.Play();
    }

    public void Tool6Hover(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
    }

    #region face上色
    /// <summary>
    /// Swaps Tool4 for Tool6 in the first bar and loads the face sprite by index, so index 2 loads
    /// "Level3/face/2.png".
    /// </summary>
    public void ShowTool6(int faceColorIndex)
    {
            firstBar.Find("Tool4").gameObject.SetActive(false);
            firstBar.Find("Tool6").gameObject.SetActive(true);
            FaceNotice.SetActive(true);
            StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite("Level3/face/" + faceColorIndex + ".png", (sp) => {
                faceColor.GetComponent<SpriteRenderer>().sprite = sp;
            }));
            // Alpha is set to 0 so OnTool6InCollsion can fade the colour in; setting the sprite in
            // the load callback leaves this colour unchanged.
            faceColor.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }
    //给face用的代码
    IEnumerator HideFaceNotice()
    {
        yield return new WaitForSeconds(3.0f);
        FaceNotice.SetActive(false);
    }
    //辅助性代码
    public void HideObj(GameObject obj)
    {
        obj.SetActive(false);
    }
    #endregion
    
    public void OnTool6InCollsion(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;

        // The 2s fade runs alongside the 4s motion of eight 0.5s steps over two spots.
        faceColor.GetComponent<SpriteRenderer>().DOFade(1,2f);

        Sequence seq = DOTween.Sequence();
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-21f, 132f), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 98), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-21, 132), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 98), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(122, 132), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(129, 113), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(122, 132), 0.5f));
        seq.Append(tool.drager.dragTarget.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(129, 113), 0.5f).
            OnComplete(() => { tool.drager.BackPosition();
                // The flag makes step 4 and its completion check happen only once.
                if (MakeupPageManager.Instance.STEP_4 == false)
                {
                    MakeupPageManager.Instance.STEP_4 = true;
                    MakeupPageManager.Instance.CheckLevelComplete(true);
                }                
            }
            ));
        seq.Play();
    }
}
