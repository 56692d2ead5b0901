/*
 * Builds the Level3 makeup scene and its five popups in code. Register maps each scene or prefab
 * key to a builder, and each builder creates game objects, adds the game's components and wires
 * their fields and event listeners; from then on those components drive the level. Build lays out
 * three groups: the small girl and her bag, the zoomed girl's face parts with the zones tools are
 * dropped on, and a canvas with two tool bars. The popup builders share the helpers Face, Content,
 * Gems, Icons and Lock. Icon bars are created far off at (2000, 2000), and many objects start
 * inactive, at scale zero or fully transparent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The builders of scene Level3 and the popups it opens.</summary>
public static class Level3Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level3", Build);
        // Each prefab key here is the same string its builder passes to Prefabs.Popup.
        Engine.RegisterPrefab("MakeupEyePopup", EyePopup, true);
        Engine.RegisterPrefab("MakeupLisptickPopup", LipstickPopup, true);
        Engine.RegisterPrefab("MakeupBlusherPopup", BlusherPopup, true);
        Engine.RegisterPrefab("PackBagPopup", PackBagPopup, true);
        // The checklist has no builder of its own; the lambda hands the same key to the shared
        // Prefabs.CheckList.
        Engine.RegisterPrefab("MakeupChecklistPopup", () => Prefabs.CheckList("MakeupChecklistPopup"), true);
    }

    private static void Build()
    {
        B.Camera();
        MakeupPageManager page = MainScenes.Page<MakeupPageManager>("MakeupPageManager", "Level3/bg");
        page.changeBgm = Resources.Load<AudioClip>("Level3/change");
        page.ringParticle = B.Particle("ringParticle", page.transform);
        page.bianshen = MainScenes.Skeleton("bianshen", null, 2, -1);

        // The small girl of the intro: the bag is dragged onto her.
        page.anim = B.Spr("hannah", null, 2, -1).gameObject.AddComponent<Animator>();
        // This bag sprite, a child of the girl, starts inactive; Hidden returns the transform so
        // creating, hiding and assigning fit in one expression.
        page.charactorbag = Hidden(B.Spr("charactorbag", page.anim.transform).transform);
        // The drop target is a 2 by 4 box centred on the girl and parented to her, so it follows
        // her transform.
        Collider2D bagTarget = Zone("bagTarget", page.anim.transform, 0, 0, 2, 4);
        page.bag = B.Spr("bag", null, -5, -3, true).gameObject.AddComponent<SpriteDrag>();
        // The bag cannot be dragged until this component is enabled again; entering bagTarget
        // calls page.OnBagCollision.
        page.bag.enabled = false;
        page.bag.targets = new[] { bagTarget };
        page.bag.onEnterTarget.AddListener(page.OnBagCollision);
        // Starting any drag hides the notice, wherever the bag is dropped afterwards.
        page.bag.OnBeginDragAction = d => page.HideNotice();
        page.bagNotice = Hidden(B.Spr("bagNotice", null, -5, -1.8f).transform);
        page.DragNotice = Hidden(B.Spr("DragNotice", null, -4.5f, -3.5f).transform);

        // The big girl after the zoom: her face parts and the zones the tools are dragged onto.
        MakeupGameViewController view = B.Go("gameView").AddComponent<MakeupGameViewController>();
        page.gameViewController = view;
        // The zoomed girl starts inactive, and every face part below is her child, so one
        // SetActive shows or hides them all.
        Transform girl = page.bigChractor = Hidden(B.Go("bigChractor", view.transform).transform);
        // Part creates a sprite under the girl and sets whether it is active; the local Spr leaves
        // that state as B.Spr made it.
        GameObject Part(string name, float x, float y, bool shown = true) => Hidden(B.Spr(name, girl, x, y).transform, shown).gameObject;
        SpriteRenderer Spr(string name, float x, float y) => B.Spr(name, girl, x, y);
        // Hair has three variants for the back and three for the front layer; only variant 1 of
        // each starts shown.
        view.bHair1 = Part("bHair1", 0.7f, 2.6f);
        view.bHair2 = Part("bHair2", 0.7f, 2.6f, false);
        view.bHair3 = Part("bHair3", 0.7f, 2.6f, false);
        view.fHair1 = Part("fHair1", 0.7f, 2.9f);
        view.fHair2 = Part("fHair2", 0.7f, 2.9f, false);
        view.fHair3 = Part("fHair3", 0.7f, 2.9f, false);
        // The open eyes and the closed eyes share the place (0.7, 1.5); only the open ones start
        // shown.
        view.CloseEyeHideObj = new[] { Part("eyes", 0.7f, 1.5f) };
        view.CloseEye = Part("CloseEye", 0.7f, 1.5f, false).transform;
        view.leftEyeShadow = Spr("leftEyeShadow", 0.1f, 1.6f);
        view.rightEyeshadow = Spr("rightEyeshadow", 1.3f, 1.6f);
        view.leftEyelash = Spr("leftEyelash", 0.1f, 1.75f);
        view.rightEyelash = Spr("rightEyelash", 1.3f, 1.75f);
        view.leftSticker = Spr("leftSticker", 0, 1.3f);
        view.rightSticker = Spr("rightSticker", 1.4f, 1.3f);
        // Row stacks positions 0.02 apart upward, e.g. Row(3, 0.1, 1.75) gives y 1.75, 1.77 and
        // 1.79 at x 0.1, starting where the left lash sprite is placed.
        view.eyeLashLPos = Row(3, 0.1f, 1.75f);
        view.eyeLashRPos = Row(3, 1.3f, 1.75f);
        view.eyeStickLPos = Row(3, 0, 1.3f);
        view.eyeStickRPos = Row(3, 1.4f, 1.3f);
        // eyeContainer and mouthContainer are empty anchors at the eye and mouth centres.
        view.eyeContainer = B.Go("eyeContainer", girl).transform;
        view.eyeContainer.localPosition = new Vector3(0.7f, 1.5f, 0);
        view.blusher = Spr("blusher", 0.7f, 1);
        view.mouthLight = Spr("mouthLight", 0.74f, 0.6f);
        view.mouthSticker = Spr("mouthSticker", 1.1f, 0.5f);
        view.mouthContainer = B.Go("mouthContainer", girl).transform;
        view.mouthContainer.localPosition = new Vector3(0.74f, 0.54f, 0);
        // The lips' canvas: the lipstick scribbles on it until the four points along the lips are covered.
        view.lipstickCanvas = Spr("lipstickCanvas", 0.74f, 0.54f).gameObject.AddComponent<RenderTexturePainter>();
        // The canvas is centred at (0.74, 0.54), the same centre as mouthZone below.
        view.lipstickCanvas.transform.localScale = new Vector3(1.2f, 0.5f, 1);
        ScribbleCheckData check = B.Add<ScribbleCheckData>(view.lipstickCanvas);
        check.checkPoints.AddRange(new[] { new Vector2(-0.4f, 0), new Vector2(-0.15f, 0), new Vector2(0.15f, 0), new Vector2(0.4f, 0) });
        check.gridSize = new Vector2(20, 20);
        // PaintCompleteChecker reads the same ScribbleCheckData instance that was just filled.
        B.Add<PaintCompleteChecker>(view.lipstickCanvas).checkData = check;

        // Drop zones on the big girl in her local units; eyeZone and mouthZone also get four
        // waypoints each, e.g. half 1 places eyeP0..eyeP3 at x -1, -0.33, 0.33 and 1.
        Collider2D hair = Zone("hair", girl, 0.7f, 2.8f, 3, 1.4f);
        Collider2D eyeZone = Zone("eyeZone", girl, 0.7f, 1.55f, 2.4f, 0.6f, "eyeP", 1);
        Collider2D lashZone = Zone("lashZone", girl, 0.7f, 1.85f, 2.4f, 0.4f);
        Collider2D face = Zone("face", girl, 0.7f, 1, 2.6f, 1.2f);
        Collider2D mouthZone = Zone("mouthZone", girl, 0.74f, 0.54f, 1.2f, 0.5f, "mouthP", 0.5f);

        RectTransform canvas = B.Canvas();
        MakeupUIController ui = canvas.gameObject.AddComponent<MakeupUIController>();
        page.uiController = ui;
        page.talk = Level4Scene.Talk(canvas);
        // faceColor is active but fully transparent (alpha 0), so it is in place yet invisible.
        ui.faceColor = Part("faceColor", 0.7f, 1.2f);
        ui.faceColor.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        ui.FaceNotice = Part("FaceNotice", 2.5f, 1, false);
        // Four screen positions alternating between x 900 and 990 while y falls 20 each step: 120,
        // 100, 80, 60.
        ui.movePos = new[] { new Vector3(900, 120, 0), new Vector3(990, 100, 0), new Vector3(900, 80, 0), new Vector3(990, 60, 0) };

        // The bar: child 0 its background, Tool1..Tool6 slide in (Tool6 takes Tool4's place after the blusher popup).
        ui.firstBar = MainScenes.Anchored(B.Ui("firstBar", canvas, 0, 0, 170, 1080), 0, 0.5f, -90, 0);
        B.Img("barBg", ui.firstBar, 0, 0, 170, 1080);
        // Tools stand 100 apart from y 250 down to -350, each 90 by 90; Tool1 listens to onStay,
        // most of the others to onEnter.
        Tool("Tool1", ui.firstBar, 0, 250, hair).onStay.AddListener(view.OnHoverHair);
        Tool("Tool2", ui.firstBar, 0, 150, eyeZone).onEnter.AddListener(view.OnHoverEyeshadowZone);
        RectTransform tool3 = B.Img("Tool3", ui.firstBar, 0, 50, 90, 90).rectTransform;
        // Tool3 is a ScribbleCleanTool rather than a CollisionTriggerTool: it drags by its own
        // UGUIDrag over view.lipstickCanvas and calls view.CleanComplete through onComplete.
        ScribbleCleanTool lipstick = tool3.gameObject.AddComponent<ScribbleCleanTool>();
        lipstick.drager = Drag(tool3);
        lipstick.painterCanvas = new[] { view.lipstickCanvas };
        lipstick.onComplete.AddListener(view.CleanComplete);
        Tool("Tool4", ui.firstBar, 0, -50, face).onEnter.AddListener(ui.Tool4Click);
        Tool("Tool5", ui.firstBar, 0, -150, mouthZone).onEnter.AddListener(view.OnHoverMouthZone);
        // Tool6 has Tool4's slot (y -50) and the same face target but starts inactive; beginning
        // its drag hides FaceNotice.
        CollisionTriggerTool tool6 = Tool("Tool6", ui.firstBar, 0, -50, face);
        tool6.onEnter.AddListener(ui.OnTool6InCollsion);
        tool6.onBeginDrag.AddListener(t => ui.HideObj(ui.FaceNotice));
        tool6.gameObject.SetActive(false);
        Tool("Tool7", ui.firstBar, 0, -250, lashZone).onEnter.AddListener(view.OnCleanHover);
        Tool("Tool8", ui.firstBar, 0, -350, face).onEnter.AddListener(ui.OnTouchFaceBrush);

        // The second bar and the bars it shows, parked under the UI until then.
        ui.secondBar = MainScenes.Anchored(B.Ui("secondBar", canvas, 0, 0, 170, 1080), 0, 0.5f, -120, 0);
        B.Img("barBg", ui.secondBar, 0, 0, 170, 1080);
        // A scroll area nested as Content in Viewport in ScrollBar, each 150 by 900.
        B.Ui("Content", B.Ui("Viewport", B.Ui("ScrollBar", ui.secondBar, 0, 0, 150, 900), 0, 0, 150, 900), 0, 0, 150, 900);
        B.Btn("BtnBack", ui.secondBar, 0, -470, ui.HideSecondBar, 100, 100);
        // Hair colours get no pick callback and are not grouped, so Icons adds no Button and they
        // stay plain images; the last is locked under "level3_hair".
        ui.colorHairIcons = Icons("colorHairIcons", canvas, true, "hairColor_", 0, 4, null, "level3_hair");
        ui.blusherIcons = Icons("blusherIcons", canvas, true, "blusher_", 0, 4, (go, i) => view.ChangeBlusher(go), "level3_blusher");
        // The lash icons hand over their index n, the blusher and mouth icons their game object.
        view.eyelash = Icons("eyelash", canvas, true, "eyelash_", 0, 3, (go, i) => view.OnClickEyelash(i));
        view.mouseColor = Icons("mouseColor", canvas, true, "mouth_", 0, 3, (go, i) => view.ChangeBlusher(go));
        // The two bars given to view start inactive; the two given to ui stay active.
        view.eyelash.gameObject.SetActive(false);
        view.mouseColor.gameObject.SetActive(false);

        // The hand picture ignores raycasts, so it does not catch pointer input meant for what
        // lies under it.
        ui.handTip = Hidden(B.Ui("handTip", canvas));
        B.Img("hand", ui.handTip).raycastTarget = false;
        ui.btnHome = MainScenes.Anchored(B.Btn("Home", canvas, 0, 0, null).transform, 0, 1, 90, 100);
        ui.btnMoregame = MainScenes.Anchored(B.Btn("MoreGame", canvas, 0, 0, null).transform, 0, 1, 90, 100);
        ui.btnStore = MainScenes.Anchored(B.Btn("Store", canvas, 0, 0, null).transform, 1, 1, -90, 100);
        Button progress = B.Btn("Progress", canvas, 0, 0, null);
        // The listener captures progress so the popup is given that button's transform.
        progress.onClick.AddListener(() => ui.ShowProgressPopup(progress.transform));
        ui.btnProgress = MainScenes.Anchored(progress.transform, 1, 0.5f, 100, 0);
        Button bagButton = B.Btn("BtnBag", canvas, 0, 0, null);
        bagButton.onClick.AddListener(() => ui.ShowBagPopup(bagButton.transform));
        MainScenes.Anchored(bagButton.transform, 1, 0, -100, 100);
    }

    /// <summary>
    /// Sets the object active only when shown is true and returns the same transform, so a call can
    /// wrap a constructor expression; with the default it hides.
    /// </summary>
    private static T Hidden<T>(T t, bool shown = false) where T : Transform
    {
        t.gameObject.SetActive(shown);
        return t;
    }

    /// <summary>
    /// Builds n positions at x, each 0.02 above the last, e.g. Row(4, 0, 0.3) gives y 0.30, 0.32,
    /// 0.34 and 0.36.
    /// </summary>
    private static Vector3[] Row(int n, float x, float y)
    {
        Vector3[] row = new Vector3[n];
        for (int i = 0; i < n; i++) row[i] = new Vector3(x, y + 0.02f * i, 0);
        return row;
    }

    /// <summary>A box target (world units, or pixels inside a popup); with a prefix, four waypoints across it that scripted strokes follow.</summary>
    private static Collider2D Zone(string name, Transform parent, float x, float y, float w, float h, string points = null, float half = 0)
    {
        GameObject g = B.Go(name, parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        // Waypoint i sits at x = -half + i·2·half/3, four evenly spaced points from -half to half
        // with the middle two raised 0.1; half 0.5 gives -0.5, -0.17, 0.17 and 0.5. When points is
        // null the loop makes none.
        for (int i = 0; points != null && i < 4; i++)
            B.Go(points + i, g.transform).transform.localPosition = new Vector3(-half + i * half * 2 / 3, i == 1 || i == 2 ? 0.1f : 0, 0);
        return box;
    }

    /// <summary>
    /// The UGUIDrag moves the same rectangle it is added to.
    /// </summary>
    private static UGUIDrag Drag(RectTransform target)
    {
        UGUIDrag drag = target.gameObject.AddComponent<UGUIDrag>();
        drag.dragTarget = target;
        return drag;
    }

    /// <summary>A tool dragged by its UGUIDrag onto the target colliders.</summary>
    private static CollisionTriggerTool Tool(string name, Transform parent, float x, float y, params Collider2D[] targets)
    {
        Image img = B.Img(name, parent, x, y, 90, 90);
        CollisionTriggerTool tool = img.gameObject.AddComponent<CollisionTriggerTool>();
        tool.drager = Drag(img.rectTransform);
        tool.colliders = targets;
        return tool;
    }

    /// <summary>A bar of icons named prefix + number: buttons, or toggles of one group; with a lock id its last icon
    /// is locked until all decorations are bought (or a video is watched for that id).</summary>
    private static RectTransform Icons(string name, Transform parent, bool vertical, string prefix, int first, int count,
        Action<GameObject, int> onPick, string lockId = null, bool grouped = false)
    {
        // The bar starts at (2000, 2000) and is sized 130 per icon plus 40 along its length and
        // 150 or 130 across, e.g. four horizontal icons make it 560 by 130.
        RectTransform bar = B.Ui(name, parent, 2000, 2000, vertical ? 150 : count * 130 + 40, vertical ? count * 130 + 40 : 130);
        ToggleGroup group = grouped ? bar.gameObject.AddComponent<ToggleGroup>() : null;
        for (int i = 0; i < count; i++)
        {
            // Icons are centred on the bar 130 apart: with four, at is -195, -65, 65 and 195;
            // vertical bars negate it so the first icon is on top.
            float at = (i - (count - 1) / 2f) * 130;
            GameObject go = B.Img(prefix + (first + i), bar, vertical ? 0 : at, vertical ? -at : 0).gameObject;
            // n is copied each iteration because a C# for loop shares one i, and the lambdas would
            // otherwise all see its final value.
            int n = first + i;
            if (grouped)
            {
                Toggle toggle = go.AddComponent<Toggle>();
                toggle.group = group;
                // A toggle reports both turning on and turning off; only turning on picks, so the
                // toggle the group switches off does not pick too.
                toggle.onValueChanged.AddListener(on => { if (on) onPick(go, n); });
            }
            else if (onPick != null) go.AddComponent<Button>().onClick.AddListener(() => onPick(go, n));
            // Only the last icon gets a lock: a ToolIconButton with the Full_Decora shop, a video
            // lock under lockId, and a 40 by 40 lock image at its lower right.
            if (lockId != null && i == count - 1)
            {
                ToolIconButton icon = go.AddComponent<ToolIconButton>();
                icon.iapShopType = IapPopUp.IapShopType.Full_Decora;
                icon.lockType = ToolIconButton.LockType.Video;
                icon.id = lockId;
                icon.lockIcon = B.Img("lock", go.transform, 35, -35, 40, 40).gameObject;
            }
        }
        return bar;
    }

    /// <summary>The face of a makeup popup: a picture taking gems dropped on it (its collider on the UI layer) and the
    /// world container at its place, 1 unit a unit, holding "Diamods".</summary>
    private static Transform Face(BasePopUp p, out Image head)
    {
        head = B.Img("head", p.container, -300, 80, 420, 540);
        head.gameObject.layer = LayerMask.NameToLayer("UI");
        // The collider takes the image's sizeDelta, 420 by 540.
        head.gameObject.AddComponent<BoxCollider2D>().size = head.rectTransform.sizeDelta;
        Transform world = B.Go("faceParts", p.container).transform;
        world.localPosition = new Vector3(-300, 80, 0);
        // Scale 100 turns one local unit of a face part into 100 container units, e.g. the eye
        // shadow at y 0.3 sits 30 above the head centre.
        world.localScale = Vector3.one * 100;
        B.Go("Diamods", world);
        return world;
    }

    /// <summary>
    /// A 900 by 130 strip below the face, at y -330.
    /// </summary>
    private static RectTransform Content(BasePopUp p) => B.Ui("secondContent", p.container, 0, -330, 900, 130);

    private static Transform Gems(BasePopUp p, Action<GameObject> add, out RectTransform bar)
    {
        // Four gem buttons, gem_0..gem_3, each hand their own object to add.
        bar = Icons("tiezhiIcons", p.container, false, "gem_", 0, 4, (go, i) => add(go));
        // Each gem gets an 80 by 80 Icon child whose sprite comes from the name after "gem_", e.g.
        // gem_2 loads diamond2.
        foreach (Transform gem in bar) B.Img("Icon", gem, 0, 0, 80, 80).sprite = Resources.Load<Sprite>("diamond" + gem.name.Substring(4));
        // The same bar is both returned and given out through bar.
        return bar;
    }

    private static GameObject EyePopup()
    {
        MakeupEyePopupController p = Prefabs.Popup<MakeupEyePopupController>("MakeupEyePopup");
        // Face also fills p.head through its out parameter.
        p.eyeContainer = Face(p, out p.head);
        p.eyeShadow = B.Spr("eyeShadow", p.eyeContainer, 0, 0.3f);
        p.stick = B.Spr("stick", p.eyeContainer, 0, 0);
        p.eyelash = B.Spr("eyelash", p.eyeContainer, 0, 0.5f);
        // Four eye-shadow positions at y 0.30 to 0.36 and three sticker positions at y 0, 0.02 and
        // 0.04.
        p.EyeShadowPos = Row(4, 0, 0.3f);
        p.stickPos = Row(3, 0, 0);
        p.secondContent = Content(p);
        // These three bars are grouped toggles, one choice per bar; sticker icons are numbered
        // from 1, so ChangeEyeStickColor gets 1 to 3.
        p.eyeShadowIcon = Icons("eyeShadowIcon", p.container, false, "shadow_", 0, 4, (go, i) => p.ChangeEyeshadowColor(i), "level3_shadow", true);
        p.eyeshadowStickercolorIcons = Icons("stickerIcons", p.container, false, "sticker_", 1, 3, (go, i) => p.ChangeEyeStickColor(i), "level3_sticker", true);
        p.eyelashIcons = Icons("eyelashIcons", p.container, false, "lash_", 0, 3, (go, i) => p.ChangeEyelash(i), "level3_lash", true);
        Gems(p, p.AddDiamod, out p.tiezhiIcons);
        // Only the eye-shadow bar starts shown; each tab asks ShowSecondBar for its own bar.
        Hidden(p.eyeshadowStickercolorIcons);
        Hidden(p.eyelashIcons);
        Hidden(p.tiezhiIcons);
        // Tabs and buttons stand 130 apart at x 450, and all six graphics go into animDisables.
        p.animDisables = new Graphic[]
        {
            Prefabs.Button(p, "TabShadow", 450, 290, () => p.ShowSecondBar(p.eyeShadowIcon), 120, 110),
            Prefabs.Button(p, "TabSticker", 450, 160, () => p.ShowSecondBar(p.eyeshadowStickercolorIcons), 120, 110),
            Prefabs.Button(p, "TabLash", 450, 30, () => p.ShowSecondBar(p.eyelashIcons), 120, 110),
            Prefabs.Button(p, "TabGem", 450, -100, () => p.ShowSecondBar(p.tiezhiIcons), 120, 110),
            Prefabs.Button(p, "BtnReset", 450, -230, p.OnclickReset, 120, 110),
            Prefabs.Button(p, "BtnClose", 560, 380, p.Close, 80, 80),
        };
        return p.gameObject;
    }

    private static GameObject LipstickPopup()
    {
        MakeupLisptickPopupController p = Prefabs.Popup<MakeupLisptickPopupController>("MakeupLisptickPopup");
        p.mouthContainer = Face(p, out p.head);
        p.sticker = B.Spr("sticker", p.mouthContainer, 0.8f, -1);
        // The lips, painted wherever the pointer presses while the lipstick bar is open.
        p.lisptickPaint = B.Raw("lips", p.container, -300, -80, 300, 120).gameObject.AddComponent<RenderTexturePainter>();
        // The hand hint ignores raycasts and starts inactive.
        p.handTip = B.Img("handTip", p.container, -250, -130, 80, 80).rectTransform;
        p.handTip.GetComponent<Image>().raycastTarget = false;
        p.handTip.gameObject.SetActive(false);
        p.secondContent = Content(p);
        // The colour is the number after the last "_": -1 the rainbow pen, else one of 30 colours.
        p.lisptickIcon = Icons("lisptickIcon", p.container, false, "color_", -1, 6, (go, i) => p.ChangeLipstickColor(go), "level3_lipstick");
        p.stickercolorIcons = Icons("stickercolorIcons", p.container, false, "sticker_", 1, 4, (go, i) => p.ChangeMouthSticker(go), "level3_mouthsticker");
        Gems(p, p.AddDiamod, out p.tiezhiIcons);
        // Gems leaves its bar unlocked, so the last gem, gem_3, is locked here; the Icon images
        // are children of the gems, not of the bar.
        Lock(p.tiezhiIcons, "level3_mouthgem");
        p.animDisables = new Graphic[]
        {
            Prefabs.Button(p, "TabColor", 450, 290, () => p.ShowSecondBar(p.lisptickIcon), 120, 110),
            Prefabs.Button(p, "TabSticker", 450, 160, () => p.ShowSecondBar(p.stickercolorIcons), 120, 110),
            Prefabs.Button(p, "TabGem", 450, 30, () => p.ShowSecondBar(p.tiezhiIcons), 120, 110),
            Prefabs.Button(p, "BtnReset", 450, -230, p.OnClickResetButton, 120, 110),
            Prefabs.Button(p, "BtnClose", 560, 380, p.Close, 80, 80),
        };
        return p.gameObject;
    }

    private static void Lock(RectTransform bar, string id)
    {
        // Locks the bar's last child the same way Icons does when given a lock id.
        ToolIconButton icon = bar.GetChild(bar.childCount - 1).gameObject.AddComponent<ToolIconButton>();
        icon.iapShopType = IapPopUp.IapShopType.Full_Decora;
        icon.lockType = ToolIconButton.LockType.Video;
        icon.id = id;
        icon.lockIcon = B.Img("lock", icon.transform, 35, -35, 40, 40).gameObject;
    }

    private static GameObject BlusherPopup()
    {
        BlusherPopup p = Prefabs.Popup<BlusherPopup>("MakeupBlusherPopup");
        Image box = B.Img("box", p.container, 0, 150, 300, 200);
        // The box's collider matches its 300 by 200 image and is the single target of all four
        // balls.
        box.gameObject.AddComponent<BoxCollider2D>().size = box.rectTransform.sizeDelta;
        p.m_BlusherBox = box.transform;
        p.m_ResultRoot = B.Ui("results", p.container, 450, 0, 150, 600);
        p.m_BallFallEffect = new ParticleSystem[4];
        Graphic[] balls = new Graphic[4];
        for (int i = 0; i < 4; i++)
        {
            // Result images are made only for i 1 to 3, at y 200, 0 and -200, each at scale zero
            // and so invisible.
            if (i > 0) B.Img("Result" + i, p.m_ResultRoot, 0, 400 - i * 200).transform.localScale = Vector3.zero;
            // One fall particle per ball, all under the box.
            p.m_BallFallEffect[i] = B.Particle("fall" + i, box.transform);
            // The ball's number is the fifth character of its name.
            CollisionTriggerTool ball = Tool("ball" + i, p.container, -450 + i * 200, -250, box.GetComponent<Collider2D>());
            ball.onBeginDrag.AddListener(t => { p.HideTips(); p.OnBallStatDrag(); });
            ball.onEnter.AddListener(p.OnBallHover);
            balls[i] = ball.GetComponent<Image>();
        }
        // The hand hint starts at the first ball's place.
        p.handTip = B.Img("handTip", p.container, -450, -250, 80, 80).rectTransform;
        p.handTip.GetComponent<Image>().raycastTarget = false;
        p.handTip.gameObject.SetActive(false);
        // Only the balls go into animDisables; the close button added after them does not.
        p.animDisables = balls;
        Prefabs.Button(p, "BtnClose", 560, 380, p.ClosePopup, 80, 80);
        return p.gameObject;
    }

    private static GameObject PackBagPopup()
    {
        PackBagPopupController p = Prefabs.Popup<PackBagPopupController>("PackBagPopup");
        // One sprite from StreamingAssets is listed for preloading.
        p.preLoadTextures = new[] { new BasePageManager.Asset { folder = BasePageManager.AssetPath.StreamingAssets, type = BasePageManager.AssetType.Sprite, path = "Level2/lv2_0011.png" } };
        p.Bg = B.Img("Bg", p.container, 0, 0, 1200, 800);
        Image bag = B.Img("SchoolBag", p.container, -250, 120, 350, 300), basket = B.Img("Basket", p.container, 250, 120, 350, 300);
        // Each container's collider matches its 350 by 300 image.
        bag.gameObject.AddComponent<BoxCollider2D>().size = bag.rectTransform.sizeDelta;
        basket.gameObject.AddComponent<BoxCollider2D>().size = basket.rectTransform.sizeDelta;
        p.SchoolBag = bag.transform;
        p.Basket = basket.transform;
        // Items item_0..item_3 go into the school bag, item_4 and item_5 into the basket, each to its pose.
        p.ItemParent = B.Ui("ItemParent", p.container, 0, -250, 1000, 150);
        p.ItemInfo = new PackBagPopupController.ItemAnimInfo[6];
        for (int i = 0; i < 6; i++)
        {
            // Six items 150 apart span x -375 to 375 in the 1000-wide row; i below 4 targets the
            // school bag, the rest the basket.
            CollisionTriggerTool item = Tool("item_" + i, p.ItemParent, -375 + i * 150, 0, (i < 4 ? bag : basket).GetComponent<Collider2D>());
            item.onEnter.AddListener(t => p.OnDragItemToContainer(t.transform));
            item.onClick.AddListener(t => p.ShadowItem(t.transform));
            // The pose sets x to -90 + 60·(i%4) and a turn of 10·i degrees, e.g. item_5 goes to
            // (-30, -40) at 50 degrees, scale 0.6.
            p.ItemInfo[i] = new PackBagPopupController.ItemAnimInfo { position = new Vector3(-90 + (i % 4) * 60, -40, 0), rotation = new Vector3(0, 0, 10 * i), scale = Vector3.one * 0.6f };
        }
        p.HandTip = B.Go("HandTip", p.container).AddComponent<Animation>();
        // The full-screen mask is parented to the popup itself rather than its container, is
        // transparent and starts inactive.
        p.DragMask = Hidden(B.Img("DragMask", p.transform, 0, 0, 1920, 1080).transform).gameObject;
        p.DragMask.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        return p.gameObject;
    }
}
