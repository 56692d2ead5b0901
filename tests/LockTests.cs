/*
 * Checks purchase and video unlocks: level scene locks, tool and decoration locks, the shop
 * buttons and how long a video unlock lasts. Most tests start a Play on the map through Map and
 * tap into a locked level or tool. They call Store.SetPaid before pressing a purchase button,
 * because the store answers unpaid otherwise, and then check logged lines, lock objects and
 * PlayerPrefs. The last test runs without the player. Fresh resets the engine, Tool and Icon build
 * bare components, and UnlockManager saves and reads their unlock times directly. These times are
 * compared so that 24 * 60 units make up the one-day limit.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Locks and purchases. The store answers unpaid unless a test pays with its own call.</summary>
public class LockTests
{
    /// <summary>
    /// Each call points the engine at a new, uniquely named temp folder, so prefs saved by other
    /// tests are not seen.
    /// </summary>
    private static void Fresh() => Engine.Reset(Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N")));

    /// <summary>A run on the map with level N reachable, the prefs given added to the save.</summary>
    private static Play Map(int n, Dictionary<string, int> save = null, string dir = null)
    {
        // A null save gets a new dictionary. A save that is passed in is changed in place.
        save ??= new Dictionary<string, int>();
        // These two keys always take n, even if the caller's save already had them.
        save["UnlockMapLevel"] = save["CurrentLv"] = n;
        // dir lets a second run reuse the save folder of an earlier one, as the video test does
        // after a restart.
        return new Play(save, dir).ToMap();
    }

    [Fact]
    public void SceneLockHoldsTheLevelUntilAllLevelsArePaidWhichAlsoUnlocksTool3()
    {
        // Video ads are unavailable by default and the pack is unpaid. Neither opens the
        // storyboard, and Tool3 keeps its lock.
        Play p = Map(5).Do("tap L5", "wait 6", "tap BtnVideo", "tap BtnPack", "wait 1");
        Assert.True(p.Saw("[ad] video unavailable"));
        Assert.True(p.Saw("[store] all_level unpaid"));
        Assert.False(p.Saw("[popup] StoryBoardPopup"));
        Assert.NotNull(GamePlayer.Find("Tool3/lock"));
        // Paying all_level and tapping the pack again opens the storyboard, removes Tool3's lock
        // and saves all_level as 1.
        Store.SetPaid("all_level");
        p.Do("tap BtnPack", "wait 3");
        Assert.True(p.Saw("[popup] StoryBoardPopup"));
        Assert.Null(GamePlayer.Find("Tool3/lock"));
        Assert.Equal(1, PlayerPrefs.GetInt("all_level"));
    }

    [Fact]
    public void AllContentUnlocksOnlyTheDecorationsAndTheFullVersionTool3Too()
    {
        // On level 1, tapping Tool3 opens the purchase popup, which is closed unpaid. Tool5 on the
        // head then brings up band4 with its lock.
        Play p = Map(1).Do("tap L1", "wait 15", "tap Tool3", "wait 1", "tap BtnPack", "tap BtnClose", "wait 3", "drag Tool5 head", "wait 3", "tap band4", "wait 1");
        Assert.True(p.Saw("[store] all_level unpaid"));
        Assert.NotNull(GamePlayer.Find("band4/lock"));
        // all_content removes band4's lock but not Tool3's. Only full_version unlocks Tool3, whose
        // tap then opens CerealPopup. By then the purchase popup has opened three times.
        Store.SetPaid("all_content");
        p.Do("tap BtnPack", "wait 3");
        Assert.Null(GamePlayer.Find("band4/lock"));
        p.Do("tap close", "wait 3", "tap Tool3", "wait 1");
        Assert.NotNull(GamePlayer.Find("Tool3/lock"));
        Store.SetPaid("full_version");
        p.Do("tap BtnFullVersion", "wait 3", "tap Tool3", "wait 1");
        Assert.Null(GamePlayer.Find("Tool3/lock"));
        Assert.True(p.Saw("[popup] CerealPopup"));
        Assert.Equal(3, p.Count("[popup] IapPopUp"));
    }

    [Fact]
    public void AVideoOpensTheSceneLockOrALockedToolForADay()
    {
        Play p = Map(5);
        // Video availability is switched on after the map has loaded and before L5 is tapped.
        Ads.SetVideoAvailable(true);
        p.Do("tap L5", "wait 6", "tap BtnVideo", "wait 3");
        Assert.True(p.Saw("[popup] StoryBoardPopup"));
        Assert.NotNull(GamePlayer.Find("Tool3/lock"));
        // Still locked, Tool3 cannot be dragged: seven seconds on the water wipe nothing and set no step.
        p.Do("wait 13", "drag Tool3 tool3Water 7", "wait 1");
        Assert.Equal(1f, GamePlayer.Find("tool3Water").GetComponent<SpriteRenderer>().color.a);
        Assert.False(SpaPageManager.Instance.STEP_3);
        // Tapping the still-locked Tool3 plays a second video and unlocks it without opening
        // another purchase popup. The unlock time is saved under level5_tool3.
        p.Do("tap Tool3");
        Assert.Equal(2, p.Count("[ad] video"));
        Assert.Equal(1, p.Count("[popup] IapPopUp"));
        Assert.Null(GamePlayer.Find("Tool3/lock"));
        Assert.True(PlayerPrefs.HasKey("level5_tool3"));
        // Level5 holds the time saved when the video opened the scene lock.
        int saved = PlayerPrefs.GetInt("Level5");

        // Restarting in the same folder with Level5 set to one day plus one unit earlier brings
        // the lock back, so the purchase popup opens again.
        p = Map(5, new Dictionary<string, int> { ["Level5"] = saved - 24 * 60 - 1 }, p.Dir).Do("tap L5", "wait 6");
        Assert.True(p.Saw("[popup] IapPopUp"));
    }

    [Fact]
    public void ShopPurchasesAreUnpaidUntilPaidAndOutliveARestartAndAReset()
    {
        // Every shop button is tapped unpaid. Nothing closes the popup and no purchase pref is
        // written. The shop has no BtnVideo, so that tap logs not found.
        Play p = new Play().ToMap().Do("tap Shop", "wait 1", "tap BtnFullVersion", "tap BtnPack", "tap BtnNoAds", "tap BtnRestore", "tap BtnVideo");
        Assert.True(p.Saw("[ad] interstitial"));
        Assert.Equal(2, p.Count("[store] full_version unpaid"));
        Assert.Equal(2, p.Count("[store] all_level unpaid"));
        Assert.Equal(2, p.Count("[store] no_ads unpaid"));
        Assert.True(p.Saw("[tap] BtnVideo: not found"));
        Assert.False(p.Saw("[popup-close] IapPopUp"));
        Assert.Equal(0, PlayerPrefs.GetInt("full_version") + PlayerPrefs.GetInt("all_level") + PlayerPrefs.GetInt("no_ads"));

        // After no_ads is bought, loading level 1 shows no interstitial.
        Store.SetPaid("no_ads");
        p.Do("tap BtnNoAds", "wait 2.5").Clear().Do("tap L1", "wait 6");
        Assert.True(p.Saw("[scene] Level1"));
        Assert.False(p.Saw("[ad] interstitial"));
        // The two waits reach the home page, as Home does in the main tests. Reset then puts the
        // map back to level 1 but keeps no_ads.
        p = p.Restart().Do("wait 5.2", "wait 9.5", "tap Reset", "wait 1", "tap BtnYes", "wait 2.5");
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
    }

    [Fact]
    public void TheFullVersionAlsoRemovesTheAds()
    {
        Play p = new Play().ToMap().Do("tap Shop", "wait 1");
        Store.SetPaid("full_version");
        // full_version alone is enough: after a restart, home opens with no interstitial.
        p = p.Do("tap BtnFullVersion", "wait 2.5").Restart().Do("wait 5.2", "wait 9.5");
        Assert.True(p.Saw("[scene] HomePage"));
        Assert.False(p.Saw("[ad] interstitial"));
    }

    [Fact]
    public void DecorationsBoughtInAnOpenPopupUnlockThereAtOnce()
    {
        Play p = Map(1).Do("tap L1", "wait 15.5", "tap Tool3", "wait 1");
        Store.SetPaid("all_level");
        // all_level, bought inside the open popup, lets cereal3 be chosen at once, and it lands in
        // one of the three targets. The purchase popup has opened twice by this point.
        p.Do("tap BtnPack", "wait 2", "tap Tool3", "wait 1.5", "tap cereal3", "wait 1");
        Assert.Contains("cereal3", Enumerable.Range(1, 3).Select(i => GamePlayer.Find("target" + i).GetComponent<Image>().sprite.name));
        Assert.Equal(2, p.Count("[popup] IapPopUp"));
        Store.SetPaid("all_content");
        // all_content then removes cereal3's lock, and dragging it to the bowl plays the pour
        // sound.
        p.Do("tap BtnPack", "wait 2").Clear().Do("drag cereal3 bowl", "wait 3");
        Assert.Null(GamePlayer.Find("cereal3/lock"));
        Assert.True(p.Saw("[sound] lv1/new/pour_ceral"));
    }

    [Fact]
    public void VideoUnlocksHoldADayAndNotLonger()
    {
        // No Play is used here, so the engine is reset by hand before components are created.
        Fresh();
        // Each helper returns a video-locked component whose id is the pref key for its unlock
        // time.
        BaseTool tool = Tool(IapPopUp.IapShopType.Full_Level, "tool");
        ToolIconButton icon = Icon(IapPopUp.IapShopType.Full_Decora, "icon");
        Assert.True(tool.IsLocked && icon.IsLocked);
        UnlockManager.instance.SaveToolUnlock(tool);
        UnlockManager.instance.SaveSideIconUnlock(icon);
        UnlockManager.instance.SaveMapSceneUnlocked("Level3");
        // New components with the same ids read the saved unlock. This shows the unlock is kept
        // under the id and not on the object.
        Assert.False(Tool(IapPopUp.IapShopType.Full_Level, "tool").IsLocked);
        Assert.False(Icon(IapPopUp.IapShopType.Full_Decora, "icon").IsLocked);
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("Level3"));

        // The time written by SaveToolUnlock is used as "now". All three ids are set one unit
        // under and one unit over a day before it, and each case is checked on all three.
        int now = PlayerPrefs.GetInt("tool");
        foreach ((int age, bool open) in new[] { (24 * 60 - 1, true), (24 * 60 + 1, false) })
        {
            foreach (string id in new[] { "tool", "icon", "Level3" }) PlayerPrefs.SetInt(id, now - age);
            Assert.Equal(!open, Tool(IapPopUp.IapShopType.Full_Level, "tool").IsLocked);
            Assert.Equal(!open, Icon(IapPopUp.IapShopType.Full_Decora, "icon").IsLocked);
            Assert.Equal(open, UnlockManager.instance.GetMapSceneUnlockStatus("Level3"));
        }
    }

    /// <summary>
    /// Builds a bare tool on a new GameObject named after its id, with a video lock and the given
    /// shop type.
    /// </summary>
    private static BaseTool Tool(IapPopUp.IapShopType type, string id)
    {
        BaseTool t = new GameObject(id).AddComponent<BaseTool>();
        t.iapShopType = type;
        t.lockType = BaseTool.LockType.Video;
        t.id = id;
        return t;
    }

    private static ToolIconButton Icon(IapPopUp.IapShopType type, string id)
    {
        ToolIconButton t = new GameObject(id).AddComponent<ToolIconButton>();
        t.iapShopType = type;
        t.lockType = ToolIconButton.LockType.Video;
        t.id = id;
        return t;
    }
}
