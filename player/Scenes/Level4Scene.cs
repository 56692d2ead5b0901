/*
 * Builds the Level4 dressing scene. Register maps its scene and checklist keys, and Build creates
 * the shop view with curtains, four draggable clothes and a basket, a fitting room placed far to
 * the right that holds the girl, and a canvas whose four tools are dropped onto her. Bar and Talk
 * are public so other levels share the same bar, corner buttons and dialogue; Talk returns
 * everything inactive.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The builders of scene Level4 and the popups it opens, and the level UI parts Level5Scene shares.</summary>
public static class Level4Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level4", Build);
        // This key is the name Build gives ui.checkListPrefabName.
        Engine.RegisterPrefab("Level4CheckList", () => Prefabs.CheckList("Level4CheckList"), true);
    }

    private static void Build()
    {
        B.Camera();
        ChangeClothPage page = MainScenes.Page<ChangeClothPage>("ChangeClothPage", "Level4/bg");
        B.Go("SpriteLayerInputManager").AddComponent<SpriteLayerInputManager>();

        ChangeClothView view = B.Go("view").AddComponent<ChangeClothView>();
        page.view = view;
        // Curtain returns each curtain squeezed to zero width.
        view.Lianzi = Curtain("Lianzi", view.transform);
        view.buy = B.Spr("buy", view.transform, 0, 0).transform;
        // The fitting room comes in from the right once the basket is full; the girl is in it.
        view.take = B.Go("take", view.transform).transform;
        // At x 20 the room starts well to the right of the shop.
        view.take.localPosition = new Vector3(20, 0, 0);
        view.takeLianzi = Curtain("takeLianzi", view.take);
        SpriteRenderer girl = B.Spr("charactor", view.take, 0, 0, true);
        view.charactor = girl.transform;
        page.girl = girl.gameObject.AddComponent<Animator>();
        page.replace = B.Particle("replace", girl.transform);
        page.gaoxiaosong = MainScenes.Skeleton("gaoxiaosong", null, 12, 0);

        view.basket = B.Spr("basket", view.transform, 12, -2.5f, true).transform;
        view.basketNotice = B.Go("basketNotice", view.basket).transform;
        view.basketNotice.localPosition = new Vector3(0, 2, 0);
        // The notice sits 2 above the basket at scale zero and inactive; its icon alternates
        // between two frames.
        view.basketNotice.localScale = Vector3.zero;
        view.basketNotice.gameObject.SetActive(false);
        SpriteRenderFrameAnim notice = B.Spr("icon", view.basketNotice).gameObject.AddComponent<SpriteRenderFrameAnim>();
        notice.Frames = new[] { Resources.Load<Sprite>("Level4/notice1"), Resources.Load<Sprite>("Level4/notice2") };
        notice.CanPlay = true;

        // Four clothes named cloth_N: N picks their icon, basket picture and place in the basket.
        Transform rack = B.Go("clothes", view.transform).transform;
        view.ClothIcon = new Sprite[4];
        view.ClothBasketIcon = new Sprite[4];
        view.ClothPos = new Vector3[4];
        for (int i = 0; i < 4; i++)
        {
            // Clothes stand 2 apart, two on each side of the middle: x -6 and -4 for i 0 and 1, x
            // 4 and 6 for i 2 and 3, all at y 1.5.
            SpriteRenderer cloth = B.Spr("cloth_" + i, rack, i < 2 ? -6 + i * 2 : i * 2, 1.5f, true);
            // Each cloth's own BoxCollider2D is switched off; its SpriteDrag has the basket's
            // collider as its single target.
            cloth.GetComponent<BoxCollider2D>().enabled = false;
            SpriteDrag drag = cloth.gameObject.AddComponent<SpriteDrag>();
            drag.targets = new Collider2D[] { view.basket.GetComponent<Collider2D>() };
            drag.onEnterTarget.AddListener(view.OnClothInTrigger);
            view.clothes.Add(cloth.gameObject);
            view.ClothIcon[i] = Resources.Load<Sprite>("Level4/icon_" + i);
            view.ClothBasketIcon[i] = Resources.Load<Sprite>("Level4/basket_" + i);
            // In the basket they sit 0.4 apart at x -0.6, -0.2, 0.2 and 0.6, y -2.3; all three
            // arrays share the index i.
            view.ClothPos[i] = new Vector3(-0.6f + 0.4f * i, -2.3f, 0);
        }

        RectTransform canvas = B.Canvas();
        view.stepBar = B.Img("stepBar", B.Img("stepBarBg", canvas, 0, 450, 600, 60).transform, 0, 0, 580, 40);
        // The step bar starts empty.
        view.stepBar.fillAmount = 0;

        ChangeClothUI ui = canvas.gameObject.AddComponent<ChangeClothUI>();
        page.ui = ui;
        ui.checkListPrefabName = "Level4CheckList";
        Bar(ui, canvas);
        // All four tools share the girl's collider as target and stand 220 apart from y 330 to
        // -330.
        Collider2D target = girl.GetComponent<Collider2D>();
        Level1Scene.UiTool("Tool1", ui.firstBar, 0, 330, 140, 140, target).onEnter.AddListener(ui.Tool1Collision);
        Level1Scene.UiTool("Tool2", ui.firstBar, 0, 110, 140, 140, target).onEnter.AddListener(ui.Tool2Collision);
        CollisionTriggerTool tool3 = Level1Scene.UiTool("Tool3", ui.firstBar, 0, -110, 140, 140, target);
        // Tool3 gets Level1Scene.Lock with the Full_Level shop and id level4_tool3.
        Level1Scene.Lock(tool3, IapPopUp.IapShopType.Full_Level, "level4_tool3");
        tool3.onEnter.AddListener(ui.Tool3Collision);
        Level1Scene.UiTool("Tool4", ui.firstBar, 0, -330, 140, 140, target).onEnter.AddListener(ui.Tool4Collision);
        // Outfit parts are children of the girl; the new ones start hidden and the defaults shown.
        ui.hairBand = Part("hairBand", girl.transform, false);
        ui.skirt = Part("skirt", girl.transform, false);
        ui.legL = Part("legL", girl.transform, false);
        ui.legR = Part("legR", girl.transform, false);
        ui.bag = Part("bag", girl.transform, false);
        ui.defaultCloth = Part("defaultCloth", girl.transform, true);
        ui.defaultYao = Part("defaultYao", girl.transform, true);
        ui.defaultFoot = Part("defaultFoot", girl.transform, true);

        page.talkUIController = Talk(canvas);
        ui.skipBtn = B.Btn("Skip", canvas, 820, -440, page.OnClickSkip).transform;
        ui.skipBtn.gameObject.SetActive(false);
    }

    private static Transform Curtain(string name, Transform parent)
    {
        Transform t = B.Spr(name, parent).transform;
        // X scale 0 leaves the curtain zero wide until something scales it up.
        t.localScale = new Vector3(0, 1, 1);
        return t;
    }

    private static Transform Part(string name, Transform girl, bool shown)
    {
        Transform t = B.Spr(name, girl).transform;
        t.gameObject.SetActive(shown);
        return t;
    }

    /// <summary>The level bar off the left edge (its child 0 the background; tools follow) and the corner buttons, all hidden until ShowUI.</summary>
    public static void Bar(BaseUIController ui, RectTransform canvas)
    {
        ui.firstBar = MainScenes.Anchored(B.Ui("firstBar", canvas, 0, 0, 170, 1080), 0, 0.5f, -90, 0);
        B.Img("barBg", ui.firstBar, 0, 0, 170, 1080);
        ui.btnHome = MainScenes.Anchored(B.Btn("Home", canvas, 0, 0, null).transform, 0, 1, 90, 55);
        ui.btnMoreGame = MainScenes.Anchored(B.Btn("MoreGame", canvas, 0, 0, null).transform, 0, 1, 230, 55);
        ui.btnStore = MainScenes.Anchored(B.Btn("Store", canvas, 0, 0, null).transform, 1, 1, -90, 55);
        Button progress = B.Btn("Progress", canvas, 0, 0, null);
        // The listener captures the button so the progress popup gets its transform.
        progress.onClick.AddListener(() => ui.ShowProgressPopup(progress.transform));
        ui.btnProgress = MainScenes.Anchored(progress.transform, 1, 1, 78, -200);
    }

    /// <summary>The dialogue: two bubbles with a text and a picture each, and the next button; hidden until used.</summary>
    public static TalkUIController Talk(Transform canvas)
    {
        // The dialogue root spans the full 1920 by 1080; each bubble's text and picture share one
        // 640 by 260 area.
        TalkUIController talk = B.Ui("talkUI", canvas, 0, 0, 1920, 1080).gameObject.AddComponent<TalkUIController>();
        talk.leftBubble = B.Img("leftBubble", talk.transform, -450, 250, 700, 300).rectTransform;
        talk.leftText = B.Txt("text", talk.leftBubble, 0, 0, 640, 260);
        talk.leftPicture = B.Img("picture", talk.leftBubble, 0, 0, 640, 260);
        talk.rightBubble = B.Img("rightBubble", talk.transform, 450, 250, 700, 300).rectTransform;
        talk.rightText = B.Txt("text", talk.rightBubble, 0, 0, 640, 260);
        talk.rightPicture = B.Img("picture", talk.rightBubble, 0, 0, 640, 260);
        // The cast is needed because Component.transform is typed Transform.
        talk.btnNext = (RectTransform)B.Btn("btnNext", talk.transform, 820, -300, talk.OnClickNext).transform;
        talk.leftBubble.gameObject.SetActive(false);
        talk.rightBubble.gameObject.SetActive(false);
        talk.btnNext.gameObject.SetActive(false);
        talk.gameObject.SetActive(false);
        return talk;
    }
}
