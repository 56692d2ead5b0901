/*
 * Drives the level's tool interactions. Each tool handler plays its animation, returns the dragged
 * tool, then sets one of LibraryPageManager's STEP_1 to STEP_5 flags and calls CheckLevelComplete.
 * Tool3 and Tool6 take turns in the first bar. Tool2 and Tool4 count repeated contacts before they
 * finish. When all steps are done, LibraryPageManager calls ShowUniform, and OnUniformComplete
 * hands control back to ShowLevelComplete.
 */
using DG.Tweening;

using UnityEngine;

#pragma warning disable CS0169
#pragma warning disable CS0618, CS0067, CS0109
public class Level1UIController : BaseUIController
{
	/// <summary>
	/// Sprites faded in and out while Tool1 is used.
	/// </summary>
	public SpriteRenderer[] yangaopao;
	public Transform MouthLight;
	public Transform huangya;
	public Transform container;
	public Transform dirtyFace;
	public Transform content1;
	public Animator anim;
	public Animator changeAnim;
	public RectTransform hairBand;
	public RectTransform uniform;
	public SpriteRenderer hairBandSprite;
	public Sprite[] hairBandTexture;
	public Vector3[] hairBandPos;
	public GameObject[] uniformObj;
	/// <summary>
	/// Number of Tool2Complete calls; each call lowers dirtyFace's alpha by 1/100.
	/// </summary>
	private int tool2Num;
	/// <summary>
	/// Number of Tool4Collision calls; the step completes only after it passes 100.
	/// </summary>
	private int tool4Num;

	public override void UnLockDecoration()
	{
		for (int i = 0; i < content1.childCount; i++)
		{
			content1.GetChild(i).GetComponent<ToolIconButton>().Unlock(true);
		}
	}

	public override void UnLockLevel()
	{
		firstBar.Find("Tool3").GetComponent<CollisionTriggerTool>().Unlock();
	}

	public void Tool3Click(CollisionTriggerTool tool)
	{
		tool.drager.enabled = false;
		// The tool scales back instead of sliding home for this one return. OnTool3BackComplete
		// restores TweenPosition after the tween ends.
		tool.drager.backEffect = UGUIDrag.DragBackEffect.TweenScale;
		tool.drager.BackPosition();
		tool.drager.OnTweenOverAction += OnTool3BackComplete;
		BasePopUp.Show<MakeCerealPopup>("CerealPopup", tool.drager.dragTarget);
	}

	public void OnTool3BackComplete(UGUIDrag drag)
	{
		// Unsubscribes itself so it runs only once per Tool3Click.
		drag.OnTweenOverAction -= OnTool3BackComplete;
		drag.backEffect = UGUIDrag.DragBackEffect.TweenPosition;
	}

