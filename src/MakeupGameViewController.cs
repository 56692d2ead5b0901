/*
 * Runs a makeup mini-game on a character: tool hover callbacks change the hair, run scripted tween
 * paths over the eye, mouth and clean zones, then return the tool and open a popup or second bar.
 * The Refresh methods then copy the chosen sprites, textures and accessories from that popup's
 * controller onto the face. Progress lives in the MakeupPageManager flags STEP_1, STEP_2, STEP_3
 * and STEP_5, each set once with a CheckLevelComplete call on its first set. Showbella slides the
 * character in and starts the endless blink loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class MakeupGameViewController : BaseView {

	//小女孩载入
	[Space]
	public Transform bella;
	public Transform schoolBag;

	//唇色的两个材质 用来切换材质和颜色
	public Material bellaMat1;
	public Material bellaMat2;

	[Header ("头发部分")]
	public GameObject fHair1;
	public GameObject fHair2;
	public GameObject fHair3;
	public GameObject bHair1;
	public GameObject bHair2;
	public GameObject bHair3;
	/// <summary>
	/// Counts hover callbacks; every 70th call advances the hair stage and resets to zero.
	/// </summary>
	int m_hoverHairTick;
	/// <summary>
	/// 0 shows hair set 1, 1 shows set 2, 2 shows set 3; higher values change nothing.
	/// </summary>
	int m_hairShowIndex;
	public SpriteRenderer hairLight;

	[Header ("眼睛部分")]
	public SpriteRenderer leftEyeShadow;
	public SpriteRenderer rightEyeshadow;
	public SpriteRenderer leftEyelash;
	public SpriteRenderer rightEyelash;
	public SpriteRenderer leftSticker;
	public SpriteRenderer rightSticker;
	public Transform eyeContainer;
	public Transform mouthContainer;
	/// <summary>
	/// Indexed by the zero-based eyelash index from OnClickEyelash, so each array needs one entry
	/// per eyelash choice.
	/// </summary>
	public Vector3[] eyeLashLPos;
	public Vector3[] eyeLashRPos;
	/// <summary>
	/// Indexed by StickNum - 1, so StickNum must run from 1 to the array length.
	/// </summary>
	public Vector3[] eyeStickLPos;
	public Vector3[] eyeStickRPos;

	[Header ("腮红部分")]
	public SpriteRenderer blusher;

	[Header ("嘴巴部分")]
	public SpriteRenderer mouthLight;
	public SpriteRenderer mouthSticker;
	public RenderTexturePainter lipstickCanvas;
	//隐藏的工具
	[Header ("工具")]
	public GameObject hairColorTool;

	//眨眼睛
	[Header ("眨眼")]
	public Transform CloseEye;
	public GameObject[] CloseEyeHideObj;

	public Color[] hairLightColor;
	public RectTransform mouseColor;
	public RectTransform eyelash;

	private int tool3Count;

	/// <summary>
	/// Slides to local x 0.9 over 0.4 s with an OutBack overshoot, then starts the blink coroutine.
	/// </summary>
	public void Showbella(){
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0);
		bella.DOLocalMoveX (0.9f, 0.4f).SetEase (Ease.OutBack);
		StartCoroutine(EyeCloseControl());
	}

	protected override void PreLoadComplete () {
		base.PreLoadComplete ();
	}
	/// <summary>
	/// ////////////////////////////////////////////////////头发部分
	/// </summary>
	/// <param name="tool">Tool.</param>
	public void OnHoverHair(CollisionTriggerTool tool)  {
		// Example: after 70 hover calls the index becomes 1 and set 2 shows; after 140 it becomes
		// 2, set 3 shows and step 1 completes.
		m_hoverHairTick++;
		if (m_hoverHairTick == 70) {
			m_hairShowIndex++;
			m_hoverHairTick = 0;
			// Once the index passes 2, hovering only keeps counting and resetting the tick.
			if (m_hairShowIndex < 3) {//目前只设置2组
				if (m_hairShowIndex == 2) {
					//第二组
					fHair2.gameObject.SetActive (false);
					fHair3.gameObject.SetActive (true);
					bHair2.SetActive(false);
					bHair3.SetActive(true);
					MakeupPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.69f, 2.82f, 0);
					MakeupPageManager.Instance.quanpingsmallParticle.Play ();
					AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1, 0);
					// Removing before adding keeps exactly one subscription of OnTool1Back.
					tool.drager.OnTweenOverAction -= OnTool1Back;
					tool.drager.OnTweenOverAction += OnTool1Back;
					// The tool is disabled for good after the last hair stage; OnTool1Back
					// disables it again once the return tween ends.
					tool.drager.enabled = false;
					tool.drager.BackPosition (-1);
					tool.startDragVoicePath = null;

					AudioManager.Instance.PlaySoundEffect ("lv3/new/perfect", 1f, 0f);
					// The flag guard makes CheckLevelComplete run only on the first completion.
					if (!MakeupPageManager.Instance.STEP_1) {
						MakeupPageManager.Instance.STEP_1 = true;
						MakeupPageManager.Instance.CheckLevelComplete (true);
					}
				} else if (m_hairShowIndex == 1) {
					//第二组
					MakeupPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.69f, 2.82f, 0);
					MakeupPageManager.Instance.quanpingsmallParticle.Play ();
					AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1, 0);
					fHair1.SetActive (false);
					bHair1.SetActive(false);
					fHair2.SetActive (true);
					bHair2.SetActive (true);
				}
			}
		}
	}
	/// <summary>
	/// Stays subscribed, so the drag stays disabled after every later return tween too.
	/// </summary>
	void OnTool1Back(UGUIDrag drager) {
		drager.enabled = false;
	}

	/// <summary>
	/// 眼影处理/////////////////////////////////////////////
	/// </summary>
	/// <param name="tool">Tool.</param>
	public void OnHoverEyeshadowZone(CollisionTriggerTool tool)  {
		// Disabling the trigger and dragging stops the tool from retriggering while the scripted
		// path plays.
		tool.enabled = false;
		tool.SetDragEnable (false);
		Sequence s = DOTween.Sequence ();
		Transform t = tool.currentCollider.transform;
		// The hovered zone's first four children are waypoints, so it needs at least four; the
		// path takes 1.6 s in total.
		s.Append (tool.drager.dragTarget.DOMove (t.GetChild (0).position, 0.4f));
		s.Append (tool.drager.dragTarget.DOMove (t.GetChild (1).position, 0.4f));
		s.Append (tool.drager.dragTarget.DOMove (t.GetChild (2).position, 0.4f));
		s.Append (tool.drager.dragTarget.DOMove (t.GetChild (3).position, 0.4f));
		s.Play ();
		// Input stays blocked until OnEyeShadowToolBack removes the layer after the tool has
		// returned.
		BlockLayer.Show("BlockLayer2");
		s.OnComplete (delegate {
			tool.drager.OnTweenOverAction -= OnEyeShadowToolBack;
			tool.drager.OnTweenOverAction += OnEyeShadowToolBack;
			tool.drager.BackPosition (-1);
			tool.SetDragEnable (true);
			tool.enabled = true;
		});
	}
	/// <summary>
	/// Unsubscribes itself, so the popup opens once per pass over the zone.
	/// </summary>
	private void OnEyeShadowToolBack(UGUIDrag drager) {
		drager.OnTweenOverAction -= OnEyeShadowToolBack;
		BlockLayer.Remove();
		BasePopUp.Show<MakeupEyePopupController> ("MakeupEyePopup", drager.dragTarget);
	}
	public void RefreshEyeStyle(MakeupEyePopupController ctr) {
		//刷新眼影
		leftEyeShadow.sprite = ctr.eyeShadow.sprite;
		rightEyeshadow.sprite = ctr.eyeShadow.sprite;
		leftSticker.sprite = ctr.stick.sprite;
		// StickNum is 1-based; StickNum 1 reads element 0.
		leftSticker.transform.localPosition = eyeStickLPos [ctr.StickNum - 1];
		rightSticker.sprite = ctr.stick.sprite;
		rightSticker.transform.localPosition = eyeStickRPos [ctr.StickNum - 1];
		//眉毛配饰、在脸部生成两份
		Transform current = ctr.eyeContainer.Find ("Diamods");
		// Destroys in reverse, so immediate removal never shifts a child that is still to be
		// visited.
		for (int i = eyeContainer.childCount - 1; i >= 0; i--) {
			DestroyImmediate (eyeContainer.GetChild (i).gameObject);
		}
		// Resets sorting and strips Collider2D and SpriteDrag on the popup's own accessories
		// before cloning, so the copies on the face can't be dragged.
		SpriteRenderer[] renderers = current.GetComponentsInChildren<SpriteRenderer> (true);
		foreach (SpriteRenderer render in renderers) {
			render.sortingLayerName = "Default";
			render.sortingOrder = 0;
			DestroyImmediate (render.GetComponent<Collider2D> ());
			DestroyImmediate (render.GetComponent<SpriteDrag> ());
		}
		// Two clones: the first is mirrored by a negative x scale at half size, the second sits at
		// half size elsewhere, giving one per eye.
		Transform go = Instantiate (current);
		go.parent = eyeContainer;
		go.localScale = new Vector3 (-0.5f, 0.5f, 0.5f);
		go.localPosition = new Vector3 (-2.1f, 0.012f, -0.9f);
		go = Instantiate (current);
		go.parent = eyeContainer;
		go.localScale = Vector3.one * 0.5f;
		go.localPosition = new Vector3 (0.43f, 0.92f, -0.9f);

		// The first time plays the full-screen particle and magic sound; later refreshes play only
		// the shiny sound.
		if (!MakeupPageManager.Instance.STEP_2) {
			MakeupPageManager.Instance.quanpingParticle.Play ();
			MakeupPageManager.Instance.STEP_2 = true;
			MakeupPageManager.Instance.CheckLevelComplete (true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1, 0);
		} else {
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1, 0);
		}
		MakeupPageManager.Instance.togetherParticle.transform.position = new Vector3(0.71f, 1.51f, 0);
		MakeupPageManager.Instance.togetherParticle.Play ();
	}

	/// <summary>
	/// 嘴巴处理/////////////////////////////////////
	/// </summary>
	/// <param name="tool">Tool.</param>
	public void OnHoverMouthZone(CollisionTriggerTool tool)  {
		// Same scripted four-waypoint path as the eyeshadow zone, ending in OnLipstickToolBack
		// instead.
		tool.SetDragEnable (false);
		tool.enabled = false;
		Sequence s = DOTween.Sequence ();
		Transform t = tool.currentCollider.transform;
		s.Append (tool.drager.dragTarget.DOMove (t.GetChild (0).position, 0.4f));
		s.Append (tool.drager.dragTarget.DOMove (t.GetChild (1).position, 0.4f));
		s.Append (tool.drager.dragTarget.DOMove (t.GetChild (2).position, 0.4f));
		s.Append (tool.drager.dragTarget.DOMove (t.GetChild (3).position, 0.4f));
		s.Play ();
		BlockLayer.Show("BlockLayer2");
		s.OnComplete (delegate {
			tool.drager.OnTweenOverAction -= OnLipstickToolBack;
			tool.drager.OnTweenOverAction += OnLipstickToolBack;
			tool.drager.BackPosition (-1);
			tool.SetDragEnable (true);
			tool.enabled = true;
		});			
	}
	void OnLipstickToolBack(UGUIDrag drager) {
		drager.OnTweenOverAction -= OnLipstickToolBack;
		BlockLayer.Remove();
		// Opens the lip colour second bar instead of a popup.
		MakeupPageManager.Instance.uiController.ShowSecondBar (mouseColor);
	}
	public void RefreshMouthStyle(MakeupLisptickPopupController ctr) {
		//刷新嘴巴
		if (!lipstickCanvas.isInited) {
			lipstickCanvas.Init ();
		}
		// Takes the popup painter's texture and mask; mouthLight uses that same texture as its
		// _MaskTex.
		lipstickCanvas.canvasMat.mainTexture = ctr.lisptickPaint.canvasMat.mainTexture;
		lipstickCanvas.canvasMat.SetFloat ("_BlendSrc", 1);
		lipstickCanvas.maskTexture = ctr.lisptickPaint.maskTexture;
		mouthSticker.sprite = ctr.sticker.sprite;
		mouthLight.material.SetTexture ("_MaskTex", lipstickCanvas.canvasMat.mainTexture);
		//嘴巴配饰
		List<GameObject> objs = new List<GameObject>();
		for (int i = 0; i < mouthContainer.childCount;i++) {
			objs.Add (mouthContainer.GetChild (i).gameObject);
		}
		for (int i = 0; i < objs.Count; i++) {
			DestroyImmediate (objs [i]);
		}
		Transform current = ctr.mouthContainer.Find ("Diamods");
		SpriteRenderer[] renderers = current.GetComponentsInChildren<SpriteRenderer> (true);
		foreach (SpriteRenderer render in renderers) {
			render.sortingLayerName = "Default";
			render.sortingOrder = 0;
			DestroyImmediate (render.GetComponent<Collider2D> ());
			DestroyImmediate (render.GetComponent<SpriteDrag> ());
		}
		// A single clone at unit scale and zero offset inside the mouth container.
		Transform go = Instantiate (current);
		go.parent = mouthContainer;
		go.localScale = Vector3.one;
		go.localPosition = Vector3.zero;
		if (!MakeupPageManager.Instance.STEP_5) {
			MakeupPageManager.Instance.quanpingParticle.Play ();
			MakeupPageManager.Instance.STEP_5 = true;
			MakeupPageManager.Instance.CheckLevelComplete (true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1, 0);
		} else {
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1, 0);
		}
		MakeupPageManager.Instance.togetherParticle.transform.position = new Vector3(0.74f, 0.54f, 0);
		MakeupPageManager.Instance.togetherParticle.Play ();
	}

	public void ChangeBlusher( GameObject go )
	{
		// 替换腮红
		string index = go.name.Substring (go.name.LastIndexOf ("_") + 1);
		string path = "Level3/mouth/" + "mouth" + (int.Parse(index) + 1) + ".png";
		// The sprite loads in a coroutine, so blusher changes only when the callback runs.
		StartCoroutine (PreLoadResourcesManager.Instance.LoadSprite (path, (Sprite sp) => {
			blusher.sprite = sp;
		}));

		// Replaces the random sound pool, then plays one of its three sounds.
		GamePageManager.gamePageInstance.SetSounds (new string[]{ "lv1/perfect" ,"lv1/amazing","lv1/stunning"});
		GamePageManager.gamePageInstance.PlayRandomSound();
	}

	public void CleanComplete(ScribbleCleanTool tool) {
		// The perfect sound plays on every call; everything below runs only the first time.
		AudioManager.Instance.PlaySoundEffect ("lv3/new/perfect", 1f, 0f);
		if (!MakeupPageManager.Instance.STEP_3) {
			tool.painterCanvas [0].ShowScribbleComplete ();
			MakeupPageManager.Instance.STEP_3 = true;
			MakeupPageManager.Instance.CheckLevelComplete (true);
			MakeupPageManager.Instance.quanpingParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0f);
		}
	}
	/// <summary>
	/// Loops with eyes closed for 0.1 s, then open for 3 s, until the coroutine is stopped or the
	/// object is disabled.
	/// </summary>
	IEnumerator EyeCloseControl() {
		while (true) {
			foreach (GameObject each in CloseEyeHideObj) {
				each.SetActive (false);
			}
			CloseEye.gameObject.SetActive (true);
			yield return new WaitForSeconds (0.1f);
			foreach (GameObject each in CloseEyeHideObj) {
				each.SetActive (true);
			}
			CloseEye.gameObject.SetActive (false);
			yield return new WaitForSeconds (3f);
		}
	}


	/// <summary>
	/// Moves the tool through four local points, 0.5 s each, 2 s in total, with input blocked
	/// throughout.
	/// </summary>
	public void OnCleanHover ( CollisionTriggerTool tool) {
		BlockLayer.Show("BlockLayer2");
		tool.drager.enabled = false;
		Sequence s = DOTween.Sequence ();
		s.Append (tool.drager.dragTarget.DOLocalMove( new Vector3(-25.1f, 169.4f, 0f),0.5f));
		s.Append (tool.drager.dragTarget.DOLocalMove(  new Vector3(35.6f, 177.1f, 0),0.5f));
		s.Append (tool.drager.dragTarget.DOLocalMove( new Vector3( 119.4f, 169.4f, 0),0.5f));
		s.Append (tool.drager.dragTarget.DOLocalMove( new Vector3(165.6f, 179.7f), 0.5f).OnComplete(delegate {
			tool.drager.enabled = true;
			tool.drager.BackPosition(-1);
			BlockLayer.Remove();
			// Shows the eyelash bar and loads eyelash1 as the default, the same sprite as
			// OnClickEyelash(0); the lash positions are left unchanged here.
			MakeupPageManager.Instance.uiController.ShowSecondBar(eyelash);

			StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite("Level3/eyelash/eyelash" + 1 + ".png",(Sprite sp) => {
				leftEyelash.sprite = sp;
				rightEyelash.sprite = sp;
			}));	
		}));

		s.Play ();
	}

	/// <summary>
	/// index is zero-based: index 2 loads eyelash3.png and uses eyeLashLPos[2] and eyeLashRPos[2].
	/// </summary>
	public void OnClickEyelash(int index) {
		StartCoroutine (PreLoadResourcesManager.Instance.LoadSprite ("Level3/eyelash/eyelash" + (index + 1) + ".png", (Sprite sp) => {
			leftEyelash.sprite = sp;
			leftEyelash.transform.localPosition = eyeLashLPos[index];
			rightEyelash.sprite = sp;
			rightEyelash.transform.localPosition = eyeLashRPos[index];
		}));
	}
}
