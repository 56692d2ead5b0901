/*
 * Covers the app around the levels through the scripted player: launch and save restore, the home
 * logo and Play button, the reset and quit confirmations, rating and privacy, the three story
 * pages, the map nodes, the shop, the cloud and the sound toggle, and when the rating popup
 * appears. Save builds the prefs a Play starts from, and Home waits through launch into a home
 * page that responds to taps. Each test then sends taps, keys and waits and checks logged lines,
 * PlayerPrefs and scene objects. The wait lengths match the animations they wait out, so
 * shortening them changes what each check sees.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Launch, home and Play, reset, rate/privacy/back, the story and the map.</summary>
public class MainTests
{
    /// <summary>
    /// If a key appears twice, the later value overwrites the earlier one.
    /// </summary>
    private static Dictionary<string, int> Save(params (string key, int value)[] prefs)
    {
        Dictionary<string, int> save = new Dictionary<string, int>();
        foreach (var p in prefs) save[p.key] = p.value;
        return save;
    }

    /// <summary>
    /// 5.2 seconds reach the home scene, which opens after about five seconds as the first test
    /// checks. The extra 9.5 seconds let Play finish scaling in so the buttons respond.
    /// </summary>
    private static Play Home(Dictionary<string, int> save = null) => new Play(save).Do("wait 5.2", "wait 9.5");

    [Fact]
    public void LaunchRestoresTheSaveAndOpensHomeAfterFiveSeconds()
    {
        // audio 0 mutes the listener at launch, and CurrentLv is read into UnlockManager.currentLv
        // before home opens.
        Play p = new Play(Save(("audio", 0), ("CurrentLv", 3))).Do("wait 1");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(3, UnlockManager.currentLv);
        Assert.False(p.Saw("[scene] HomePage"));
        p.Do("wait 4.2");
        Assert.True(p.Saw("[scene] HomePage"));
    }

    [Fact]
    public void LogoBouncesOnceUntilItsBounceEnds()
    {
        // The second tap comes while the first bounce is still running and does nothing. After 0.5
        // seconds the bounce is over and a tap plays the hit sound again.
        Play p = new Play().Do("tap Logo", "tap Logo");
        Assert.Equal(1, p.Count("[sound] Home/logohit"));
        Assert.Equal(1, p.Count("[music] Home/femalelogo0014"));
        p.Do("wait 0.5", "tap Logo");
        Assert.Equal(2, p.Count("[sound] Home/logohit"));
    }

    [Fact]
    public void PlayWorksOnlyAfterItHasScaledIn()
    {
        // Six seconds in, Play has not yet scaled in and the tap is ignored. At 15 seconds the tap
        // plays its sound, squashes the button to half scale and opens the story about four
        // seconds later.
        Play p = new Play().Do("wait 6", "tap Play");
        Assert.False(p.Saw("[sound] Home/femaleplaybutton"));
        p.Do("wait 9", "tap Play", "wait 0.5");
        Assert.True(p.Saw("[sound] Home/femaleplaybutton"));
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), GamePlayer.Find("Play").transform.localScale);
        Assert.False(p.Saw("[scene] StoryPage"));
        p.Do("wait 3.5");
        Assert.True(p.Saw("[scene] StoryPage"));
    }

    [Fact]
    public void ResetAsksAndOnlyYesClearsTheLevels()
    {
        // rate_us is part of the save to show that a reset keeps it.
        Play p = Home(Save(("UnlockMapLevel", 4), ("CurrentLv", 3), ("rate_us", 1))).Do("tap Reset", "wait 1");
        Assert.True(p.Saw("[popup] ConfirmPopUp"));
        Assert.Equal("Reset all progress?", ConfirmPopUpController.instance.txtInfo.text);
        // No leaves both level prefs unchanged. Yes sets both back to 1.
        p.Do("tap BtnNo", "wait 2.5");
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLv"));
        p.Do("tap Reset", "wait 1", "tap BtnYes", "wait 2.5");
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLv"));
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us"));
    }

    [Fact]
    public void RatePrivacyAndTheBackKey()
    {
        // Rating writes rate_us as 1, which later stops the rating popup from opening.
        Play p = Home().Do("tap RateUs", "wait 1", "tap BtnRate", "wait 2.5");
        Assert.True(p.Saw("[url] https://example.com/store/rate"));
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us"));
        p.Do("tap Privacy");
        Assert.True(p.Saw("[url] https://example.com/privacy"));
        // Pressing Escape twice opens only one quit confirmation. Yes then quits.
        p.Do("key Escape", "wait 1", "key Escape", "wait 1");
        Assert.Equal(1, p.Count("[popup] ConfirmPopUp"));
        Assert.Equal("Are you sure you want to quit this game?", ConfirmPopUpController.instance.txtInfo.text);
        p.Do("tap BtnYes", "wait 1");
        Assert.True(p.Saw("[quit]"));
    }

    [Fact]
    public void StoryRunsItsThreePagesToTheMap()
    {
        // Sixty seconds with no taps let all three pages play through to the map.
        Play p = Home().Do("tap Play", "wait 60");
        Assert.True(p.Saw("[music] Story/story1"));
        Assert.True(p.Saw("[music] Story/story2"));
        Assert.True(p.Saw("[music] Story/story3"));
        Assert.True(p.Saw("[scene] MapPage"));
    }

    [Fact]
    public void SkipMovesToTheNextPageAndEndsOnTheMap()
    {
        // Skip at nine seconds moves to page two. The two later Skips reach page three and then
        // the map.
        Play p = Home().Do("tap Play", "wait 9", "tap Skip", "wait 0.7");
        // The button pops in again from nothing, its last page's pulse gone.
        Assert.True(GamePlayer.Find("Skip").transform.localScale.x < 1);
        // After the remaining 2.3 seconds the second page's music has started.
        p.Do("wait 2.3");
        Assert.True(p.Saw("[music] Story/story2"));
        p.Do("tap Skip", "wait 3");
        Assert.True(p.Saw("[music] Story/story3"));
        Assert.False(p.Saw("[scene] MapPage"));
        p.Do("tap Skip", "wait 3");
        Assert.True(p.Saw("[scene] MapPage"));
    }

    private static string Sprite(string node) => GamePlayer.Find(node).GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void MapShowsTheSavedLevelsAndRevealsANewOneOnce()
    {
        Play p = new Play(Save(("UnlockMapLevel", 3), ("CurrentLv", 2)));
        // Setting UnlockedMap before ToMap makes the map reveal level 3 as newly unlocked, with
        // the shiny sound, and then remove the key so the reveal happens only once.
        BasePageManager.sharedData["UnlockedMap"] = 3;
        p.ToMap();
        // Levels up to UnlockMapLevel show as unlocked, the level in CurrentLv as current, and
        // higher levels in gray.
        Assert.Equal("Map/unlocked", Sprite("L1"));
        Assert.Equal("Map/current", Sprite("L2"));
        Assert.Equal("Map/unlocked", Sprite("L3"));
        Assert.Equal("Map/gray", Sprite("L4"));
        Assert.True(p.Saw("[sound] UI/shiny"));
        // L5 is past the unlocked levels, so tapping it plays no item sound.
        p.Clear().Do("tap L5", "wait 1");
        Assert.False(p.Saw("[sound] UI/hd_fx_sys_itemplus"));
        Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));
    }

    [Fact]
    public void TappingANodeWalksTheSignAndLoadsThatLevel()
    {
        // Going from L3 back to L1, the sign passes L2. At 0.45 seconds it is still above 0.5, and
        // the level loads only after the walk.
        Play p = new Play(Save(("UnlockMapLevel", 3), ("CurrentLv", 3))).ToMap().Do("tap L1", "wait 0.45");
        Assert.True(GamePlayer.Find("sign").transform.position.y > 0.5f, "the sign passes L2 on its way back");
        Assert.False(p.Saw("[scene] Level1"));
        p.Do("wait 6");
        Assert.True(p.Saw("[scene] Level1"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLv"));

        // The walk also works forward, and CurrentLv is saved as the tapped level.
        p = new Play(Save(("UnlockMapLevel", 3), ("CurrentLv", 1))).ToMap().Do("tap L3", "wait 6");
        Assert.True(p.Saw("[scene] Level3"));
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLv"));
    }

    [Fact]
    public void ShopCloudAndSoundToggle()
    {
        Play p = new Play().ToMap().Do("tap Shop", "wait 1");
        Assert.True(p.Saw("[popup] IapPopUp"));
        // Tapping the cloud removes its body, and it comes back within 80 seconds.
        p.Do("tap BtnClose", "wait 2.5", "tap Cloud");
        Assert.Null(GamePlayer.Find("cloudBody"));
        p.Do("wait 80");
        Assert.NotNull(GamePlayer.Find("cloudBody"));

        // The sound toggle mutes and saves audio as 0. After a restart the listener is still muted
        // and the toggle is still on.
        p.Do("tap Sound");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        p = p.Restart().ToMap();
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(GamePlayer.Find("Sound").GetComponent<UnityEngine.UI.Toggle>().isOn);
    }

    [Fact]
    public void RatingOpensAfterEveryFourthLevelUnlessUsed()
    {
        // The popup opens at a count of 4 but not at 5. A count of 8 would also qualify, but
        // rate_us set to 1 stops it.
        Assert.True(new Play(Save(("lv_complete_count", 4))).ToMap().Saw("[popup] RateUsPopUp"));
        Assert.False(new Play(Save(("lv_complete_count", 5))).ToMap().Saw("[popup] RateUsPopUp"));
        Assert.False(new Play(Save(("lv_complete_count", 8), ("rate_us", 1))).ToMap().Saw("[popup] RateUsPopUp"));
    }
}
