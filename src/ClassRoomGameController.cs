/*
 * Drives the classroom level's tool interactions. Each CollisionTriggerTool callback plays a
 * DOTween, Animator or particle sequence and then hands the tool back to the player. Sweeping
 * rubbish, flying the paper plane and rubbing out sprites set a STEP flag on
 * ClassRoomPageManager.Instance the first time they finish, and then call CheckLevelComplete.
 * Zooming works by scaling and moving m_Container, and ZoomIn is paired with ZoomOut around the
 * plane sequence and the tool 5 drag. The counters m_ClearRubbishCount and tool5Count are never
 * reset, so they decide when the step effects fire.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public class ClassRoomGameController : BaseView
{
    /// <summary>
    /// Set in Awake, so the most recent instance to wake is the one other scripts reach.
    /// </summary>
    public static ClassRoomGameController Instance;
    public Transform m_Container;
    public Transform kebiao;
    public Transform m_Desk; //生成桌面物品父节点	

    [HideInInspector] private int m_DragObjectOnDeskProgress; //拖出ObjectProgress的个数

    public SkeletonAnimation Charactor;
    public Animator m_AnimatorPlane;
    public Animator m_AnimatorLoveLetter;
    public GameObject BlackMask;

    /// <summary>
    /// Counts sweeps as they start, not as they finish; PlayBesomCleanAnim receives the value at
    /// that moment.
    /// </summary>
    private int m_ClearRubbishCount;

    private Texture CachePlane;

    public Transform m_Timetable;	//海报米拉利

    /// <summary>
    /// Indexed by the trailing digit of a rubbish object's name minus one, so rubbish whose name
    /// ends in 1 uses element 0.
    /// </summary>
    public Vector3[] RubishPaticlePos;


    private void Awake ()
    {
        Instance = this;
    }

    public void Init ()
    {
    }

    public void OnTool2Hover (CollisionTriggerTool tool)
    {
        // Because the count rises on hover, the third sweep carries clearCount 3 even while its
        // animation is still running.
        m_ClearRubbishCount++;
        // Dragging stays off until the OnComplete callback in PlayBesomCleanAnim turns it back on.
        tool.SetDragEnable (false);
        tool.HideDraggingTip ();
        PlayBesomCleanAnim (tool, m_ClearRubbishCount);
    }

    public void OnTool3Click (CollisionTriggerTool tool)
    {
        tool.drager.canDrag = false;
        tool.drager.dragTarget.gameObject.SetActive (false);
        ShowTimetablePopup (tool.drager.dragTarget.transform);
    }

    public void OnTool4Hover (CollisionTriggerTool tool)
    {
        tool.HideDraggingTip ();
        //镜头放大
        ZoomIn (1.2f, new Vector3 (-0.5f, 0.3f, 0), .5f);
        // The plane tool stays hidden until PlayPlaneFlyAnim shows it again after 2.7 + 1 + 4 =
        // 7.7 seconds.
        tool.drager.dragTarget.gameObject.SetActive (false);
        StartCoroutine (PlayPlaneFlyAnim (tool));
    }

    public void OnTool5Hover (CollisionTriggerTool tool)
    {
        SpriteRenderer tempSpriteRenderer = tool.currentCollider.GetComponent<SpriteRenderer> ();
        Color tempColor = tempSpriteRenderer.color;
        // Runs once per hover call, so a fully opaque sprite fades below 0.1 after roughly 60
        // calls (1 - 60 × 0.015 ≈ 0.1).
        tempColor.a -= 0.015f;
        tempSpriteRenderer.color = tempColor;
        if (tempColor.a < 0.1f) {
            //激活擦掉星星+音效
            ClassRoomPageManager.Instance.quanpingsmallParticle.transform.position = tempSpriteRenderer.transform.position;
            ClassRoomPageManager.Instance.quanpingsmallParticle.Play ();
            AudioManager.Instance.PlaySoundEffect ("UI/shiny");
            Destroy (tempSpriteRenderer.gameObject);
            // Counts erased sprites; the effects below fire only when the count equals exactly 2,
            // so a third erase plays no extra effect.
            tool5Count++;
            //显示全屏星星
            if (tool5Count == 2) {
                // The voice line and completion check run only the first time; the full-screen
                // particles and sound play on every hit of the count.
                if (!ClassRoomPageManager.Instance.STEP_5) {
                    ClassRoomPageManager.Instance.STEP_5 = true;
                    AudioManager.Instance.PlaySoundEffect ("lv2/ashley6");
                    ClassRoomPageManager.Instance.CheckLevelComplete (true);
                }
                ClassRoomPageManager.Instance.quanpingParticle.Play ();
                AudioManager.Instance.PlaySoundEffect ("UI/magic");
            }
        }
    }

    /// <summary>
    /// 扫把扫垃圾
    /// </summary>
    /// <param name="tool"></param>
    /// <param name="clearCount"></param>
    public void PlayBesomCleanAnim (CollisionTriggerTool tool, int clearCount)
    {
        Transform col = tool.currentCollider.transform;
        // Parses the last character of the rubbish name as a single digit, so names must end in
        // 1–9 for the RubishPaticlePos lookup, and a non-digit throws.
        int rubishIndex = int.Parse (col.name.ToCharArray () [col.name.Length - 1].ToString ());
        Transform target = tool.drager.dragTarget;
        target.GetComponentInChildren<ParticleSystem> ().Play ();
        // Adds the drager's origin-to-trigger offset to the rubbish position, shifted 0.5 units
        // right, as the point the broom moves to.
        Vector3 offset = tool.drager.orginToTriggerOffset;
        Sequence seq = DOTween.Sequence ();
        seq.Append (target.DOMove (col.position + offset + new Vector3 (0.5f, 0, 0), 0.2f));
        seq.AppendCallback (delegate {
            AudioManager.Instance.PlaySoundEffect ("lv2/blusher_use");
        });
        // Three swings out to 20 degrees and back at 0.2 s each; with the 0.2 s move the sequence
        // lasts 1.4 seconds.
        seq.Append (target.DOLocalRotate (new Vector3 (0, 0, 20), 0.2f));
        seq.Append (target.DOLocalRotate (new Vector3 (0, 0, 0), 0.2f));
        seq.Append (target.DOLocalRotate (new Vector3 (0, 0, 20), 0.2f));
        seq.Append (target.DOLocalRotate (new Vector3 (0, 0, 0), 0.2f));
        seq.Append (target.DOLocalRotate (new Vector3 (0, 0, 20), 0.2f));
        seq.Append (target.DOLocalRotate (new Vector3 (0, 0, 0), 0.2f));
        seq.Play ();
        tool.HideDraggingTip ();
        // Attached after Play; the sequence advances on later frames, so the callback is in place
        // before it completes.
        seq.OnComplete (delegate {
            target.GetComponentInChildren<ParticleSystem> ().Stop ();
            Destroy (col.gameObject);
            tool.SetDragEnable (true);
            tool.enabled = true;
            tool.drager.BackPosition ();
            // Sweeps 1 and 2 get a small burst at their rubbish's stored position; from the third
            // on, only the STEP_2 branch can run.
            if (clearCount < 3) {
                ClassRoomPageManager.Instance.quanpingsmallParticle.transform.localPosition = RubishPaticlePos [rubishIndex - 1];
                ClassRoomPageManager.Instance.quanpingsmallParticle.Play ();
                AudioManager.Instance.PlaySoundEffect ("UI/shiny");
            }
            // Later sweeps find STEP_2 already true, so they play no burst and no full-screen
            // effect.
            if (clearCount >= 3 && !ClassRoomPageManager.Instance.STEP_2) {
                ClassRoomPageManager.Instance.STEP_2 = true;
                ClassRoomPageManager.Instance.quanpingParticle.Play ();
                ClassRoomPageManager.Instance.CheckLevelComplete (true);
                AudioManager.Instance.PlaySoundEffect ("UI/magic");
            }
        });
    }

    /// <summary>
    /// 镜头放大
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="endPos"></param>
    /// <param name="duration"></param>
    public void ZoomIn (float scale, Vector3 endPos, float duration)
    {
        // Scale and position tween in parallel over the same duration and ease.
        m_Container.DOScale (scale, duration).SetEase (Ease.OutQuart);
        m_Container.DOLocalMove (endPos, duration).SetEase (Ease.OutQuart);
    }

    /// <summary>
    /// 镜头复原
    /// </summary>
    public void ZoomOut ()
    {
        // Returns to scale 1 at local zero over 0.4 s, which assumes that is the container's
        // resting state.
        m_Container.DOScale (1, 0.4f).SetEase (Ease.OutQuart);
        m_Container.DOLocalMove (Vector3.zero, 0.4f).SetEase (Ease.OutQuart);
    }

    public static void ShowTimetablePopup (Transform item)
    {
        BasePopUp.Show<TimetablePopup> ("TimetablePopup", item);
    }

    //生成桌上物品
    public void StartDragDeskObject (CollisionTriggerTool tool)
    {
    }

    /// <summary>
    /// 开始播放每个桌面小物的表演动画
    /// </summary>
    /// <param name="tool"></param>
    public void PlayDeskObjAnim (CollisionTriggerTool tool)
    {
        // Skips tools without a drager, and targets with fewer than two children, which have no
        // performance animation.
        if (null == tool.drager || tool.drager.dragTarget.transform.childCount < 2) {
            return;
        }
        tool.drager.dragTarget.gameObject.GetComponent<Animation> ().enabled = true;
    }

    /// <summary>
    /// 停止播放每个桌面小物的表演动画y
    /// </summary>
    /// <param name="tool"></param>
    public void StopDeskObjAnim (CollisionTriggerTool tool)
    {
        if (null == tool.drager) {
            return;
        }
        tool.drager.dragTarget.gameObject.GetComponent<Animation> ().enabled = false;
        // Resetting scale undoes whatever scale the disabled Animation left on the target.
        tool.drager.dragTarget.localScale = Vector3.one * 1;
    }

    public void EndDragDeskObject (UGUIDrag drag)
    {
        ObjectOnDesk o = drag.dragTarget.Find ("Item")?.GetComponent<ObjectOnDesk> ();
        // Only items still waiting to be dragged go back under m_Desk, parked at world position
        // (100, 100, 0).
        if (null != o && o.m_State == ObjectOnDesk.STATE_WAIT_DRAG) {
            o.m_Root.SetParent (m_Desk);
            o.m_Root.position = new Vector3 (100, 100, 0);
        }
    }

    //拖出上一个OBJECT，且动画表演完才开始生成下一个
    private IEnumerator ShowNextObj (CollisionTriggerTool tool)
    {
        // Waits half a second before StartDragDeskObject.
        yield return new WaitForSeconds (0.5f);
        StartDragDeskObject (tool);
    }

    private void OnDisable ()
    {
    }

    public void PlayTimetableComeout ()
    {
        StartCoroutine (PlayTimetbaleComoutAnim ());
    }

    public void CancelTimetable ()
    {
    }

    public IEnumerator PlayTimetbaleComoutAnim ()
    {
        // The timetable stays visible for 1.5 seconds before it is hidden and the full-screen
        // effect plays.
        yield return new WaitForSeconds (1.5f);
        m_Timetable.gameObject.SetActive (false);
        ClassRoomPageManager.Instance.quanpingParticle.Play ();
        AudioManager.Instance.PlaySoundEffect ("UI/magic");
    }

    /// <summary>
    /// Plane plays for 2.7 s, a 1 s pause follows, then the love letter shows over BlackMask for 4
    /// s before the tool and zoom are restored.
    /// </summary>
    public IEnumerator PlayPlaneFlyAnim (CollisionTriggerTool tool)
    {
        m_AnimatorPlane.gameObject.SetActive (true);
        m_AnimatorPlane.Play ("animation");
        AudioManager.Instance.PlaySoundEffect ("lv2/Paper_Flip_03");
        yield return new WaitForSeconds (2.7f);
        AudioManager.Instance.PlaySoundEffect ("lv2/ashley4");
        m_AnimatorPlane.gameObject.SetActive (false);
        AudioManager.Instance.PlaySoundEffect ("lv2/paper_open");
        yield return new WaitForSeconds (1);
        m_AnimatorLoveLetter.gameObject.SetActive (true);
        BlackMask.SetActive (true);
        m_AnimatorLoveLetter.Play ("LoveLetter_Show");
        AudioManager.Instance.PlaySoundEffect ("lv2/nicolas1");
        yield return new WaitForSeconds (4f);
        m_AnimatorLoveLetter.gameObject.SetActive (false);
        tool.drager.dragTarget.gameObject.SetActive (true);
        tool.drager.SetDefaultPosition ();
        tool.SetDragEnable (true);
        tool.enabled = true;
        ZoomOut ();
        BlackMask.SetActive (false);
        // STEP_4 and the completion check happen once; the particles and sound play on every run.
        if (!ClassRoomPageManager.Instance.STEP_4) {
            ClassRoomPageManager.Instance.STEP_4 = true;
            ClassRoomPageManager.Instance.CheckLevelComplete (true);
        }
        ClassRoomPageManager.Instance.quanpingParticle.Play ();
        AudioManager.Instance.PlaySoundEffect ("UI/magic");
    }

    /// <summary>
    /// Number of sprites erased by tool 5 across the controller's lifetime; never reset.
    /// </summary>
    int tool5Count = 0;

    /// <summary>
    /// 开始一笔划开
    /// </summary>
    /// <param name="tool"></param>
    public void OnTool5DragBegin (CollisionTriggerTool tool)
    {
        //显示碰撞检测点
        for (int i = 0; i < tool.colliders.Length; i++) {
            if (tool.colliders [i] != null) {
                tool.colliders [i].gameObject.SetActive (true);
            }
        }
        // Zooms in to scale 1.8 for the drag; OnTool5DragEnd restores it with ZoomOut.
        ZoomIn (1.8f, new Vector3 (-0.88f, -1.96f, 0), .5f);
    }

    public void OnTool5DragEnd (CollisionTriggerTool tool)
    {
        //隐藏碰撞检测点
        for (int i = 0; i < tool.colliders.Length; i++) {
            if (tool.colliders [i] != null) {
                tool.colliders [i].gameObject.SetActive (false);
            }
        }
        ZoomOut ();
    }
}
