/*
 * Keeps unlock and progress state in PlayerPrefs through a lazily created singleton. The flags
 * full_version, all_content and all_level are read as set when they equal 1, and full_version
 * satisfies every unlock check. Timed unlocks store the current time in whole minutes under an id
 * key, and a check passes for 24*60 minutes, one day, after saving. The unlocked map level only
 * moves upward except through ResetMapLevel. Every setter calls PlayerPrefs.Save at once.
 */
using System;
using UnityEngine;

public class UnlockManager
{
    private static UnlockManager m_instance;
    /// <summary>
    /// Created on first access and shared afterwards.
    /// </summary>
    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }
    

    //====mapScene diffcuelty unlock
    public const string Level1 = "Level1";
    public const string Level2 = "Level2";
    public const string Level3 = "Level3";
    public const string Level4 = "Level4";
    public const string Level5 = "Level5";
    public const string Level6 = "Level6";


    //Iap unlock
    public static int currentLv = 1;
    /// <summary>
    /// These strings serve as PlayerPrefs keys for the purchase flags.
    /// </summary>
    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string all_level = "all_level";
    public static string no_ads = "no_ads";

    public void Init()
    {
        currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
    }

    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    public void SetMapLevel(int value)
    {
        // Only raises the stored level: SetMapLevel(3) with 5 stored changes nothing.
        if (GetUnlockMapLevel() < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    public void ResetMapLevel()
    {
        currentLv = 1;
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    public bool GetUnlockFullVersion()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        // Owning both all_content and all_level with ads removed by purchase counts as the full
        // version.
        if (PlayerPrefs.GetInt(all_content, 0) == 1 && PlayerPrefs.GetInt(all_level, 0) == 1 && PluginManager.Instance.IsAdRemovedByIAP)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllContent()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }

        if (PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllLevel()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }

        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(all_level, 1);
        PlayerPrefs.Save();
    }

    public bool GetMapSceneUnlockStatus(string id)
    {
        if (GetUnlockFullVersion())
        {
            return true;
        }
        if (GetUnlockAllLevel())
        {
            return true;
        }
        // DateTime ticks are 100 ns units, so multiplying by 1e-7 gives seconds and dividing by 60
        // gives minutes.
        int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
        // A missing key defaults to two days before now, which reads as locked. Saved at minute M,
        // a check at M+600 is open and one at M+1500 is locked.
        int date = PlayerPrefs.GetInt(id, now - 24 * 60 * 2);
        if (now - date < 24 * 60)
        {
            return true;
        }
        return false;
    }

    public void SaveMapSceneUnlocked(string id)
    {
        int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
        PlayerPrefs.SetInt(id, now);
        PlayerPrefs.Save();
    }

    //===== food
    public bool GetFoodContentUnlockStatus(string content)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }

        // Here all_level, not all_content, unlocks food content.
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        if (!string.IsNullOrEmpty(content))
        {
            int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
            int date = PlayerPrefs.GetInt(content, now - 24 * 60 * 2);
            if (now - date < 24 * 60)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveFoodContentUnlock(string content)
    {
        if (!string.IsNullOrEmpty(content))
        {
            int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
            PlayerPrefs.SetInt(content, now);
            PlayerPrefs.Save();
        }

    }

    /// <summary>
    /// A Full_Decora icon needs all_content and a Full_Level icon needs all_level. Otherwise, only
    /// a video-locked icon with an id can open, within a day of SaveSideIconUnlock.
    /// </summary>
    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }

        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }

        if (icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }

        if (icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
            int date = PlayerPrefs.GetInt(icon.id, now - 24 * 60 * 2);
            if (now - date < 24 * 60)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
            PlayerPrefs.SetInt(icon.id, now);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Writes the same minute timestamp as the other savers, so any timed check that reads the same
    /// id string sees it.
    /// </summary>
    public void SaveById(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
            PlayerPrefs.SetInt(id, now);
            PlayerPrefs.Save();
        }
    }

    public bool GetToolUnlockStatus(BaseTool icon)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }

        // Same rules as side icons, read from a BaseTool instead.
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }

        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }

        if (icon.lockType == BaseTool.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
            int date = PlayerPrefs.GetInt(icon.id, now - 24 * 60 * 2);
            if (now - date < 24 * 60)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveToolUnlock(BaseTool icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            int now = (int)(System.DateTime.Now.Ticks * 1.0E-7F / 60);
            PlayerPrefs.SetInt(icon.id, now);
            PlayerPrefs.Save();
        }
    }

    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }
    public bool GetRateused()
    {
        return PlayerPrefs.GetInt("rate_us", 0) == 1;
    }

    
    /// <summary>
    /// Reads the stored count, adds one and writes it back.
    /// </summary>
    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }
    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("lv_complete_count", 0);
    }
}
