using System;
using Services;
using UnityEngine;

/// <summary>
/// The game's one door to the platform services: the store, the ads, the network check and
/// quitting. Purchases, restores and videos are answered by the services, never here.
/// </summary>
public class PluginManager : MonoBehaviour
{
    private static PluginManager m_Instance;
    public static PluginManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<PluginManager>();
            }
            return m_Instance;
        }
    }

    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt(UnlockManager.no_ads, 0) == 1 || PlayerPrefs.GetInt(UnlockManager.full_version, 0) == 1; }
    }

    /// <summary>
    /// Asks the store for productId; onResult gets true only when it was paid. Saving the unlock is
    /// the caller's part.
    /// </summary>
    public void Purchase(string productId, Action<bool> onResult)
    {
        Store.Purchase(productId, onResult);
    }

    /// <summary>
    /// Asks the store for each of the game's products; the ones it answers as paid are saved as
    /// bought. onResult gets true when at least one was restored.
    /// </summary>
    public void RestorePurchases(Action<bool> onResult)
    {
        string[] productIds = new string[] { UnlockManager.full_version, UnlockManager.all_content, UnlockManager.all_level, UnlockManager.no_ads };
        int answered = 0;
        bool restored = false;
        foreach (string productId in productIds)
        {
            Store.Restore(productId, (paid) =>
            {
                if (paid)
                {
                    PlayerPrefs.SetInt(productId, 1);
                    PlayerPrefs.Save();
                    restored = true;
                }
                answered++;
                if (answered == productIds.Length)
                {
                    onResult(restored);
                }
            });
        }
    }

    public bool IsRewardVideoReady()
    {
        return Ads.IsVideoAvailable;
    }

    /// <summary>
    /// onResult gets true only when a video was watched to its end.
    /// </summary>
    public void ShowRewardVideo(Action<bool> onResult)
    {
        Ads.ShowRewardVideo(onResult);
    }

    public void ShowInterstitial()
    {
        Ads.ShowInterstitial();
    }

    public void AddNetworkCheckCallBack(Action<bool> callBack)
    {
        callBack(Application.internetReachability != NetworkReachability.NotReachable);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
