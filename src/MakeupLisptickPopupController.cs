/*
 * Runs the lip makeup popup: the player paints lipstick onto a render texture, swaps a mouth
 * sticker sprite and drops draggable gem sprites onto the mouth. One of three tool bars is shown
 * at a time inside secondContent, and painting in Update only runs while the lipstick bar is the
 * one shown. Button handlers take the text after the last underscore in the clicked object's name
 * as an index or file number. When the lipstick bar is shown the mouth colliders are turned off,
 * and other bars turn them back on. On close the popup passes itself to the game view controller's
 * RefreshMouthStyle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class MakeupLisptickPopupController : BasePopUp
{
    [Space]
    public Transform mouthContainer;

    public RectTransform secondContent;
    public RectTransform lisptickIcon;
    public RectTransform stickercolorIcons;
    public RectTransform tiezhiIcons;

    public RenderTexturePainter lisptickPaint;

    public Image head;
    public SpriteRenderer mouthlight;
    public SpriteRenderer sticker;

    public Material diamodSpriteMat;

    public RectTransform handTip;

    /// <summary>
    /// Pen colors chosen by ChangeLipstickColor, indexed by the button name's suffix. There are 30
    /// entries, so the usable suffixes are 0 to 29, and -1 selects the colorful pen instead.
    /// </summary>
    private Color32[] listickColors = new Color32[] {
        new Color32 (192, 61, 255,255),
        new Color32 (101, 61, 255,255),
        new Color32 (61, 114, 255,255),
        new Color32 (61, 185, 255,255),
        new Color32 (61, 255, 247,255),
        new Color32 (61, 255, 166,255),
        new Color32 (61, 255, 82,255),
        new Color32 (153, 255, 61,255),
        new Color32 (246, 255, 61,255),
        new Color32 (255, 212, 61,255),
        new Color32 (255, 160, 61,255),
        new Color32 (255, 115, 61,255),
        new Color32 (255, 61, 84,255),
        new Color32 (255, 61, 154,255),
        new Color32 (255, 61, 224,255),
        new Color32 (164, 255, 165,255),
        new Color32 (255, 251, 164,255),
        new Color32 (255, 169, 164,255),
        new Color32 (255, 164, 219,255),
        new Color32 (213, 164, 255,255),
        new Color32 (164, 215, 255,255),
        new Color32 (164, 255, 254,255),
        new Color32 (10, 178, 74,255),
        new Color32 (158, 178, 10,255),
        new Color32 (178, 21, 10,255),
        new Color32 (178, 10, 135,255),
        new Color32 (10, 10, 178,255),
        new Color32 (0, 109, 193,255),
        new Color32 (219, 219, 219,255),
        new Color32 (0, 135, 123,255),
    };
    /// <summary>
    /// Every bar starts hidden here, and OnShow then slides in the lipstick bar.
    /// </summary>
    private void Awake()
    {
        lisptickIcon.gameObject.SetActive(false);
        stickercolorIcons.gameObject.SetActive(false);
        tiezhiIcons.gameObject.SetActive(false);
    }
    protected override IEnumerator Start()
    {
        // Assigned before base.Start() is returned, so the value is in place when that coroutine
        // runs.
        checkViewLoaded = MakeupPageManager.Instance.gameViewController;
        return base.Start();
    }
    protected override void OnUnlockContents()
    {
        UnlockToolIcons(lisptickIcon);
        UnlockToolIcons(stickercolorIcons);
        UnlockToolIcons(tiezhiIcons);
    }
    protected override void OnStart()
    {
        base.OnStart();
        // The pen starts in the colorful mode, the same mode the -1 button selects.
        lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        lisptickPaint.Init();
        lisptickPaint.canvasMat.SetFloat("_BlendSrc", 1f);

        GamePageManager.gamePageInstance.ResetSoundRandCount();
    }
    protected override void OnShow()
    {
        base.OnShow();
        ShowSecondBar(lisptickIcon);
    }

    /// <summary>
    /// Parks any bar already in secondContent, then moves this bar in and resizes secondContent to
    /// the bar's width. The bar starts 30% of its own width to the right and slides to x = 0 over 1
    /// s, after a 0.1 s delay, with an OutBack overshoot. For example, a bar 600 wide starts at x =
    /// 180.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0f);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;
        // Stops any slide still running on this bar, so a quick second tap restarts from the
        // offset instead of stacking two tweens.
        bar.DOKill();
        bar.DOAnchorPosX(0f, 1f).SetDelay(0.1f).SetEase(Ease.OutBack);

        if (bar == lisptickIcon)
        {
            // Passing true also reaches colliders on inactive children. With them off, the sticker
            // and gems under the mouth can't be hit while the player paints.
            foreach (var coll in mouthContainer.GetComponentsInChildren<Collider2D>(true))
            {
                coll.enabled = false;
            }
            if (handTip)
            {
                handTip.gameObject.SetActive(true);
                // The hint moves by (50, 90) over 0.85 s and restarts 4 times, about 3.4 s in all,
                // then destroys itself.
                handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 90), 0.85f).SetLoops(4, LoopType.Restart).OnComplete(() =>
                {
                    Destroy(handTip.gameObject);
                });
            }
        }
        else
        {
            foreach (var coll in mouthContainer.GetComponentsInChildren<Collider2D>(true))
            {
                coll.enabled = true;
            }
            // Unity's destroyed-object check makes this false once the hint is gone, so later
            // calls skip it.
            if (handTip)
            {
                Destroy(handTip.gameObject);
            }
        }
    }
    /// <summary>
    /// Only child 0 is moved out. That is enough because ShowSecondBar always clears first, so
    /// secondContent holds at most one bar. The bar goes back under the popup, is pushed to (2000,
    /// 2000) and is hidden.
    /// </summary>
    void ClearSecondBarContent()
    {
        if (secondContent.childCount > 0)
        {
            var t = secondContent.GetChild(0) as RectTransform;
            t.SetParent(transform);
            t.anchoredPosition = new Vector2(2000f, 2000f);
            t.gameObject.SetActive(false);
        }
    }

    //涂抹
    void Update()
    {
        // Painting is skipped while an IapPopUp instance exists or while another bar is shown.
        // Each frame the button is held draws at the mouse position, and the release frame ends
        // the stroke.
        if (IapPopUp.Instance == null && secondContent.childCount > 0 && secondContent.GetChild(0) == lisptickIcon)
        {
            if (Input.GetMouseButton(0))
            {
                lisptickPaint.Drawing(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                lisptickPaint.EndDraw();
            }
        }
    }

    public void ChangeMouthSticker(GameObject go)
    {
        // "stick_3" gives "3" and the path ".../mousebilibili_3.png". With no underscore,
        // LastIndexOf returns -1 and the whole name is used.
        string num = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string url = "Level1/mouthpopup/stick/mousebilibili_" + num + ".png";
        StartCoroutine(LoadSpriteAndReplace(url, sticker));
        // Sets the pool of praise clips and then plays one picked at random.
        GamePageManager.gamePageInstance.SetSounds("lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling");
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeLipstickColor(GameObject go)
    {
        // A suffix of "-1" selects the colorful pen. Any other suffix is parsed as an int and used
        // as an index into listickColors.
        string num = go.name.Substring(go.name.LastIndexOf("_") + 1);
        if (num == "-1")
        {
            lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        }
        else
        {
            lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawLine;
            lisptickPaint.penColor = listickColors[int.Parse(num)];
        }
        GamePageManager.gamePageInstance.SetSounds("lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling");
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void AddDiamod(GameObject go)
    {
        // At most 20 gems can exist. At the cap a click does nothing and plays no sound.
        var parent = mouthContainer.Find("Diamods");
        if (parent.childCount < 20)
        {
            var iconImg = go.transform.Find("Icon").GetComponent<Image>();

            var diamodGo = new GameObject(iconImg.sprite.name);
            diamodGo.transform.parent = parent;
            // childCount already counts this gem, so each one sits slightly nearer the camera than
            // the one before. The first is at z = -0.001 and the fifth at z = -0.005.
            diamodGo.transform.localPosition = new Vector3(0, 0.6f, parent.childCount * -0.001f);
            diamodGo.transform.localScale = Vector3.one * 0.5f;
            var sp = diamodGo.AddComponent<SpriteRenderer>();
            sp.sprite = iconImg.sprite;
            sp.sortingLayerName = "UI";
            sp.sortingOrder = 5;
            // The trigger collider is what the overlap tests and dragging hit.
            var coll2d = diamodGo.AddComponent<BoxCollider2D>();
            coll2d.isTrigger = true;

            var drager = diamodGo.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            // On drop, the gem's scale goes back to 0.5 and the point is tested against colliders
            // on the UI layer. If nothing is under it, the SpriteDrag component is removed first
            // so the gem can't be grabbed again. The gem then shrinks to zero over 0.5 s and its
            // GameObject is destroyed.
            drager.OnEndDragAction += (SpriteDrag obj) =>
            {
                obj.transform.localScale = Vector3.one * 0.5f;
                var result = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (result == null || result.Length == 0)
                {
                    var temp = obj.transform;
                    Destroy(obj);
                    temp.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Destroy(temp.gameObject);
                    });
                }
            };
            // While a gem is dragged off target it wobbles between scale 0.4 and 0.6, using the
            // sine of the frame count times 0.1. Over a UI-layer collider it holds steady at 0.5.
            drager.OnDragAction += (SpriteDrag obj) =>
            {
                var result = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (result == null || result.Length == 0)
                {
                    var s = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale = Vector3.one * 0.5f + new Vector3(s, s, 0);
                }
                else
                {
                    obj.transform.localScale = Vector3.one * 0.5f;
                }
            };

            GamePageManager.gamePageInstance.SetSounds("lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling");
            GamePageManager.gamePageInstance.PlayRandomSound();
        }
    }

    /// <summary>
    /// Clears the painted canvas and the sticker, then destroys every gem, walking the children
    /// from last to first.
    /// </summary>
    public void OnClickResetButton()
    {
        lisptickPaint.ResetCanvas();
        sticker.sprite = null;

        var parent = mouthContainer.Find("Diamods");
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }

    protected override void OnClose()
    {
        // Resets the random sound counter, as OnStart does, and hands this popup to the game view
        // so it can apply the mouth result.
        base.OnClose();

        GamePageManager.gamePageInstance.ResetSoundRandCount();
        MakeupPageManager.Instance.gameViewController.RefreshMouthStyle(this);
    }
}