	public void Tool1Click(CollisionTriggerTool tool)
	{
		// Zooms and lowers the scene while the tool shuttles between x = -12 and x = 23.6; that is
		// six 0.5s moves, 3s in all.
		container.DOScale(Vector3.one * 1.3f, 0.5f);
		container.DOLocalMoveY(-1f, 0.5f);
		tool.drager.enabled = false;
		Sequence sequence = DOTween.Sequence();
		sequence.Append(tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-12f, 254.6f), 0.5f));
		sequence.Append(tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(23.6f, 254.6f), 0.5f).OnComplete(delegate
		{
			for (int j = 0; j < yangaopao.Length; j++)
			{
				yangaopao[j].DOFade(1f, 0.5f);
			}
		}));
        // Runs as soon as Tool1Click is called, not when the sequence reaches this point.
        huangya.gameObject.SetActive(false);
        sequence.Append(tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-12f, 254.6f), 0.5f));
		sequence.Append(tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(23.6f, 254.6f), 0.5f));
		sequence.Append(tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-12f, 254.6f), 0.5f));
		sequence.Append(tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(23.6f, 254.6f), 0.5f));
		sequence.Append(tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-12f, 254.6f), 0.5f).OnComplete(delegate
		{
			tool.drager.BackPosition();
			for (int i = 0; i < yangaopao.Length; i++)
			{
				yangaopao[i].DOFade(0f, 0.5f);
			}
             MouthLight.gameObject.SetActive(true);
			container.DOScale(Vector3.one, 0.5f);
			container.DOLocalMoveY(0f, 0.5f);
			// The rotation waits 0.5s, then spins MouthLight one full turn. After that it fades
			// out and STEP_1 is set.
			MouthLight.DOLocalRotate(new Vector3(0f, 0f, 360f), 0.5f, RotateMode.FastBeyond360).SetDelay(0.5f).OnComplete(delegate
			{
				MouthLight.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				LibraryPageManager.Instance.quanpingsmallParticle.Play();
				LibraryPageManager.Instance.STEP_1 = true;
				LibraryPageManager.Instance.CheckLevelComplete();
			});
		}));
	}

	public void CompleteTool3()
	{
        firstBar.Find("Tool3").gameObject.SetActive(false);
        // Tool3 is replaced by Tool6; Tool6Collision swaps them back when its drag returns.
        firstBar.Find("Tool6").gameObject.SetActive(true);
	}

	public void Tool2Complete(UGUIDrag drag)
	{
		tool2Num++;
		if (tool2Num < 100)
		{
			// Alpha falls linearly with the count, so after 25 calls the face is at 0.75. Calls
			// after the 100th skip the fade and only return the tool.
			dirtyFace.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f - tool2Num / 100f);
			return;
		}
		// Completion waits until the drag has returned; the handler is added on the 100th call
		// alone, and the STEP_2 guard stops it from celebrating twice.
		if (tool2Num == 100)
		{
			drag.OnTweenOverAction += delegate(UGUIDrag dg)
			{
				if (!LibraryPageManager.Instance.STEP_2)
				{
					LibraryPageManager.Instance.STEP_2 = true;
					AudioManager.Instance.PlaySoundEffect("UI/shiny");
					LibraryPageManager.Instance.quanpingsmallParticle.Play();
					LibraryPageManager.Instance.CheckLevelComplete();
				}
			};
		}
		drag.BackPosition();
	}

	public void Tool6Collision(CollisionTriggerTool tool)
	{
		tool.drager.enabled = false;
        tool.drager.dragTarget.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0f, 0f, 25f), 0.5f);
		tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(85f, 292f), 0.5f).OnComplete(delegate
		{
            AudioManager.Instance.PlaySoundEffect("lv1/new/girl_eating");
            anim.Play("lv1_eat");
            tool.drager.dragTarget.gameObject.transform.Find("cereal").gameObject.SetActive(false);
            // This tween targets the position the tool already holds, so it acts as a 0.5s pause
            // while the eating animation plays.
            tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector2(85f, 292f), 0.5f).OnComplete(delegate
			{
                tool.drager.BackPosition();
                LibraryPageManager.Instance.STEP_3 = true;
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                LibraryPageManager.Instance.quanpingsmallParticle.Play();
                LibraryPageManager.Instance.CheckLevelComplete();
            });
		});
		tool.drager.OnTweenOverAction += delegate(UGUIDrag obj)
		{
			obj.enabled = false;
            firstBar.Find("Tool6").gameObject.SetActive(false);
            firstBar.Find("Tool3").gameObject.SetActive(true);
		};
	}

	public void Tool4Collision(CollisionTriggerTool tool)
	{
		tool4Num++;
		// Only the 101st and later calls finish the step.
		if (tool4Num > 100)
		{
			tool.drager.enabled = false;
            tool.currentCollider.gameObject.SetActive(false);
			tool.drager.OnTweenOverAction += delegate(UGUIDrag obj)
			{
				obj.enabled = false;
			};
			tool.drager.BackPosition();
			// The particle is moved to this local position before it plays.
			LibraryPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(0.42f, 3.18f, 0f);
			LibraryPageManager.Instance.quanpingsmallParticle.Play();
			LibraryPageManager.Instance.STEP_4 = true;
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			LibraryPageManager.Instance.CheckLevelComplete();
		}
	}

	public void Tool5Collision(CollisionTriggerTool tool)
	{
		tool.drager.enabled = false;
		AudioManager.Instance.PlaySoundEffect("lv1/new/Click");
		// With no back effect the tool snaps home. Dragging is disabled around the return and then
		// turned on again.
		tool.drager.backEffect = UGUIDrag.DragBackEffect.None;
		tool.drager.BackPosition();
		tool.drager.enabled = true;
		hairBandSprite.gameObject.SetActive(true);
		ShowSecondBar(hairBand);
	}

	public void Tool5ItemClick(int index)
	{
		AudioManager.Instance.PlaySoundEffect("UI/shiny");
		LibraryPageManager.Instance.togetherParticle.Play();
		// hairBandTexture and hairBandPos are read with the same index, so both arrays must have
		// an entry for every index a button can pass.
		hairBandSprite.sprite = hairBandTexture[index];
		hairBandSprite.transform.localPosition = hairBandPos[index];
	}

	public void OnclickSecondClose()
	{
		HideSecondBar();
		ShowFirstBar();
		// Only the first close of the second bar completes STEP_5; later closes just switch the
		// bars.
		if (!LibraryPageManager.Instance.STEP_5)
		{
			LibraryPageManager.Instance.STEP_5 = true;
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			LibraryPageManager.Instance.quanpingsmallParticle.Play();
			LibraryPageManager.Instance.CheckLevelComplete();
		}
	}

	public void ShowUniform()
	{
        // Slides the uniform panel into view at x = 106; OnUniformComplete slides it back out to
        // -475.
        uniform.DOAnchorPosX(106f, 0.5f);
		HideFirstBar();
	}

	public void OnUniformComplete(CollisionTriggerTool tool)
	{
		AudioManager.Instance.PlaySoundEffect("lv1/new/hd_fx_sys_popup");
		tool.drager.dragTarget.gameObject.SetActive(false);
		uniform.DOAnchorPosX(-475f, 0.5f);
		for(int i=0;i<uniformObj.Length;i++)
		{
			uniformObj[i].SetActive(true);
		}
		AudioManager.Instance.PlaySoundEffect("lv1/new/timeschool");
		StartCoroutine(LibraryPageManager.Instance.ShowLevelComplete());
	}
}
