/*
 * Manages the level page. It plays the storyboard when loading ends, then starts the UI
 * controller. It relays unlock events to that controller. It checks whether all five STEP flags
 * are set, then shows the uniform and, after that, the level-complete rewards.
 */
using System.Collections;

using UnityEngine;

#pragma warning disable CS0169
#pragma warning disable CS0618
#pragma warning disable CS0067
#pragma warning disable CS0109
public class LibraryPageManager : GamePageManager
{
	/// <summary>
	/// Set in Awake, so the most recently awakened instance wins.
	/// </summary>
	public static LibraryPageManager Instance;
	public Spine.Unity.SkeletonAnimation skeletonAnim;
	public SpriteRenderer witeLight;
	public GameObject lightNotice;
	public GameObject paperNotice;
	public TalkUIController talkUI;
	public UITouchScale skip;
	[Space]
	public Level1UIController uiController;
	public Level1GameviewController gameViewController;

	private void Awake()
	{
		LibraryPageManager.Instance = this;
	}

	protected override void Init()
	{
	}

	public void DFPAdsCompleteCallback(int adsType)
	{
	}

	/// <summary>
	/// Shows lightNotice for three seconds, then hides it.
	/// </summary>
	private IEnumerator closeLightNotice()
	{
		lightNotice.SetActive(true);
		yield return new WaitForSeconds(3f);
		lightNotice.SetActive(false);
		yield break;
	}

	protected override void OnLoadingRemoved()
	{
        ModuleManager.Instance.EnterModule("comb1.0_core_spa");
		// The UI starts only after the storyboard popup closes.
		StoryBoardPopup.ShowStoyBoard("Level1/storyborad.jpg", "It's Monday morning! Time to get ready for school!", "lv1/new/lv1story", 5.5f, null, 0f).onCloseEvent.AddListener(delegate()
		{
			StartCoroutine(uiController.ShowUI());
		});
	}

	public void StartMakeup()
	{
		BlockLayer.Show("BlockLayer2");
		gameViewController.gameObject.SetActive(true);
		BlockLayer.Remove();
		uiController.StartCoroutine(uiController.ShowUI());
		if (RingPopupController.Instance)
		{
			RingPopupController.Instance.ShowOnElla();
		}
        gameViewController.StartPreLoad();
	}

	private void Make()
	{
	}

	protected override void OnUnlockContents()
	{
		uiController.UnLockDecoration();
	}

	protected override void OnUnlockLevels()
	{
		uiController.UnLockLevel();
	}

	public bool CheckLevelComplete(bool showChangeAnim = true)
	{
		if (showChangeAnim)
		{
			uiController.ShowProgressChangeAnim();
		}
		// All five steps must be set. The uniform then appears 2s later through ShowUniform.
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
		{
			StartCoroutine(ShowUniform());
			return true;
		}
		return false;
	}

	private IEnumerator ShowUniform()
	{
        yield return new WaitForSeconds(2);
         uiController.ShowUniform();
    }

    public IEnumerator ShowLevelComplete()
    {
        yield return new WaitForSeconds(2);
        // Raises the unlocked map level to at least 2 and never lowers a higher one.
        if (UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            BasePageManager.sharedData["UnlockedMap"] = 2;
            UnlockManager.instance.SetMapLevel(2);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        // The present popup opens 3s after the particle starts, so about 5s after the coroutine
        // begins.
        yield return new WaitForSeconds(3f);
        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }
}
