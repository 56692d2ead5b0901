/*
 * Runs the note-decorating popup, where buttons choose a photo, a frame, a style sprite or stacked
 * stickers, each loaded by index from a "Level2/..." path through PreLoadResourcesManager.
 * Category tabs are swapped in by ShowSecondBar, which parks the previous bar off-screen under the
 * popup root. Every second choice plays a random praise sound. Sticker clones can be dragged, and
 * one released over no UI collider shrinks away and is destroyed. Closing brings back the main UI
 * and marks STEP_4 the first time.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NotePopup : BasePopUp
{
    public RectTransform secondContent;
    public RectTransform defaultContent;
    public RectTransform decoration;
    public Image photo;
    public Image frame;
    public Image stick;

    /// <summary>
    /// Click counter used only by playRandomSound to decide on which clicks a sound plays.
    /// </summary>
    private int num;
    public Transform content1;
    public Transform content2;
    public Transform content3;
    public Transform content4;

    string[] sound = new string[] { "lv2/new/great", "lv2/new/good_job", "lv2/new/nice", "lv2/new/perfect", "lv2/new/satisfying", "lv2/new/stunning" };
    /// <summary>
    /// Every child of the four content containers must carry a ToolIconButton, or GetComponent
    /// returns null and Unlock fails.
    /// </summary>
    protected override void OnUnlockContents()
    {
        for (int i = 0; i < content1.childCount; i++)
        {
            content1.GetChild(i).GetComponent<ToolIconButton>().Unlock();
        }
        for (int i = 0; i < content2.childCount; i++)
        {
            content2.GetChild(i).GetComponent<ToolIconButton>().Unlock();
        }
        for (int i = 0; i < content3.childCount; i++)
        {
            content3.GetChild(i).GetComponent<ToolIconButton>().Unlock();
        }
        for (int i = 0; i < content4.childCount; i++)
        {
            content4.GetChild(i).GetComponent<ToolIconButton>().Unlock();
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
        ShowSecondBar(defaultContent);
    }

    void playRandomSound()
    {
        // Incremented before the test, so the first click is silent and the second, fourth and so
        // on play a sound; Random.Range with int bounds excludes the maximum, so any of the six
        // entries can be chosen.
        num++;
        if (num % 2 == 0)
        {
            AudioManager.Instance.PlaySoundEffect(sound[UnityEngine.Random.Range(0, sound.Length)]);
        }
    }

    /// <summary>
    /// The bar starts 30% of its width to the right and slides to x=0 after 0.1 s; a 1000-wide bar
    /// starts at x=300. DOKill drops any slide still running from a quick earlier switch.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        bar.GetComponent<ToggleGroup>().SetAllTogglesOff();
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0f);
        // Makes the container as wide as the incoming bar, keeping its own height.
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;
        bar.DOKill();
        bar.DOAnchorPosX(0f, 1f).SetDelay(0.1f).SetEase(Ease.OutBack);
    }

    private void ClearSecondBarContent()
    {
        // Only child 0 is parked, since ShowSecondBar keeps a single bar inside secondContent at a
        // time.
        if (secondContent.childCount > 0)
        {
            RectTransform rectTransform = secondContent.GetChild(0) as RectTransform;
            rectTransform.SetParent(base.transform);
            rectTransform.anchoredPosition = new Vector2(2000f, 2000f);
            rectTransform.gameObject.SetActive(false);
        }
    }

    public void OnClickPhoto(int index)
    {
        playRandomSound();
        if (!photo.gameObject.activeSelf)
        {
            photo.gameObject.SetActive(true);
        }
        // Index 0 loads "Photo1.png". The sprite is assigned in the callback, so the image is
        // activated first and shows its current sprite until loading finishes.
        StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite("Level2/photo/Photo" + (index + 1) + ".png", delegate (Sprite sp) {
            photo.sprite = sp;
        }));
    }

    public void OnClickStyle(int index)
    {
        playRandomSound();
        if (!stick.gameObject.activeSelf)
        {
            stick.gameObject.SetActive(true);
        }
        StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite($"Level2/style/style{index + 1}.png", delegate (Sprite sp) {
            stick.sprite = sp;
        }));
    }

    public void OnClickFrame(int index)
    {
        playRandomSound();

        if (!frame.gameObject.activeSelf)
        {
            frame.gameObject.SetActive(true);
        }
        StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite($"Level2/frame/frame{index + 1}.png", delegate (Sprite sp) {
            frame.sprite = sp;
        }));
    }

    public void OnClickDecration(int index)
    {
        playRandomSound();
        // Child 0 of decoration acts as the template, and each click adds a clone at the
        // template's position as a new child.
        GameObject item = Instantiate(decoration.transform.GetChild(0).gameObject);
        StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite($"Level2/stick/sticker{index + 1}.png", delegate (Sprite sp) {
            item.GetComponent<Image>().sprite = sp;
            // SetNativeSize runs after the sprite arrives, so the clone takes the loaded sticker's
            // pixel size.
            item.GetComponent<Image>().SetNativeSize();
        }));
        item.SetActive(true);
        item.transform.SetParent(decoration.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localEulerAngles = Vector3.zero;
        item.transform.localPosition = decoration.transform.GetChild(0).localPosition;
        UGUIDrag drag = item.GetComponent<UGUIDrag>();
        drag.OnDragAction += delegate (UGUIDrag dg, PointerEventData ped)
        {
            // The mask includes only the layer named "UI", so the test counts only 2D colliders on
            // that layer under the item's position.
            Collider2D[] hits = Physics2D.OverlapPointAll(dg.dragTarget.transform.position, (1 << LayerMask.NameToLayer("UI")));
            if (hits == null || hits.Length == 0)
            {
                // Off every collider, the scale wobbles by sin(frameCount)·0.1, which is within
                // ±0.1 of one, as a cue that releasing here removes the sticker.
                float wobble = Mathf.Sin(Time.frameCount) * 0.1f;
                dg.dragTarget.transform.localScale = Vector3.one + new Vector3(wobble, wobble, 0f);
            }
            else
            {
                dg.dragTarget.transform.localScale = Vector3.one;
            }
        };
        drag.OnEndDragAction += delegate (UGUIDrag dg, PointerEventData ped)
        {
            Collider2D[] hits = Physics2D.OverlapPointAll(dg.dragTarget.transform.position, (1 << LayerMask.NameToLayer("UI")));
            if (hits == null || hits.Length == 0)
            {
                // A sticker released over a UI collider stays where it is; anywhere else it
                // shrinks to zero in 0.5 s and is destroyed.
                dg.dragTarget.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(delegate
                {
                    Destroy(drag.dragTarget.gameObject);
                });
            }
        };
    }

    public override void Close()
    {
        base.Close();
        // The coroutine runs on the page manager rather than on this popup, so it does not depend
        // on the closed popup staying active.
        ClassRoomPageManager.Instance.StartCoroutine(ClassRoomPageManager.Instance.m_UiController.ShowUI());
        ClassRoomPageManager.Instance.quanpingParticle.Play();
        if (!ClassRoomPageManager.Instance.STEP_4)
        {
            ClassRoomPageManager.Instance.STEP_4 = true;
            ClassRoomPageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            ClassRoomPageManager.Instance.CheckLevelComplete();
        }
    }
}
