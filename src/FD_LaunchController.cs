/*
 * Handles the launch screen. LaunchPageManager copies the in-app purchase ids for the current
 * store into UnlockManager's static fields. It then waits for the plugin's network-check callback
 * before the Launch coroutine enters the studio module and loads HomePage about five seconds
 * later. LogoController gives the logo a sound and a squash-and-stretch bounce when it is tapped.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

#pragma warning disable CS0618, CS0067, CS0109
public class LogoController : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    /// <summary>
    /// Logo's starting x scale, read once in Start; it is used as the uniform rest scale for every
    /// bounce.
    /// </summary>
    private float m_sc;

    // Use this for initialization
    private void Start()
    {
        this.m_sc = base.transform.localScale.x;
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // While the component is disabled, the EventSystem skips this handler, so taps during the
        // bounce are ignored until OnComplete enables it again.
        this.enabled = false;
        AudioManager.Instance.PlayMusic("Home/femalelogo0014", 1f, false, true);
        Sequence sequence = DOTween.Sequence();
        // Bounce lasts 0.5s in total; with m_sc = 1 the scale goes to (1.05, 0.95), then (0.95,
        // 1.05), then back to (1, 1).
        sequence.Append(base.transform.DOScale(new Vector3(this.m_sc + 0.05f, this.m_sc - 0.05f, 1f), 0.15f));
        sequence.Append(base.transform.DOScale(new Vector3(this.m_sc - 0.05f, this.m_sc + 0.05f, 1f), 0.2f));
        sequence.Append(base.transform.DOScale(new Vector3(this.m_sc, this.m_sc, 1f), 0.15f));
        sequence.Play();
        sequence.OnComplete(delegate ()
        {
            this.enabled = true;
        });
        AudioManager.Instance.PlaySoundEffect("Home/logohit", 1f, 0f);
    }
}

public class LaunchPageManager : MonoBehaviour
{
    [Header("ios iap id")]

    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;
    public string ios_all_level = string.Empty;
    public string ios_no_ads = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;
    public string gp_all_level = string.Empty;
    public string gp_no_ads = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;
    public string amazon_all_level = string.Empty;
    public string amazon_no_ads = string.Empty;

    [Header("游戏帧数")]
    public int FrameRate = 30;
    [Header("Other")]
    [Range(0.1f, 1f)]
    public float bgVolume = 1f;
    private void Start()
    {
        Application.targetFrameRate = FrameRate;
        Input.multiTouchEnabled = false;
        // The iOS ids are assigned and Init runs on every platform; on Android the ids are
        // overwritten afterwards.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.all_level = ios_all_level.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();
        UnlockManager.instance.Init();

        if (Application.platform == RuntimePlatform.Android)
        {
            int platform = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            // The store comes from the Android plugin's static platformCode: 32 selects the Google
            // Play ids, and any other value selects the Amazon ids.
            if (platform == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.all_level = gp_all_level.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.all_level = amazon_all_level.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }

        // Launch starts only when the plugin invokes this callback; the callback's argument is
        // ignored.
        PluginManager.Instance.AddNetworkCheckCallBack((x)=>{
            StartCoroutine(Launch());
        });
    }

    IEnumerator Launch()
    {
        yield return new WaitForSeconds(0.1f);
        ModuleManager.Instance.EnterModule("comb1.0_studio", false);
        // The stored int becomes the global volume, so the default 1 gives full volume and 0 mutes
        // all audio.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = this.bgVolume;

        if (!UnlockManager.instance.GetUnlockAllContent())
        {
        } 
        // Together with the 0.1s wait above, the splash stays up about five seconds before
        // HomePage starts loading.
        yield return new WaitForSeconds(4.9f);
        Loading.isLaunchLoading = true;
        Loading.Create2("HomePage");
    }
}
