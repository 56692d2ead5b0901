/*
 * Builds the four main scenes out of code and wires each built object into the field of the page
 * manager that uses it. Register gives each builder a scene name with the engine. Page, Skeleton
 * and Anchored are helpers that the builders share: Page adds the page's manager component with
 * its music and four particles, Skeleton places a Spine animation, and Anchored pins a UI element
 * to a point of its parent. In each builder the world objects come first, then the canvas, then
 * the buttons and text on it.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The builders of the scenes LaunchPage, HomePage, StoryPage and MapPage.</summary>
public static class MainScenes
{
    public static void Register()
    {
        Engine.RegisterScene("LaunchPage", Launch);
        Engine.RegisterScene("HomePage", Home);
        Engine.RegisterScene("StoryPage", Story);
        Engine.RegisterScene("MapPage", Map);
    }

    /// <summary>The page's shared parts: bgMusic and the four particles GamePageManager holds.</summary>
    public static T Page<T>(string name, string music) where T : GamePageManager
    {
        // The name given is used both for the page object and, in each caller, as the name of the
        // manager type that is added to it.
        T page = B.Go(name).AddComponent<T>();
        // music is a Resources path such as "Home/bg"; when no AudioClip is at that path, Load
        // returns null and bgMusic stays null.
        page.bgMusic = Resources.Load<AudioClip>(music);
        page.quanpingParticle = B.Particle("quanpingParticle", page.transform);
        page.quanpingsmallParticle = B.Particle("quanpingsmallParticle", page.transform);
        page.togetherParticle = B.Particle("togetherParticle", page.transform);
        page.levelfinishParticle = B.Particle("levelfinishParticle", page.transform);
        return page;
    }

    public static SkeletonAnimation Skeleton(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject g = B.Go(name, parent);
        // When parent is null the local position is the world position, so Home's Logo sits at (0,
        // 2) in the world.
        g.transform.localPosition = new Vector3(x, y, 0);
        SkeletonAnimation s = g.AddComponent<SkeletonAnimation>();
        s.skeletonDataAsset = new SkeletonDataAsset();
        return s;
    }

    /// <summary>Anchors a UI element to a point of its parent (0..1 each way) and places it relative to it.</summary>
    public static RectTransform Anchored(Transform t, float ax, float ay, float x, float y)
    {
        // The cast throws InvalidCastException when t has a plain Transform, so only UI elements
        // can be passed.
        RectTransform rt = (RectTransform)t;
        // Because both anchors are the same point, the element keeps its own size rather than
        // stretching; ax 0, ay 1 is the parent's top-left corner.
        rt.anchorMin = rt.anchorMax = new Vector2(ax, ay);
        // The offset is measured from that anchor point, with y growing upward: the Home button at
        // (0, 1, 90, 100) ends up 90 right of and 100 above the top-left corner.
        rt.anchoredPosition = new Vector2(x, y);
        return rt;
    }

    private static void Launch()
    {
        B.Camera();
        RectTransform canvas = B.Canvas();
        LaunchPageManager launch = B.Go("LaunchPageManager").AddComponent<LaunchPageManager>();
        // Each chained assignment gives all three platform fields of one product the same string,
        // so the ids are the same on every store.
        launch.ios_full_version = launch.gp_full_version = launch.amazon_full_version = "full_version";
        launch.ios_all_content = launch.gp_all_content = launch.amazon_all_content = "all_content";
        launch.ios_all_level = launch.gp_all_level = launch.amazon_all_level = "all_level";
        launch.ios_no_ads = launch.gp_no_ads = launch.amazon_no_ads = "no_ads";
        B.Img("Logo", canvas, 0, 0, 400, 400).gameObject.AddComponent<LogoController>();
    }

    private static RawImage RawButton(string name, Transform parent, float x, float y, System.Action onClick)
    {
        RawImage img = B.Raw(name, parent, x, y, 150, 150);
        Button b = img.gameObject.AddComponent<Button>();
        // A null onClick adds no listener, which is how Arrow and Store are built; the lambda
        // wraps the Action because onClick takes a UnityAction.
        if (onClick != null) b.onClick.AddListener(() => onClick());
        img.gameObject.AddComponent<UITouchScale>();
        return img;
    }

    private static void Home()
    {
        B.Camera();
        HomePageManager home = Page<HomePageManager>("HomePageManager", "Home/bg");
        home.Logo = Skeleton("Logo", null, 0, 2);
        home.StartPage = Skeleton("StartPage", null);
        home.Standby = Skeleton("Standby", null, 0, -1);
        RectTransform canvas = B.Canvas();
        // The three top-left buttons sit 180 apart (-860, -680, -500) at y 460, and Store at x 860
        // mirrors Privacy.
        home.btnPrivacy = RawButton("Privacy", canvas, -860, 460, home.OnClickPrivacy);
        home.btnReset = RawButton("Reset", canvas, -680, 460, home.OnClickReset);
        home.btnRateUs = RawButton("RateUs", canvas, -500, 460, home.OnClickRateus);
        home.btnPlay = RawButton("Play", canvas, 0, -300, home.OnClickPlay);
        // Play is the only button whose touch-scale base is set to half size here.
        home.btnPlay.GetComponent<UITouchScale>().baseScale = Vector3.one * 0.5f;
        B.Go("PlayParticle", home.btnPlay.transform, typeof(ParticleSystem), typeof(Particle2DUGUI));
        home.btnArrow = RawButton("Arrow", canvas, 300, -300, null);
        home.btnStore = RawButton("Store", canvas, 860, 460, null);
        home.privacyUrl = "https://example.com/privacy";
        home.ShowUI = B.Go("ShowUI", canvas).AddComponent<Animation>();
    }

    private static void Story()
    {
        B.Camera();
        StoryPageManager story = Page<StoryPageManager>("StoryPageManager", "Story/bg");
        story.gameView = B.Go("gameView").transform;
        // page2 and page3 start 15 units to the right of page1's x, under the same gameView
        // parent.
        story.page1 = Skeleton("page1", story.gameView, 0, -10);
        story.page2 = Skeleton("page2", story.gameView, 15, -3.27f);
        story.page3 = Skeleton("page3", story.gameView, 15, -2.58f);
        story.page1Mat = new Material((Shader)null);
        story.page2Mat = new Material((Shader)null);
        story.page3Mat = new Material((Shader)null);
        RectTransform canvas = B.Canvas();
        story.txtInfo = B.Txt("txtInfo", canvas, 0, 0, 1200);
        story.txtTop = B.Txt("txtTop", canvas, 0, 420, 1600);
        story.btnSkip = B.Btn("Skip", canvas, 820, -420, story.OnClickSkip).GetComponent<Image>();
        // Skip is built hidden.
        story.btnSkip.gameObject.SetActive(false);
    }

    private static void Map()
    {
        Camera camera = B.Camera();
        MapPageManager map = Page<MapPageManager>("MapPageManager", "Map/bg");
        B.Go("SpriteLayerInputManager").AddComponent<SpriteLayerInputManager>();

        MapPageViewController view = B.Go("container").AddComponent<MapPageViewController>();
        view.container = view.transform;
        view.mapStatusGray = Resources.Load<Sprite>("Map/gray");
        view.mapStatusUnlocked = Resources.Load<Sprite>("Map/unlocked");
        view.mapStatusCurrent = Resources.Load<Sprite>("Map/current");
        view.mapStatusClick = Resources.Load<Sprite>("Map/click");
        view.langan = B.Spr("langan", view.transform, -6, -3).transform;
        view.roadLvs = B.Go("roadLvs", view.transform).transform;
        for (int i = 1; i <= 6; i++)
        {
            // Node x is -7.5 + 2.2·i, so L1 is at -5.3 and L6 at 5.7; odd nodes sit at y -1 and
            // even ones at y 1, which gives a zigzag road.
            SpriteRenderer node = B.Spr("L" + i, view.roadLvs, -7.5f + i * 2.2f, i % 2 == 0 ? 1 : -1, true);
            // The nodes start with their Collider2D turned off, so they take no clicks once built.
            node.GetComponent<Collider2D>().enabled = false;
            // Each node gets a particle anchor 0.5 above its centre.
            B.Go("particlePos", node.transform).transform.localPosition = new Vector3(0, 0.5f, 0);
        }
        view.sign = B.Spr("sign", view.transform).transform;
        view.Corner = B.Go("Corner", view.transform).transform;
        B.Spr("Shop", view.transform, 7.5f, -4, true);
        SpriteRenderer cloud = B.Spr("Cloud", view.transform, -4, 4, true);
        // cloudParticle must be created before cloudBody, because GetChild(0) further down takes
        // the cloud's first child as the particle's object.
        B.Go("cloudParticle", cloud.transform);
        B.Spr("cloudBody", cloud.transform);
        MoveObjInScreen move = cloud.gameObject.AddComponent<MoveObjInScreen>();
        move.mainCamera = camera;
        move.Speed = 0.3f;
        // The cloud drifts along +x at speed 0.3.
        move.Direct = new Vector3(1, 0, 0);
        move.particle = cloud.transform.GetChild(0).gameObject.AddComponent<ParticleSystem>();
        map.viewController = view;

        RectTransform canvas = B.Canvas();
        MapUIController ui = canvas.gameObject.AddComponent<MapUIController>();
        ui.btnHome = Anchored(B.Btn("Home", canvas, 0, 0, null).transform, 0, 1, 90, 100);
        ui.btnMoregame = Anchored(B.Btn("MoreGame", canvas, 0, 0, null).transform, 0, 1, 230, 100);
        ui.btnSound = B.Img("Sound", canvas).gameObject.AddComponent<Toggle>();
        // Sound is pinned to the top-right corner, 90 left of it and 100 above it.
        Anchored(ui.btnSound.transform, 1, 1, -90, 100);
        ui.btnSound.gameObject.AddComponent<UITouchScale>();
        // Store is pinned to the middle of the left edge, 100 units to the left of it.
        ui.btnStore = Anchored(B.Btn("Store", canvas, 0, 0, null).transform, 0, 0.5f, -100, 0);
        map.uiController = ui;
    }
}
