/*
 * Runs a face mask puzzle. Mask pieces fly from their places to scattered points, and the player
 * drags each one back into its slot. In OnStart the images get sprites from loadedSprite by path.
 * In Init each top part is matched by name to a bottom point and animated there, with dragging off
 * during the flight. When a part reaches its slot, OnPartHover snaps it in and counts it. Once the
 * count equals the number of bottom points, Complete blocks input, plays effects and closes the
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MakeupFacemaskController : BasePopUp
{
    [Space]
    public Transform topPartsPoints;
    public Transform topParts;
    public Transform bottomPartsPoints;
    public Image part1;
    public Image part2;
    public Image part3;
    public Image part4;
    public Image part5;
    public Image part6;
    public Image part7;
    public Image mask1;
    public Image maskLight;

    /// <summary>
    /// Counts the parts snapped into place and is compared with bottomPartsPoints.childCount to
    /// detect completion.
    /// </summary>
    private int m_Count;

    public RectTransform handTip;


    /// <summary>
    /// Filled in Init with every top part, so Sort can restore their draw order later.
    /// </summary>
    List<Transform> m_Childs = new List<Transform>();

    protected override void OnStart()
    {
        base.OnStart();
        part1.sprite = loadedSprite["Level1/facemaskpopup/bfeatjer.png"];
        part2.sprite = loadedSprite["Level1/facemaskpopup/pfeather.png"];
        part3.sprite = loadedSprite["Level1/facemaskpopup/mask_02.png"];
        part4.sprite = loadedSprite["Level1/facemaskpopup/mask_03.png"];
        part5.sprite = loadedSprite["Level1/facemaskpopup/mask_00.png"];
        part6.sprite = loadedSprite["Level1/facemaskpopup/mask_01.png"];
        part7.sprite = loadedSprite["Level1/facemaskpopup/diamond.png"];
        mask1.sprite = loadedSprite["Level1/facemaskpopup/mask.png"];
        maskLight.sprite = loadedSprite["Level1/facemaskpopup/masklight.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Waits briefly after showing before the mask breaks apart.
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySoundEffect("lv1/GlassCrackCrunch1", 1);
        for (int i = 0; i < topParts.childCount; i++)
        {
            var part = topParts.GetChild(i);
            var bottom = bottomPartsPoints.Find(part.name);
            part.DOLocalMove(bottom.localPosition, 2).SetEase(Ease.InOutQuart);
            part.DOScale(bottom.localScale, 2);
            part.DOLocalRotate(bottom.localEulerAngles, 2, RotateMode.FastBeyond360);
            // Dragging stays off during the 2 s flight and is turned back on only after the wait
            // below, which matches the tween length.
            part.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(part);
        }
        yield return new WaitForSeconds(2);
        for (int i = 0; i < topParts.childCount; i++)
        {
            var part = topParts.GetChild(i);
            part.GetComponent<UGUIDrag>().enabled = true;
        }
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            // The hand hint moves to (5, 200) over 2 s and repeats with no end.
            handTip.DOAnchorPos(new Vector2(5,200), 2).SetLoops(-1);
        }
    }

    public void OnPartHover(CollisionTriggerTool tool)
    {
        var part = tool.transform;
        var dest = tool.currentCollider.transform;
        // Timeline: the part moves onto the slot in 0.5 s and grows to 1.2 from 0.5 s to 1 s. From
        // 1 s it shrinks back to 1 over 1.5 s while turning to the slot's angle plus two full
        // turns. Everything finishes at 2.5 s, when the completion callback runs.
        part.DOMove(dest.position, 0.5f);
        part.DOScale(Vector3.one * 1.2f, 0.5f).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/Click", 1);
        part.DOScale(Vector3.one, 1.5f).SetDelay(1f).SetEase(Ease.InBack);
        part.DOLocalRotate(dest.localEulerAngles + new Vector3(0, 0, 360 * 2), 1.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.InOutQuart).SetDelay(1f).OnComplete(() =>
        {
            // The part returns under topParts, and Sort then puts it back in name order among the
            // parts already placed.
            part.SetParent(topParts);
            Sort();
            MakeupPageManager.Instance.togetherParticle.transform.position = dest.position;
            MakeupPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);
            m_Count++;
            if (m_Count == bottomPartsPoints.childCount)
            {
                BlockLayer.Show("BlockLayer2");
                StartCoroutine(Complete());
            }
        });
        // The slot collider, the drag component and the tool are removed at once, so the part
        // cannot be dropped or matched a second time while it animates.
        HideLight();
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    /// <summary>
    /// Sorts all parts by name and gives each part already back under topParts the sibling index of
    /// its place in that order. This keeps the layering stable no matter in which order the parts
    /// are placed.
    /// </summary>
    private void Sort()
    {
        m_Childs.Sort((x, y) => string.Compare(x.name, y.name));
        for (int i = 0; i < m_Childs.Count; i++)
        {
            if (m_Childs[i].parent == topParts)
            {
                m_Childs[i].SetSiblingIndex(i);
            }
        }
    }

    IEnumerator Complete()
    {
        // Waits for the last snap effect, plays the full-screen burst, then waits 1.5 s more
        // before lifting the block layer and closing.
        yield return new WaitForSeconds(1);
        MakeupPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
        MakeupPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash", 1);
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove();
        onCloseEvent.AddListener(() =>
        {
        });
        Close();
    }

    public void ShowLight()
    {
        // DOKill cancels a pending fade, including HideLight's delayed one, so a quick hover in
        // and out does not leave the light in the wrong state.
        maskLight.DOKill();
        maskLight.DOFade(1, 0.2f);
    }

    public void HideLight()
    {
        maskLight.DOKill();
        // The fade-out starts 0.4 s late and lasts 0.2 s.
        maskLight.DOFade(0, 0.2f).SetDelay(0.4f);
    }
}
