/*
 * Runs the dress-up level's flow. When loading ends it starts the music, shows the scene lock and
 * then a storyboard, and closing the storyboard starts the view's game. Each tool drop handled by
 * ChangeClothUI sets a STEP flag and calls CheckLevelComplete. Once all five flags are true, a
 * timed cutscene of animations and dialogue plays and ends in ShowLevelComplete. The static
 * Instance, set in Awake, is how ChangeClothUI reaches this page, and skipping jumps straight to
 * completion.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class ChangeClothPage : GamePageManager
{
    public ChangeClothView view;
    public ChangeClothUI ui;

    public static ChangeClothPage Instance;
    private void Awake()
    {
        Instance = this;
    }

    public ParticleSystem replace;
    public Animator girl;
    public SkeletonAnimation gaoxiaosong;
    public TalkUIController talkUIController;

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_minigame_hidd", false);
        AudioManager.Instance.PlayBgMusic(bgMusic, true, 0.9f);
        AudioManager.Instance.PlayMusic("lv5/new/Wind Blow", 1, true);
        // The storyboard is shown only from inside the scene-lock callback, so the game cannot
        // start before both have been seen.
        ShowSceneLock("Level4", () =>
        {
            StoryBoardPopup
            .ShowStoyBoard
            (
                "Level4/lv4.jpg",
                "Wow, this is the boutique in Hannah's dream! These dresses and accessories are gorgeous!",
                "lv4/new/lv4story",
                6.5f
            ).onCloseEvent.AddListener(delegate()
            {
                view.StartGame();
            });
        });
    }

    protected override void OnUnlockLevels()
    {
        base.OnUnlockLevels();
        ui.UnLockLevel();
    }

    protected override void Init()
    {

    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        // ChangeClothUI calls this with the default true after every tool drop, so the progress
        // animation plays on each drop, even when the level is not yet complete.
        if (showChangeAnim)
        {
            ui.ShowProgressChangeAnim();
        }
        // All five flags must be set; the order of the tool drops does not matter.
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(StartAnim());
            return true;
        }
        return false;
    }

    /// <summary>
    /// A fixed script driven only by WaitForSeconds. Each wait is roughly the length of the line
    /// just spoken, and the cutscene takes about 50 seconds before completion starts. The skip
    /// button is shown first so OnClickSkip can interrupt it at any wait.
    /// </summary>
    IEnumerator StartAnim()
    {
        view.OutClothRoom();
        ui.HideUI();
        ui.skipBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);

        girl.Play("v3");
        yield return new WaitForSeconds(3.5f);
        talkUIController.gameObject.SetActive(true);
        talkUIController.ShowLeft("I would never have imagined I could look like this! I bet Bonnie won't recognize me at all!", "lv4/new/vanessa3");
        yield return new WaitForSeconds(4.5f);
        gaoxiaosong.AnimationName = "c1";
        gaoxiaosong.transform.DOLocalMoveX(1.9f, 1);
        yield return new WaitForSeconds(0.5f);

        talkUIController.ShowRight("Hi there, my name is Mr.Clooney. I work for CVW, the TV station. I think you are superstar material!", "lv4/new/clooney1");
        yield return new WaitForSeconds(8);
        gaoxiaosong.AnimationName = "huxi";
        girl.Play("v4");
        talkUIController.ShowLeft("Me? Superstar?", "lv4/new/vanessa4");
        yield return new WaitForSeconds(2.8f);
        gaoxiaosong.AnimationName = "c2";
        talkUIController.ShowRight("This is my work certification, and we have a big opening audition for TEEN IDOL tonight,", "lv4/new/clooney2");
        yield return new WaitForSeconds(5);
        // No audio clip is passed here, so this line shows text only, and it waits 5 s after the
        // previous line.
        talkUIController.ShowRight("the top reality show in the country. Here's the info. on this slip. I hope you can come!");
        yield return new WaitForSeconds(3);
        girl.Play("ka");
        yield return new WaitForSeconds(3);
        gaoxiaosong.AnimationName = "huxi";
        girl.Play("v5");
        talkUIController.ShowLeft("Thanks Mr.Clooney! But the slip says I need to wear a performance dress and sing a song. I don't have any dresses..", "lv4/new/vanessa5");
        yield return new WaitForSeconds(6);
        gaoxiaosong.AnimationName = "c3";
        talkUIController.ShowRight("Don't worry. The outfit you are wearing has been settled. See you at the audition tonight!", "lv4/new/clooney3");
        yield return new WaitForSeconds(6);
        talkUIController.Hide();
        gaoxiaosong.AnimationName = "huxi";
        yield return new WaitForSeconds(2);
        StartCoroutine(ShowLevelComplete());
    }

    public void OnClickSkip()
    {
        // This stops StartAnim, and with it the call to ShowLevelComplete at its end, so
        // completion still runs only once. It also stops any pending PlaySoundWithText hide.
        StopAllCoroutines();
        girl.StopPlayback();
        // A time scale of 0 freezes the Spine character on its current frame, and the Animator is
        // halted by StopPlayback.
        gaoxiaosong.timeScale = 0;
        StartCoroutine(ShowLevelComplete());
    }

    public IEnumerator ShowLevelComplete()
    {
        // The map unlock only ever rises. With a stored level of 3 both values become 5, and with
        // 7 they are left alone.
        if (UnlockManager.instance.GetUnlockMapLevel() < 5)
        {
            sharedData["UnlockedMap"] = 5;
            UnlockManager.instance.SetMapLevel(5);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        // The block layer stops input during the 3 s celebration and is removed just before the
        // present popup opens.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(3f);
        BlockLayer.Remove();
        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }
    //[0] clipname [1]text[2][speaker](left or right)[3][needLoop][4][wait(second)]
    public void PlaySound(object[] param)
    {
        AudioManager.Instance.PlaySoundEffect(param[0].ToString());
    }
    public void PlaySoundWithText(object[] param)
    {
        StartCoroutine(PlaySoundWithTextInCrontine(param));
    }
    IEnumerator PlaySoundWithTextInCrontine(object[] param)
    {
        talkUIController.gameObject.SetActive(true);
        // param[2] must be exactly "left" or "right". Any other value activates the talk
        // controller but shows no bubble.
        if ("left".Equals(param[2].ToString()))
        {
            // The casts unbox, so param[3] must hold a boxed bool and param[4] a boxed float. A
            // boxed int such as 2 throws InvalidCastException.
            talkUIController.ShowLeft(param[1].ToString(), param[0].ToString(), null, null, (bool)param[3]);
        }
        else if ("right".Equals(param[2].ToString()))
        {
            talkUIController.ShowRight(param[1].ToString(), param[0].ToString(), null, null, (bool)param[3]);
        }
        // A wait of 0 leaves the bubble up until something else hides it. For example, 3.5 hides
        // it after 3.5 seconds.
        if ((float)param[4] != 0)
        {
            yield return new WaitForSeconds((float)param[4]);
            talkUIController.Hide();
        }
    }
}
