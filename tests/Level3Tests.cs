/*
 * Drives level 3 from a save at map level 3: Level meets the scene lock, pays the full version
 * and, on request, plays the spoken intro and the bag drag. The full run checks that the five
 * makeover steps come true one at a time and that finishing unlocks map level 4; the other tests
 * call the game view and popups directly, through hover calls and BasePopUp.Show, to check hair
 * stages, gem limits, the blusher mix and lipstick painting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level 3, the makeover, behind its scene lock.</summary>
public class Level3Tests
{
    /// <summary>
    /// Launches on a save at map level 3 and taps L3: the level meets its lock, and neither an unpaid purchase nor the video
    /// (none is served) lets it start. The test then pays the full version and the storyboard plays out; with intro, the
    /// spoken intro too, the bag is dragged onto the girl and the bar comes in.
    /// </summary>
    private static Play Level(bool intro = false)
    {
        Play p = new Play(new Dictionary<string, int> { { "UnlockMapLevel", 3 }, { "CurrentLv", 3 } }).ToMap()
            .Do("tap L3", "wait 8", "tap BtnFullVersion", "tap BtnVideo", "wait 1");
        Assert.True(p.Saw("[popup] IapPopUp") && p.Saw("[store] full_version unpaid"));
        Assert.False(p.Saw("[popup] StoryBoardPopup"));
        Services.Store.SetPaid("full_version");
        p.Do("tap BtnFullVersion", "wait 10");
        Assert.True(p.Saw("[popup-close] StoryBoardPopup"));
        if (!intro) return p;
        // Waits out the spoken intro until the drag notice appears; the bag on its target clears
        // it and starts the next music.
        p.Do("wait 42");
        Assert.NotNull(GamePlayer.Find("DragNotice"));
        p.Do("drag bag bagTarget", "wait 16");
        Assert.Null(GamePlayer.Find("DragNotice"));
        Assert.True(p.Saw("[music] lv3/new/vanessa2"));
        Assert.NotNull(GamePlayer.Find("firstBar/Tool1"));
        return p;
    }

    private static bool[] Steps()
    {
        MakeupPageManager m = MakeupPageManager.Instance;
        return new[] { m.STEP_1, m.STEP_2, m.STEP_3, m.STEP_4, m.STEP_5 };
    }

    [Fact]
    public void PaidRunMakesHerOverInFiveStepsAndUnlocksMapLevel4()
    {
        Play p = Level(intro: true);
        MakeupGameViewController view = MakeupPageManager.Instance.gameViewController;
        string[][] steps =
        {
            new[] { "drag Tool1 hair 5", "wait 1" },
            new[] { "drag Tool2 eyeZone", "wait 4", "tap BtnClose", "wait 3" },
            new[] { "drag Tool3 mouthP0", "drag Tool3 mouthP3", "wait 1" },
            new[] { "drag Tool4 face", "wait 4", "drag ball0 box", "wait 2", "drag ball1 box", "wait 2", "drag ball2 box", "wait 7", "drag Tool6 face", "wait 5" },
            new[] { "drag Tool5 mouthZone", "wait 5", "tap mouth_1", "tap BtnBack", "wait 3", "drag Tool8 face", "wait 5", "tap BtnBack", "wait 3" },
        };
        for (int i = 0; i < 5; i++)
        {
            p.Do(steps[i]);
            // After entry i, STEP_1 through STEP_(i+1) are true and the rest false; for i = 2 that
            // is three trues and two falses, so each entry must complete exactly one step.
            Assert.Equal(Enumerable.Range(0, 5).Select(s => s <= i), Steps());
            // The extras below run once, after the third entry.
            if (i != 2) continue;
            // Between steps: the eyelash stroke and pick, and the bag packed item by item; neither is a step.
            p.Do("drag Tool7 lashZone", "wait 5", "tap eyelash_1", "tap BtnBack", "wait 3", "tap BtnBag", "wait 1");
            // Tapping eyelash_1 gives the left eyelash the sprite named eyelash2.png.
            Assert.Equal("Level3/eyelash/eyelash2.png", view.leftEyelash.sprite.name);
            for (int item = 0; item < 6; item++)
            {
                Assert.False(p.Saw("[popup-close] PackBagPopup"));
                // Items 0 to 3 go into SchoolBag and 4 and 5 into Basket; the popup stays open
                // until all six are in.
                p.Do("drag item_" + item + (item < 4 ? " SchoolBag" : " Basket"), "wait 1.2");
            }
            p.Do("wait 2");
            Assert.True(p.Saw("[popup-close] PackBagPopup"));
            Assert.Equal(3, Steps().Count(s => s));
        }
        // The magic wand sound plays once over the whole run.
        Assert.Equal(1, p.Count("[sound] UI/MagicWand"));
        p.Do("wait 5");
        Assert.True(p.Saw("[popup] PresentPopup"));
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        p.Do("tap BtnPresent", "wait 4");
        Assert.Equal("[scene] MapPage", p.Lines.Last(l => l.StartsWith("[scene]")));
    }

    [Fact]
    public void HairChangesEvery70HoversAndTheSecondChangeEndsTheHairStep()
    {
        Level();
        MakeupGameViewController view = MakeupPageManager.Instance.gameViewController;
        CollisionTriggerTool tool = MakeupPageManager.Instance.uiController.firstBar.Find("Tool1").GetComponent<CollisionTriggerTool>();
        // Hover counts add up across tuples: 69 leaves stage 0, 70 reaches stage 1, 139 keeps it,
        // 140 reaches stage 2, and 140 more change nothing. Only stage 2 sets STEP_1 and turns off
        // the tool's drager.
        foreach ((int hovers, int stage) in new[] { (69, 0), (1, 1), (69, 1), (1, 2), (140, 2) })
        {
            for (int i = 0; i < hovers; i++) view.OnHoverHair(tool);
            Assert.Equal(new[] { stage == 0, stage == 1, stage == 2 }, new[] { view.fHair1, view.fHair2, view.fHair3 }.Select(h => h.activeSelf));
            Assert.Equal(new[] { stage == 0, stage == 1, stage == 2 }, new[] { view.bHair1, view.bHair2, view.bHair3 }.Select(h => h.activeSelf));
            Assert.Equal(stage == 2, Steps()[0]);
            Assert.Equal(stage < 2, tool.drager.enabled);
        }
    }

    [Fact]
    public void GemsStopAtTwentyAndStayOnlyWhereDroppedOnTheFace()
    {
        Play p = Level();
        MakeupGameViewController view = MakeupPageManager.Instance.gameViewController;
        // Runs once with the eye popup and once with the lipstick popup, both showing the gem tab.
        foreach (bool eye in new[] { true, false })
        {
            if (eye) BasePopUp.Show<MakeupEyePopupController>("MakeupEyePopup");
            else BasePopUp.Show<MakeupLisptickPopupController>("MakeupLisptickPopup");
            p.Do("wait 2", "tap TabGem", "wait 1.2");
            Transform gems = GamePlayer.Find("faceParts/Diamods").transform;
            // Twenty-one taps leave twenty gems: the twenty-first is refused.
            for (int i = 0; i < 21; i++) p.Do("tap gem_0");
            Assert.Equal(20, gems.childCount);
            Vector3 added = gems.GetChild(19).localPosition;
            // Dropping diamond0 on the reset button removes it; a second diamond0 drop, on the
            // head, leaves the count at 19.
            p.Do("drag diamond0 BtnReset", "wait 1");
            Assert.Equal(19, gems.childCount);
            p.Do("drag diamond0 head", "wait 1");
            Assert.Equal(19, gems.childCount);
            // At least one remaining gem sits somewhere other than where the twentieth was first
            // placed.
            Assert.Contains(gems.Cast<Transform>(), g => g.localPosition != added);
            // Closing puts the gems on the girl's face: a copy by each eye, one on the mouth.
            p.Do("tap BtnClose", "wait 3");
            Transform face = eye ? view.eyeContainer : view.mouthContainer;
            Assert.Equal(eye ? 2 : 1, face.childCount);
            // Each copy holds all 19 gems left in the popup.
            Assert.All(face.Cast<Transform>(), c => Assert.Equal(19, c.childCount));
        }
    }

    [Fact]
    public void BlusherMixesAfterTheThirdBallAndTheLastBallPicksTheFaceColour()
    {
        Play p = Level();
        BasePopUp.Show<BlusherPopup>("MakeupBlusherPopup");
        // A ball drops once; two balls are not yet a mix.
        p.Do("wait 2", "drag ball0 box", "wait 2", "drag ball0 box", "wait 2", "drag ball2 box", "wait 2");
        Assert.Equal(new[] { "ball0", "ball2" }, new[] { "Result1", "Result2" }.Select(r => GamePlayer.Find(r).GetComponent<UnityEngine.UI.Image>().sprite.name));
        Assert.Equal(Vector3.zero, GamePlayer.Find("Result3").transform.localScale);
        Assert.False(p.Saw("[music] lv3/new/shake"));
        // The third ball plays the shake and closes the popup; Tool4 is hidden, Tool6 and the face
        // notice shown, and the face colour takes sprite 3 from ball3 but starts fully
        // transparent.
        p.Do("drag ball3 box", "wait 7");
        Assert.True(p.Saw("[music] lv3/new/shake") && p.Saw("[popup-close] MakeupBlusherPopup"));
        MakeupUIController ui = MakeupPageManager.Instance.uiController;
        Assert.False(ui.firstBar.Find("Tool4").gameObject.activeSelf);
        Assert.True(ui.firstBar.Find("Tool6").gameObject.activeSelf && ui.FaceNotice.activeSelf);
        SpriteRenderer faceColor = ui.faceColor.GetComponent<SpriteRenderer>();
        Assert.Equal("Level3/face/3.png", faceColor.sprite.name);
        Assert.Equal(0, faceColor.color.a);
    }

    [Fact]
    public void LipstickColourComesFromTheButtonNameAndPaintsOnlyWhileItsBarIsOpen()
    {
        Play p = Level();
        // Show returns the popup controller, whose painter starts in the colourful line mode.
        RenderTexturePainter lips = BasePopUp.Show<MakeupLisptickPopupController>("MakeupLisptickPopup").lisptickPaint;
        p.Do("wait 2");
        Assert.Equal(RenderTexturePainter.PaintType.DrawColorfulLine, lips.paintType);
        // color_3 switches to a single colour; the lips dragged onto the colour tab paint the
        // canvas centre in that colour.
        p.Do("tap color_3", "drag lips TabColor");
        Texture2D canvas = (Texture2D)lips.canvasMat.mainTexture;
        Assert.Equal(RenderTexturePainter.PaintType.DrawLine, lips.paintType);
        Assert.Equal((Color)new Color32(61, 185, 255, 255), canvas.GetPixel(canvas.width / 2, canvas.height / 2));
        // color_-1 returns to the colourful mode.
        p.Do("tap color_-1");
        Assert.Equal(RenderTexturePainter.PaintType.DrawColorfulLine, lips.paintType);

        // Counts canvas pixels with any alpha, row by row.
        Func<int> painted = () => Enumerable.Range(0, canvas.width * canvas.height).Count(i => canvas.GetPixel(i % canvas.width, i / canvas.width).a > 0);
        int before = painted();
        // With the gem tab open the drag paints nothing; with the colour tab open it adds painted
        // pixels.
        p.Do("tap TabGem", "wait 1.2", "drag lips BtnReset");
        Assert.Equal(before, painted());
        p.Do("tap TabColor", "wait 1.2", "drag lips BtnReset");
        Assert.True(painted() > before);
    }
}
