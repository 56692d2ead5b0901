/*
 * Builds the Level5 spa scene and its two popups. Build places the girl's sprites in one
 * container, reuses Level4Scene.Bar for the bar and corner buttons, then wires five tools, each to
 * the collider of one or two sprites; the story controller with its dialogue and a next-story
 * screen are built after them and left inactive. The popups share PopupTool and Target, invisible
 * boxes with colliders that one dragged tool reacts to.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The builders of scene Level5 and the popups it opens.</summary>
public static class Level5Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level5", Build);
        // This key is the name Build gives ui.checkListPrefabName.
        Engine.RegisterPrefab("Level5CheckList", () => Prefabs.CheckList("Level5CheckList"), true);
        Engine.RegisterPrefab("Leve5FacePopup", FacePopup, true);
        Engine.RegisterPrefab("FixUmbrella", FixUmbrella, true);
    }

    private static void Build()
    {
        B.Camera();
        SpaPageManager page = MainScenes.Page<SpaPageManager>("SpaPageManager", "Level5/bg");
        page.NextStoryBgm = Resources.Load<AudioClip>("nextStory/bgm");

        Level5GameViewController view = B.Go("gameView").AddComponent<Level5GameViewController>();
        page.viewController = view;
        Transform c = view.container = B.Go("container", view.transform).transform;
        RectTransform canvas = B.Canvas();
        Level5UIController ui = canvas.gameObject.AddComponent<Level5UIController>();
        page.uiController = ui;
        ui.girl = B.Spr("girl", c, 0.3f, 0).gameObject.AddComponent<Animator>();
        ui.hairB1 = B.Spr("hairB1", c, 0.3f, 2.5f).gameObject;
        ui.hairF1 = B.Spr("hairF1", c, 0.3f, 2.5f).gameObject;
        ui.hairB2 = B.Spr("hairB2", c, 0.3f, 2.5f).gameObject;
        ui.hairF2 = B.Spr("hairF2", c, 0.3f, 2.5f).gameObject;
        // The second hair variants start hidden.
        ui.hairB2.SetActive(false);
        ui.hairF2.SetActive(false);
        // The tools below take their Collider2D from sprites built with the final true argument.
        ui.hairWater = B.Spr("hairWater", c, 0.31f, 2.47f, true);
        SpriteRenderer face = B.Spr("face", c, 0.3f, 1.5f, true);
        ui.tool3Water = B.Spr("tool3Water", c, 0.41f, -0.91f, true);
        SpriteRenderer left = B.Spr("left", c, -0.2f, -3.47f, true), right = B.Spr("right", c, 0.8f, -3.47f, true);
        SpriteRenderer umbrella = B.Spr("umbrella", c, 3.5f, -1, true);
        ui.lineRender = B.Go("line", c).AddComponent<LineRenderer>();
        ui.lineRender.gameObject.SetActive(false);

        ui.checkListPrefabName = "Level5CheckList";
        // Bar has to run before the tools, because it creates ui.firstBar that they are placed in.
        Level4Scene.Bar(ui, canvas);
        // The dryer blows while dragged; its 200 contacts are counted frame by frame.
        CollisionTriggerTool dryer = Level1Scene.UiTool("Tool1", ui.firstBar, 0, 340, 140, 140, ui.hairWater.GetComponent<Collider2D>());
        ParticleSystem wind = B.Particle("wind", dryer.transform);
        // The wind starts when the drag begins and is stopped by both the end of the drag and
        // onToolEnd.
        dryer.onBeginDrag.AddListener(t => ui.Tool1Start(wind));
        dryer.onEndDrag.AddListener(t => ui.Tool1End(wind));
        dryer.onToolEnd.AddListener(() => ui.Tool1End(wind));
        dryer.onStay.AddListener(ui.Tool1InCollidder);
        // Tools stand 170 apart from y 340 to -340.
        Level1Scene.UiTool("Tool2", ui.firstBar, 0, 170, 140, 140, face.GetComponent<Collider2D>()).onEnter.AddListener(ui.Tool2InCollidder);
        CollisionTriggerTool tool3 = Level1Scene.UiTool("Tool3", ui.firstBar, 0, 0, 140, 140, ui.tool3Water.GetComponent<Collider2D>());
        Level1Scene.Lock(tool3, IapPopUp.IapShopType.Full_Level, "level5_tool3");
        tool3.onStay.AddListener(ui.Tool3InCollidder);
        // The brush targets both leg sprites; beginning its drag zooms the view in.
        CollisionTriggerTool brush = Level1Scene.UiTool("Tool4", ui.firstBar, 0, -170, 140, 140, left.GetComponent<Collider2D>(), right.GetComponent<Collider2D>());
        brush.onBeginDrag.AddListener(t => view.OnTool4ZoomIn());
        brush.onStay.AddListener(ui.OnTool4Complete);
        Level1Scene.UiTool("Tool5", ui.firstBar, 0, -340, 140, 140, umbrella.GetComponent<Collider2D>()).onEnter.AddListener(ui.OnTool5InCollision);

        // The story after the five steps: its textures, the skeleton, the dialogue and the skip.
        SpaPageStoryController story = B.Go("story").AddComponent<SpaPageStoryController>();
        page.storyController = story;
        story.storyMat = new Material((Shader)null);
        story.SleepMat1 = new Material((Shader)null);
        // Two textures from StreamingAssets are listed for preloading through Texture.
        story.preLoadTextures = new[] { Texture("Level_Spa/sleep.png"), Texture("Level_Spa/LV6.png") };
        story.anim = MainScenes.Skeleton("anim", story.transform);
        story.talkUIController = Level4Scene.Talk(canvas);
        Image skip = B.Img("Skip", canvas, 820, -440, 120, 120);
        skip.gameObject.AddComponent<Button>().onClick.AddListener(story.OnClickSkip);
        story.btnSkip = skip.transform;
        // The skip button starts at scale zero, and the whole story object inactive.
        story.btnSkip.localScale = Vector3.zero;
        story.gameObject.SetActive(false);

        page.nextStory = B.Ui("nextStory", canvas, 0, 0, 1920, 1080);
        // The next-story background is white at alpha 0, and the screen starts inactive.
        B.Img("Bg", page.nextStory, 0, 0, 1920, 1080).color = new Color(1, 1, 1, 0);
        B.Txt("text", page.nextStory, 0, 0, 1400);
        page.nextStory.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a StreamingAssets Texture2D asset entry for the given path.
    /// </summary>
    private static BasePageManager.Asset Texture(string path) => new BasePageManager.Asset
    {
        folder = BasePageManager.AssetPath.StreamingAssets, type = BasePageManager.AssetType.Texture2D, path = path,
    };

    /// <summary>A popup's tool: dragged in its container onto the targets.</summary>
    private static CollisionTriggerTool PopupTool(BasePopUp p, string name, params Collider2D[] targets)
    {
        CollisionTriggerTool tool = Level1Scene.UiTool(name, p.container, 0, -330, 140, 140, targets);
        // animDisables is set to this tool's image alone; a second call on the same popup would
        // replace it.
        p.animDisables = new Graphic[] { tool.GetComponent<Image>() };
        return tool;
    }

    /// <summary>A UI target: an image whose collider covers its rectangle.</summary>
    private static Image Target(string name, Transform parent, float x, float y, float w, float h, float alpha)
    {
        Image img = B.Img(name, parent, x, y, w, h);
        // Alpha is applied to white, so 0 gives an invisible image whose collider is unaffected.
        img.color = new Color(1, 1, 1, alpha);
        img.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return img;
    }

    private static GameObject FacePopup()
    {
        global::FacePopup p = Prefabs.Popup<global::FacePopup>("Leve5FacePopup");
        Transform c = p.container;
        // UGUI draws later siblings on top, so the back hair goes first, then zang and yushui,
        // then the front hair.
        p.hair1b = B.Img("hair1b", c, 0, 200, 500, 300).gameObject;
        p.hair2b = B.Img("hair2b", c, 0, 200, 500, 300).gameObject;
        p.zang = B.Img("zang", c, 0, 50, 400, 300);
        p.yushui = B.Img("yushui", c, 0, 50, 400, 300).gameObject;
        p.hair1f = B.Img("hair1f", c, 0, 250, 500, 200).gameObject;
        p.hair2f = B.Img("hair2f", c, 0, 250, 500, 200).gameObject;
        p.hair2b.SetActive(false);
        p.hair2f.SetActive(false);
        p.yushui.SetActive(false);
        p.wuzi2 = Resources.Load<Sprite>("Level5/wuzi2");
        // Both targets are transparent 120 by 120 boxes 150 either side of the centre, wuzi1 on
        // the right.
        Collider2D right = Target("wuzi1", c, 150, 50, 120, 120, 0).GetComponent<Collider2D>();
        Collider2D left = Target("wuzi2", c, -150, 50, 120, 120, 0).GetComponent<Collider2D>();
        // The towel reacts through onStay while it is held over either target.
        PopupTool(p, "Towel", right, left).onStay.AddListener(p.OnToolTrigger);
        return p.gameObject;
    }

    private static GameObject FixUmbrella()
    {
        global::FixUmbrella p = Prefabs.Popup<global::FixUmbrella>("FixUmbrella");
        Collider2D[] tears = new Collider2D[4];
        GameObject[] tips = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Tears tear1..tear4: even i on the left at x -350, odd on the right at 350; i 0 and 1
            // at y 200, i 2 and 3 at y -50.
            Image tear = Target("tear" + (i + 1), p.container, i % 2 == 0 ? -350 : 350, i < 2 ? 200 : -50, 150, 100, 0);
            tears[i] = tear.GetComponent<Collider2D>();
            // The needle's way along the tear, point by point.
            Transform pos = B.Ui("Pos", tear.transform, 0, 0, 0, 0);
            // Points p1, p2 and p3 at x -50, 0 and 50 across the tear's centre.
            for (int k = 0; k < 3; k++) B.Ui("p" + (k + 1), pos, -50 + 50 * k, 0, 0, 0);
            tips[i] = B.Img("tip" + (i + 1), tear.transform, 0, 70, 50, 50).gameObject;
            // Each tip sits 70 above its tear, ignores raycasts and starts hidden.
            tips[i].GetComponent<Image>().raycastTarget = false;
            tips[i].SetActive(false);
        }
        CollisionTriggerTool needle = PopupTool(p, "Needle", tears);
        // The needle gets the four tips in the same order as the four tears.
        needle.draggingTips = tips;
        needle.onEnter.AddListener(p.OnToolInCollision);
        return p.gameObject;
    }
}
