/// <summary>
/// Records which part of the game the player is in; entering a part may show an interstitial ad
/// unless ads were removed by purchase.
/// </summary>
public class ModuleManager
{
    private static ModuleManager m_Instance;
    public static ModuleManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ModuleManager();
            }
            return m_Instance;
        }
    }

    private string m_CurrentModule;

    public void EnterModule(string module, bool showAd = true)
    {
        m_CurrentModule = module;
        if (showAd && !PluginManager.Instance.IsAdRemovedByIAP)
        {
            PluginManager.Instance.ShowInterstitial();
        }
    }
}
