/*
 * Plays the spa story: on preload it swaps the textures of two materials for preloaded images,
 * keeping the originals, which OnDisable restores. ShowAnim runs a timed phone dialogue, showing a
 * skip button six seconds in. Either the final next button or the skip button hands control to the
 * page manager's level-complete sequence.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class SpaPageStoryController : StoryViewController
{
    public Material storyMat;
    /// <summary>
    /// Original story texture, kept so OnDisable can put it back.
    /// </summary>
    private Texture m_storyTex;
    public SkeletonAnimation anim;
    public TalkUIController talkUIController;
    public AudioClip bgm;
    public Transform btnSkip;

    public Material SleepMat1;
    /// <summary>
    /// Original sleep texture, kept so OnDisable can put it back.
    /// </summary>
    private Texture SleepText1;
    private Texture SleepText2;
    
    private void Awake()
    {
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        if (storyMat)
        {
            m_storyTex = storyMat.mainTexture;
            storyMat.mainTexture = loadedTexture2D["Level_Spa/LV6.png"];
        }

        //保存原来的贴图，并替换上现在的贴图
        SleepText1 = SleepMat1.mainTexture;
        SleepMat1.mainTexture = loadedTexture2D["Level_Spa/sleep.png"];
    }

    private void OnDisable()
    {
        // Restores only what was saved, so disabling before preload leaves the materials
        // unchanged.
        if (m_storyTex && storyMat)
        {
            storyMat.mainTexture = m_storyTex;
        }
        if (SleepText1 && SleepMat1)
        {
            SleepMat1.mainTexture = SleepText1;
        }
    }

    public override IEnumerator ShowAnim()
    {
        // The whole script takes 46 seconds of waits before the next button appears.
        transform.DOLocalMoveX(0.14f, 0.5f);
        anim.AnimationName = "animation";
        yield return new WaitForSeconds(2);
        AudioManager.Instance.PlaySoundEffect("lv5/phonemsg");
        talkUIController.gameObject.SetActive(true);
        yield return new WaitForSeconds(4);
        btnSkip.DOScale(1, 0.7f).SetEase(Ease.OutBack);
        talkUIController.ShowLeft("dialog/animation_17.png", "lv5/dialogue17", null, null, true);
        yield return new WaitForSeconds(2);
        talkUIController.ShowRight("dialog/animation_18.png", "lv5/dialogue18", null, null, false);
        yield return new WaitForSeconds(4);
        talkUIController.ShowLeft("dialog/animation_19.png", "lv5/dialogue19", null, null, true);
        yield return new WaitForSeconds(11);
        talkUIController.ShowRight("dialog/animation_20_1.png", "lv5/dialogue20", null, null, false);
        yield return new WaitForSeconds(6);
        // An empty sound path shows this second bubble with no voice line.
        talkUIController.ShowRight("dialog/animation_20_2.png", string.Empty, null, null, false);
        yield return new WaitForSeconds(4);
        talkUIController.ShowLeft("dialog/animation_21.png", "lv5/dialogue21", null, null, true);
        yield return new WaitForSeconds(7);
        talkUIController.ShowRight("dialog/animation_22.png", "lv5/dialogue22", null, null, false);
        yield return new WaitForSeconds(3);
        talkUIController.ShowLeft("dialog/animation_23.png", "lv5/dialogue23", null, null, true);
        yield return new WaitForSeconds(3);
        btnSkip.gameObject.SetActive(false);
        talkUIController.ShowNextBtn();
        // The level-complete coroutine runs on the page manager, so it keeps going whatever
        // happens to this controller's coroutines.
        talkUIController.onNext = () =>
        {
            if (btnSkip)
                Destroy(btnSkip.gameObject);
            talkUIController.Hide();
            SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.ShowLevelComplete());
        };
    }

    public void OnClickSkip()
    {
        anim.AnimationName = null;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSkip.DOKill();
        // Raycasts are turned off first so the button cannot be clicked again while it shrinks
        // away.
        btnSkip.GetComponent<Graphic>().raycastTarget = false;
        btnSkip.DOScale(0, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(btnSkip.gameObject);
        });
        // Stops the dialogue script and the talk controller's own timers and sound before its
        // object is destroyed, so no later line fires.
        StopAllCoroutines();
        talkUIController.StopAllCoroutines();
        talkUIController.StopSound();
        Destroy(talkUIController.gameObject);

        SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.ShowLevelComplete());
    }
}
