using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scene pages: data handed from one scene to the next, and the description of an
/// asset that BaseView preloads.
/// </summary>
public class BasePageManager : BaseView
{
    /// <summary>
    /// Lives across scene loads; a page leaves a value here for the next page to read and remove
    /// (a finished level puts "UnlockedMap" for the map).
    /// </summary>
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    public enum AssetPath
    {
        Resources,
        StreamingAssets
    }

    public enum AssetType
    {
        Sprite,
        Texture2D,
        Sprites
    }

    public enum WarpMode
    {
        Clamp,
        Repeat
    }

    /// <summary>
    /// One preload entry: where it is, what it becomes and, for StreamingAssets files, how the
    /// texture and sprite are set up.
    /// </summary>
    [Serializable]
    public class Asset
    {
        public AssetPath folder;
        public AssetType type;
        public string path;
        public bool readable;
        public WarpMode warpMode;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public SpriteMeshType meshType;
    }
}
