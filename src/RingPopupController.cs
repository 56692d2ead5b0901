/*
 * A popup where ring pieces fly to scattered points and the player drags each one back. Init
 * tweens every child of topParts to the same-named child of bottomPartsPoints and only then
 * enables dragging. A drop on a target reaches OnPartHover, which spins the piece into place, puts
 * it back under topParts, restores the name order and advances progress. When the count equals the
 * number of bottom points, the ring image is destroyed and Complete then CompleteClose animate the
 * popup away, with isComplete turning true before that close. ShowOnElla later shrinks the parts
 * and destroys the popup.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ring
/// </summary>
public class RingPopupController : BasePopUp
{

    [Space]
    public Transform topPartsPoints;
    public Transform topParts;
    public Transform bottomPartsPoints;
    public ProgressBar proBar;
    public Image bg;
    public Image ring;
    public Image part1;
    public Image part2;
    public Image part3;
    public Image part4;
    public Image part5;
    public Image wire;
    /// <summary>
    /// This counts the pieces placed so far. It is compared with bottomPartsPoints.childCount to
    /// detect completion.
    /// </summary>
    private int m_Count;
    /// <summary>
    /// This holds every ring piece gathered in Init and is re-sorted by name in Sort.
    /// </summary>
    private List<Transform> m_Childs = new List<Transform>();
    private bool m_isCompleted;
    public bool isComplete { get { return m_isCompleted; } }
    public RectTransform handTip;
    private void Awake()
    {
        Instance = this;
    }

    public static RingPopupController Instance;

    protected override void OnStart()
    {
        base.OnStart();
        part1.sprite = loadedSprite["Level1/ringpopup/r-1.png"];
        part2.sprite = loadedSprite["Level1/ringpopup/r-2.png"];
        part3.sprite = loadedSprite["Level1/ringpopup/r-3.png"];
        part4.sprite = loadedSprite["Level1/ringpopup/r-4.png"];
        part5.sprite = loadedSprite["Level1/ringpopup/r-5.png"];
        ring.sprite = loadedSprite["Level1/ringpopup/Ring.png"];
        bg.sprite = loadedSprite["Level1/ringpopup/Bg.png"];
        wire.sprite = loadedSprite["Level1/ringpopup/wire.png"];
    }

    public void ShowLight()
    {
        // The running fade is killed first so that a quick show after a hide is not undone by the
        // hide's delayed tween.
        wire.DOKill();
        wire.DOFade(1, 0.2f);
    }

    public void HideLight()
    {
        wire.DOKill();
        // The 0.4 s delay keeps the light visible briefly after the trigger ends.
        wire.DOFade(0, 0.2f).SetDelay(0.4f);
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySoundEffect("lv1/GlassCrackCrunch1");
        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform part = topParts.GetChild(i);
            // Every top piece needs a child with the same name under bottomPartsPoints, or
            // destPart is null and the tween call throws.
            Transform destPart = bottomPartsPoints.Find(part.name);
            part.DOLocalMove(destPart.localPosition, 2).SetEase(Ease.InOutQuart);
            part.DOScale(destPart.localScale, 2);
            part.DOLocalRotate(destPart.localEulerAngles, 2, RotateMode.FastBeyond360);
            // Dragging is off while the pieces fly, so the player cannot grab one mid-tween. The 2
            // s wait below matches the 2 s tweens.
            part.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(part);
        }
        yield return new WaitForSeconds(2);
        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform part = topParts.GetChild(i);
            part.GetComponent<UGUIDrag>().enabled = true;
        }
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.anchoredPosition = new Vector2(-84, -233);
            // A loop count of -1 repeats the hint slide forever. It is killed only when the
            // handTip object goes away.
            handTip.DOAnchorPos(new Vector2(-36, 140), 1.6f).SetLoops(-1, LoopType.Restart);
        }
    }

    public void OnPartHover(CollisionTriggerTool tool)
    {
        Transform part = tool.transform;
        Transform dest = tool.currentCollider.transform;
        // The timeline runs as follows: a 0.5 s move onto the target, a grow to 1.2 from 0.5 s to
        // 1 s, then from 1 s both a shrink back to 1 and a 720-degree extra spin over 1.5 s,
        // finishing at 2.5 s.
        part.DOMove(dest.position, 0.5f);
        part.DOScale(Vector3.one * 1.2f, 0.5f).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/Click");
        part
            .DOScale(Vector3.one, 1.5f)
            .SetDelay(1)
            .SetEase(Ease.InBack);
        part
            .DOLocalRotate(dest.localEulerAngles + new Vector3(0, 0, 720), 1.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.InOutQuart)
            .SetDelay(1).OnComplete(() =>
            {
                part.SetParent(topParts);
                Sort();
                MakeupPageManager.Instance.togetherParticle.transform.position = dest.position;
                MakeupPageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                m_Count++;
                // The float cast avoids integer division. With 5 points, the third piece gives 3/5
                // = 0.6.
                proBar.progress = (float)m_Count / bottomPartsPoints.childCount;
                if (m_Count == bottomPartsPoints.childCount)
                {
                    //All complete,show effect.
                    BlockLayer.Show("BlockLayer2");
                    Destroy(ring.gameObject);
                    StartCoroutine(Complete());
                }

            });
        // The collider, drag and trigger components are removed at once, so the piece cannot fire
        // again or be dragged during its 2.5 s animation.
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    void Sort()
    {
        // string.Compare orders by name, so pieces named like r-1 to r-5 end up in that sequence.
        m_Childs.Sort((x, y) =>
        {
            return string.Compare(x.name, y.name);
        });
        for (int i = 0; i < m_Childs.Count; i++)
        {
            // Only pieces already back under topParts get a sibling index, so their draw order
            // follows name order, with later names drawn on top.
            if (m_Childs[i].parent == topParts)
            {
                m_Childs[i].SetSiblingIndex(i);
            }
        }
    }

    IEnumerator Complete()
    {
        AudioManager.Instance.PlaySoundEffect("lv1/shiningmagic");
        AudioManager.Instance.PlaySoundEffect("lv1/lv1_2");
        topParts.DOScale(1.2f, 1);
        // The y offset is read once at call time, so the parts sink 100 units from wherever they
        // sit.
        topParts.DOLocalMoveY(topParts.localPosition.y - 100, 1);
        MakeupPageManager.Instance.ringParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/Star_Dust_SFX");
        yield return new WaitForSeconds(2.4f);
        // isComplete becomes true 2.4 s after the last piece lands, before the close animation
        // starts.
        m_isCompleted = true;
        StartCoroutine(CompleteClose());
    }

    IEnumerator CompleteClose()
    {
        // Raycasts are turned off on the listed graphics, so nothing in the popup takes clicks
        // while it closes.
        foreach (var item in animDisables)
        {
            if (item != null)
            {
                item.raycastTarget = false;
            }
        }
        yield return new WaitForSeconds(0.5f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        // topParts moves under the popup root before the container animates. ShowOnElla later
        // tweens it away and destroys the popup.
        topParts.SetParent(transform);
        if (animType == PopUpAnimType.SlideBottom)
        {
            yield return container.DOAnchorPosY(1200, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
        }
        else
        {
            if (scaleCenter)
            {
                container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
        }
        OnClose();
        mask.raycastTarget = false;
        yield return mask.DOFade(0, 0.35f).WaitForCompletion();
        // This removes the block layer shown when the last piece landed, after the mask has fully
        // faded.
        BlockLayer.Remove();
    }

    public void ShowOnElla()
    {
        topParts
            .DOScale(0, 1)
            .SetEase(Ease.InBack)
            .SetDelay(0.2f);
        // The move and the shrink share the 1 s duration and the 0.2 s delay. The popup is
        // destroyed only when the move completes.
        topParts.DOMove(new Vector3(0.9f, -1.5f, 0), 1).SetDelay(0.2f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

}
