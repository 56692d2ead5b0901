/*
 * Runs the home screen. Awake starts the background music, and Init hides the play button and
 * arrow and locks the play button. When the loading overlay is removed, ShowAnim plays the intro
 * in timed steps and reveals the buttons. The click handlers are UI callbacks. Play raises an
 * input block and loads the story page after a delay, reset asks for confirmation before clearing
 * level progress, and the other two open the rate popup or the privacy URL. Update polls Escape
 * and offers to quit.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomePageManager : GamePageManager
{
    [Space]
    public RawImage btnPrivacy;
    [Space]
    public RawImage btnReset;
    [Space]
    public RawImage btnRateUs;
    [Space]
    public RawImage btnPlay;
    [Space]
    public RawImage btnArrow;
    [Space]
    public RawImage btnStore;
    public string privacyUrl;

    public Spine.Unity.SkeletonAnimation Logo;
    public Spine.Unity.SkeletonAnimation StartPage;
    public Spine.Unity.SkeletonAnimation Standby;
    public Animation ShowUI;

    private Texture m_logoTex1;
    private Texture m_logoTex2;

    private Texture m_cacheStartpageTex;

    void Awake()
    {
        AudioManager.Instance.PlayBgMusic(bgMusic, true, 0.9f);
    }

    protected override void Init()
    {
        // Play and arrow start at zero scale so ShowAnim can grow them in, and the play button
        // stays disabled until that reveal finishes.
        btnPlay.transform.localScale = Vector3.zero;
        btnArrow.transform.localScale = Vector3.zero;
        // The arrow starts turned 90 degrees about Z, and ShowAnim rotates it back to zero while
        // scaling it up.
        btnArrow.transform.localRotation = Quaternion.Euler(0, 0, 90);

        btnPlay.GetComponent<Button>().enabled = false;

    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();

    }

    protected override void OnLoadingRemoved()
    {

        // The second argument is true unless ads were removed by an in-app purchase.
        ModuleManager.Instance.EnterModule("comb1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);
        StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// The intro plays the start page with its sound, then waits 4 s. It shows the logo, waits 3.5
    /// s, hides the start page and sets the standby animation to 0.55 scale. After another 0.75 s
    /// (8.25 s in all) the play button grows to 0.5 over 0.5 s.
    /// </summary>
    private IEnumerator ShowAnim()
    {
        StartPage.AnimationName = "animation";
        AudioManager.Instance.PlaySoundEffect("Home/0019logo");
        yield return new WaitForSeconds(4f);

        Logo.transform.localScale = Vector3.one;
        Logo.AnimationName = "animation";
        AudioManager.Instance.PlaySoundEffect("Home/ghost");
        yield return new WaitForSeconds(1.0f);
        yield return new WaitForSeconds(2.5f);
        StartPage.gameObject.SetActive(false);
        this.Standby.transform.localScale = Vector3.one * 0.55f;
        yield return new WaitForSeconds(0.75f);
 
        // Yielding on WaitForCompletion delays the arrow tween and the button enabling until the
        // play button has fully scaled in.
        yield return btnPlay.transform.DOScale(Vector3.one * 0.5f, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        btnArrow.transform.DOScale(Vector3.one * 2, 0.4f).SetEase(Ease.OutBack);
        btnArrow.transform.DOLocalRotate(Vector3.zero, 0.4f).SetEase(Ease.OutBack);
        btnPlay.GetComponent<Button>().enabled = true;

        ShowUI.Play();
    }

    public void PlayLogoAudio(object[] param)
    {
        AudioManager.Instance.PlaySoundEffect("Home/Welding");
    }

    public void OnClickPlay()
    {
        // The input block goes up before the 1.5 s wait in loadNext, so the scene change still
        // lies ahead while the particles and sounds play.
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.StopMusicByPath("Home/0019logo");
        AudioManager.Instance.PlaySoundEffect("Home/femaleplaybutton");
        AudioManager.Instance.PlaySoundEffect("UI/button");

        btnPlay.GetComponentInChildren<Particle2DUGUI>().Play();
        StartCoroutine(loadNext());
    }

    private IEnumerator loadNext()
    {
        yield return new WaitForSeconds(1.5f);
        // The launch-loading flag is cleared before the loading for StoryPage is created.
        Loading.isLaunchLoading = false;
        Loading.Create("StoryPage", 1.2f);
    }

    public void OnClickReset()
    {

        var confirm = ConfirmPopUpController.CreateAlert();
        confirm.txtInfo.fontSize += 5;
        // The callback gets the user's choice, and only a true answer clears progress;
        // ResetMapLevel puts both the current and the unlocked map level back to 1.
        confirm.Show("Reset all progress?", (obj) =>
        {
            if (obj)
            {
                UnlockManager.instance.ResetMapLevel();
            }
        });
    }
    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }

    void Update()
    {
        // Escape is ignored while a loading screen exists or while a confirm popup instance is
        // already present.
        if (Loading.current == null)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (ConfirmPopUpController.instance == null)
                {
                    var confirm = ConfirmPopUpController.CreateAlert();
                    confirm.Show("Are you sure you want to quit this game?", result =>
                    {
                        if (result)
                        {
                            PluginManager.Instance.QuitGame();
                        }
                    });
                }
            }
        }
    }
}
