/*
 * Runs the timetable puzzle: five chips fly to their start slots, can be dragged once they land,
 * and lock in place when dropped on a matching collider. Each correct drop raises the count and
 * updates the progress text. When all five have landed, the popup triggers the timetable reveal,
 * marks STEP_3 and closes.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimetablePopup : BasePopUp
{
	public const int CHIP_COUNT = 5;

	public List<RectTransform> m_DragStartSlot;

	public List<RectTransform> m_DragEndSlot;

	public List<RectTransform> m_DragItemList;

	public Transform m_Progress;

	protected int m_RightChooseCount;

	private void Awake()
	{
		m_RightChooseCount = 0;
	}

	protected override void OnStart()
	{
		base.OnStart();
		MoveItemToStartSlot();
	}

	public void MoveItemToStartSlot()
	{
		StartCoroutine(PlayMoveToStratSlotAnim());
	}

	public void OnItemHover(CollisionTriggerTool tool)
	{
		// Locks the chip where it was dropped by disabling auto-return, dragging and the trigger;
		// the count is raised here, before the snap animation checks it.
		tool.drager.releaseAutoBack = false;
		tool.drager.backEffect = UGUIDrag.DragBackEffect.None;
		tool.drager.enabled = false;
		tool.SetDragEnable(false);
		AddProgress(tool.currentCollider.transform.position);
		tool.enabled = false;
		StartCoroutine(PlayPlaceItemSuccessAnim(tool));
	}

	public IEnumerator PlayPlaceItemSuccessAnim(CollisionTriggerTool tool)
	{
		Transform col = tool.currentCollider.transform;
		tool.drager.dragTarget.DOScale(Vector3.one, 0.2f);
		// The completion check waits for the snap to finish, so the fifth chip lands before the
		// popup closes.
		yield return tool.drager.dragTarget.DOMove(col.position, 0.2f).WaitForCompletion();
		if (m_RightChooseCount >= CHIP_COUNT)
		{
			ClassRoomGameController.Instance.PlayTimetableComeout();
			if (!ClassRoomPageManager.Instance.STEP_3)
			{
				ClassRoomPageManager.Instance.STEP_3 = true;
				ClassRoomPageManager.Instance.CheckLevelComplete();
			}
			Close();
		}
	}

	public override void Close()
	{
		base.Close();
		ClassRoomGameController.Instance.CancelTimetable();
	}

	public IEnumerator PlayMoveToStratSlotAnim()
	{
		yield return new WaitForSeconds(0.8f);
		AudioManager.Instance.PlaySoundEffect("UI/cracking");
		for (int i = 0; i < m_DragItemList.Count; i++)
		{
			// Items and start slots are paired by index, so m_DragStartSlot needs at least as many
			// entries as m_DragItemList; items from index 3 onward are also scaled to one.
			m_DragItemList[i].DOAnchorPos(m_DragStartSlot[i].anchoredPosition, 0.5f);
			if (i >= 3)
			{
				m_DragItemList[i].DOScale(Vector3.one, 0.5f);
			}
		}
		yield return new WaitForSeconds(0.5f);
		// Dragging is enabled only after the 0.5 s flight, so chips cannot be grabbed while they
		// are moving.
		for (int j = 0; j < m_DragItemList.Count; j++)
		{
			m_DragItemList[j].GetComponent<UGUIDrag>().enabled = true;
			m_DragItemList[j].GetComponent<CollisionTriggerTool>().enabled = true;
		}
	}

	public void AddProgress(Vector3 pos)
	{
		m_RightChooseCount++;
		// Shows progress as, for example, "3 / 5" after the third correct drop.
		m_Progress.GetComponent<Text>().text = m_RightChooseCount + " / " + CHIP_COUNT;
		ClassRoomPageManager.Instance.togetherParticle.transform.position = pos;
		ClassRoomPageManager.Instance.togetherParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny");
	}
}
