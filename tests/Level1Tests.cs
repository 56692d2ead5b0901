/*
 * Drives level 1 from a fresh launch through scripted taps, drags and waits, then checks the
 * page's step flags, objects found by name, logged lines and saved PlayerPrefs. Level1 reaches the
 * level and OpenBreakfast gets past the purchase gate on Tool3, so tests start from those points;
 * the full run ends on the map with no refused or error line.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 1, getting ready for school, played in the player from the map.</summary>
public class Level1Tests
{
    /// <summary>From launch to level 1 with its bar in: the map, L1, the storyboard closing by itself.</summary>
    private static Play Level1() => new Play().ToMap().Do("tap L1", "wait 6", "wait 9.5");

    private static LibraryPageManager Page => LibraryPageManager.Instance;

    /// <summary>
    /// The sprite names shown on target1 to target3, in that order; they double as the names of the
    /// cereal objects the tests drag.
    /// </summary>
    private static string[] AskedCereals() =>
        Enumerable.Range(1, 3).Select(i => GamePlayer.Find("target" + i).GetComponent<Image>().sprite.name).ToArray();

    /// <summary>Tool3 asks for the purchase and stays locked unpaid; the test's own paid call unlocks it and the cereal
    /// popup opens.</summary>
    private static Play OpenBreakfast(Play p)
    {
        // Tool3 is tapped twice around a refused purchase, so the purchase popup opens twice and
        // the cereal popup never.
        p.Do("tap Tool3", "wait 1", "tap BtnFullVersion", "tap BtnClose", "wait 1.5", "tap Tool3", "wait 1");
        Assert.True(p.Saw("[store] full_version unpaid"));
        Assert.Equal(2, p.Count("[popup] IapPopUp"));
        Assert.False(p.Saw("[popup] CerealPopup"));
        // Only after this does the purchase button, tapped on the popup opened by the second Tool3
        // tap, let Tool3 open the cereal popup.
        Services.Store.SetPaid("full_version");
        return p.Do("tap BtnFullVersion", "wait 2", "tap Tool3", "wait 1.5");
    }

    [Fact]
    public void TheLevelPlaysToTheMapLevelAndThePresent()
    {
        Play p = OpenBreakfast(Level1().Do("drag Tool1 mouth", "wait 5", "drag Tool2 dirtyFace 4", "wait 1"));
        Assert.True(Page.STEP_1 && Page.STEP_2);
        // Each asked cereal goes to the bowl in target order before milk, scoop and Tool6 finish
        // the breakfast step.
        foreach (string cereal in AskedCereals()) p.Do("drag " + cereal + " bowl", "wait 3");
        p.Do("drag milk bowl", "wait 3.5", "drag scoop bowl", "wait 5.5", "drag Tool6 mouth", "wait 2");
        Assert.True(p.Saw("[popup-close] CerealPopup"));
        Assert.True(Page.STEP_3);
        p.Do("drag Tool4 hair 4", "wait 1", "drag Tool5 head", "wait 2.5", "tap band2", "tap close", "wait 3", "tap Progress", "wait 1");
        Assert.All(Enumerable.Range(1, 5), i => Assert.NotNull(GamePlayer.Find("check" + i)));
        p.Do("tap BtnClose", "wait 1.5");
        Assert.Equal(Resources.Load<Sprite>("Level1/hairband/band2"), GamePlayer.Find("hairBandSprite").GetComponent<SpriteRenderer>().sprite);
        // Before the uniform nothing is completed; the uniform on the body ends the level, raising
        // UnlockMapLevel to 2 and the count to 1.
        Assert.Equal(0, PlayerPrefs.GetInt("lv_complete_count"));
        p.Do("drag uniformTool body", "wait 6");
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        Assert.True(p.Saw("[popup] PresentPopup"));
        p.Do("tap BtnPresent", "wait 4");
        Assert.Equal(2, p.Count("[scene] MapPage"));
        Assert.DoesNotContain(p.Lines, l => l.Contains(": refused") || l.StartsWith("[error]"));
    }

    [Fact]
    public void TheUniformOffTheScreenTakesNoTouchBeforeTheSteps()
    {
        // Before any step the uniform tool is off screen, so both its tap and its drag are logged
        // as such and the level neither unlocks nor offers a present.
        Play p = Level1().Do("tap uniformTool", "drag uniformTool body", "wait 6");
        Assert.True(p.Saw("[tap] uniformTool: off screen") && p.Saw("[drag] uniformTool: off screen"));
        Assert.False(PlayerPrefs.HasKey("UnlockMapLevel"));
        Assert.False(p.Saw("[popup] PresentPopup"));
    }

    [Fact]
    public void TheFaceTakes100WipesAndTheHairMoreThan100Strokes()
    {
        // A drag counts the frame it arrives and each frame it is held there (30 a second).
        Play p = Level1().Do("drag Tool2 dirtyFace 3.23", "wait 0.5", "drag Tool2 dirtyFace 0", "wait 0.5");
        // The 3.23-second hold and one arrival-only drag leave the face one wipe short: alpha 0.01
        // and no STEP_2; the next arrival is the hundredth wipe.
        Assert.Equal(0.01f, GamePlayer.Find("dirtyFace").GetComponent<SpriteRenderer>().color.a, 4);
        Assert.False(Page.STEP_2);
        p.Do("drag Tool2 dirtyFace 0", "wait 0.5");
        Assert.True(Page.STEP_2);

        // A 3.3-second stroke is not yet more than 100, so the hair stays; one more arriving frame
        // passes it, sets STEP_4 and removes the hair.
        p.Do("drag Tool4 hair 3.3", "wait 0.5");
        Assert.False(Page.STEP_4);
        Assert.NotNull(GamePlayer.Find("hair"));
        p.Do("drag Tool4 hair 0", "wait 0.5");
        Assert.True(Page.STEP_4);
        Assert.Null(GamePlayer.Find("hair"));
    }

    [Fact]
    public void BreakfastPoursOnlyTheThreeAskedCerealsThenMilkThenTheScoop()
    {
        Play p = OpenBreakfast(Level1());
        string[] asked = AskedCereals();
        Assert.Equal(3, asked.Distinct().Count());
        // Four cereals exist and three are asked, so Single yields the one left over; poured
        // first, with milk after it, it must make no pour sound.
        string other = Enumerable.Range(1, 4).Select(i => "cereal" + i).Except(asked).Single();
        p.Clear().Do("drag " + other + " bowl", "wait 3", "drag milk bowl", "wait 1");
        Assert.False(p.Saw("[sound] lv1/new/pour_ceral"));

        // Each asked cereal ticks its own picture, and its own praise plays as it is poured.
        p.Do("drag " + asked[2] + " bowl", "wait 3", "drag milk bowl", "wait 1");
        Assert.True(p.Saw("[sound] lv1/new/great"));
        Assert.NotNull(GamePlayer.Find("target3/complete"));
        Assert.Null(GamePlayer.Find("target1/complete"));
        Assert.False(p.Saw("[sound] lv1/new/pour_milk"));
        p.Do("drag " + asked[1] + " bowl", "wait 3", "drag " + asked[0] + " bowl", "wait 3");
        Assert.True(p.Saw("[sound] lv1/new/delicious") && p.Saw("[sound] lv1/new/yummy"));
        Assert.Equal(15, Enumerable.Range(1, 15).Count(i => GamePlayer.Find("bowlCereal" + i).GetComponent<Image>().color.a == 1));
        // A cereal already poured is not poured again.
        p.Clear().Do("drag " + asked[0] + " bowl", "wait 3");
        Assert.False(p.Saw("[sound] lv1/new/pour_ceral"));

        // Scoop before milk does nothing; milk then scoop closes the popup and leaves Tool6
        // present and Tool3 gone.
        p.Do("drag scoop bowl", "wait 1");
        Assert.False(p.Saw("[sound] lv1/new/spoon_stir"));
        p.Do("drag milk bowl", "wait 3.5", "drag scoop bowl", "wait 5.5");
        Assert.True(p.Saw("[sound] lv1/new/pour_milk") && p.Saw("[popup-close] CerealPopup"));
        Assert.NotNull(GamePlayer.Find("Tool6"));
        Assert.Null(GamePlayer.Find("Tool3"));
    }
}
