/*
 * Runs the spa level: after loading it plays the scene lock and an opening story board, then shows
 * the UI. Once all five steps are done, CheckLevelComplete swaps the gameplay view for a story;
 * the story's end leads to the completion effects, a present popup and a typed "next story"
 * teaser. The teaser ends by returning to the map. ShowLevelComplete is public and is also started
 * by the story controller's skip and next actions.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpaPageManager : GamePageManager
{
	public static SpaPageManager Instance;

	[Space]
	public Level5UIController uiController;

	public Level5GameViewController viewController;
	public StoryViewController storyController;
	public RectTransform nextStory;
	public AudioClip NextStoryBgm;

	private void Awake()
	{
		Instance = this;
	}

	protected override void Init()
	{
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();

	}

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("comb1.0_core_clean_up");
		AudioManager.Instance.PlayBgMusic(bgMusic, true, 0.9f);

		// The wind sound loops until the story board closes, when rain replaces it.
		AudioManager.Instance.PlayMusic("lv5/new/Wind Blow", 1,true);

		ShowSceneLock("Level5",()=>{
			StoryBoardPopup.ShowStoyBoard("Level5/lv5.jpg",
                "Hannah is heading to the TV station in her new dress. Suddenly, it starts raining heavily. ",
                "lv5/new/lv5story",8.5f).onCloseEvent.AddListener(()=>{
					AudioManager.Instance.PlayMusic("lv5/new/raining", 1,true);
                	AudioManager.Instance.StopMusicByPath("lv5/new/Wind Blow");
					uiController.StartCoroutine(uiController.ShowUI());
				});
		});
	}

	protected override void OnUnlockContents()
	{
		uiController.UnLockDecoration();
	}

	protected override void OnUnlockLevels()
	{
		uiController.UnLockLevel();
	}

	/// <summary>
	/// 判断是不是已经完成本关
	/// </summary>
	/// <returns><c>true</c>, if level complete was checked, This method will call when player finsh a step. <c>false</c> otherwise.</returns>
	public bool CheckLevelComplete(bool showChangeAnim = true)
	{
		// The progress animation plays even when the level is not yet complete.
		if (showChangeAnim)
		{
			uiController.ShowProgressChangeAnim();
		}
		// All five step flags must be set; the first call that finds them set starts the ending
		// and returns true.
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
		{
			StartCoroutine(ShowAnim());			
			return true;
		}
		return false;
	}

	IEnumerator ShowAnim()
	{
		BlockLayer.Show("BlockLayer2");
		uiController.HideUI();
        // Input stays blocked while the UI hides, then is released a second before the story
        // appears.
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove(0);
        yield return new WaitForSeconds(1);
        storyController.gameObject.SetActive(true);
        for(int i=0;i<storyController.transform.childCount;i++)
            storyController.transform.GetChild(i).localScale=Vector3.one;
        // The gameplay view is destroyed rather than hidden, so it cannot be shown again on this
        // page.
        Destroy(viewController.gameObject);
        storyController.StartStory(OnStoryComplete);
	}

	public IEnumerator ShowLevelComplete()
	{
		BlockLayer.Show("BlockLayer2");

		yield return new WaitForSeconds(0.5f);
		AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
		levelfinishParticle.Play();

		// Saves the completed-level count that the map page checks when deciding whether to offer
		// the rate popup.
		UnlockManager. instance.SaveLvCompleteCount();

		yield return new WaitForSeconds(3f);
		BlockLayer.Remove();
		AudioManager.Instance.PlayMusic("lv5/new/Wind Blow", 1,true);
		var presentPop = BasePopUp.Show<PresentPopupController>("PresentPopup");
		// The teaser starts only when the present popup invokes its callback.
		presentPop.callBack = ()=> StartCoroutine(ShowNextStory());
	}

	private IEnumerator ShowNextStory()
	{
		AudioManager.Instance.PlayBgMusic(NextStoryBgm, true, 0.9f);
		nextStory.gameObject.SetActive(true);
		nextStory.SetAsLastSibling();
		yield return nextStory.Find("Bg").GetComponent<Image>().DOFade(1,0.5f).WaitForCompletion();
		var text = nextStory.GetComponentInChildren<Text>();
		yield return new WaitForSeconds(0.5f);
		AudioManager.Instance.PlayMusic("UI/Type", 1,true);
		AudioManager.Instance.PlaySoundEffect("nextStory/nextonsecretdoublelife");
		// Each line's wait matches its typing time, so the next line starts as the typing sound
		// from the previous one is stopped.
		text.DOText("Next on Secret Double Life...", 3.5f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
		yield return new WaitForSeconds(3.5f);
		text.text = string.Empty;
		AudioManager.Instance.PlaySoundEffect("nextStory/next1");
		AudioManager.Instance.PlayMusic("UI/Type", 1,true);
		text.DOText("I need to prepare a song for the audition immediately!", 3.6f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
		yield return new WaitForSeconds(3.6f);
		text.text = string.Empty;
		AudioManager.Instance.PlaySoundEffect("nextStory/next2");
		AudioManager.Instance.PlayMusic("UI/Type", 1,true);
		text.DOText("The stage is so beautiful, I feel like a real superstar!", 4.5f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
		yield return new WaitForSeconds(4.5f);
		text.text = string.Empty;
		AudioManager.Instance.PlaySoundEffect("nextStory/next3");
		AudioManager.Instance.PlayMusic("UI/Type", 1,true);
		text.DOText("Hey Vanessa, I will be at the backstage when you are singning. You are so great, congrats!", 6.5f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
		yield return new WaitForSeconds(6.5f);
		text.text = string.Empty;
		AudioManager.Instance.PlaySoundEffect("nextStory/nextappsecretdoublelife");
		AudioManager.Instance.PlayMusic("UI/Type", 1,true);
		text.DOText("More stories of Hannah and Vanessa will be revealed. Stay tuned for our next app!", 7f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
		yield return new WaitForSeconds(7f);
		// After the last line, the map page is loaded.
		Loading.Create("MapPage");
	}

    public void OnStoryComplete()
    {
        // Wind is stopped before the completion sequence, which starts it again once its effects
        // finish.
        AudioManager.Instance.StopMusicByPath("lv5/new/Wind Blow");
        StartCoroutine(ShowLevelComplete());
    }
}
