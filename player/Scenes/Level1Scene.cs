using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The builders of scene Level1 and the popups it opens, and the bar and tool helpers level 2 shares.</summary>
public static class Level1Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level1", Level1);
        Engine.RegisterPrefab("CerealPopup", Cereal, true);
        Engine.RegisterPrefab("Level1CheckList", () => Prefabs.CheckList("Level1CheckList"), true);
    }

    /// <summary>A drag tool: the object drags itself (UGUIDrag) onto the target colliders (CollisionTriggerTool).</summary>
    public static CollisionTriggerTool Tool(GameObject g, params Collider2D[] targets)
    {
        UGUIDrag drag = g.AddComponent<UGUIDrag>();
        drag.dragTarget = g.transform;
        CollisionTriggerTool tool = g.AddComponent<CollisionTriggerTool>();
        tool.drager = drag;
        tool.colliders = targets;
        return tool;
    }

    public static CollisionTriggerTool UiTool(string name, Transform parent, float x, float y, float w, float h, params Collider2D[] targets)
        => Tool(B.Img(name, parent, x, y, w, h).gameObject, targets);

    /// <summary>The first bar: on the left edge, off screen (x -90) until ShowUI slides it to 85; child 0 is its back.</summary>
    public static RectTransform FirstBar(Transform canvas)
    {
        RectTransform bar = MainScenes.Anchored(B.Ui("firstBar", canvas, 0, 0, 160, 860), 0, 0.5f, -90, 0);
        B.Img("barBg", bar, 0, 0, 160, 860).raycastTarget = false;
        return bar;
    }

    /// <summary>A tool of the first bar at height y. Its anchors make its anchored position count from the screen centre
    /// while the bar is in place (x 85), where the handlers tween a tool onto the face.</summary>
    public static CollisionTriggerTool BarTool(string name, RectTransform bar, float y, params Collider2D[] targets)
    {
        CollisionTriggerTool tool = UiTool(name, bar, 0, 0, 120, 120, targets);
        RectTransform rt = (RectTransform)tool.transform;
        rt.anchorMin = rt.anchorMax = new Vector2((960 - 85 - bar.rect.x) / bar.sizeDelta.x, 0.5f);
        rt.anchoredPosition = new Vector2(85 - 960, y);
        return tool;
    }

    /// <summary>Locks a tool until a purchase or a video; its lock icon shows meanwhile.</summary>
    public static void Lock(BaseTool tool, IapPopUp.IapShopType shop, string id)
    {
        tool.iapShopType = shop;
        tool.lockType = BaseTool.LockType.Video;
        tool.id = id;
        tool.lockIcon = B.Img("lock", tool.transform, 40, 40, 50, 50).gameObject;
    }

    /// <summary>An icon of a second bar, locked (all decorations, or a video) when it is the last of its content.</summary>
    public static ToolIconButton Icon(GameObject icon, bool locked, string id)
    {
        ToolIconButton b = icon.AddComponent<ToolIconButton>();
        if (locked)
        {
            b.iapShopType = IapPopUp.IapShopType.Full_Decora;
            b.lockType = ToolIconButton.LockType.Video;
            b.id = id;
            b.lockIcon = B.Img("lock", icon.transform, 40, 40, 50, 50).gameObject;
        }
        return b;
    }

    /// <summary>A world sprite with a collider of w x h units: a target the tools are dragged onto.</summary>
    public static Collider2D Target(string name, Transform parent, float x, float y, float w, float h)
    {
        BoxCollider2D box = B.Spr(name, parent, x, y, true).GetComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    /// <summary>A UI target: a collider over the whole graphic.</summary>
    public static Collider2D UiTarget(Graphic g)
    {
        BoxCollider2D box = g.gameObject.AddComponent<BoxCollider2D>();
        box.size = g.rectTransform.sizeDelta;
        return box;
    }

    /// <summary>The corner buttons ShowUI brings in (home, more games, store: off the top; progress: off the right edge).</summary>
    public static void Corners(BaseUIController ui, Transform canvas, string checkList)
    {
        ui.btnHome = MainScenes.Anchored(B.Btn("Home", canvas, 0, 0, null).transform, 0, 1, 90, 55);
        ui.btnMoreGame = MainScenes.Anchored(B.Btn("MoreGame", canvas, 0, 0, null).transform, 0, 1, 230, 55);
        ui.btnStore = MainScenes.Anchored(B.Btn("Store", canvas, 0, 0, null).transform, 1, 1, -90, 55);
        ui.btnProgress = MainScenes.Anchored(B.Btn("Progress", canvas, 0, 0, () => ui.ShowProgressPopup(ui.btnProgress)).transform, 1, 0.5f, 78, 0);
        ui.checkListPrefabName = checkList;
    }

    private static void Level1()
    {
        B.Camera();
        LibraryPageManager page = MainScenes.Page<LibraryPageManager>("LibraryPageManager", "Level1/bg");

        // The girl, zoomed by Tool1; the mouth, face and hair are where the tools tween to.
        Transform view = B.Go("container").transform;
        page.gameViewController = view.gameObject.AddComponent<Level1GameviewController>();
        Animator girl = B.Spr("girl", view, 0.2f, 0.5f).gameObject.AddComponent<Animator>();
        GameObject uniformOn = B.Spr("uniformOn", view, 0.2f, 0.5f).gameObject;
        uniformOn.SetActive(false);
        Collider2D face = Target("dirtyFace", view, 0.1f, 3f, 1.6f, 1.4f);
        Transform huangya = B.Spr("huangya", view, 0.05f, 2.73f).transform;
        SpriteRenderer[] foam = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            foam[i] = B.Spr("yangaopao" + (i + 1), view, -0.2f + 0.25f * i, 2.75f);
            foam[i].color = new Color(1, 1, 1, 0);
        }
        Transform mouthLight = B.Spr("MouthLight", view, 0.05f, 2.73f).transform;
        mouthLight.gameObject.SetActive(false);
        Collider2D mouth = Target("mouth", view, 0.05f, 2.73f, 0.8f, 0.4f);
        Collider2D hair = Target("hair", view, 0.4f, 3.6f, 1.8f, 0.8f);
        Collider2D head = Target("head", view, 0.4f, 3.9f, 1.8f, 1f);
        SpriteRenderer band = B.Spr("hairBandSprite", view, 0.4f, 4f);
        band.gameObject.SetActive(false);
        Collider2D body = Target("body", view, 0.2f, 0, 2.4f, 4f);

        RectTransform canvas = B.Canvas();
        Level1UIController ui = canvas.gameObject.AddComponent<Level1UIController>();
        page.uiController = ui;
        ui.container = view;
        ui.anim = girl;
        ui.dirtyFace = face.transform;
        ui.huangya = huangya;
        ui.yangaopao = foam;
        ui.MouthLight = mouthLight;
        ui.hairBandSprite = band;
        ui.uniformObj = new[] { uniformOn };

        RectTransform bar = ui.firstBar = FirstBar(canvas);
        BarTool("Tool1", bar, 350, mouth).onEnter.AddListener(ui.Tool1Click);
        BarTool("Tool2", bar, 210, face).onStay.AddListener(t => ui.Tool2Complete(t.drager));
        CollisionTriggerTool tool3 = BarTool("Tool3", bar, 70);
        tool3.onClick.AddListener(ui.Tool3Click);
        Lock(tool3, IapPopUp.IapShopType.Full_Level, "lv1_tool3");
        BarTool("Tool4", bar, -70, hair).onStay.AddListener(ui.Tool4Collision);
        BarTool("Tool5", bar, -210, head).onEnter.AddListener(ui.Tool5Collision);
        CollisionTriggerTool tool6 = BarTool("Tool6", bar, 70, mouth);
        tool6.onEnter.AddListener(ui.Tool6Collision);
        B.Img("cereal", tool6.transform, 0, 20, 80, 60);
        tool6.gameObject.SetActive(false);

        // The hair-band bar: its content waits off screen until ShowSecondBar takes it.
        RectTransform second = ui.btnSecondBar = MainScenes.Anchored(B.Ui("secondBar", canvas, 0, 0, 160, 1080), 0, 0.5f, -120, 0);
        ui.scondContent = B.Ui("scondContent", second, 0, 0, 160, 700);
        B.Btn("close", second, 0, 420, ui.OnclickSecondClose, 100, 100);
        second.gameObject.SetActive(false);
        RectTransform hairBand = ui.hairBand = B.Ui("hairBand", canvas, 2000, 2000, 160, 700);
        ui.content1 = B.Ui("content1", hairBand, 0, 0, 160, 700);
        ui.hairBandTexture = new Sprite[4];
        ui.hairBandPos = new Vector3[4];
        for (int i = 0; i < 4; i++)
        {
            int index = i;
            Icon(B.Btn("band" + (i + 1), ui.content1, 0, 240 - 160 * i, () => ui.Tool5ItemClick(index)).gameObject, i == 3, "lv1_band" + (i + 1));
            ui.hairBandTexture[i] = Resources.Load<Sprite>("Level1/hairband/band" + (i + 1));
            ui.hairBandPos[i] = new Vector3(0.3f + 0.1f * i, 4.1f - 0.05f * i, 0);
        }
        hairBand.gameObject.SetActive(false);

        RectTransform uniform = ui.uniform = MainScenes.Anchored(B.Img("uniform", canvas, 0, 0, 300, 500).transform, 0, 0.5f, -475, 0);
        UiTool("uniformTool", uniform, 0, 0, 200, 300, body).onEnter.AddListener(ui.OnUniformComplete);
        Corners(ui, canvas, "Level1CheckList");
    }

    /// <summary>Breakfast: the three asked-for cereals, the cereals to pour (content1), the bowl, milk and scoop in "down".</summary>
    private static GameObject Cereal()
    {
        MakeCerealPopup p = Prefabs.Popup<MakeCerealPopup>("CerealPopup");
        RectTransform c = p.container;
        p.targetCerealImage = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            p.targetCerealImage[i] = B.Img("target" + (i + 1), c, -150 + 150 * i, 320, 120, 120).gameObject;
            B.Img("complete", p.targetCerealImage[i].transform, 40, -40, 50, 50);
        }

        RectTransform down = B.Ui("down", c, 0, 0, 1200, 800);
        Image bowl = B.Img("bowl", down, 100, -250, 300, 180);
        Collider2D bowlTarget = UiTarget(bowl);
        p.bowlCereal = new Image[15];
        for (int i = 0; i < 15; i++)
        {
            p.bowlCereal[i] = B.Img("bowlCereal" + (i + 1), bowl.transform, -100 + 50 * (i % 5), 40 - 30 * (i / 5), 40, 40);
            p.bowlCereal[i].color = new Color(1, 1, 1, 0);
        }
        p.milkShow = B.Img("milkShow", bowl.transform, 0, 0, 260, 120);
        p.milkShow.fillAmount = 0;
        p.milk = B.Img("milkFlow", down, 60, -150, 40, 150);
        p.milk.fillAmount = 0;
        CollisionTriggerTool milk = UiTool("milk", down, -160, -230, 100, 160, bowlTarget);
        p.milkCover = B.Img("milkCover", down, -132, -197, 60, 40).rectTransform;
        CollisionTriggerTool scoop = UiTool("scoop", down, 380, -250, 80, 200, bowlTarget);

        Transform content1 = p.content1 = B.Ui("content1", c, 0, 0, 1200, 800);
        const int count = 4;
        p.cereals = new GameObject[count];
        p.cerealTexture = new Texture2D[count];
        p.cerealtSprite = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            CollisionTriggerTool cereal = UiTool("cereal" + (i + 1), content1, -450 + 300 * i, 100, 140, 180, bowlTarget);
            cereal.onEnter.AddListener(p.OnTrigerCollision);
            // OnUnlockContents walks all but the last child: the last one it walks starts locked.
            if (i == count - 2) Lock(cereal, IapPopUp.IapShopType.Full_Decora, "lv1_cereal" + (i + 1));
            p.cereals[i] = cereal.gameObject;
            p.cerealTexture[i] = Resources.Load<Texture2D>("Level1/cereal/texture" + (i + 1));
            p.cerealtSprite[i] = Resources.Load<Sprite>("Level1/cereal/bowl" + (i + 1));
        }
        p.materal = new Material((Shader)null);
        p.cerealParticle = B.Particle("cerealParticle", c);

        p.MilkNotice = B.Img("MilkNotice", c, -160, -90, 80, 80).gameObject;
        p.scoopNotice = B.Img("scoopNotice", c, 380, -90, 80, 80).gameObject;
        p.complete = B.Img("complete", c, 0, 0, 400, 200).gameObject;
        p.MilkNotice.SetActive(false);
        p.scoopNotice.SetActive(false);
        p.complete.SetActive(false);

        milk.drager.enabled = false;
        milk.onBeginDrag.AddListener(t => { p.HideObj(p.MilkNotice); p.OnDropMilkStart(); });
        milk.onEnter.AddListener(p.DropMilk);
        scoop.drager.enabled = false;
        scoop.onBeginDrag.AddListener(t => p.HideObj(p.scoopNotice));
        scoop.onEnter.AddListener(p.OnDropScoop);
        p.animDisables = Array.ConvertAll(p.cereals, g => (Graphic)g.GetComponent<Image>());
        return p.gameObject;
    }
}
