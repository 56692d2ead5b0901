using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading screen between scenes. It covers the old scene, loads the new one, waits until the
/// new page is preloaded, uncovers it and removes itself, and then the page's OnLoadingRemoved runs.
/// </summary>
public class Loading : MonoBehaviour
{
    const float FADE_TIME = 0.5f;

    /// <summary>
    /// The loading screen up now; null when there is none.
    /// </summary>
    public static Loading current;
    /// <summary>
    /// Set by the caller before a load; the launch loading covers the screen at once, without the
    /// fade in.
    /// </summary>
    public static bool isLaunchLoading;
    /// <summary>
    /// The scene that was open when the last load started.
    /// </summary>
    public static string prevSceneName;

    /// <summary>
    /// Full-screen picture that covers the scenes and takes every touch.
    /// </summary>
    public Image bg;

    /// <summary>
    /// Covers the screen, waits delay seconds more, then loads scene.
    /// </summary>
    public static Loading Create(string scene, float delay = 0)
    {
        return Open("Loading", scene, delay);
    }

    /// <summary>
    /// The launch page's loading screen.
    /// </summary>
    public static Loading Create2(string scene)
    {
        return Open("Loading2", scene, 0);
    }

    static Loading Open(string prefabName, string scene, float delay)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(prefabName));
        DontDestroyOnLoad(go);
        current = go.GetComponent<Loading>();
        current.StartCoroutine(current.Load(scene, delay));
        return current;
    }

    IEnumerator Load(string scene, float delay)
    {
        Color c = bg.color;
        if (isLaunchLoading)
        {
            c.a = 1;
            bg.color = c;
        }
        else
        {
            c.a = 0;
            bg.color = c;
            yield return bg.DOFade(1, FADE_TIME).WaitForCompletion();
        }
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        // The old page lives until the scene is swapped, so the wait below is for a page other
        // than this one.
        GamePageManager lastPage = GamePageManager.gamePageInstance;
        prevSceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(scene);
        GamePageManager page = null;
        while (!page || page == lastPage || !page.isPreloaded)
        {
            yield return null;
            page = GamePageManager.gamePageInstance;
        }

        yield return bg.DOFade(0, FADE_TIME).WaitForCompletion();
        current = null;
        Destroy(gameObject);
        page.NotifyLoadingRemoved();
    }
}
