using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds, one instance for the whole run: sound effects as one-shots, music on
/// one source per path, and the page's background music. Clips are loaded from Resources by path.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_Instance;
    public static AudioManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<AudioManager>();
            }
            return m_Instance;
        }
    }

    // Set from the launch page; scales the volume PlayBgMusic is given.
    public float bgMusicVolume = 1f;

    private AudioSource m_EffectSource;
    private AudioSource m_BgSource;
    private Dictionary<string, AudioSource> m_MusicSources = new Dictionary<string, AudioSource>();

    private void Awake()
    {
        m_EffectSource = gameObject.AddComponent<AudioSource>();
        m_BgSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the clip at path once; with a delay it plays that many seconds later.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        if (delay > 0)
        {
            StartCoroutine(PlaySoundEffectDelay(path, volume, delay));
        }
        else
        {
            m_EffectSource.PlayOneShot(Resources.Load<AudioClip>(path), volume);
        }
    }

    private IEnumerator PlaySoundEffectDelay(string path, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        m_EffectSource.PlayOneShot(Resources.Load<AudioClip>(path), volume);
    }

    /// <summary>
    /// Plays the clip at path on its own source, so StopMusicByPath can stop it. While that source
    /// is still playing, a second call only restarts it when restart is set.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = false, bool restart = false)
    {
        AudioSource source;
        if (!m_MusicSources.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(path);
            m_MusicSources[path] = source;
        }
        source.volume = volume;
        source.loop = loop;
        if (source.isPlaying && !restart)
        {
            return;
        }
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_MusicSources.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Replaces the background music with clip, at volume scaled by bgMusicVolume.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool loop, float volume)
    {
        m_BgSource.clip = clip;
        m_BgSource.loop = loop;
        m_BgSource.volume = volume * bgMusicVolume;
        m_BgSource.Play();
    }
}
