/*
 * Drives level 2 from a save already at map level 2, paying past the scene lock in Level2, then
 * checks the classroom page's step flags, named objects, the timetable's progress text, clone
 * counts and logged lines. One run plays every step to the present and the map; the others test
 * the timetable's counting, where stickers stay, the broom, eraser and paper plane, and a desk
 * object that springs back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 2, the classroom, played in the player from the map.</summary>
public class Level2Tests
{
    /// <summary>From launch to level 2 with its bar in: the scene lock holds unpaid, the test's own paid call passes it
    /// (the full version, or all levels through the pack button), then the storyboard.</summary>
    private static Play Level2(string product = "full_version", string button = "BtnFullVersion")
    {
        // The first purchase tap, made before paying, must be logged as unpaid.
        Play p = new Play(new Dictionary<string, int> { ["UnlockMapLevel"] = 2, ["CurrentLv"] = 2 }).ToMap().Do("tap L2", "wait 7", "tap " + button);
        Assert.True(p.Saw("[store] " + product + " unpaid"));
        Services.Store.SetPaid(product);
        // The same button is tapped again once paid, then the waits let the storyboard play out.
        return p.Do("tap " + button, "wait 2", "wait 8.5");
    }

    private static ClassRoomPageManager Page => ClassRoomPageManager.Instance;

    [Fact]
    public void TheLevelPlaysToTheMapLevelAndThePresent()
    {
        Play p = Level2().Do("drag Tool1 tool1target", "wait 1", "drag Tool2 desk", "wait 0.5");
        for (int i = 1; i <= 5; i++) p.Do("drag " + i + " bag", "wait 1");
        Assert.True(Page.STEP_1 && Page.STEP_2);
        p.Do("drag Tool3 Bonnie", "wait 3");
        // Each chip goes to its matching slot with no wait between drops.
        for (int i = 1; i <= 5; i++) p.Do("drag chip" + i + " slot" + i);
        p.Do("wait 3", "drag Tool4 Bonnie", "wait 6.5", "tap iconPhoto2", "tap tabFrame", "wait 1.5", "tap iconFrame1", "tap BtnClose", "wait 4");
        Assert.True(Page.STEP_3 && Page.STEP_4);
        p.Do("drag Tool5 Bonnie", "wait 36", "tap close", "wait 1");
        // The level is saved as done before the present popup, which shows only after a further
        // 3.5 seconds.
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        p.Do("wait 3.5");
        Assert.True(p.Saw("[popup] PresentPopup"));
        p.Do("tap BtnPresent", "wait 4");
        Assert.Equal(2, p.Count("[scene] MapPage"));
        Assert.DoesNotContain(p.Lines, l => l.Contains(": refused") || l.StartsWith("[error]"));
    }

    [Fact]
    public void TheTimetableCountsEachChipOnItsOwnSlotOnce()
    {
        // chip1 on slot2 is not counted; chip1 dropped twice on slot1 counts once, so two chips
        // give 2 / 5. The popup and the poster stay until the fifth chip.
        Play p = Level2().Do("drag Tool3 Bonnie", "wait 3", "drag chip1 slot2");
        Text progress = GamePlayer.Find("progress").GetComponent<Text>();
        Assert.Equal("0 / 5", progress.text);
        p.Do("wait 0.5", "drag chip1 slot1", "drag chip1 slot1", "drag chip2 slot2");
        Assert.Equal("2 / 5", progress.text);
        p.Do("drag chip3 slot3", "drag chip4 slot4");
        Assert.Equal("4 / 5", progress.text);
        Assert.False(Page.STEP_3);
        Assert.NotNull(GamePlayer.Find("timetable"));
        p.Do("drag chip5 slot5", "wait 1.5");
        Assert.Equal("5 / 5", progress.text);
        Assert.True(Page.STEP_3);
        Assert.True(p.Saw("[popup-close] TimetablePopup"));
        Assert.Null(GamePlayer.Find("timetable"));
    }

    /// <summary>
    /// Counts active objects named sticker(Clone), the copies the sticker icons add.
    /// </summary>
    private static int Stickers() => System.Linq.Enumerable.Count(Engine.AllActiveInOrder(), g => g.name == "sticker(Clone)");

    [Fact]
    public void StickersStayOnlyWhereDroppedOnThePage()
    {
        // Even with all levels paid, sticker 4 opens the purchase popup and adds no sticker.
        Play p = Level2("all_level", "BtnPack").Do("drag Tool4 Bonnie", "wait 6.5", "tap tabSticker", "wait 1.5", "tap iconSticker4", "wait 1");
        Assert.True(p.Saw("[popup] IapPopUp"));
        Assert.Equal(0, Stickers());
        p.Do("tap BtnClose", "wait 1.5", "tap iconSticker1", "tap iconSticker2");
        Assert.Equal(2, Stickers());
        // Dropped on the tab bar a sticker is removed; dropped on the page it stays.
        p.Do("drag sticker(Clone) tabPhoto", "wait 1");
        Assert.Equal(1, Stickers());
        p.Do("drag sticker(Clone) page", "wait 1");
        Assert.Equal(1, Stickers());
    }

    [Fact]
    public void ClassroomToolsSweepRubOutAndFlyTheirSteps()
    {
        Play p = Level2();
        for (int i = 1; i <= 3; i++)
        {
            Assert.False(Page.STEP_2);
            // STEP_2 stays false until the third rubbish piece is swept.
            p.Do("drag broom rubbish" + i, "wait 2");
        }
        Assert.True(Page.STEP_2);
        // The two doodles overlap: one stroke held there rubs out the first, then the second.
        p.Do("drag eraser doodle1 4.5", "wait 0.5");
        Assert.Null(GamePlayer.Find("doodle1"));
        Assert.True(Page.STEP_5);
        // The plane sets STEP_4, but with steps still open no present is offered.
        p.Do("drag paperPlane Bonnie", "wait 8");
        Assert.True(Page.STEP_4);
        Assert.False(p.Saw("[popup] PresentPopup"));
        // The poster timetable, tapped, opens the timetable popup from where it hung.
        p.Do("tap timetable", "wait 1");
        Assert.True(p.Saw("[popup] TimetablePopup"));
        Assert.Null(GamePlayer.Find("timetable"));
    }

    [Fact]
    public void ADeskObjectDraggedTwiceSpringsBackBothTimes()
    {
        Play p = Level2();
        Vector3 home = GamePlayer.Find("clock").transform.position;
        // Let go while waiting, it leaves its item parked off screen under the desk; the second drag has no item.
        p.Do("drag clock tool1target", "wait 1");
        Assert.Equal(new Vector3(100, 100, 0), GamePlayer.Find("desk/Item").transform.position);
        Assert.Equal(home, GamePlayer.Find("clock").transform.position);
        // The clock still returns to the same home position and no error line is logged.
        p.Do("drag clock tool1target", "wait 1");
        Assert.Equal(home, GamePlayer.Find("clock").transform.position);
        Assert.DoesNotContain(p.Lines, l => l.StartsWith("[error]"));
    }
}
