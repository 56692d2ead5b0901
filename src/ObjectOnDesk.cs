/*
 * Gives a desk object two states; switching to STATE_PLACED moves it to m_PlaceSlot and scales it
 * to one over 0.3 s. After 0.1 s, it moves every child SpriteRenderer to the "Default" sorting
 * layer. PlayCompleteParticle plays the shared small particle at this object's ParticlePos.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class ObjectOnDesk : MonoBehaviour
{
	public const int STATE_WAIT_DRAG = 0;

	public const int STATE_PLACED = 1;

	public Transform m_PlaceSlot;

	[HideInInspector]
	public Transform m_Root;

	[HideInInspector]
	public int m_State;

	public Vector3 ParticlePos;

	private void Awake()
	{
		m_Root = base.transform;
		m_State = STATE_WAIT_DRAG;
	}

	public void SetState(int state)
	{
		switch (state)
		{
		case STATE_WAIT_DRAG:
			break;
		case STATE_PLACED:
			StartCoroutine(PlayPlaceAnim());
			break;
		}
		// The state is stored after the switch, so the placement animation starts before m_State
		// reads STATE_PLACED.
		m_State = state;
	}

	public IEnumerator PlayPlaceAnim()
	{
		m_Root.DOMove(m_PlaceSlot.position, 0.3f);
		m_Root.DOScale(Vector3.one, 0.3f);
		yield return new WaitForSeconds(0.1f);
		SpriteRenderer[] sprs = GetComponentsInChildren<SpriteRenderer>();
		if (sprs != null)
		{
			foreach (SpriteRenderer spr in sprs)
			{
				spr.sortingLayerName = "Default";
			}
		}
	}

    public void PlayCompleteParticle()
    {
        ClassRoomPageManager.Instance.quanpingsmallParticle.transform.localPosition = ParticlePos;
        ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }
}
