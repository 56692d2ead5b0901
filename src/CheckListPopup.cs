using UnityEngine;

/// <summary>
/// Shows which of the open page's five steps are done: checks[i] is shown when STEP_(i+1) is set.
/// </summary>
public class CheckListPopup : BasePopUp
{
    public GameObject[] checks;

    protected override void OnStart()
    {
        base.OnStart();
        GamePageManager page = GamePageManager.gamePageInstance;
        bool[] steps = new bool[] { page.STEP_1, page.STEP_2, page.STEP_3, page.STEP_4, page.STEP_5 };
        for (int i = 0; i < checks.Length; i++)
        {
            checks[i].SetActive(steps[i]);
        }
    }
}
