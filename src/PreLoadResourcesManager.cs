using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads sprites from StreamingAssets and keeps them by path for the whole run, so a picture
/// chosen again is not read twice. Callers run LoadSprite as their own coroutine.
/// </summary>
public class PreLoadResourcesManager : MonoBehaviour
{
    private static PreLoadResourcesManager m_Instance;
    public static PreLoadResourcesManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("PreLoadResourcesManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<PreLoadResourcesManager>();
            }
            return m_Instance;
        }
    }

    private Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Gives callBack the sprite of the StreamingAssets file at path (centre pivot, 100 pixels per
    /// unit), or null when the file can't be read.
    /// </summary>
    public IEnumerator LoadSprite(string path, Action<Sprite> callBack)
    {
        Sprite sprite;
        if (!m_Sprites.TryGetValue(path, out sprite))
        {
            WWW www = new WWW(FileUtil.streamingAssetPath + path);
            yield return www;
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.name = path;
                sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
                sprite.name = path;
                m_Sprites[path] = sprite;
            }
            else
            {
                print(www.error);
            }
            www.Dispose();
        }
        callBack(sprite);
    }
}
