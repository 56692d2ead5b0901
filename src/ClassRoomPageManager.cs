/*
 * Page manager for the classroom level. When loading is removed it enters the module, shows the
 * scene lock and then the story board, and closing the story board calls StartGame. StartGame
 * registers a preload callback that shows the UI, then starts the game controller's preload.
 * CheckLevelComplete waits for all five STEP flags that ClassRoomGameController sets, then runs
 * the unlock, save and present-popup sequence.
 */
using System.Collections;
using UnityEngine;

public class ClassRoomPageManager : GamePageManager
{
    public static ClassRoomPageManager Instance;
    [Space]
    public ClassRoomUIController m_UiController;
    public ClassRoomGameController m_GameController;
    public ClassRoomStoryController m_StoryController;
    public SpriteRenderer Bg;
    public SpriteRenderer TimeTable;

    private Texture CacheMat;

    void Awake ()
    {
        Instance = this;
    }

    protected override void Init ()
    {
        // The story controller is initialised only when it is active and enabled; the UI
        // controller is initialised every time.
        if (m_StoryController.isActiveAndEnabled) {
            m_StoryController.Init ();
        }
        m_UiController.Init ();
    }

    protected override void OnLoadingRemoved ()
    {
        ModuleManager.Instance.EnterModule ("comb1.0_core_classroom");
        // Chain: scene lock, then story board, then StartGame from the board's close event.
        ShowSceneLock ("Level2", () => StoryBoardPopup.ShowStoyBoard ("Level2/lv2.jpg", "Class time! It seems that Hannah's best friend, Bonnie, has something to share.", "lv2/new/lv2story", 5f, null, 0).onCloseEvent.AddListener (() => {
                StartGame ();
        }));
    }

    protected override void OnUnlockLevels ()
    {
        base.OnUnlockLevels ();
        m_UiController.UnLockLevel ();
    }

    public void StartGame ()
    {
        // Subscribed before StartPreLoad so the handler is already attached when preload reports
        // completion.
        m_GameController.OnPreloaded += () => {
            m_UiController.StartCoroutine (m_UiController.ShowUI ());
        };
       
        m_GameController.StartPreLoad ();
    }

    protected override void PreLoadComplete ()
    {
        base.PreLoadComplete ();


    }

    public bool CheckLevelComplete (bool showChangeAnim=true)
    {
        // Returns true and starts the completion coroutine only when all five step flags are set.
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5) {

            StartCoroutine (ShowLevelComplete ());
            return true;
        }
        return false;
    }

   

    void OnDisable ()
    {
    }

    IEnumerator ShowLevelComplete ()
    {
        // Raises the unlocked map level to 3 only when it is lower, so a higher saved level is
        // kept.
        if(UnlockManager.instance.GetUnlockMapLevel() < 3)
        {
        BasePageManager.sharedData["UnlockedMap"] = 3;
        UnlockManager.instance.SetMapLevel(3);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect ("UI/MagicWand");
        levelfinishParticle.Play ();
        // The block layer stays up through the 3-second particle wait and is removed before
        // PresentPopup opens.
        BlockLayer.Show ("BlockLayer2");
        yield return new WaitForSeconds (3f);
        BlockLayer.Remove ();


        BasePopUp.Show<PresentPopupController> ("PresentPopup");

    }
}
