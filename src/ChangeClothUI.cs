/*
 * Handles the dress-up tools dropped on the character. Each ToolNCollision plays the shine
 * particle at a body position, swaps the default garment objects for the new ones and stops the
 * tool from being dragged again. It then sends the tool back, sets a matching flag on the page and
 * asks it to check completion. Tool1 to Tool4 set STEP_2 to STEP_5. UnLockLevel also frees the
 * third tool, and HideUI clears the buttons before the cutscene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChangeClothUI : BaseUIController {

    public Transform hairBand;
    public Transform legL;
    public Transform legR;
    public Transform bag;
    public Transform skirt;

    public Transform defaultFoot;
    public Transform defaultCloth;
    public Transform defaultYao;
    public Transform skipBtn;

    public override void UnLockLevel()
    {
        base.UnLockLevel();
        // The tool is found by the child name "Tool3" under the first bar. If that child or its
        // component is missing, this line throws.
        firstBar.transform.Find("Tool3").GetComponent<CollisionTriggerTool>().Unlock();
    }

    public void Tool1Collision(CollisionTriggerTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // The single shared particle system is moved to the changed body part before each play, so
        // one effect serves every tool.
        ChangeClothPage.Instance.replace.transform.localPosition = new Vector3(0.16f, 2.8f, 0);
        ChangeClothPage.Instance.replace.Play();
        hairBand.gameObject.SetActive(true);
        // Tool 1 turns off the whole drag component, while the other tools only clear canDrag.
        tool.drager.enabled = false;
        tool.drager.BackPosition();
        ChangeClothPage.Instance.STEP_2 = true;
        ChangeClothPage.Instance.CheckLevelComplete();
    }

    public void Tool2Collision(CollisionTriggerTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        ChangeClothPage.Instance.replace.transform.localPosition = new Vector3(-0.08f, 0, 0);
        ChangeClothPage.Instance.replace.Play();
        // Both default top pieces are hidden before the skirt is shown, so the old and new outfits
        // never overlap.
        defaultCloth.gameObject.SetActive(false);
        defaultYao.gameObject.SetActive(false);
        skirt.gameObject.SetActive(true);
        tool.drager.canDrag = false;
        tool.drager.BackPosition();
        ChangeClothPage.Instance.STEP_3 = true;
        ChangeClothPage.Instance.CheckLevelComplete();
    }

    public void Tool3Collision(CollisionTriggerTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        ChangeClothPage.Instance.replace.transform.localPosition = new Vector3(-0.03f, -3, 0);
        ChangeClothPage.Instance.replace.Play();
        defaultFoot.gameObject.SetActive(false);
        legL.gameObject.SetActive(true);
        legR.gameObject.SetActive(true);
        tool.drager.canDrag = false;
        tool.drager.BackPosition();
        ChangeClothPage.Instance.STEP_4 = true;
        ChangeClothPage.Instance.CheckLevelComplete();
    }

    public void Tool4Collision(CollisionTriggerTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        ChangeClothPage.Instance.replace.transform.localPosition = new Vector3(-1.11f,0.21f, 0);
        ChangeClothPage.Instance.replace.Play();
        bag.gameObject.SetActive(true);
        tool.drager.canDrag = false;
        tool.drager.BackPosition();
        ChangeClothPage.Instance.STEP_5 = true;
        ChangeClothPage.Instance.CheckLevelComplete();
    }

    public void HideUI()
    {
        HideFirstBar();
        btnStore.gameObject.SetActive(false);
        btnHome.gameObject.SetActive(false);
        btnMoreGame.gameObject.SetActive(false);
        // The progress button slides to x 109 over half a second instead of being hidden like the
        // other buttons.
        btnProgress.DOAnchorPosX(109, 0.5f);
    }
}
