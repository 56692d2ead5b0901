using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 14: the parts scenes place, and the parts no line of the game reaches, used as a scene would.</summary>
public class PartsTests : IDisposable
{
    private readonly StringWriter m_Out = new StringWriter();

    /// <summary>A part that throws on the stand-in fails its test, even where the engine carries on.</summary>
    public void Dispose() => Assert.Empty(Engine.Errors);

    /// <summary>An empty scene with a camera: the engine stand-in alone, the game's prefabs registered.</summary>
    private void Scene()
    {
        Engine.Output = m_Out;
        Scenes.RegisterAll();
        Engine.Reset(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        B.Camera();
        Engine.Step();
    }

    private bool Saw(string line) => m_Out.ToString().Split('\n').Any(l => l.TrimEnd('\r') == line);

    private static Vector2 Screen(float x, float y) => new Vector2(x * 100 + 960, y * 100 + 540);

    /// <summary>Presses (or keeps pressing) through the world points, a frame each.</summary>
    private static void Move(params Vector2[] world)
    {
        foreach (Vector2 w in world) { Engine.SetPointer(true, Screen(w.x, w.y)); Engine.Step(); }
    }

    private static void Release()
    {
        Engine.SetPointer(false, Engine.PointerPosition);
        Engine.Step();
    }

    private static SpriteDrag Drager(string name, float x)
    {
        SpriteRenderer sr = B.Spr(name, null, x, 0, true);
        return sr.gameObject.AddComponent<SpriteDrag>();
    }

    private static ScribbleCheckData Points(GameObject on, float grid, params float[] xs)
    {
        ScribbleCheckData data = on.AddComponent<ScribbleCheckData>();
        data.checkPoints = xs.Select(x => new Vector2(x, 0)).ToList();
        data.gridSize = new Vector2(grid, grid);
        return data;
    }

    [Fact]
    public void CameraShakeJittersUntilStoppedThenReturns()
    {
        Scene();
        CameraShake shake = Camera.main.gameObject.AddComponent<CameraShake>();
        shake.shake_intensity = 0.5f;
        shake.shake_decay = 0.01f;
        Engine.Step();
        shake.Shake();
        Engine.Run(0.2f);
        Assert.NotEqual(new Vector3(0, 0, -10), shake.transform.position);
        shake.StopShake();
        Engine.Step();
        Assert.Equal(new Vector3(0, 0, -10), shake.transform.position);
    }

    [Fact]
    public void ScenesBlackBlockPlaysItsInAndOutClips()
    {
        Scene();
        Animation anim = B.Go("ScenesBlackBlock", null, typeof(Animation), typeof(ScenesBlackBlock)).GetComponent<Animation>();
        ScenesBlackBlock.Instance.BalckIn();
        Assert.True(anim.IsPlaying("ScenesBlackBlockIn"));
        ScenesBlackBlock.Instance.BalckOut();
        Assert.True(anim.IsPlaying("ScenesBlackBlockOut"));
    }

    [Fact]
    public void RectangeMeshBreaksIntoTilesAndReassembles()
    {
        Scene();
        GameObject g = B.Go("Glass", null, typeof(MeshFilter), typeof(BoxCollider2D));
        RectangeMesh mesh = g.AddComponent<RectangeMesh>();
        mesh.MoveTime = 0.5f;
        Engine.Step();
        Vector3[] rest = g.GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(600, rest.Length);
        mesh.PlayEffect();
        Engine.Run(0.5f);
        Assert.False(g.GetComponent<BoxCollider2D>().enabled);
        Assert.NotEqual(rest, g.GetComponent<MeshFilter>().mesh.vertices);
        Engine.Run(1f);
        Assert.True(g.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(rest, g.GetComponent<MeshFilter>().mesh.vertices);
    }

    [Fact]
    public void SpriteFoamToolFoamsTheZoneThenCompletesAndRinsesOff()
    {
        Scene();
        SpriteFoamTool foam = Drager("Sponge", -3).gameObject.AddComponent<SpriteFoamTool>();
        foam.foamAddContainer = B.Go("foams").transform;
        foam.foamPrefab = B.Spr("foam", null, 20, 20).transform;
        foam.checkData = Points(foam.foamAddContainer.gameObject, 50, 0, 1, 2);
        int completed = 0;
        foam.onComplete = () => completed++;
        Engine.Step();
        Move(new Vector2(-3, 0), new Vector2(0, 0), new Vector2(1, 0));
        Assert.Equal(2, foam.foamAddContainer.childCount);
        Assert.Equal(0, completed);
        Move(new Vector2(2, 0));
        Release();
        Engine.Run(0.5f);
        Assert.Equal(3, foam.foamAddContainer.childCount);
        Assert.Equal(1, completed);
        Assert.Equal(new Vector3(-3, 0, 0), foam.transform.position);
        foam.RemoveFoam(new Vector3(1, 0, 0), 5);
        Engine.Run(0.5f);
        Assert.True(foam.IsCleanOver());
        Assert.Equal(0, foam.foamAddContainer.childCount);
    }

    [Fact]
    public void SpriteScribbleToolPaintsUntilEveryPainterIsCovered()
    {
        Scene();
        SpriteRenderer board = B.Spr("Board", null, 0, 0);
        RenderTexturePainter painter = board.gameObject.AddComponent<RenderTexturePainter>();
        board.gameObject.AddComponent<PaintCompleteChecker>().checkData = Points(board.gameObject, 20, -0.3f, 0, 0.3f);
        SpriteScribbleTool pen = Drager("Crayon", -3).gameObject.AddComponent<SpriteScribbleTool>();
        pen.painters = new[] { painter };
        bool done = false;
        pen.onComplete = () => done = true;
        Engine.Step();
        Move(new Vector2(-3, 0), new Vector2(-0.4f, 0), new Vector2(0.1f, 0));
        Texture2D canvas = (Texture2D)painter.canvasMat.mainTexture;
        Assert.Equal(1f, canvas.GetPixel(50, 50).a);
        Assert.Equal(0f, canvas.GetPixel(95, 50).a);
        Assert.False(done);
        Move(new Vector2(0.4f, 0));
        Assert.True(done);
        Release();
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(-3, 0, 0), pen.transform.position);
    }

    [Fact]
    public void MoveCleanSpriteToolIsALockedToolUntilUnlocked()
    {
        Scene();
        RectTransform canvas = B.Canvas();
        MoveCleanSpriteTool tool = B.Img("Sponge", canvas).gameObject.AddComponent<MoveCleanSpriteTool>();
        tool.lockType = BaseTool.LockType.Video;
        tool.id = "sponge";
        tool.lockIcon = B.Img("lock", tool.transform, 0, 0, 40, 40).gameObject;
        tool.lockIcon.GetComponent<Image>().raycastTarget = false;
        tool.targetSprite = new[] { B.Spr("dirt", null, 2, 0) };
        Engine.Step();
        Assert.True(tool.lockIcon.activeSelf);
        Tap(0, 0);
        Assert.True(Saw("[popup] IapPopUp"));
        Assert.Equal(IapPopUp.IapShopType.Full_Level, IapPopUp.Instance.shopType);
        tool.Unlock();
        Assert.False(tool.lockIcon.activeSelf);
    }

    private static void Tap(float x, float y)
    {
        Engine.SetPointer(true, Screen(x, y));
        Engine.Step();
        Engine.SetPointer(false, Screen(x, y));
        Engine.Step();
    }

    /// <summary>A popup prefab the way the game would have it, opened by name and shown.</summary>
    private static T ShowPopup<T>(string name, string[] sprites, Action<T> build) where T : BasePopUp
    {
        Engine.RegisterPrefab(name, () =>
        {
            T p = Prefabs.Popup<T>(name);
            p.preLoadTextures = sprites.Select(s => new BasePageManager.Asset { folder = BasePageManager.AssetPath.StreamingAssets, path = s }).ToArray();
            build(p);
            return p.gameObject;
        }, true);
        T popup = BasePopUp.Show<T>(name);
        Engine.Run(1.2f);
        return popup;
    }

    [Fact]
    public void RingSelectPopupTellsWhichPlaceWasChosen()
    {
        Scene();
        RingSelectPopupController.ClickItem? chosen = null;
        RingSelectPopupController popup = ShowPopup<RingSelectPopupController>("RingSelectPopup",
            new[] { "comm/box/bg.png", "Level1/ringpopup/text.png", "Level1/ringpopup/ontableBtn.png", "Level1/ringpopup/underBed.png" }, p =>
            {
                p.bg = B.Img("bg", p.container, 0, 0, 1000, 700);
                p.bg.raycastTarget = false;
                p.txt = B.Img("txt", p.container, 0, 250, 600, 100);
                p.onTable = Prefabs.Button(p, "onTable", -250, -100, p.OnClickOnTable, 300, 200).GetComponent<Button>();
                p.underBed = Prefabs.Button(p, "underBed", 250, -100, p.OnClickUnderBed, 300, 200).GetComponent<Button>();
                p.animDisables = new Graphic[] { p.onTable.GetComponent<Image>(), p.underBed.GetComponent<Image>() };
            });
        Assert.Same(popup.loadedSprite["Level1/ringpopup/underBed.png"], popup.underBed.GetComponent<Image>().sprite);
        popup.onCloseEvent.AddListener(() => chosen = popup.currentClickItem);
        Tap(2.5f, -1);
        Engine.Run(2f);
        Assert.Equal(RingSelectPopupController.ClickItem.UnderBed, chosen);
        Assert.True(popup == null);
    }

    [Fact]
    public void UnderBedPopupShowsThePictureAndCloses()
    {
        Scene();
        UnderBedPopupController popup = ShowPopup<UnderBedPopupController>("UnderBedPopup", new[] { "Level1/underBedPic.png" }, p =>
        {
            p.bg = B.Img("bg", p.container, 0, 0, 1000, 700);
            p.animDisables = new Graphic[] { Prefabs.Button(p, "BtnClose", 500, 300, p.Close) };
        });
        Assert.Same(popup.loadedSprite["Level1/underBedPic.png"], popup.bg.sprite);
        Tap(5, 3);
        Engine.Run(2f);
        Assert.True(Saw("[popup-close] UnderBedPopup"));
    }

    /// <summary>Level 3 open (its scene lock still asking): the page these popups reach through MakeupPageManager.Instance.</summary>
    private static Play Level3() => new Play(new System.Collections.Generic.Dictionary<string, int> { ["UnlockMapLevel"] = 3, ["CurrentLv"] = 3 })
        .ToMap().Do("tap L3", "wait 6");

    /// <summary>Pieces under top that fly to the same-named points under bottom; dragged onto their slot under slots they call hover.</summary>
    private static Image[] Pieces(BasePopUp p, Transform slots, Transform top, Transform bottom, UnityEngine.Events.UnityAction<CollisionTriggerTool> hover, int count)
    {
        Image[] pieces = new Image[count];
        for (int i = 0; i < count; i++)
        {
            string name = "piece" + i;
            BoxCollider2D slot = B.Ui(name, slots, -150 + i * 300, 150).gameObject.AddComponent<BoxCollider2D>();
            slot.size = new Vector2(100, 100);
            B.Ui(name, bottom, -150 + i * 300, -250);
            pieces[i] = B.Img(name, top, -150 + i * 300, 150);
            UGUIDrag drag = pieces[i].gameObject.AddComponent<UGUIDrag>();
            drag.dragTarget = pieces[i].transform;
            CollisionTriggerTool tool = pieces[i].gameObject.AddComponent<CollisionTriggerTool>();
            tool.drager = drag;
            tool.colliders = new Collider2D[] { slot };
            tool.onEnter.AddListener(hover);
        }
        return pieces;
    }

    private static Image Picture(string name, BasePopUp p)
    {
        Image img = B.Img(name, p.container, 0, 0, 600, 400);
        img.raycastTarget = false;
        return img;
    }

    private static string[] Sprites(string folder, params string[] names) => names.Select(n => folder + n + ".png").ToArray();

    [Fact]
    public void RingPopupPiecesDraggedHomeRebuildTheRing()
    {
        Play play = Level3();
        RingPopupController ring = ShowPopup<RingPopupController>("RingPopup", Sprites("Level1/ringpopup/", "r-1", "r-2", "r-3", "r-4", "r-5", "Ring", "Bg", "wire"), p =>
        {
            p.bg = Picture("bg", p);
            p.ring = Picture("ring", p);
            p.wire = Picture("wire", p);
            p.topPartsPoints = B.Ui("topPartsPoints", p.container);
            p.topParts = B.Ui("topParts", p.container);
            p.bottomPartsPoints = B.Ui("bottomPartsPoints", p.container);
            Image[] pieces = Pieces(p, p.topPartsPoints, p.topParts, p.bottomPartsPoints, p.OnPartHover, 2);
            (p.part1, p.part2, p.part3, p.part4, p.part5) = (pieces[0], pieces[1], Picture("p3", p), Picture("p4", p), Picture("p5", p));
            p.proBar = B.Go("proBar", p.container).AddComponent<ProgressBar>();
            p.proBar.bar = Picture("bar", p);
        });
        play.Do("wait 2.5", "drag topParts/piece0 topPartsPoints/piece0", "wait 3");
        Assert.Equal(0.5f, ring.proBar.progress);
        Assert.True(MakeupPageManager.Instance.togetherParticle.isPlaying);
        play.Do("drag topParts/piece1 topPartsPoints/piece1", "wait 3");
        Assert.Equal(1f, ring.proBar.progress);
        Assert.True(ring.ring == null);
        play.Do("wait 4");
        Assert.True(ring.isComplete);
        Assert.True(MakeupPageManager.Instance.ringParticle.isPlaying);
        ring.ShowOnElla();
        play.Do("wait 1.5");
        Assert.True(play.Saw("[popup-close] RingPopup"));
    }

    [Fact]
    public void FacemaskPopupClosesOnceEveryPieceIsBack()
    {
        Play play = Level3();
        MakeupFacemaskController mask = ShowPopup<MakeupFacemaskController>("FacemaskPopup",
            Sprites("Level1/facemaskpopup/", "bfeatjer", "pfeather", "mask_02", "mask_03", "mask_00", "mask_01", "diamond", "mask", "masklight"), p =>
            {
                p.mask1 = Picture("mask1", p);
                p.maskLight = Picture("maskLight", p);
                p.topPartsPoints = B.Ui("topPartsPoints", p.container);
                p.topParts = B.Ui("topParts", p.container);
                p.bottomPartsPoints = B.Ui("bottomPartsPoints", p.container);
                Image[] pieces = Pieces(p, p.topPartsPoints, p.topParts, p.bottomPartsPoints, p.OnPartHover, 2);
                (p.part1, p.part2, p.part3, p.part4, p.part5, p.part6, p.part7) =
                    (pieces[0], pieces[1], Picture("p3", p), Picture("p4", p), Picture("p5", p), Picture("p6", p), Picture("p7", p));
            });
        play.Do("wait 2.5", "drag topParts/piece0 topPartsPoints/piece0", "wait 3");
        Assert.False(play.Saw("[popup-close] FacemaskPopup"));
        play.Do("drag topParts/piece1 topPartsPoints/piece1", "wait 8");
        Assert.True(MakeupPageManager.Instance.quanpingsmallParticle.isPlaying);
        Assert.True(play.Saw("[popup-close] FacemaskPopup"));
    }
}
