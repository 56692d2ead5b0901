/*
 * Runs the eye makeup popup, where the player picks an eyeshadow, a stick sprite and an eyelash
 * style and drops draggable decoration sprites onto the eye. Each pick starts a coroutine on
 * PreLoadResourcesManager that loads a sprite by path and hands it to one of the SpriteRenderers.
 * Each pick also sets a four-sound praise set on the shared GamePageManager and plays a random
 * one. ShowSecondBar swaps which icon bar sits inside secondContent, parking the previous bar on
 * the popup off screen. On close the popup passes itself to the game view's RefreshEyeStyle, which
 * reads the chosen state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class MakeupEyePopupController : BasePopUp
{
    [Space]
    public Transform eyeContainer;
    public RectTransform secondContent;

    //第一个页签
    public RectTransform eyeShadowIcon;
    public RectTransform eyeshadowStickercolorIcons;
    public RectTransform eyelashIcons;
    public RectTransform tiezhiIcons;

    public RenderTexturePainter eyeshadowPaint;

    public Image head;

    public SpriteRenderer stick;
    public SpriteRenderer eyelash;
    public SpriteRenderer eyeShadow;

    public Material diamodSpriteMat;

    public RectTransform handTip;

    /// <summary>
    /// Stays -1 until an eyelash is chosen; it is set before the sprite finishes loading.
    /// </summary>
    public int EyeLashIndex = -1;

    /// <summary>
    /// EyeShadowPos is indexed with the zero-based eyeshadow index, while stickPos is indexed with
    /// the stick index minus one.
    /// </summary>
    public Vector2[] eyelashPos;
    public Vector3[] stickPos;
    public Vector3[] EyeShadowPos;

    Color32[] eyeshadowColors = new Color32[]{
        new Color32(0xff,0xb3,0x2f,0xff),
        new Color32(0xea,0x9f,0x00,0xff),
        new Color32(0xf0,0x2e,0x00,0xff),
        new Color32(0xe8,0x00,0x8e,0xff),
        new Color32(0xe8,0x00,0xe9,0xff),
        new Color32(0xa0,0x00,0xf1,0xff),
        new Color32(0x0b,0x00,0xf1,0xff),
        new Color32(0x04,0x85,0xc7,0xff),
        new Color32(0x00,0xb1,0xf1,0xff),
        new Color32(0x03,0xfa,0xc5,0xff),
        new Color32(0x03,0xfa,0x8f,0xff),
        new Color32(0x00,0xdd,0x49,0xff),
        new Color32(0x00,0xf2,0x01,0xff),
        new Color32(0xca,0x74,0x00,0xff),
        new Color32(0x9a,0xbd,0x07,0xff),
        new Color32(0xdc,0xee,0x11,0xff),
        new Color32(0xff,0xde,0x2a,0xff),
        new Color32(0xa4,0x00,0x00,0xff),
        new Color32(0x92,0x00,0x33,0xff),
        new Color32(0x87,0xa7,0x00,0xff),
        new Color32(0x1f,0xca,0x00,0xff),
        new Color32(0x8d,0x9c,0x0d,0xff),
        new Color32(0x9e,0x5b,0x01,0xff),
        new Color32(0x82,0x00,0xd2,0xff),
        new Color32(0x04,0x02,0xff,0xff),
        new Color32(0x00,0x6d,0xf6,0xff),
        new Color32(0x00,0xaa,0xe3,0xff),
        new Color32(0x00,0xd3,0xbb,0xff),
        new Color32(0xf8,0x03,0x02,0xff),
        new Color32(0xd1,0xb4,0x5c,0xff)
    };

    /// <summary>
    /// Holds the one-based index last passed to ChangeEyeStickColor.
    /// </summary>
    public int StickNum = 1;

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(eyeShadowIcon);
        UnlockToolIcons(eyeshadowStickercolorIcons);
        UnlockToolIcons(eyelashIcons);
    }

    protected override System.Collections.IEnumerator Start()
    {
        return base.Start();
    }


    protected override void OnStart()
    {
        base.OnStart();
        // The sound random count is reset both here and on close, so each opening starts a fresh
        // praise cycle.
        GamePageManager.gamePageInstance.ResetSoundRandCount();
    }



    protected override void OnShow()
    {
        base.OnShow();
        // Opening the popup always shows the eyeshadow bar first.
        ShowSecondBar(eyeShadowIcon);
    }



    public void ShowSecondBar(RectTransform bar)
    {
        // All three groups are cleared, so no toggle stays selected from a bar that is being
        // hidden.
        eyeShadowIcon.GetComponent<ToggleGroup>().SetAllTogglesOff();
        eyeshadowStickercolorIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        eyelashIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The bar starts shifted right by 30% of its own width and then slides in. For example, a
        // bar 800 wide starts at x = 240 and tweens to 0 over 1 s after a 0.1 s delay, with an
        // OutBack overshoot.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;
        // Kills any earlier slide, so quick repeated clicks do not stack tweens on the same bar.
        bar.DOKill();
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// Only child 0 is moved out, because ShowSecondBar always clears before adding and so keeps
    /// one bar here. The bar is reparented to the popup, moved far off view and deactivated, so it
    /// can be shown again later.
    /// </summary>
    void ClearSecondBarContent()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform child = secondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    void Update()
    {


    }


    public void ChangeEyeshadowColor(int index)
    {
        // The index is zero-based and the file number is index + 1. For example, index 0 loads
        // eye_shadow1.png and uses EyeShadowPos[0]. The position is applied inside the callback,
        // so the move and the new sprite appear together.
        StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite("Level3/eyeshadow/eye_shadow" + (index + 1) + ".png", (sp) =>
        {
            eyeShadow.transform.localPosition = EyeShadowPos[index];
            eyeShadow.sprite = sp;
        }));
        // The sound set must be assigned before PlayRandomSound chooses from it.
        GamePageManager.gamePageInstance.SetSounds("lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling");
        GamePageManager.gamePageInstance.PlayRandomSound();

    }

    public void ChangeEyeStickColor(int index)
    {
        // The index is one-based here. For example, index 3 loads texture3.png and places the
        // stick at stickPos[2]. The position changes at once, but the sprite changes only when
        // LoadStickComplete runs.
        StickNum = index;
        string url = "Level3/stick/texture" + index + ".png";

        StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite(url, LoadStickComplete));

        stick.transform.localPosition = stickPos[index - 1];
        GamePageManager.gamePageInstance.SetSounds("lv1/good_job", "lv1/perfect", "lv2/great", "lv1/sparkling");
        GamePageManager.gamePageInstance.PlayRandomSound();

    }
    /// <summary>
    /// 棒棒糖加载图片完成
    /// </summary>
    /// <param name="sp"></param>
    public void LoadStickComplete(Sprite sp)
    {
        stick.sprite = sp;

         
    }

    //改变睫毛
    public void ChangeEyelash(int index)
    {
        GamePageManager.gamePageInstance.SetSounds("lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling");

        GamePageManager.gamePageInstance.PlayRandomSound();
        loadEyelash(index);
    }
    void loadEyelash(int index)
    {
        EyeLashIndex = index;
        // The index goes into the file name unchanged, so index 2 loads icon_eyelash2.png.
        string url = "Level3/eyelash/icon_eyelash" + index + ".png";
        StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite(url, loadEyelashComplete));

    }


    /// <summary>
    /// 加载完成
    /// </summary>
    /// <param name="sp"></param>
    public void loadEyelashComplete(Sprite sp)
    {
        eyelash.sprite = sp;
    }











    //添加跟随鼠标的物体
    public void AddDiamod(GameObject go)
    {
        // Decorations live under the Diamods child of eyeContainer, and nothing is added once it
        // holds 20.
        var parent = eyeContainer.Find("Diamods");
        if (parent.childCount < 20)//最多添加20个装饰物
        {
            GamePageManager.gamePageInstance.SetSounds("lv1/good_job", "lv1/perfect", "lv1/great", "lv1/sparkling");

            GamePageManager.gamePageInstance.PlayRandomSound();
            // The new sprite copies the Image on the clicked button's Icon child and takes its
            // name.
            var icon = go.transform.Find("Icon").GetComponent<Image>();
            var item = new GameObject(icon.sprite.name);
            item.transform.parent = parent;
            // The item is parented first, so childCount already counts it. The first item gets z =
            // -0.001 and the third gets z = -0.003, which places each newer item slightly in
            // front.
            item.transform.localPosition = new Vector3(0, 0.8f, -0.001f * parent.childCount);
            // New items start at scale 0.3, and both drag handlers below reset them to 0.4.
            item.transform.localScale = Vector3.one * 0.3f;
            SpriteRenderer sp = item.AddComponent<SpriteRenderer>();
            sp.sprite = icon.sprite;
            sp.sortingLayerName = "UI";
            sp.sortingOrder = 5;

            var boxcollider2d = item.AddComponent<BoxCollider2D>();
            boxcollider2d.isTrigger = true;
            //添加拖拽
            SpriteDrag drager = item.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1f;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            // When a drag ends, the item is kept only if its position overlaps some collider on
            // the UI layer; otherwise it is removed.
            drager.OnEndDragAction += (obj) =>
            {
                obj.transform.localScale = Vector3.one * 0.4f;
                //检查是否在UI Layer 内，不在则消除，在则保留
                var hts = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (hts == null || hts.Length == 0)
                {
                    var go2 = obj.transform;
                    GameObject.Destroy(obj);
                    go2.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        GameObject.Destroy(go2.gameObject);
                    });
                }
            };
            // While the item is dragged outside any UI-layer collider, its x and y scale wobble by
            // up to ±0.1 around 0.4, driven by the sine of the frame count. Inside such a collider
            // it holds steady at 0.4, which shows it will be kept.
            drager.OnDragAction += (obj) =>
            {
                var hts = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (hts == null || hts.Length == 0)
                {
                    var value = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale = Vector3.one * 0.4f + new Vector3(value, value, 0);
                }
                else
                {
                    obj.transform.localScale = Vector3.one * 0.4f;
                }
            };
        }
    }
    public void OnclickReset()
    {
        eyeShadowIcon.GetComponent<ToggleGroup>().SetAllTogglesOff();
        eyeshadowStickercolorIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        eyelashIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        var diamods = eyeContainer.Find("Diamods");
        stick.sprite = null;
        eyelash.sprite = null;
        eyeShadow.sprite = null;
        // Children are destroyed back to front, so the remaining indices stay valid during the
        // loop. DestroyImmediate leaves childCount at 0 at once, which frees the 20-item cap for
        // new decorations right away.
        for (int i = diamods.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(diamods.GetChild(i).gameObject);
        }
    }



    protected override void OnClose()
    {
        base.OnClose();
        GamePageManager.gamePageInstance.ResetSoundRandCount();

        //保存当前状态
        MakeupPageManager.Instance.gameViewController.RefreshEyeStyle(this);
    }




}
