/*
 * Drives the classroom scene's tool interactions: each public handler runs when a dragged tool
 * from the first bar is released or collides with its target. Every handler locks its dragger,
 * plays tweens, particles or a Spine animation, and then sets a STEP flag on ClassRoomPageManager
 * before asking it to check for level completion. Tool 2 takes several drops: the first collision
 * opens the school bag, and each item dropped afterwards advances tool2Step until five items are
 * in. Tools 3 and 4 open popups, and tool 5 runs a timed dialogue sequence that only
 * OnClickCloseScript ends.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ClassRoomUIController : BaseUIController
{
    public RectTransform m_SchoolBag;

    public RectTransform Script;

    public Transform[] bagItems;

    public Vector2[] bagItemPos;

    public RectTransform[] scripts;

    public SkeletonAnimation anim;

    public GameObject kebiao;

    public GameObject tool1target;

    public Vector3[] Tool2ParticlePos;

    /// <summary>
    /// Counts the bag items that have finished their drop animation; tool 2 completes only when the
    /// count equals exactly 5.
    /// </summary>
    private int tool2Step;

    private void Awake()
    {
    }

    public void Init()
    {
    }

    public void HideHandTip()
    {
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
    }

    /// <summary>
    /// Marks STEP_1 and plays the reward only on the first completion, but it disables the drag and
    /// returns the tool home every time.
    /// </summary>
    public void Tool1Complete(UGUIDrag drag)
    {
        tool1target.SetActive(false);
        if (!ClassRoomPageManager.Instance.STEP_1)
        {
            // The shared particle is moved before Play so that the burst appears at this fixed
            // local position.
            ClassRoomPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(0.67f, -0.62f, 0f);
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
            ClassRoomPageManager.Instance.STEP_1 = true;
            ClassRoomPageManager.Instance.CheckLevelComplete();
        }
        drag.canDrag = false;
        drag.BackPosition();
    }

    public void Tool2Conllider(CollisionTriggerTool tool)
    {
        // Hides the dragged visual and disables the dragger, then opens the bag so that the item
        // drops handled below can happen.
        tool.drager.dragTarget.gameObject.SetActive(false);
        tool.drager.enabled = false;
        m_SchoolBag.gameObject.SetActive(true);
    }

    public void Tool2ItemCollider(CollisionTriggerTool tool)
    {
        // Removed only at the end of the inner tween callback, so it covers both the slide and the
        // drop-in animation.
        BlockLayer.Show("BlockLayer2");
        tool.drager.enabled = false;
        // The drag target's name must parse as a 1-based integer, or int.Parse throws; a target
        // named "3" uses bagItems[2], bagItemPos[2] and Tool2ParticlePos[2].
        int index = int.Parse(tool.drager.dragTarget.gameObject.name);
        tool.drager.gameObject.GetComponent<RectTransform>().DOAnchorPos(bagItemPos[index - 1], 0.5f).OnComplete(delegate
        {
            tool.drager.dragTarget.gameObject.SetActive(false);
            // Records the item's resting position, starts it one unit higher and tweens it back
            // down, so it appears to fall into the bag.
            Vector3 localPosition = bagItems[index - 1].localPosition;
            bagItems[index - 1].gameObject.SetActive(true);
            bagItems[index - 1].localPosition = localPosition + new Vector3(0f, 1f, 0f);
            bagItems[index - 1].DOLocalMove(localPosition, 0.5f).OnComplete(delegate
            {
                ClassRoomPageManager.Instance.togetherParticle.transform.localPosition = Tool2ParticlePos[index - 1];
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                ClassRoomPageManager.Instance.togetherParticle.Play();
                tool2Step++;
                BlockLayer.Remove();
                // Uses equality, so the completion block runs once when the fifth item lands and
                // not again for any later drops.
                if (tool2Step == 5)
                {
                    if (!ClassRoomPageManager.Instance.STEP_2)
                    {
                        ClassRoomPageManager.Instance.STEP_2 = true;
                        ClassRoomPageManager.Instance.CheckLevelComplete();
                    }
                    ClassRoomPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(0.67f, -0.62f, 0f);
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");
                    ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
                    m_SchoolBag.gameObject.SetActive(false);
                    // Re-enables the Tool2 dragger on firstBar, shows its visual again and sends
                    // it home, which undoes the locking done in Tool2Conllider.
                    UGUIDrag tool2Drag = firstBar.Find("Tool2").GetComponent<UGUIDrag>();
                    tool2Drag.enabled = true;
                    tool2Drag.dragTarget.gameObject.SetActive(true);
                    tool2Drag.BackPosition();
                }
            });
        });
    }

    public void Tool3Collision(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
        tool.drager.BackPosition();
        // Opens the timetable popup with the dragged visual's transform as its argument.
        BasePopUp.Show<TimetablePopup>("TimetablePopup", tool.drager.dragTarget.transform);
    }

    public void Tool4Collision(CollisionTriggerTool tool)
    {
        StartCoroutine(PlayTool4Anim(tool));
    }

    /// <summary>
    /// The sequence lasts six seconds: the bar is hidden, "dairy" starts after 1 s, NotePopup opens
    /// 3 s later and "huxi" resumes 2 s after that.
    /// </summary>
    private IEnumerator PlayTool4Anim(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
        // Clearing the back effect first means BackPosition returns the tool without its usual
        // effect.
        tool.drager.backEffect = UGUIDrag.DragBackEffect.None;
        tool.drager.BackPosition();
        HideFirstBar();
        yield return new WaitForSeconds(1f);
        anim.AnimationName = "dairy";
        yield return new WaitForSeconds(3f);
        BasePopUp.Show<NotePopup>("NotePopup", firstBar.Find("Tools4"));
        yield return new WaitForSeconds(2f);
        anim.AnimationName = "huxi";
    }

    public void Tool5Start(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
        tool.drager.backEffect = UGUIDrag.DragBackEffect.None;
        tool.drager.BackPosition();
        AudioManager.Instance.PlaySoundEffect("lv2/new/bonniesay");
        HideFirstBar();
        StartCoroutine(PlayScript());
    }

    /// <summary>
    /// For each of the four lines, the wait after ShowScript matches the typing time, except the
    /// first, which types for 9 s and waits 11 s. scripts[4] is only scaled in and gets no typed
    /// text, and the close button slides to x=269 two seconds after it appears.
    /// </summary>
    private IEnumerator PlayScript()
    {
        anim.AnimationName = "smile";
        yield return new WaitForSeconds(4f);
        anim.AnimationName = "huxi";
        Script.gameObject.SetActive(true);
        Script.Find("Image").GetComponent<Image>().DOFade(0.5f, 1f);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("lv2/new/book");
        AudioManager.Instance.PlaySoundEffect("lv2/new/bonnie1");
        ShowScript(0, 9f);
        yield return new WaitForSeconds(11f);
        AudioManager.Instance.PlaySoundEffect("lv2/new/book");
        AudioManager.Instance.PlaySoundEffect("lv2/new/hannah1");
        ShowScript(1, 5f);
        yield return new WaitForSeconds(5f);
        AudioManager.Instance.PlaySoundEffect("lv2/new/book");
        AudioManager.Instance.PlaySoundEffect("lv2/new/bonnie2");
        ShowScript(2, 8f);
        yield return new WaitForSeconds(8f);
        AudioManager.Instance.PlaySoundEffect("lv2/new/book");
        AudioManager.Instance.PlaySoundEffect("lv2/new/hannah2");
        ShowScript(3, 3f);
        yield return new WaitForSeconds(3f);
        AudioManager.Instance.PlaySoundEffect("lv2/new/book");
        scripts[4].localScale = Vector3.zero;
        scripts[4].gameObject.SetActive(true);
        scripts[4].DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(2f);
        Script.Find("close").GetComponent<RectTransform>().DOAnchorPosX(269f, 0.5f);
    }

    /// <summary>
    /// Takes the text authored on child 2 of the bubble, empties it and types it back over the
    /// given time, so each bubble needs a Text on its third child.
    /// </summary>
    private void ShowScript(int index, float time)
    {
        Text bubbleText = scripts[index].GetChild(2).GetComponent<Text>();
        string text = bubbleText.text;
        bubbleText.text = string.Empty;
        scripts[index].localScale = Vector3.zero;
        scripts[index].gameObject.SetActive(true);
        scripts[index].DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBack);
        bubbleText.DOText(text, time);
    }

    public void OnClickCloseScript()
    {
        // Stops PlayScript partway through if it is still running, so closing early skips the
        // remaining lines and sounds.
        StopAllCoroutines();
        Script.DOScale(Vector3.zero, 0.5f).OnComplete(delegate
        {
            for (int i = 0; i < scripts.Length; i++)
            {
                // Resets every bubble to zero scale and restores Script to full scale, so that a
                // later PlayScript starts from hidden bubbles.
                scripts[i].localScale = Vector3.zero;
            }
            Script.gameObject.SetActive(false);
            Script.transform.localScale = Vector3.one;
            ShowFirstBar();
            if (!ClassRoomPageManager.Instance.STEP_5)
            {
                ClassRoomPageManager.Instance.quanpingParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                ClassRoomPageManager.Instance.STEP_5 = true;
                ClassRoomPageManager.Instance.CheckLevelComplete();
            }
        });
    }

    public override void UnLockLevel()
    {
        base.UnLockLevel();
        // Unlocking the level also unlocks the Tool3 trigger on the first bar.
        firstBar.Find("Tool3").GetComponent<CollisionTriggerTool>().Unlock();
    }
}
