/*
 * Plays the intro story as three timed pages of Spine animations with captions and narration, then
 * loads MapPage. OnLoadingRemoved starts ShowPage1, and each page coroutine ends by starting the
 * next one. m_Step records the page reached, so ShowPage2 and ShowPage3 play their body only when
 * arriving from an earlier page. The skip button, popped in by ShowSkip, routes through Skip. Skip
 * stops the running chain and starts the next page, or on the last page loads the map directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Spine.Unity;
using DG.Tweening;

/// <summary>
/// 故事背景界面
/// </summary>
public class StoryPageManager : GamePageManager {
	[Space]
	public Transform gameView;
	public Text txtInfo;
	public Text txtTop;
	public SkeletonAnimation page1;
	public SkeletonAnimation page2;
	public SkeletonAnimation page3;
	public Material page1Mat;
	public Material page2Mat;
	public Material page3Mat;
	public Image btnSkip;

	private Texture m_page1Tex;
	private Texture m_page2Tex;
	private Texture m_page3Tex;
	private Texture m_currTex;
	

	/// <summary>
	/// Page reached, 1 to 3. The page coroutines guard on it and Skip reads it to choose where to
	/// jump.
	/// </summary>
	int m_Step = 1;

	protected override void Init ()
	{
		// The skip button stays at zero scale until ShowSkip pops it in.
		btnSkip.transform.localScale = Vector3.zero;
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule("comb1.0_noncore_storypicture", false);
		StartCoroutine(ShowPage1());
	}

	/// <summary>
	/// Timeline: intro text types in over 1.8 s after a 0.4 s delay and is cleared at 3 s. The skip
	/// button appears at 4 s, captions change at 4 s and 9 s, and page 2 starts at 19 s.
	/// </summary>
	IEnumerator ShowPage1(){
		m_Step = 1;
		AudioManager.Instance.PlaySoundEffect("Story/previously", 1, 0);
		AudioManager.Instance.PlayMusic("UI/Type", 1f, true, false);
		txtInfo.DOText("Previously on Secret Double Life...",1.8f).SetDelay(0.4f).OnComplete(()=>{
			AudioManager.Instance.StopMusicByPath("UI/Type");
		});
		yield return new WaitForSeconds(3);
		txtInfo.DOKill();
		txtInfo.text = string.Empty;
		txtInfo.gameObject.SetActive(false);
		page1.AnimationName = "animation2";
		page1.transform.DOLocalMove(new Vector3(-3.84f, -2.61f, 0), 0.5f); 
		yield return new WaitForSeconds(1); 
		ShowSkip ();
		AudioManager.Instance.PlayMusic("Story/story1",1f,false,false);
		txtTop.text = "Hannah is a 10-year-old girl who seems shy and a little bit nerdy. Deep down, she is not shy at all. ";
		yield return new WaitForSeconds(5);
		page1.AnimationName = "animation4";
		txtTop.text = "She has two crazy dreams in her mind to become a superstar and rock the stage and to fall in love with her crush Jeremy.";
		yield return new WaitForSeconds(4);
		page1.AnimationName = "animation3";
		yield return new WaitForSeconds(6);
		StartCoroutine(ShowPage2());
	}

	/// <summary>
	/// Clicks are ignored while the button scales in. Only when it reaches scale 1 does it become
	/// clickable and pulse between 1 and 1.2 endlessly.
	/// </summary>
	void ShowSkip(){
		btnSkip.gameObject.SetActive (true);
		// Stops any earlier pulse so tweens do not stack when the button is shown again for the
		// next page.
		btnSkip.transform.DOKill ();
		btnSkip.raycastTarget = false;
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.transform.DOScale (1, 0.5f).SetEase (Ease.OutBack).OnComplete (()=>{
			btnSkip.transform.DOScale (1.2f, 1.5f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo);
			btnSkip.raycastTarget = true;
		});
	}
	void HideSkipAndText(){
		// Stops the endless pulse, which would otherwise keep running on the hidden button.
		btnSkip.transform.DOKill ();
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.gameObject.SetActive (false);
		txtTop.text = string.Empty;
	}

	IEnumerator ShowPage2(){
		if (m_Step < 2){
			txtTop.text = string.Empty;
			m_Step = 2;
			AudioManager.Instance.StopMusicByPath("Story/story1");
			HideSkipAndText ();
			page2.AnimationName = "animation";
			// Page 1 slides off to x = -15 and is destroyed on arrival. The check covers the
			// object already being gone.
			page1.transform.DOLocalMoveX (-15, 0.5f).OnComplete (() => {
				if(page1){
					MonoBehaviour.DestroyImmediate(page1.gameObject);
				}
			});
			page2.transform.DOLocalMove (new Vector3 (-0.4f, -3.27f, 0), 0.5f); 
			ShowSkip ();
			// Page 2 runs for 2 + 8 + 4 + 3 = 17 s before page 3 starts.
			yield return new WaitForSeconds(2f);
			AudioManager.Instance.PlayMusic("Story/story2",1,false,false);
			txtTop.text = "One day, something out of her expectations happened. She got magical powers from a Geminid meteor shower. ";
			yield return new WaitForSeconds(8);
			txtTop.text = "Now she can turn into a beautiful 16-year-old girl and her wish is coming true!";
			yield return new WaitForSeconds(4f);
			yield return new WaitForSeconds(3f);
			StartCoroutine(ShowPage3());
		}
	}

	IEnumerator ShowPage3(){
		if (m_Step < 3){
			txtTop.text = string.Empty;
			m_Step = 3;
			AudioManager.Instance.StopMusicByPath("Story/story2");
			HideSkipAndText ();
			page3.AnimationName = "animation";
			page3.transform.DOLocalMove (new Vector3 (-4.03f, -2.58f, 0), 0.5f);
			page2.transform.DOLocalMove (new Vector3 (-7.75f, -3.76f, 0), 0.5f).OnComplete (() => {
				if(page2){
					MonoBehaviour.DestroyImmediate(page2.gameObject);
				}
			});
			ShowSkip ();
			yield return new WaitForSeconds(2f);
			AudioManager.Instance.PlayMusic("Story/story3",5,false,false);
			txtTop.text = " She was eager to see the world as an adult, but she never thought she would accidentally run into Jeremy during her first time out...";
			yield return new WaitForSeconds(8f);
			HideSkipAndText ();
			page3.transform.DOLocalMove (new Vector3 (-7.7f, -3.22f, 0), 0.5f);
			// Page 3 is hidden by zero scale, and the caption area gives way to the centred typed
			// text used on page 1.
			txtTop.gameObject.SetActive (false);
			page3.transform.localScale = Vector3.zero;
			txtInfo.gameObject.SetActive (true);

			AudioManager.Instance.PlaySoundEffect("Story/story4", 1, 0);
			AudioManager.Instance.PlayMusic("UI/Type", 1f, true, false);
			txtInfo.DOText("Something intriguing must have happened on that day...",5).SetDelay(0.4f).OnComplete(()=>{
				AudioManager.Instance.StopMusicByPath("UI/Type");
			});
			// Typing needs 5.4 s (0.4 delay + 5), so at 5 s it is still running. The type sound
			// and tween are stopped here instead of waiting for OnComplete.
			yield return new WaitForSeconds(5); 
			AudioManager.Instance.StopMusicByPath("UI/Type");
			txtInfo.DOKill();
			txtInfo.text = string.Empty;
			yield return new WaitForSeconds(1.5f);
			Loading.isLaunchLoading = false;
			Loading.Create ("MapPage", 0.0f);
		}
	}

	/// <summary>
	/// Clicks are disabled at once, and Skip runs 0.6 s later through Invoke by name, so renaming
	/// Skip breaks this without error.
	/// </summary>
	public void OnClickSkip() {
		btnSkip.raycastTarget = false;
		Invoke ("Skip", 0.6f);
	}
	private void Skip(){
		if (m_Step == 1) {
			// Ends the current page's coroutine so its own later start of the next page never
			// happens.
			StopAllCoroutines ();
			StartCoroutine (ShowPage2());
		} else if (m_Step == 2) {
			StopAllCoroutines ();
			StartCoroutine (ShowPage3());
		} else {
			// On step 3 there is no further page, so the three narration tracks are stopped and
			// MapPage loads with no delay.
			AudioManager.Instance.StopMusicByPath("Story/story1");
			AudioManager.Instance.StopMusicByPath("Story/story2");
			AudioManager.Instance.StopMusicByPath("Story/story3");
			Loading.Create("MapPage",0);
		}
	}

	protected override void OnDestroy ()
	{
	}

	void OnDisable()
	{
	}


	/// <summary>
	/// Loads an image from streaming assets and frees the RawImage's old texture first. On success
	/// it assigns the new texture with clamp wrapping and passes it to callBack; on error callBack
	/// receives null.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace(string url, RawImage sr, Action<Texture2D> callBack=null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		if(www.isDone)
		{
			if(sr && sr.texture)
			{
				DestroyImmediate(sr.texture, false);
			}
			if(www.error == null || www.error.Length == 0)
			{
				Texture2D tmp = www.textureNonReadable;
				tmp.wrapMode = TextureWrapMode.Clamp;
				sr.texture = tmp;
				tmp.name = url;
				if(callBack != null) callBack(tmp);
			}else{
				if(callBack != null) callBack(null);
			}
		}
		// Reached on both success and error paths, releasing the request's resources.
		www.Dispose();
	}

}
