using System;
using UnityEngine;

/// <summary>
/// Base of every scene page. Start runs Init, the unlocks already bought, then the preload; once
/// the page is preloaded and the loading screen is gone, OnLoadingRemoved runs, once.
/// </summary>
public class GamePageManager : BasePageManager
{
    /// <summary>
    /// The open page; set when it starts.
    /// </summary>
    public static GamePageManager gamePageInstance;

    public AudioClip bgMusic;

    public bool STEP_1;
    public bool STEP_2;
    public bool STEP_3;
    public bool STEP_4;
    public bool STEP_5;

    [Space]
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem levelfinishParticle;

    private bool m_LoadingRemoved;
    private string[] m_Sounds;
    private int m_SoundRandCount;

    protected virtual void Start()
    {
        gamePageInstance = this;
        Init();
        RunUnlocks(UnlockManager.instance.GetUnlockAllContent(), UnlockManager.instance.GetUnlockAllLevel());
        StartPreLoad();
    }

    protected virtual void Init()
    {
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        // With a loading screen up, it calls NotifyLoadingRemoved when it has gone.
        if (Loading.current == null)
        {
            NotifyLoadingRemoved();
        }
    }

    /// <summary>
    /// Called by the page itself when there is no loading screen, or by the loading screen once
    /// it is removed; OnLoadingRemoved runs only the first time.
    /// </summary>
    public void NotifyLoadingRemoved()
    {
        if (m_LoadingRemoved)
        {
            return;
        }
        m_LoadingRemoved = true;
        OnLoadingRemoved();
    }

    protected virtual void OnLoadingRemoved()
    {
    }

    /// <summary>
    /// Runs the page's unlock hooks for what is bought: at start for what UnlockManager says, and
    /// from the purchase popup for what a purchase brings.
    /// </summary>
    public void RunUnlocks(bool contents, bool levels)
    {
        if (contents)
        {
            OnUnlockContents();
        }
        if (levels)
        {
            OnUnlockLevels();
        }
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    /// <summary>
    /// An unlocked level runs onUnlocked at once; a locked one opens the purchase popup, and when
    /// it closes the level runs only if it is unlocked by then, else the map is loaded.
    /// </summary>
    public void ShowSceneLock(string level, Action onUnlocked)
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(level))
        {
            onUnlocked();
            return;
        }
        IapPopUp popup = BasePopUp.Show<IapPopUp>("IapPopUp");
        popup.shopType = IapPopUp.IapShopType.Full_Level;
        popup.sceneId = level;
        popup.onCloseEvent.AddListener(() =>
        {
            if (UnlockManager.instance.GetMapSceneUnlockStatus(level))
            {
                onUnlocked();
            }
            else
            {
                Loading.Create("MapPage");
            }
        });
    }

    /// <summary>
    /// The praise clips PlayRandomSound picks from.
    /// </summary>
    public void SetSounds(params string[] sounds)
    {
        m_Sounds = sounds;
    }

    /// <summary>
    /// Praise plays on every second call only: the 2nd, 4th, ... since the last reset.
    /// </summary>
    public void PlayRandomSound()
    {
        m_SoundRandCount++;
        if (m_SoundRandCount % 2 == 0)
        {
            AudioManager.Instance.PlaySoundEffect(m_Sounds[UnityEngine.Random.Range(0, m_Sounds.Length)]);
        }
    }

    public void ResetSoundRandCount()
    {
        m_SoundRandCount = 0;
    }
}
