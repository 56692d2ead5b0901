using UnityEngine;

public static class FileUtil
{
    /// <summary>
    /// The StreamingAssets folder as the prefix of a WWW url; a relative file path is appended to
    /// it. On Android the folder is already a url inside the package.
    /// </summary>
    public static string streamingAssetPath
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.streamingAssetsPath + "/";
            }
            return "file://" + Application.streamingAssetsPath + "/";
        }
    }
}
