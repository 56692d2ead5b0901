/*
 * Builds scene Level2 and its three popups in code. The scene builder creates the classroom in
 * world units under one container that is also the game controller. It wires each drag tool's
 * collision and drag events to that controller or to the UI controller on the canvas, and fills
 * both controllers' fields with the objects they drive. The bag and the notes panel are built
 * complete and then hidden. Each popup builder lays out its contents inside a Popup's container
 * and returns that popup's GameObject.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The builders of scene Level2 and the popups it opens.</summary>
public static class Level2Scene
{
    /// <summary>
    /// Each name is paired with its builder method: the scene with Level2, the popups with
    /// Timetable, Note and a shared checklist builder.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Level2", Level2);
        Engine.RegisterPrefab("TimetablePopup", Timetable, true);
        Engine.RegisterPrefab("NotePopup", Note, true);
        Engine.RegisterPrefab("Level2CheckList", () => Prefabs.CheckList("Level2CheckList"), true);
    }

    private static void Level2()
    {
        B.Camera();
        ClassRoomPageManager page = MainScenes.Page<ClassRoomPageManager>("ClassRoomPageManager", "Level2/bg");
        page.m_StoryController = B.Go("story").AddComponent<ClassRoomStoryController>();

        // The classroom: Bonnie, the desk and the classroom tools of the game controller.
        ClassRoomGameController game = page.m_GameController = B.Go("container").AddComponent<ClassRoomGameController>();
        // m_Container is the controller's own transform, so every sprite parented to view moves
        // with the controller's GameObject.
        Transform view = game.m_Container = game.transform;
        SkeletonAnimation bonnie = MainScenes.Skeleton("Bonnie", view, 2.5f, -0.5f);
        BoxCollider2D bonnieBox = bonnie.gameObject.AddComponent<BoxCollider2D>();
        // This 2.4 by 4.5 unit box around Bonnie is the single target shared by the paper plane
        // and by bar tools 3, 4 and 5.
        bonnieBox.size = new Vector2(2.4f, 4.5f);
        Collider2D desk = Level1Scene.Target("desk", view, -2.5f, -3.2f, 4, 1.2f);
        game.m_Desk = desk.transform;
        // ui.tool1target below points at this same object, the drop spot of bar Tool1.
        Collider2D notebookSpot = Level1Scene.Target("tool1target", view, -3.5f, -2.2f, 1, 1);

        game.m_Timetable = B.Spr("timetable", view, -3.5f, 2.5f, true).transform;
        // No target colliders are given, so the timetable is wired only through its click.
        Level1Scene.Tool(game.m_Timetable.gameObject).onClick.AddListener(game.OnTool3Click);

        // These points place the rubbish targets below and also serve as the controller's
        // RubishPaticlePos, so each particle spot coincides with a rubbish target.
        game.RubishPaticlePos = new[] { new Vector3(0.5f, -4.6f, 0), new Vector3(4.5f, -4.4f, 0), new Vector3(6f, -3.8f, 0) };
        Collider2D[] rubbish = new Collider2D[3];
        for (int i = 0; i < 3; i++)
        {
            rubbish[i] = Level1Scene.Target("rubbish" + (i + 1), view, game.RubishPaticlePos[i].x, game.RubishPaticlePos[i].y, 0.8f, 0.6f);
        }
        // The broom takes all three rubbish colliders as targets; its dust particle is a child and
        // moves with it.
        CollisionTriggerTool broom = Level1Scene.Tool(B.Spr("broom", view, 7f, -2.5f, true).gameObject, rubbish);
        B.Particle("dust", broom.transform);
        broom.onEnter.AddListener(game.OnTool2Hover);

        game.m_AnimatorPlane = B.Spr("planeFly", view).gameObject.AddComponent<Animator>();
        game.m_AnimatorLoveLetter = B.Spr("loveLetter", view).gameObject.AddComponent<Animator>();
        game.BlackMask = B.Spr("BlackMask", view).gameObject;
        // The plane, love letter and mask sit at the container origin and start hidden.
        game.m_AnimatorPlane.gameObject.SetActive(false);
        game.m_AnimatorLoveLetter.gameObject.SetActive(false);
        game.BlackMask.SetActive(false);
        Level1Scene.Tool(B.Spr("paperPlane", view, 5.5f, 1.5f, true).gameObject, bonnieBox).onEnter.AddListener(game.OnTool4Hover);

        // The doodles overlap, so one stroke held there rubs out both.
        Collider2D[] doodles = { Level1Scene.Target("doodle1", view, 0.9f, 2.3f, 1, 1), Level1Scene.Target("doodle2", view, 1.2f, 2.4f, 1, 1) };
        // Doodle1 spans x 0.4 to 1.4 and y 1.8 to 2.8, and doodle2 spans x 0.7 to 1.7 and y 1.9 to
        // 2.9, so they share the area x 0.7 to 1.4, y 1.9 to 2.8.
        CollisionTriggerTool eraser = Level1Scene.Tool(B.Spr("eraser", view, 6f, 3f, true).gameObject, doodles);
        eraser.onBeginDrag.AddListener(game.OnTool5DragBegin);
        eraser.onEndDrag.AddListener(game.OnTool5DragEnd);
        eraser.onStay.AddListener(game.OnTool5Hover);

        // Desk objects: only one with two children plays its animation while dragged.
        string[] deskObjects = { "pencilBox", "clock" };
        for (int i = 0; i < deskObjects.Length; i++)
        {
            // pencilBox stands at x -1.5 and clock at -0.3, both at y -2.
            SpriteRenderer obj = B.Spr(deskObjects[i], view, -1.5f + 1.2f * i, -2f, true);
            obj.gameObject.AddComponent<Animation>().enabled = false;
            B.Spr("Item", obj.transform).gameObject.AddComponent<ObjectOnDesk>();
            if (i == 1) B.Spr("hands", obj.transform);
            // No target colliders are given. The end of a drag is wired twice, to the tool's
            // onEndDrag and to its UGUIDrag's own onEndDrag, each calling a different controller
            // method.
            CollisionTriggerTool tool = Level1Scene.Tool(obj.gameObject);
            tool.onBeginDrag.AddListener(game.PlayDeskObjAnim);
            tool.onEndDrag.AddListener(game.StopDeskObjAnim);
            tool.drager.onEndDrag.AddListener(game.EndDragDeskObject);
        }

        RectTransform canvas = B.Canvas();
        ClassRoomUIController ui = page.m_UiController = canvas.gameObject.AddComponent<ClassRoomUIController>();
        ui.anim = bonnie;
        ui.tool1target = notebookSpot.gameObject;
        RectTransform bar = ui.firstBar = Level1Scene.FirstBar(canvas);
        // Bar tools step down by 140, from y 280 to -280, centred on the bar's middle at 0.
        Level1Scene.BarTool("Tool1", bar, 280, notebookSpot).onEnter.AddListener(t => ui.Tool1Complete(t.drager));
        Level1Scene.BarTool("Tool2", bar, 140, desk).onEnter.AddListener(ui.Tool2Conllider);
        CollisionTriggerTool tool3 = Level1Scene.BarTool("Tool3", bar, 0, bonnieBox);
        tool3.onEnter.AddListener(ui.Tool3Collision);
        // Tool3 gets a lock icon and a full-level shop id, the same way as Tool3 in Level1.
        Level1Scene.Lock(tool3, IapPopUp.IapShopType.Full_Level, "lv2_tool3");
        Level1Scene.BarTool("Tool4", bar, -140, bonnieBox).onEnter.AddListener(ui.Tool4Collision);
        Level1Scene.BarTool("Tool5", bar, -280, bonnieBox).onEnter.AddListener(ui.Tool5Start);

        // The open school bag: items named 1 to 5 go into it and appear packed at their slots.
        RectTransform bag = ui.m_SchoolBag = B.Img("SchoolBag", canvas, 0, 0, 1000, 700).rectTransform;
        // The opening covers the 460 by 420 "bag" image at (0, -50) inside the bag; all five items
        // take it as their target.
        Collider2D opening = Level1Scene.UiTarget(B.Img("bag", bag, 0, -50, 460, 420));
        ui.bagItemPos = new[] { new Vector2(-120, -20), new Vector2(0, -20), new Vector2(120, -20), new Vector2(-60, -140), new Vector2(60, -140) };
        ui.bagItems = new Transform[5];
        ui.Tool2ParticlePos = new Vector3[5];
        for (int i = 0; i < 5; i++)
        {
            ui.bagItems[i] = B.Img("packed" + (i + 1), bag, ui.bagItemPos[i].x, ui.bagItemPos[i].y, 100, 100).transform;
            ui.bagItems[i].gameObject.SetActive(false);
            // Dividing by 100 undoes the canvas scale of 0.01, so slot (-120, -20) becomes (-1.2,
            // -0.2) in world units, with the canvas and bag both at the origin.
            ui.Tool2ParticlePos[i] = ui.bagItemPos[i] / 100;
        }
        for (int i = 0; i < 5; i++)
        {
            // The first three items go down the left at x -420 (y 200, 0, -200) and the last two
            // down the right at x 420 (y 100, -100); each is named by its number, "1" to "5".
            Level1Scene.UiTool((i + 1).ToString(), bag, i < 3 ? -420 : 420, i < 3 ? 200 - 200 * i : 100 - 200 * (i - 3), 120, 120, opening)
                .onEnter.AddListener(ui.Tool2ItemCollider);
        }
        // The whole bag, items included, stays hidden.
        bag.gameObject.SetActive(false);

        // Bonnie's notes: the shade, five bubbles (child 2 is the typed text) and the close that slides in.
        RectTransform script = ui.Script = B.Ui("Script", canvas, 0, 0, 1920, 1080);
        // The shade is a full-screen image with alpha 0.
        B.Img("Image", script, 0, 0, 1920, 1080).color = new Color(0, 0, 0, 0);
        string[] lines = { "Bonnie: ...", "Hannah: ...", "Bonnie: ...", "Hannah: ...", "" };
        ui.scripts = new RectTransform[5];
        for (int i = 0; i < 5; i++)
        {
            // Bubbles alternate left and right (x -300 and 300) and step down by 170, from y 340
            // to -340.
            RectTransform bubble = ui.scripts[i] = B.Ui("script" + (i + 1), script, i % 2 == 0 ? -300 : 300, 340 - 170 * i, 700, 150);
            B.Img("bg", bubble, 0, 0, 700, 150);
            B.Img("head", bubble, -290, 0, 100, 100);
            B.Txt("text", bubble, 50, 0, 560, 120).text = lines[i];
            // Each bubble starts at scale zero and inactive.
            bubble.localScale = Vector3.zero;
            bubble.gameObject.SetActive(false);
        }
        // At x 1200 the close lies past the right edge of the canvas, whose half width is 960.
        B.Btn("close", script, 1200, 400, ui.OnClickCloseScript);
        script.gameObject.SetActive(false);
        Level1Scene.Corners(ui, canvas, "Level2CheckList");
    }

    /// <summary>Five chips wait in a pile, go to their start slots and are dragged each onto its end slot.</summary>
    private static GameObject Timetable()
    {
        TimetablePopup p = Prefabs.Popup<TimetablePopup>("TimetablePopup");
        RectTransform c = p.container;
        Text progress = B.Txt("progress", c, 0, 330, 300, 80);
        // The count starts at "0 / 5".
        progress.text = "0 / 5";
        p.m_Progress = progress.transform;
        p.m_DragStartSlot = new System.Collections.Generic.List<RectTransform>();
        p.m_DragEndSlot = new System.Collections.Generic.List<RectTransform>();
        p.m_DragItemList = new System.Collections.Generic.List<RectTransform>();
        // End slots are images at y 120 and start slots are bare rects at y -250, both spaced 220
        // apart from x -440.
        for (int i = 0; i < TimetablePopup.CHIP_COUNT; i++)
        {
            p.m_DragEndSlot.Add(B.Img("slot" + (i + 1), c, -440 + 220 * i, 120, 180, 120).rectTransform);
            p.m_DragStartSlot.Add(B.Ui("start" + (i + 1), c, -440 + 220 * i, -250, 180, 120));
        }
        // This loop runs after the slots exist because chip i takes as its single target a
        // collider laid over end slot i's Image.
        for (int i = 0; i < TimetablePopup.CHIP_COUNT; i++)
        {
            // All chips start in one pile at (0, -60).
            CollisionTriggerTool chip = Level1Scene.UiTool("chip" + (i + 1), c, 0, -60, 160, 100, Level1Scene.UiTarget(p.m_DragEndSlot[i].GetComponent<Image>()));
            chip.onEnter.AddListener(p.OnItemHover);
            // Both the drag and the tool start disabled.
            chip.drager.enabled = false;
            chip.enabled = false;
            // Chips from index 3 on start at scale zero.
            if (i >= 3) chip.transform.localScale = Vector3.zero;
            // The cast holds because UiTool builds on B.Img, whose object has a RectTransform.
            p.m_DragItemList.Add((RectTransform)chip.transform);
        }
        return p.gameObject;
    }

    /// <summary>The notebook: the page (a UI-layer collider that keeps stickers), photo, frame, style, the sticker
    /// template under decoration, four tabs for the four icon contents, and the close.</summary>
    private static GameObject Note()
    {
        NotePopup p = Prefabs.Popup<NotePopup>("NotePopup");
        RectTransform c = p.container;
        Image page = B.Img("page", c, -200, 0, 700, 700);
        // The collider spans the whole 700 by 700 page.
        Level1Scene.UiTarget(page);
        page.gameObject.layer = LayerMask.NameToLayer("UI");
        p.photo = B.Img("photo", c, -300, 120, 300, 220);
        p.frame = B.Img("frame", c, -300, 120, 340, 260);
        p.stick = B.Img("stick", c, -50, -200, 200, 120);
        p.photo.gameObject.SetActive(false);
        p.frame.gameObject.SetActive(false);
        p.stick.gameObject.SetActive(false);
        // The decoration rect has the page's exact position and size, so stickers placed in it
        // line up over the page.
        p.decoration = B.Ui("decoration", c, -200, 0, 700, 700);
        Image sticker = B.Img("sticker", p.decoration, 100, -100, 120, 120);
        UGUIDrag drag = sticker.gameObject.AddComponent<UGUIDrag>();
        drag.dragTarget = sticker.transform;
        drag.releaseAutoBack = false;
        // The sticker stays hidden as a template.
        sticker.gameObject.SetActive(false);

        p.secondContent = B.Ui("secondContent", c, 450, 0, 200, 700);
        string[] names = { "Photo", "Frame", "Style", "Sticker" };
        Action<int>[] handlers = { p.OnClickPhoto, p.OnClickFrame, p.OnClickStyle, p.OnClickDecration };
        RectTransform[] contents = new RectTransform[4];
        Graphic[] buttons = new Graphic[5];
        for (int k = 0; k < 4; k++)
        {
            // Each content is named by its tab, lowercased with an "s" (e.g. "photos"). It hangs
            // from the popup itself rather than its container and waits at (2000, 2000), off the
            // canvas.
            RectTransform bar = contents[k] = B.Ui(names[k].ToLower() + "s", p.transform, 2000, 2000, 200, 700);
            ToggleGroup group = bar.gameObject.AddComponent<ToggleGroup>();
            for (int i = 0; i < 4; i++)
            {
                // Copies of i and handlers[k] are needed because a for-loop variable is shared by
                // all iterations; a lambda capturing k directly would see 4 after the loop and
                // index past the array.
                int index = i;
                Action<int> handler = handlers[k];
                Image img = B.Img("icon" + names[k] + (i + 1), bar, 0, 240 - 160 * i, 120, 120);
                Toggle toggle = img.gameObject.AddComponent<Toggle>();
                toggle.group = group;
                // The handler runs only when a toggle turns on, not when the group turns it off.
                toggle.onValueChanged.AddListener(on => { if (on) handler(index); });
                img.gameObject.AddComponent<UITouchScale>();
                // The fourth icon of each content is locked, with ids such as "lv2_photo4".
                Level1Scene.Icon(img.gameObject, i == 3, "lv2_" + names[k].ToLower() + (i + 1));
            }
            bar.gameObject.SetActive(false);
            RectTransform content = bar;
            // Tabs stack at x 250 from y 240, down by 160; each opens its own content.
            buttons[k] = Prefabs.Button(p, "tab" + names[k], 250, 240 - 160 * k, () => p.ShowSecondBar(content), 100, 100);
        }
        p.content1 = contents[0];
        p.content2 = contents[1];
        p.content3 = contents[2];
        p.content4 = contents[3];
        // The photo content also serves as the default.
        p.defaultContent = contents[0];
        // The close fills the last slot, so animDisables lists all four tabs and the close.
        buttons[4] = Prefabs.Button(p, "BtnClose", 560, 400, p.Close, 80, 80);
        p.animDisables = buttons;
        return p.gameObject;
    }
}
