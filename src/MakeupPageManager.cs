/*
 * Runs the scripted flow of the makeup level. After loading it enters a module and shows a scene
 * lock, then a story board whose close starts a timed intro coroutine. That coroutine plays
 * animator states, timed dialogue lines and music changes, starts a skeleton transform animation,
 * and ends by enabling the draggable bag. Dropping the bag runs a second sequence that enlarges
 * the character and opens the makeup UI. CheckLevelComplete waits for five step flags before
 * saving unlock progress and showing the present popup.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class MakeupPageManager : GamePageManager
{
    /// <summary>
    /// Set in Awake. Popups such as the lipstick popup read gameViewController through it in Start
    /// and OnClose.
    /// </summary>
    public static MakeupPageManager Instance;

    [Space]
    public MakeupUIController uiController;
    public MakeupGameViewController gameViewController;
    public GameObject bella;
    public ParticleSystem ringParticle;
    public StoryViewController storyView;
    public Animator anim;

    public TalkUIController talk;
    private bool isShowStory;
    public AudioClip changeBgm;

    public SkeletonAnimation bianshen;

    public Transform DragNotice;

    public Transform charactorbag;

    public Transform bagNotice;

    public Transform bigChractor;

    public SpriteDrag bag;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        // Preloading of the game view begins here, during Init.
        gameViewController.StartPreLoad();
    }

    //广告返回回调
    public void DFPAdsCompleteCallback(int adsType)
    {
    }

    /// <summary>
    /// The steps are chained through callbacks: the scene lock's callback shows the story board,
    /// and closing the story board starts the makeup intro.
    /// </summary>
    protected override void OnLoadingRemoved()
    {

        ModuleManager.Instance.EnterModule("comb1.0_core_makeup", false);

        ShowSceneLock("Level3", () =>
        {
            StoryBoardPopup.ShowStoyBoard("Level3/lv3.jpg", "School is finally over! Help Hannah to use her magic for a complete makeover!", "lv3/new/lv3story", 5.5f)
            .onCloseEvent.AddListener(() =>
            {
                StartMakeup();
            });
        });
    }

    public void StartMakeup()
    {
        StartCoroutine(PlayStartAnim());
    }

    /// <summary>
    /// The waits add up to about 40.8 s before the bag and notices appear: 2.2 + 3.5 + 4 + 3.5 + 3
    /// + 2.5 + 2 + 10 + 3.1 + 4.5 + 2.5.
    /// </summary>
    private IEnumerator PlayStartAnim()
    {
        anim.Play("hannah345");

        yield return new WaitForSeconds(2.2f);

        talk.gameObject.SetActive(true);
        talk.ShowLeft("Sesame is not here. Let me try to use the magic by myself!", "lv3/new/hannah3");

        yield return new WaitForSeconds(3.5f);

        talk.Hide();

        yield return new WaitForSeconds(4f);

        talk.ShowLeft("Hmm...Is this right? I don't think it's working.", "lv3/new/hannah4");

        yield return new WaitForSeconds(3.5f);

        talk.Hide();

        yield return new WaitForSeconds(3f);

        //魔杖变化
        AudioManager.Instance.PlayBgMusic(changeBgm, true, 0.9f);

        talk.ShowLeft("OMG it works!!!!!!!", "lv3/hannah5");

        yield return new WaitForSeconds(2.5f);

        talk.Hide();

        yield return new WaitForSeconds(2f);

        //魔杖变化
        bianshen.SkeletonDataAsset.GetSkeletonData(true).FindSlot("light2").AttachmentName =null;
        bianshen.transform.localScale = Vector3.one * 0.85f;

        bianshen.AnimationName = "animation";

        yield return new WaitForSeconds(10f);

        anim.Play("vanessa1");
        // Switches back from changeBgm to the level's own bgMusic.
        AudioManager.Instance.PlayBgMusic(bgMusic, true, 0.9f);

        yield return new WaitForSeconds(3.1f);

        talk.ShowLeft("Oops, my clothes don’t fit anymore. This is awkward...", "lv3/new/vanessa1");

        yield return new WaitForSeconds(4.5f);

        talk.Hide();

        yield return new WaitForSeconds(2.5f);


        anim.Play("v_huxi");
        //包包o 动效

        bag.enabled=true;
        bagNotice.gameObject.SetActive(true);
        DragNotice.gameObject.SetActive(true);

    }

    public void HideNotice()
    {
        DragNotice.gameObject.SetActive(false);
    }



    /// <summary>
    /// Hides the dropped bag, turns off its drag and shows the bag on the character before the
    /// second sequence runs.
    /// </summary>
    public void OnBagCollision(SpriteDrag drag)
    {
        bagNotice.gameObject.SetActive(false);
        drag.gameObject.SetActive(false);
        drag.enabled=false;
        charactorbag.gameObject.SetActive(true);
        StartCoroutine(PlayAnim2());
    }

    private IEnumerator PlayAnim2()
    {
        anim.Play("vanessa2");

        yield return new WaitForSeconds(0.5f);

        talk.ShowLeft("I always wanted to check out that beautiful boutique on 5th street. Perfect I can go now. First, let me put on some makeup. This is my mom's makeup box, haha!", "lv3/new/vanessa2");

        yield return new WaitForSeconds(11f);

        talk.Hide();

        yield return new WaitForSeconds(1f);


        anim.Play("v_huxi");

        // Over 0.5 s the animated character moves and scales to 3x. On completion it is swapped
        // for bigChractor and the UI coroutine starts with 0.
        anim.transform.DOLocalMove( new Vector3(0.54f,-16.67f,0f), 0.5f);
        anim.transform.DOScale(Vector3.one*3, 0.5f).OnComplete(()=>{
            anim.gameObject.SetActive(false);
            bigChractor.gameObject.SetActive(true);
            StartCoroutine(uiController.ShowUI(0));
        });


    }


    private void Make()
    {

    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    /// <summary>
    /// The progress animation plays even when the level is unfinished. The result is true only when
    /// all five STEP flags are set, and that also starts the completion sequence.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowLevelComplete());
            return true;
        }
        return false;
    }

    private IEnumerator ShowStory()
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2);
        bella.SetActive(false);
        uiController.HideUI();
        BlockLayer.Remove();
        storyView.StartStory(ShowStoryComplete);
    }

    public void ShowStoryComplete()
    {
        StartCoroutine(ShowLevelComplete());
    }

    private IEnumerator ShowLevelComplete()
    {
        // The unlocked map is raised to 4 only when it is lower, so a later map is never lowered.
        // sharedData gets the same value.
        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }
        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();

        // The present popup opens 4.1 s after the particles start.
        yield return new WaitForSeconds(4.1f);
        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }
}
