using UnityEngine;

/// <summary>
/// The purchase popup. Each buy button asks the store through PluginManager; a paid answer saves
/// the unlock, runs the unlock hooks of the open page (and of the open popups, for all content) for
/// what the product brings and closes the popup, an unpaid one changes nothing. Opened by a scene
/// lock, it also offers a video that unlocks that level for a day.
/// </summary>
public class IapPopUp : BasePopUp
{
    /// <summary>
    /// What a locked item needs bought: all levels or all decorations.
    /// </summary>
    public enum IapShopType
    {
        Full_Level,
        Full_Decora
    }

    /// <summary>
    /// The open purchase popup; null when there is none.
    /// </summary>
    public static IapPopUp Instance;

    /// <summary>
    /// Which pack the pack button buys: all levels for Full_Level, all decorations for Full_Decora.
    /// </summary>
    public IapShopType shopType;
    /// <summary>
    /// The level a scene lock asks for; the video button is shown only when it is set.
    /// </summary>
    public string sceneId;
    public GameObject btnVideo;

    private void Awake()
    {
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();
        btnVideo.SetActive(!string.IsNullOrEmpty(sceneId));
    }

    public void OnClickBuyFullVersion()
    {
        Buy(UnlockManager.full_version);
    }

    public void OnClickBuyPack()
    {
        Buy(shopType == IapShopType.Full_Level ? UnlockManager.all_level : UnlockManager.all_content);
    }

    public void OnClickBuyNoAds()
    {
        Buy(UnlockManager.no_ads);
    }

    void Buy(string productId)
    {
        PluginManager.Instance.Purchase(productId, (paid) =>
        {
            if (!paid)
            {
                return;
            }
            bool contents = false;
            bool levels = false;
            if (productId == UnlockManager.full_version)
            {
                UnlockManager.instance.SaveUnlockFullVersion();
                contents = true;
                levels = true;
            }
            else if (productId == UnlockManager.all_content)
            {
                UnlockManager.instance.SaveUnlockAllContent();
                contents = true;
            }
            else if (productId == UnlockManager.all_level)
            {
                UnlockManager.instance.SaveUnlockAllLevel();
                levels = true;
            }
            else
            {
                // No ads: PluginManager.IsAdRemovedByIAP reads this flag.
                PlayerPrefs.SetInt(UnlockManager.no_ads, 1);
                PlayerPrefs.Save();
            }
            GamePageManager.gamePageInstance.RunUnlocks(contents, levels);
            if (contents)
            {
                UnlockOpenPopups();
            }
            Close();
        });
    }

    /// <summary>
    /// PluginManager saves what the store restores; the page then unlocks what is bought now.
    /// </summary>
    public void OnClickRestore()
    {
        PluginManager.Instance.RestorePurchases((restored) =>
        {
            if (restored)
            {
                GamePageManager.gamePageInstance.RunUnlocks(UnlockManager.instance.GetUnlockAllContent(), UnlockManager.instance.GetUnlockAllLevel());
                if (UnlockManager.instance.GetUnlockAllContent())
                {
                    UnlockOpenPopups();
                }
                Close();
            }
        });
    }

    /// <summary>
    /// A video watched to its end unlocks the asking level for 24 hours and closes the popup.
    /// </summary>
    public void OnClickVideo()
    {
        PluginManager.Instance.ShowRewardVideo((watched) =>
        {
            if (watched)
            {
                UnlockManager.instance.SaveMapSceneUnlocked(sceneId);
                Close();
            }
        });
    }
}
