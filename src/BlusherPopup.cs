/*
 * Runs a mixing mini-game inside a popup. After a short delay a looping hand hint appears. Each
 * ball dropped on its target moves onto it, shakes, fires a falling particle and returns, and its
 * sprite fills the next result slot. The third drop starts the mix, which shakes the box, plays a
 * full-screen particle and closes the popup with a listener that opens the next tool for the last
 * dropped ball.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlusherPopup : BasePopUp
{
    [Space]
    public Image m_Bg;

    public Sprite[] m_MixBall;
    private int m_Count = 0;
    public RectTransform handTip;
    public Transform m_ResultRoot;
    /// <summary>
    /// 1-based suffix of the next result slot, so the first drop fills the child named Result1, the
    /// second Result2.
    /// </summary>
    private int m_ResultIndex = 1;
    private List<Transform> m_Childs = new List<Transform>();
    public Transform m_BlusherBox;

    /// <summary>
    /// Index of the most recently dropped ball, read from its name; stays -1 until the first drop.
    /// </summary>
    private int m_CurrentBlusherIndex = -1;
    public ParticleSystem[] m_BallFallEffect;

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.3f);
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            // Moves the hint to (0, -233) over 2 seconds and restarts from its start position
            // forever, until it is hidden or all tweens are killed.
            handTip.DOAnchorPos(new Vector2(0f, -233), 2).SetLoops(-1, LoopType.Restart);

        }
    }
    public void HideTips()
    {
        handTip.gameObject.SetActive(false);
    }
    public void OnBallStatDrag()
    {
        GamePageManager.gamePageInstance.SetSounds(new string[] { "Common/lovely", "Common/amazing", "Common/nice" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }
    public void OnBallHover(CollisionTriggerTool tool)
    {
        // Both drag paths are switched off so the ball cannot be grabbed again while it animates.
        tool.SetDragEnable(false);
        tool.drager.enabled = false;
        BlockLayer.Show("BlockLayer2");
        StartCoroutine(PlayDrapBallAnim(tool));
    }
    IEnumerator PlayDrapBallAnim(CollisionTriggerTool tool)
    {
        Transform part = tool.drager.dragTarget;
        Transform dest = tool.currentCollider.transform;
        part.DOMove(dest.position, 0.5f);
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("lv3/new/shake");
        part.DOShakePosition(0.3f, 20, 5, 10);
        yield return new WaitForSeconds(0.2f);
        // The fifth character of the dragger's name is parsed as one digit, so only indexes 0 to 9
        // can come out; a name whose fifth character is 2 plays m_BallFallEffect[2].
        m_CurrentBlusherIndex = int.Parse(tool.drager.gameObject.name.Substring(4, 1));
        m_BallFallEffect[m_CurrentBlusherIndex].Play();
        yield return new WaitForSeconds(0.1f);
        tool.drager.BackPosition(-1);
        yield return new WaitForSeconds(0.8f);
        m_Count++;
        ShowResult(tool.drager.dragTarget.GetComponent<Image>().sprite);
        // The result slot is filled before this check, so the third slot shows before the mix
        // begins.
        if (m_Count == 3)
        {
            StartCoroutine(PlayMixAnim());
        }
        BlockLayer.Remove();
    }
    IEnumerator PlayMixAnim()
    {
        BlockLayer.Show("BlockLayer2");
        m_BlusherBox.DOShakePosition(2, 20, 15, 90);
        AudioManager.Instance.PlayMusic("lv3/new/shake",1,true);
        yield return new WaitForSeconds(2);
        AudioManager.Instance.StopMusicByPath("lv3/new/shake");
        MakeupPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
        MakeupPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove();
        // Added just before Close, so the next tool opens with the last dropped ball's index only
        // after the popup has closed.
        onCloseEvent.AddListener(() =>
        {
            print(m_CurrentBlusherIndex);
            MakeupPageManager.Instance.uiController.ShowTool6(m_CurrentBlusherIndex);
        });
        foreach (var a in m_BallFallEffect)
            a.gameObject.SetActive(false);
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public void ClosePopup()
    {
        // Kills every active tween, including the endless hand hint, before the coroutines stop,
        // so nothing keeps animating objects of the closed popup.
        DOTween.KillAll(false);
        StopAllCoroutines();
        Close();
    }

    public Transform CreateBallToMix(Transform parent, Vector3 pos, int index)
    {
        GameObject ball = new GameObject();
        ball.AddComponent<Image>();
        Image img = ball.GetComponent<Image>();
        img.sprite = m_MixBall[index];
        img.SetNativeSize();
        img.color = new Vector4(1, 1, 1, 0);
        ball.transform.SetParent(parent); ;
        ball.transform.position = pos;
        ball.transform.localScale = new Vector3(1, 1, 1);
        return ball.transform;
    }

    public void ShowResult(Sprite sprite)
    {
        Transform img = m_ResultRoot.Find("Result" + m_ResultIndex);
        img.GetComponent<Image>().sprite = sprite;
        img.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.5f).SetEase(Ease.InOutBack);
        m_ResultIndex++;
    }
}
