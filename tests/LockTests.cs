using System.Collections.Generic;
using System.IO;
using Services;
using UnityEngine;
using Xunit;

/// <summary>Job 12: locks and purchases. The store answers unpaid unless a test pays with its own call.</summary>
public class LockTests
{
    private static void Fresh() => Engine.Reset(Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N")));

    /// <summary>A run on the map with level N reachable, the prefs given added to the save.</summary>
    private static Play Map(int n, Dictionary<string, int> save = null, string dir = null)
    {
        save ??= new Dictionary<string, int>();
        save["UnlockMapLevel"] = save["CurrentLv"] = n;
        return new Play(save, dir).ToMap();
    }

    [Fact]
    public void SceneLockHoldsTheLevelUntilAllLevelsArePaidWhichAlsoUnlocksTool3()
    {
        Play p = Map(5).Do("tap L5", "wait 6", "tap BtnVideo", "tap BtnPack", "wait 1");
        Assert.True(p.Saw("[ad] video unavailable"));
        Assert.True(p.Saw("[store] all_level unpaid"));
        Assert.False(p.Saw("[popup] StoryBoardPopup"));
        Assert.NotNull(GamePlayer.Find("Tool3/lock"));
        Store.SetPaid("all_level");
        p.Do("tap BtnPack", "wait 3");
        Assert.True(p.Saw("[popup] StoryBoardPopup"));
        Assert.Null(GamePlayer.Find("Tool3/lock"));
        Assert.Equal(1, PlayerPrefs.GetInt("all_level"));
    }

    [Fact]
    public void AllContentUnlocksOnlyTheDecorationsAndTheFullVersionTool3Too()
    {
        Play p = Map(1).Do("tap L1", "wait 15", "tap Tool3", "wait 1", "tap BtnPack", "tap BtnClose", "wait 3", "drag Tool5 head", "wait 3", "tap band4", "wait 1");
        Assert.True(p.Saw("[store] all_level unpaid"));
        Assert.NotNull(GamePlayer.Find("band4/lock"));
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
        Ads.SetVideoAvailable(true);
        p.Do("tap L5", "wait 6", "tap BtnVideo", "wait 3");
        Assert.True(p.Saw("[popup] StoryBoardPopup"));
        Assert.NotNull(GamePlayer.Find("Tool3/lock"));
        p.Do("wait 13", "tap Tool3");
        Assert.Equal(2, p.Count("[ad] video"));
        Assert.Equal(1, p.Count("[popup] IapPopUp"));
        Assert.Null(GamePlayer.Find("Tool3/lock"));
        Assert.True(PlayerPrefs.HasKey("level5_tool3"));
        int saved = PlayerPrefs.GetInt("Level5");

        p = Map(5, new Dictionary<string, int> { ["Level5"] = saved - 24 * 60 - 1 }, p.Dir).Do("tap L5", "wait 6");
        Assert.True(p.Saw("[popup] IapPopUp"));
    }

    [Fact]
    public void ShopPurchasesAreUnpaidUntilPaidAndOutliveARestartAndAReset()
    {
        Play p = new Play().ToMap().Do("tap Shop", "wait 1", "tap BtnFullVersion", "tap BtnPack", "tap BtnNoAds", "tap BtnRestore", "tap BtnVideo");
        Assert.True(p.Saw("[ad] interstitial"));
        Assert.Equal(2, p.Count("[store] full_version unpaid"));
        Assert.Equal(2, p.Count("[store] all_level unpaid"));
        Assert.Equal(2, p.Count("[store] no_ads unpaid"));
        Assert.True(p.Saw("[tap] BtnVideo: not found"));
        Assert.False(p.Saw("[popup-close] IapPopUp"));
        Assert.Equal(0, PlayerPrefs.GetInt("full_version") + PlayerPrefs.GetInt("all_level") + PlayerPrefs.GetInt("no_ads"));

        Store.SetPaid("no_ads");
        Store.SetPaid("full_version");
        p.Do("tap BtnNoAds", "wait 2.5", "tap Shop", "wait 1", "tap BtnFullVersion", "wait 2.5");
        Assert.Equal(2, p.Count("[popup-close] IapPopUp"));
        p = p.Restart().Do("wait 5.2", "wait 9.5", "tap Reset", "wait 1", "tap BtnYes", "wait 2.5");
        Assert.False(p.Saw("[ad] interstitial"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("full_version"));
        Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
    }

    /// <summary>all_level opens Full_Level tools and scene locks, all_content Full_Decora icons, full_version both.</summary>
    [Fact]
    public void EachPurchaseUnlocksExactlyWhatItNames()
    {
        foreach ((string product, bool levels, bool contents) in new[] { ("all_level", true, false), ("all_content", false, true), ("full_version", true, true) })
        {
            Fresh();
            Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus("Level3"));
            PlayerPrefs.SetInt(product, 1);
            Assert.Equal(levels, UnlockManager.instance.GetMapSceneUnlockStatus("Level3"));
            foreach (IapPopUp.IapShopType type in new[] { IapPopUp.IapShopType.Full_Level, IapPopUp.IapShopType.Full_Decora })
            {
                bool open = type == IapPopUp.IapShopType.Full_Level ? levels : contents;
                Assert.Equal(!open, Tool(type, "tool").IsLocked);
                Assert.Equal(!open, Icon(type, "icon").IsLocked);
            }
        }
    }

    [Fact]
    public void VideoUnlocksHoldADayAndNotLonger()
    {
        Fresh();
        BaseTool tool = Tool(IapPopUp.IapShopType.Full_Level, "tool");
        ToolIconButton icon = Icon(IapPopUp.IapShopType.Full_Decora, "icon");
        Assert.True(tool.IsLocked && icon.IsLocked);
        UnlockManager.instance.SaveToolUnlock(tool);
        UnlockManager.instance.SaveSideIconUnlock(icon);
        UnlockManager.instance.SaveMapSceneUnlocked("Level3");
        Assert.False(Tool(IapPopUp.IapShopType.Full_Level, "tool").IsLocked);
        Assert.False(Icon(IapPopUp.IapShopType.Full_Decora, "icon").IsLocked);
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("Level3"));

        int now = PlayerPrefs.GetInt("tool");
        foreach ((int age, bool open) in new[] { (24 * 60 - 1, true), (24 * 60 + 1, false) })
        {
            foreach (string id in new[] { "tool", "icon", "Level3" }) PlayerPrefs.SetInt(id, now - age);
            Assert.Equal(!open, Tool(IapPopUp.IapShopType.Full_Level, "tool").IsLocked);
            Assert.Equal(!open, Icon(IapPopUp.IapShopType.Full_Decora, "icon").IsLocked);
            Assert.Equal(open, UnlockManager.instance.GetMapSceneUnlockStatus("Level3"));
        }
    }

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
