/*
 * Page manager for the map scene: it registers itself as the static instance, initializes its view
 * and UI controllers, and once loading is removed starts their show animations and may offer the
 * rate popup.
 */
using UnityEngine;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space]
    public MapPageViewController viewController;
    public MapUIController uiController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        if (Loading.prevSceneName != "StoryPage")
        { 
            ModuleManager.Instance.EnterModule("comb1.0_map",!PluginManager.Instance.IsAdRemovedByIAP);
        }
        else
        {
            ModuleManager.Instance.EnterModule("comb1.0_map",false);
        }
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());
        
        int LvCount = UnlockManager.instance.GetLvCompleteCount();
        // Offered when the completed-level count is a positive multiple of four, such as 4 or 8,
        // and rating has not yet been used.
        if (LvCount > 0 && LvCount % 4 == 0&&!UnlockManager.instance.GetRateused())
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }
    }
}
