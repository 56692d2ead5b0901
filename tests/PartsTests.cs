/*
 * Tests single components in two ways. Some drive the full game through Play into a level and then
 * open a hand-built popup there. Others call Scene to start a bare engine with only a camera and
 * build their objects with the B helpers. In the bare scenes, Screen turns world units into pixels
 * at 100 per unit around the screen point (960, 540). Tap, Move and Engine.Run advance frames
 * directly, and Saw searches the engine output captured in m_Out. ShowPopup registers a prefab
 * factory, fills in the popup's textures and fields, shows it and waits for it to open. Dispose
 * runs after every test and fails it if the engine recorded errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The parts scenes place, in the player; the parts no line of the game reaches, used as a scene would.</summary>
public class PartsTests : IDisposable
{
    /// <summary>
    /// Only Scene sends engine output here. Tests that use Play read their lines through Play
    /// instead.
    /// </summary>
    private readonly StringWriter m_Out = new StringWriter();

    // A part that throws on the stand-in fails its test, even where the engine carries on.
    public void Dispose() => Assert.Empty(Engine.Errors);

    /// <summary>
    /// Output is redirected before the engine is reset, so nothing logged during setup is lost. The
    /// final Step lets the new camera start before the test adds objects.
    /// </summary>
    private void Scene()
    {
        Engine.Output = m_Out;
        Scenes.RegisterAll();
        Engine.Reset(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        B.Camera();
        Engine.Step();
    }

    /// <summary>
    /// Compares whole lines exactly after splitting on newlines, so a partial match does not count.
    /// </summary>
    private bool Saw(string line) => m_Out.ToString().Split('\n').Contains(line);
    /// <summary>
    /// For example, world point (2, 0) becomes pixel (1160, 540), and (2.5, -1) becomes (1210,
    /// 440).
    /// </summary>
    private static Vector2 Screen(float x, float y) => new Vector2(x * 100 + 960, y * 100 + 540);

    // Presses (or keeps pressing) through the world points, a frame each.
    private static void Move(params float[] xs)
    {
        // The pointer stays down between calls, so consecutive Moves continue one drag. Nothing
        // here releases it.
        foreach (float x in xs) { Engine.SetPointer(true, Screen(x, 0)); Engine.Step(); }
    }

    private static void Tap(float x, float y)
    {
        Engine.SetPointer(true, Screen(x, y));
        Engine.Step();
        Engine.SetPointer(false, Screen(x, y));
        Engine.Step();
    }

    /// <summary>
    /// The sprite starts at (-3, 0) with a collider. The foam and scribble tests expect the tool to
    /// return to exactly that point when it is done.
    /// </summary>
    private static T Drag<T>(string name) where T : Component => B.Spr(name, null, -3, 0, true).gameObject.AddComponent<SpriteDrag>().gameObject.AddComponent<T>();

    /// <summary>
    /// Places the check points on the x axis and uses a square grid of the given size.
    /// </summary>
    private static ScribbleCheckData Points(GameObject on, float grid, params float[] xs)
    {
        ScribbleCheckData data = on.AddComponent<ScribbleCheckData>();
        data.checkPoints = xs.Select(x => new Vector2(x, 0)).ToList();
        data.gridSize = new Vector2(grid, grid);
        return data;
    }

    /// <summary>The map with level N reachable, then its node: a level behind its scene lock waits under the purchase popup.</summary>
    private static Play Level(int n) =>
        new Play(new Dictionary<string, int> { ["UnlockMapLevel"] = n, ["CurrentLv"] = n }).ToMap().Do("tap L" + n, "wait 6");

    [Fact]
    public void ButtonsSquashAndSoundUnlessDisabledAndTheCloudDrifts()
    {
        // Privacy squashes and plays the common sound. On the map, the cloud drifts 0.3 units in
        // one second.
        Play p = new Play().Do("wait 15", "tap Privacy");
        Assert.NotEqual(Vector3.one, GamePlayer.Find("Privacy").transform.localScale);
        Assert.True(p.Saw("[sound] UI/button_common"));
        p.ToMap();
        float x = GamePlayer.Find("Cloud").transform.localPosition.x;
        p.Do("wait 1");
        Assert.Equal(x + 0.3f, GamePlayer.Find("Cloud").transform.localPosition.x, 2);
        // band4 is locked, so tapping it plays no sound and leaves its scale at one. The unlocked
        // band1 does both.
        p.Do("tap L1", "wait 15", "drag Tool5 head", "wait 3").Clear().Do("tap band4");
        Assert.False(p.Saw("[sound] UI/button_common"));
        Assert.Equal(Vector3.one, GamePlayer.Find("band4").transform.localScale);
        p.Do("wait 1", "tap BtnClose", "wait 3").Clear().Do("tap band1");
        Assert.True(p.Saw("[sound] UI/button_common"));
        Assert.NotEqual(Vector3.one, GamePlayer.Find("band1").transform.localScale);
    }

    [Fact]
    public void TheBasketNoticeLoopsItsFramesUntilAClothIsOffered()
    {
        Play p = Level(4);
        Services.Store.SetPaid("all_level");
        // 10.8 seconds in, the notice shows its first frame and then its second half a second
        // later. Once a cloth is offered, it shows that cloth's icon instead.
        p.Do("tap BtnPack", "wait 10.8");
        SpriteRenderer icon = GamePlayer.Find("basketNotice/icon").GetComponent<SpriteRenderer>();
        Assert.Equal("Level4/notice1", icon.sprite.name);
        p.Do("wait 0.5");
        Assert.Equal("Level4/notice2", icon.sprite.name);
        p.Do("wait 4");
        Assert.StartsWith("Level4/icon_", icon.sprite.name);
    }

    [Fact]
    public void MoreGameAnimBouncesATappedSprite()
    {
        Scene();
        Transform more = B.Spr("MoreGame", null, 2, 0, true).gameObject.AddComponent<MoreGameAnim>().transform;
        // A tap at the origin misses the sprite at x = 2. A tap on it plays the sound and bounces
        // the scale above 1.02, and half a second later the scale is back to exactly one.
        Tap(0, 0);
        Assert.False(Saw("[sound] UI/button_common"));
        Tap(2, 0);
        Engine.Run(0.1f);
        Assert.True(Saw("[sound] UI/button_common"));
        Assert.True(more.localScale.x > 1.02f);
        Engine.Run(0.5f);
        Assert.Equal(Vector3.one, more.localScale);
    }

    [Fact]
    public void SpriteFrameAnimLoopsWhilePlayingAndRewindsWhenStopped()
    {
        Scene();
        SpriteFrameAnim anim = B.Img("notice", B.Canvas()).gameObject.AddComponent<SpriteFrameAnim>();
        anim.Frames = new[] { Resources.Load<Sprite>("f1"), Resources.Load<Sprite>("f2") };
        anim.FrameTime = 0.25f;
        anim.CanPlay = true;
        // Frame runs the engine for the given seconds and returns the frame on show. The reads at
        // a total of 0.1, 0.4, 0.7 and 1.0 seconds alternate between the two frames.
        string Frame(float seconds) { Engine.Run(seconds); return anim.MainSprite.sprite.name; }
        Assert.Equal(new[] { "f1", "f2", "f1", "f2" }, new[] { Frame(0.1f), Frame(0.3f), Frame(0.3f), Frame(0.3f) });
        // Stopping for one step rewinds the animation, so playing again starts from f1.
        anim.CanPlay = false;
        Engine.Step();
        anim.CanPlay = true;
        Assert.Equal("f1", Frame(0.1f));
    }

    [Fact]
    public void CameraShakeJittersUntilStoppedThenReturns()
    {
        Scene();
        CameraShake shake = Camera.main.gameObject.AddComponent<CameraShake>();
        shake.shake_intensity = 0.5f;
        shake.shake_decay = 0.01f;
        Engine.Step();
        // The shake moves the camera away from (0, 0, -10). With a decay of 0.01, two seconds
        // bring it back to rest exactly there, and StopShake leaves it in place.
        shake.Shake();
        Engine.Run(0.2f);
        Assert.NotEqual(new Vector3(0, 0, -10), shake.transform.position);
        // The decay brings the jitter down to rest on the origin, and no further.
        Engine.Run(2f);
        Assert.Equal(new Vector3(0, 0, -10), shake.transform.position);
        shake.StopShake();
        Engine.Step();
        Assert.Equal(new Vector3(0, 0, -10), shake.transform.position);
    }

    [Fact]
    public void ScenesBlackBlockPlaysItsInAndOutClips()
    {
        Scene();
        // Each call starts its named clip on the object's Animation component, reached through the
        // static Instance.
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
        // The mesh is built with 600 vertices. PlayEffect disables the collider and moves the
        // vertices, and by 1.5 seconds both are restored exactly.
        GameObject g = B.Go("Glass", null, typeof(MeshFilter), typeof(BoxCollider2D));
        g.AddComponent<RectangeMesh>().MoveTime = 0.5f;
        Engine.Step();
        Vector3[] rest = g.GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(600, rest.Length);
        g.GetComponent<RectangeMesh>().PlayEffect();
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
        // There are three check points, at x = 0, 1 and 2. Moving through -3, 0 and 1 foams two of
        // them. Reaching 2 foams the third, calls onComplete once and sends the sponge back to its
        // start. RemoveFoam at x = 1 with 5 then clears all the foam.
        SpriteFoamTool foam = Drag<SpriteFoamTool>("Sponge");
        foam.foamAddContainer = B.Go("foams").transform;
        foam.foamPrefab = B.Spr("foam", null, 20, 20).transform;
        foam.checkData = Points(foam.foamAddContainer.gameObject, 50, 0, 1, 2);
        int completed = 0;
        foam.onComplete = () => completed++;
        Engine.Step();
        Move(-3, 0, 1);
        Assert.Equal(2, foam.foamAddContainer.childCount);
        Move(2);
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
        GameObject board = B.Spr("Board", null).gameObject;
        RenderTexturePainter painter = board.AddComponent<RenderTexturePainter>();
        // The board has check points at -0.3, 0 and 0.3. Drawing as far as 0.1 paints canvas pixel
        // (50, 50) but not (95, 50) and is not yet complete. Reaching 0.4 completes it, and the
        // pen returns to its start.
        board.AddComponent<PaintCompleteChecker>().checkData = Points(board, 20, -0.3f, 0, 0.3f);
        SpriteScribbleTool pen = Drag<SpriteScribbleTool>("Crayon");
        pen.painters = new[] { painter };
        bool done = false;
        pen.onComplete = () => done = true;
        Engine.Step();
        Move(-3, -0.4f, 0.1f);
        Texture2D canvas = (Texture2D)painter.canvasMat.mainTexture;
        Assert.Equal(1f, canvas.GetPixel(50, 50).a);
        Assert.Equal(0f, canvas.GetPixel(95, 50).a);
        Assert.False(done);
        Move(0.4f);
        Assert.True(done);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(-3, 0, 0), pen.transform.position);
    }

    [Fact]
    public void MoveCleanSpriteToolIsALockedToolUntilUnlocked()
    {
        Scene();
        // The tool has a video lock. Its lock icon does not take raycasts, so a tap reaches the
        // tool and opens the purchase popup. Unlock then hides the icon.
        MoveCleanSpriteTool tool = B.Img("Sponge", B.Canvas()).gameObject.AddComponent<MoveCleanSpriteTool>();
        tool.lockType = BaseTool.LockType.Video;
        tool.id = "sponge";
        tool.lockIcon = B.Img("lock", tool.transform, 0, 0, 40, 40).gameObject;
        tool.lockIcon.GetComponent<Image>().raycastTarget = false;
        tool.targetSprite = new[] { B.Spr("dirt", null, 2, 0) };
        Engine.Step();
        Assert.True(tool.lockIcon.activeSelf);
        Tap(0, 0);
        Assert.True(Saw("[popup] IapPopUp"));
        tool.Unlock();
        Assert.False(tool.lockIcon.activeSelf);
    }

    // A popup prefab the way the game would have it, opened by name and shown.
    private static T ShowPopup<T>(string name, string folder, string[] sprites, Action<T> build) where T : BasePopUp
    {
        // Each texture is read from StreamingAssets at folder + name + ".png". The popups'
        // loadedSprite is keyed by that same path, as the asserts below check.
        Engine.RegisterPrefab(name, () =>
        {
            T p = Prefabs.Popup<T>(name);
            p.preLoadTextures = sprites.Select(s => new BasePageManager.Asset { folder = BasePageManager.AssetPath.StreamingAssets, path = folder + s + ".png" }).ToArray();
            build(p);
            return p.gameObject;
        }, true);
        // Running 1.2 seconds lets the popup open and load its sprites before the test uses them.
        T popup = BasePopUp.Show<T>(name);
        Engine.Run(1.2f);
        return popup;
    }

    private static Image Picture(string name, BasePopUp p)
    {
        // Pictures take no raycasts, so they do not block taps on the buttons placed over them.
        Image img = B.Img(name, p.container, 0, 0, 600, 400);
        img.raycastTarget = false;
        return img;
    }

    [Fact]
    public void RingSelectPopupTellsWhichPlaceWasChosen()
    {
        Scene();
        RingSelectPopupController.ClickItem? chosen = null;
        // underBed sits at (250, -100) pixels from the centre, so Tap(2.5, -1) hits it. The chosen
        // item is read when the popup closes.
        RingSelectPopupController popup = ShowPopup<RingSelectPopupController>("RingSelectPopup", "", new[] { "comm/box/bg", "Level1/ringpopup/text", "Level1/ringpopup/ontableBtn", "Level1/ringpopup/underBed" }, p =>
        {
            (p.bg, p.txt) = (Picture("bg", p), Picture("txt", p));
            p.onTable = Prefabs.Button(p, "onTable", -250, -100, p.OnClickOnTable, 300, 200).GetComponent<Button>();
            p.underBed = Prefabs.Button(p, "underBed", 250, -100, p.OnClickUnderBed, 300, 200).GetComponent<Button>();
            p.animDisables = new Graphic[] { p.onTable.GetComponent<Image>(), p.underBed.GetComponent<Image>() };
        });
        Assert.Same(popup.loadedSprite["Level1/ringpopup/underBed.png"], popup.underBed.GetComponent<Image>().sprite);
        popup.onCloseEvent.AddListener(() => chosen = popup.currentClickItem);
        Tap(2.5f, -1);
        Engine.Run(2f);
        Assert.Equal(RingSelectPopupController.ClickItem.UnderBed, chosen);
    }

    [Fact]
    public void UnderBedPopupShowsThePictureAndCloses()
    {
        Scene();
        UnderBedPopupController popup = ShowPopup<UnderBedPopupController>("UnderBedPopup", "Level1/", new[] { "underBedPic" }, p =>
        {
            p.bg = Picture("bg", p);
            p.animDisables = new Graphic[] { Prefabs.Button(p, "BtnClose", 500, 300, p.Close) };
        });
        Assert.Same(popup.loadedSprite["Level1/underBedPic.png"], popup.bg.sprite);
        // Tap(5, 3) hits BtnClose, which is placed at (500, 300).
        Tap(5, 3);
        Engine.Run(2f);
        Assert.True(Saw("[popup-close] UnderBedPopup"));
    }

    // The ring: pieces fly from their slots (topPartsPoints) to same-named points (bottomPartsPoints) and are dragged back.
    private static RingPopupController Ring(int pieces) => ShowPopup<RingPopupController>("RingPopup", "Level1/ringpopup/", new[] { "r-1", "r-2", "r-3", "r-4", "r-5", "Ring", "Bg", "wire" }, p =>
    {
        (p.bg, p.ring, p.wire) = (Picture("bg", p), Picture("ring", p), Picture("wire", p));
        // Pieces fills the slot, top and bottom containers. The first five of its images go to the
        // popup's part fields.
        Image[] parts = Pieces(p, pieces, p.OnPartHover, out p.topPartsPoints, out p.topParts, out p.bottomPartsPoints);
        (p.part1, p.part2, p.part3, p.part4, p.part5) = (parts[0], parts[1], parts[2], parts[3], parts[4]);
        p.proBar = B.Go("proBar", p.container).AddComponent<ProgressBar>();
        p.proBar.bar = Picture("bar", p);
    });

    // Draggable pieces first, pictures after, seven images in all.
    private static Image[] Pieces(BasePopUp p, int count, UnityEngine.Events.UnityAction<CollisionTriggerTool> hover, out Transform slots, out Transform top, out Transform bottom)
    {
        (slots, top, bottom) = (B.Ui("topPartsPoints", p.container), B.Ui("topParts", p.container), B.Ui("bottomPartsPoints", p.container));
        // All seven parts start as plain pictures. The first count are replaced by draggable
        // pieces at x = -150 + i * 300, so piece0 is at -150 and piece1 at 150. Each piece
        // triggers the hover handler on reaching its slot, which has the same name as its bottom
        // point.
        Image[] images = Enumerable.Range(0, 7).Select(i => Picture("part" + i, p)).ToArray();
        for (int i = 0; i < count; i++)
        {
            BoxCollider2D slot = B.Ui("piece" + i, slots, -150 + i * 300, 150).gameObject.AddComponent<BoxCollider2D>();
            slot.size = new Vector2(100, 100);
            B.Ui("piece" + i, bottom, -150 + i * 300, -250);
            images[i] = B.Img("piece" + i, top, -150 + i * 300, 150);
            CollisionTriggerTool tool = Level1Scene.Tool(images[i].gameObject, slot);
            tool.onEnter.AddListener(hover);
        }
        return images;
    }

    [Fact]
    public void RingPopupPiecesDraggedHomeRebuildTheRing()
    {
        // Level(3) supplies the MakeupPageManager whose particles are checked. The ring popup is
        // opened over it.
        Play play = Level(3);
        RingPopupController ring = Ring(2);
        // With two pieces, each one dragged home adds half of the bar. At full progress the ring
        // picture is destroyed, and four seconds later the popup reports complete.
        play.Do("wait 2.5", "drag topParts/piece0 topPartsPoints/piece0", "wait 3");
        Assert.Equal(0.5f, ring.proBar.progress);
        Assert.True(MakeupPageManager.Instance.togetherParticle.isPlaying);
        play.Do("drag topParts/piece1 topPartsPoints/piece1", "wait 3");
        Assert.Equal(1f, ring.proBar.progress);
        Assert.True(ring.ring == null);
        play.Do("wait 4");
        Assert.True(ring.isComplete);
        Assert.True(MakeupPageManager.Instance.ringParticle.isPlaying);
    }

    [Fact]
    public void FacemaskPopupClosesOnceEveryPieceIsBack()
    {
        Play play = Level(3);
        ShowPopup<MakeupFacemaskController>("FacemaskPopup", "Level1/facemaskpopup/",
            new[] { "bfeatjer", "pfeather", "mask_02", "mask_03", "mask_00", "mask_01", "diamond", "mask", "masklight" }, p =>
            {
                (p.mask1, p.maskLight) = (Picture("mask1", p), Picture("maskLight", p));
                Image[] parts = Pieces(p, 2, p.OnPartHover, out p.topPartsPoints, out p.topParts, out p.bottomPartsPoints);
                (p.part1, p.part2, p.part3, p.part4, p.part5, p.part6, p.part7) = (parts[0], parts[1], parts[2], parts[3], parts[4], parts[5], parts[6]);
            });
        // One piece out of two leaves the popup open. The second closes it within eight seconds
        // and starts the particle.
        play.Do("wait 2.5", "drag topParts/piece0 topPartsPoints/piece0", "wait 3");
        Assert.False(play.Saw("[popup-close] FacemaskPopup"));
        play.Do("drag topParts/piece1 topPartsPoints/piece1", "wait 8");
        Assert.True(MakeupPageManager.Instance.quanpingsmallParticle.isPlaying);
        Assert.True(play.Saw("[popup-close] FacemaskPopup"));
    }

    [Fact]
    public void StartMakeupBringsTheBarAndSendsTheRingToElla()
    {
        Play play = Level(1);
        // The ring has no pieces and is opened only so that StartMakeup can close it, which also
        // preloads the game view and moves the first bar to x = 85.
        Ring(0);
        LibraryPageManager page = LibraryPageManager.Instance;
        Assert.False(page.gameViewController.isPreloaded);
        page.StartMakeup();
        play.Do("wait 2");
        Assert.True(play.Saw("[popup-close] RingPopup"));
        Assert.True(page.gameViewController.isPreloaded);
        Assert.Equal(85, page.uiController.firstBar.anchoredPosition.x, 1);
    }
}
