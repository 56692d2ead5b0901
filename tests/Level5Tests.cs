/*
 * Drives level 5 through the scripted player. Level starts from a save at map level 5 and taps L5
 * to reach the scene lock's purchase popup. It then pays the full version and lets the storyboard
 * finish, and it can also play all five steps. Each test continues on the returned Play, sending
 * taps, drags and waits and checking logged lines, scene objects and the SpaPageManager step
 * flags. Page and Alpha read the scene that is loaded at the moment they are called, so they only
 * mean something after Level has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 5, the rain, behind its scene lock.</summary>
public class Level5Tests
{
    /// <summary>
    /// Looked up on every use, so it follows whichever level scene is loaded at the time instead of
    /// keeping an instance from an earlier run.
    /// </summary>
    private static SpaPageManager Page => SpaPageManager.Instance;
    /// <summary>
    /// The water and shoe steps show their progress by fading these sprites. An alpha of 1 means
    /// untouched, and the shoe side reaches 0 or below once it is fully wiped.
    /// </summary>
    private static float Alpha(string name) => GamePlayer.Find(name).GetComponent<SpriteRenderer>().color.a;

    /// <summary>
    /// Launches on a save at map level 5 and taps L5: the lock's purchase popup opens (closed unpaid when closeFirst, which
    /// returns to the map, and L5 is tapped again); the test pays the full version and the storyboard plays out to the bar.
    /// With allSteps the five steps are played through the player as a user would.
    /// </summary>
    private static Play Level(bool closeFirst = false, bool allSteps = false)
    {
        // Both prefs are set to 5 so that L5 is both reachable and current. The 6 seconds cover
        // the walk to the node and the load that ends under the lock's purchase popup.
        Play p = new Play(new Dictionary<string, int> { { "UnlockMapLevel", 5 }, { "CurrentLv", 5 } }).ToMap().Do("tap L5", "wait 6");
        Assert.True(p.Saw("[popup] IapPopUp"));
        if (closeFirst)
        {
            // Clear runs first so that only the lines from closing are checked. Closing unpaid
            // must log exactly the popup close and then the map scene, with no storyboard between
            // them.
            p.Clear().Do("tap BtnClose", "wait 4");
            Assert.Equal(new[] { "[popup-close] IapPopUp", "[scene] MapPage" }, p.Lines.Where(l => l.StartsWith("[popup") || l.StartsWith("[scene")));
            // L5 is tapped a second time to show that the lock holds again after the unpaid close.
            p.Do("tap L5", "wait 6");
        }
        // Paying before the tap makes the store answer paid. The 16-second wait lets the
        // storyboard open and close again.
        Services.Store.SetPaid("full_version");
        p.Do("tap BtnFullVersion", "wait 16");
        Assert.True(p.Saw("[popup-close] StoryBoardPopup"));
        if (allSteps)
        {
            // The steps go in game order: Tool1 on hairWater, Tool2 on face, the towel on both
            // wuzi spots, Tool3 on its water, a short Tool4 drag that zooms in before both sides
            // are wiped, then Tool5 and four different tears. The longer drag times give each tool
            // enough contact to finish its step, since shorter drags leave a step open.
            p.Do("drag Tool1 hairWater 7.5", "wait 1", "drag Tool2 face", "wait 4", "drag Towel wuzi1 1.5", "drag Towel wuzi2 1.5", "wait 4",
                "drag Tool3 tool3Water 7.5", "wait 1", "drag Tool4 left 0.2", "wait 1", "drag Tool4 left 4", "drag Tool4 right 4", "wait 1",
                "drag Tool5 umbrella", "wait 3", "drag Needle tear1", "wait 2", "drag Needle tear2", "wait 2", "drag Needle tear3", "wait 2",
                "drag Needle tear4", "wait 2");
            Assert.True(Page.STEP_1 && Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && Page.STEP_5);
        }
        return p;
    }

    [Fact]
    public void LockHoldsThenPaidRunPlaysStoryAndTeaserBackToMap()
    {
        // Skip comes 10 seconds after the last step, which is after dialogue17 has started and
        // before dialogue19. It removes talkUI and goes straight to the reward, which counts one
        // completed level.
        Play p = Level(closeFirst: true, allSteps: true).Do("wait 10", "tap Skip", "wait 5");
        Assert.True(p.Saw("[sound] lv5/phonemsg") && p.Saw("[music] lv5/dialogue17"));
        Assert.False(p.Saw("[music] lv5/dialogue19"));
        Assert.Null(GamePlayer.Find("talkUI"));
        Assert.True(p.Saw("[popup] PresentPopup"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        // Clear keeps only the lines that follow BtnPresent. The 28 seconds cover both teaser
        // sounds and the return to the map.
        p.Clear().Do("tap BtnPresent", "wait 28");
        Assert.True(p.Saw("[sound] nextStory/nextonsecretdoublelife") && p.Saw("[sound] nextStory/nextappsecretdoublelife"));
        Assert.Equal("[scene] MapPage", p.Lines.Last(l => l.StartsWith("[scene]")));
    }

    [Fact]
    public void StoryShowsItsPicturesInTurnAndNextEndsTheLevel()
    {
        Play p = Level(allSteps: true);
        // Polls in half-second steps, for at most 15 seconds, until the first talk line plays.
        // This way the picture checks below are timed from that line and not from a fixed delay.
        for (int i = 0; i < 30 && !p.Saw("[music] lv5/dialogue17"); i++) p.Do("wait 0.5");
        // The talk controller is reached through the story controller, which has to be cast to
        // SpaPageStoryController first.
        TalkUIController talk = ((SpaPageStoryController)Page.storyController).talkUIController;
        p.Do("wait 1");
        Assert.Equal("dialog/animation_17.png", talk.leftPicture.sprite.name);
        // About 40 seconds after the first line, both sides show their last pictures and Skip is
        // gone. The reward does not open on its own and waits for btnNext.
        p.Do("wait 39.5");
        Assert.Equal("dialog/animation_23.png", talk.leftPicture.sprite.name);
        Assert.Equal("dialog/animation_22.png", talk.rightPicture.sprite.name);
        Assert.Null(GamePlayer.Find("Skip"));
        Assert.False(p.Saw("[popup] PresentPopup"));
        p.Do("tap btnNext", "wait 4");
        Assert.Null(GamePlayer.Find("leftBubble"));
        Assert.True(p.Saw("[popup] PresentPopup"));
    }

    [Fact]
    public void DryerAndWaterEachTake200ContactsAcrossDrags()
    {
        // A 3.3-second drag leaves hairWater roughly half faded, with alpha between 0.4 and 0.55,
        // and does not finish the step. The second drag finishes it, so contact counts add up
        // across separate drags.
        Play p = Level().Do("drag Tool1 hairWater 3.3");
        Assert.InRange(Alpha("hairWater"), 0.4f, 0.55f);
        Assert.False(Page.STEP_1);
        Assert.NotNull(GamePlayer.Find("hairF1"));
        // Finishing replaces hairF1 with hairF2 and plays the praise sound exactly once.
        p.Do("drag Tool1 hairWater 3.3", "wait 1");
        Assert.True(Page.STEP_1);
        Assert.Null(GamePlayer.Find("hairF1"));
        Assert.NotNull(GamePlayer.Find("hairF2"));
        Assert.Equal(1, p.Count("[sound] lv5/new/muchbetter"));

        // Tool3 follows the same rule on its own counter: two 3.3-second drags, and only the
        // second one sets STEP_3.
        p.Do("drag Tool3 tool3Water 3.3");
        Assert.InRange(Alpha("tool3Water"), 0.4f, 0.55f);
        Assert.False(Page.STEP_3);
        p.Do("drag Tool3 tool3Water 3.3", "wait 1");
        Assert.True(Page.STEP_3);
    }

    [Fact]
    public void FaceSpotsAndShoesNeedBothSides()
    {
        // Tool2 on the face opens the face popup once the wait is over. Wiping only wuzi1 brings
        // zang to half alpha and leaves the popup open.
        Play p = Level().Do("drag Tool2 face", "wait 4", "drag Towel wuzi1 2");
        Assert.Equal(0.5f, GamePlayer.Find("zang").GetComponent<Image>().color.a, 3);
        Assert.False(p.Saw("[popup-close] Leve5FacePopup"));
        // The second spot closes the popup and sets STEP_2, so both spots are needed.
        p.Do("drag Towel wuzi2 2", "wait 4");
        Assert.True(p.Saw("[popup-close] Leve5FacePopup"));
        Assert.True(Page.STEP_2);

        // A 0.2-second drag is enough to zoom the view container to a scale of 1.5.
        p.Do("drag Tool4 left 0.2", "wait 1");
        Assert.Equal(1.5f, Page.viewController.container.localScale.x, 3);
        // Four seconds wipe the left side completely, but STEP_4 also needs the right side. When
        // it is set, the container scale goes back to 1.
        p.Do("drag Tool4 left 4");
        Assert.True(Alpha("left") <= 0);
        Assert.False(Page.STEP_4);
        p.Do("drag Tool4 right 4", "wait 1");
        Assert.True(Page.STEP_4);
        Assert.Equal(1, Page.viewController.container.localScale.x, 3);
    }

    [Fact]
    public void UmbrellaClosesAfterFourDifferentTearsAreSewn()
    {
        // Sewing tear1 twice counts only once: there is a single scratch sound, tear1 becomes
        // opaque and tear2 stays invisible.
        Play p = Level().Do("drag Tool5 umbrella", "wait 3", "drag Needle tear1", "wait 2", "drag Needle tear1", "wait 2");
        Assert.Equal(1, p.Count("[sound] lv5/new/Needle Scratch 1"));
        Assert.Equal(1, GamePlayer.Find("tear1").GetComponent<Image>().color.a);
        Assert.Equal(0, GamePlayer.Find("tear2").GetComponent<Image>().color.a);
        // Three different tears are not enough, so the popup stays open and STEP_5 stays unset.
        p.Do("drag Needle tear2", "wait 2", "drag Needle tear3", "wait 2");
        Assert.False(p.Saw("[popup-close] FixUmbrella"));
        Assert.False(Page.STEP_5);
        // The fourth different tear closes FixUmbrella and sets STEP_5.
        p.Do("drag Needle tear4", "wait 3");
        Assert.True(p.Saw("[popup-close] FixUmbrella"));
        Assert.True(Page.STEP_5);
    }
}
