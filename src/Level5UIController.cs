/*
 * Handles the five level-5 tools and records completion in SpaPageManager's STEP_1 to STEP_5
 * flags. Tools 1 and 3 fade a water sprite over 200 collision calls, tool 4 fades each shoe sprite
 * by 0.01 per call, and tools 2 and 5 open FacePopup and FixUmbrella, which call back
 * CompleteTool2 and CompleteTool5 when done. Each flag is set at most once, and setting it calls
 * CheckLevelComplete and plays the shiny sound and particle at a fixed position for that step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class Level5UIController : BaseUIController {

    public SpriteRenderer hairWater;
    public SpriteRenderer tool3Water;

    public LineRenderer lineRender;

    public GameObject hairF1;
    public GameObject hairB1;
    public GameObject hairF2;
    public GameObject hairB2;

    public Animator girl;

    int tool1Num = 0;
    int tool3Num = 0;
    int tool4Num = 0;

    bool leftShoes = false;
    bool rightShoes = false;

    /// <summary>
    /// Shared by tools 1 and 3; only alpha changes, so the RGB stays white.
    /// </summary>
    Color color = Color.white;

    public override void UnLockLevel() {
        base.UnLockLevel();
        // Tool3 under firstBar is unlocked in addition to what the base unlock does.
        firstBar.Find("Tool3").GetComponent<CollisionTriggerTool>().Unlock();
    }
    public void Tool1Start(ParticleSystem particle) {
        AudioManager.Instance.PlayMusic("lv5/new/hair_dry");
        particle.Play();
        lineRender.gameObject.SetActive(true);
    }
    public void Tool1End(ParticleSystem particle) {
		AudioManager.Instance.StopMusicByPath ("lv5/new/hair_dry");
        particle.Stop();
        if (lineRender != null) {
            lineRender.gameObject.SetActive(false);
        }
		AudioManager.Instance.StopMusicByPath("lv5/new/lv5/new/hair_dry");
    }
    public void Tool1InCollidder(CollisionTriggerTool tool) {
        tool1Num++;
        // Alpha is 1 - n/200, so the 50th call gives 0.75; from the 200th call on, this tool
        // finishes.
        if (tool1Num < 200) {
            color.a = 1 - tool1Num / 200f;
            hairWater.color = color;
        }
        else {
            tool.drager.canDrag = false;

            AudioManager.Instance.PlaySoundEffect("lv5/new/muchbetter");

            tool.drager.BackPosition(-1);
            tool.onToolEnd.Invoke();
            hairF1.SetActive(false);
            hairB1.SetActive(false);
            hairF2.SetActive(true);
            hairB2.SetActive(true);
            // The flag guard limits the reward and CheckLevelComplete to the first finish, even if
            // this branch runs again.
            if (!SpaPageManager.Instance.STEP_1) {
                SpaPageManager.Instance.STEP_1 = true;
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                SpaPageManager.Instance.quanpingsmallParticle.gameObject.transform.localPosition = new Vector3(0.31f, 2.47f, 0);
                SpaPageManager.Instance.quanpingsmallParticle.Play();
                SpaPageManager.Instance.CheckLevelComplete(true);
            }

           
        }
    }
    public void Tool2InCollidder(CollisionTriggerTool tool) {
        tool.drager.enabled = false;
        RectTransform rtf = tool.drager.dragTarget.gameObject.GetComponent<RectTransform>();
        Sequence sequence = DOTween.Sequence();

		AudioManager.Instance.PlayMusic("lv5/new/glue");

        // Five 0.5 s anchored moves make a 2.5 s path, and dragging stays off until the last one
        // completes.
        sequence.Append(rtf.DOAnchorPos(new Vector2(-1, 234), 0.5f));
        sequence.Append(rtf.DOAnchorPos(new Vector2(9, 222), 0.5f));
        sequence.Append(rtf.DOAnchorPos(new Vector2(20f, 236), 0.5f));
        sequence.Append(rtf.DOAnchorPos(new Vector2(53f, 237), 0.5f));
        sequence.Append(rtf.DOAnchorPos(new Vector2(59f, 228), 0.5f).OnComplete(() => {
            tool.drager.backEffect = UGUIDrag.DragBackEffect.None;
            tool.drager.BackPosition(-1);
            tool.drager.enabled = true;

			AudioManager.Instance.StopMusicByPath ("lv5/new/glue");
            BasePopUp.Show<FacePopup>("Leve5FacePopup");
        }));
    }
    /// <summary>
    /// Started by FacePopup on SpaPageManager once both marks are cleared; waits 2 s, plays the
    /// huxi animation and sets STEP_2 on first completion.
    /// </summary>
    public IEnumerator CompleteTool2() {

        yield return new WaitForSeconds(2f);

        AudioManager.Instance.PlaySoundEffect("lv5/new/satisfying2");
        girl.Play("huxi");
        if (!SpaPageManager.Instance.STEP_2) {
            SpaPageManager.Instance.STEP_2 = true;
            SpaPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SpaPageManager.Instance.quanpingsmallParticle.gameObject.transform.localPosition = new Vector3(0.31f, 2.47f, 0);
            SpaPageManager.Instance.quanpingsmallParticle.Play();
        }

    }
    public void Tool3InCollidder(CollisionTriggerTool tool) {

        tool3Num++;
        // Same fade as tool 1, applied to tool3Water, so the 100th call gives alpha 0.5.
        if (tool3Num < 200) {
            color.a = 1 - tool3Num / 200f;
            tool3Water.color = color;
        }
        else {
            tool.drager.canDrag = false;
            tool.drager.BackPosition(-1);
            if (!SpaPageManager.Instance.STEP_3) {
                SpaPageManager.Instance.STEP_3 = true;
                SpaPageManager.Instance.CheckLevelComplete(true);
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                SpaPageManager.Instance.quanpingsmallParticle.gameObject.transform.localPosition = new Vector3(0.41f, -0.91f, 0);
                SpaPageManager.Instance.quanpingsmallParticle.Play();
            }

        }
    }

    public void OnTool4Complete(CollisionTriggerTool tool)
    {
        // Color is a struct, so this is a copy; the faded value reaches the sprite only through
        // the write at the end.
        Color color = tool.currentCollider.gameObject.GetComponent<SpriteRenderer>().color;
        if (color.a > 0)
        {
            // From full alpha a shoe needs roughly 100 calls to reach 0.
            color.a -= 0.01f;
        }
        else {
            // Once a shoe is transparent, its collider name marks left or right as done; both must
            // be done before the zoom out and STEP_4.
            if (tool.currentCollider.gameObject.name.Equals("left"))
            {
                leftShoes = true;
            }
            if (tool.currentCollider.gameObject.name.Equals("right"))
            {
                rightShoes = true;
            }

            if (leftShoes && rightShoes)
            {

                AudioManager.Instance.PlaySoundEffect("lv5/new/tidyshoes");

                tool.drager.enabled = false;
               
                SpaPageManager.Instance.viewController.ZoomOut();
                tool.drager.BackPosition(-1);

                if (!SpaPageManager.Instance.STEP_4)
                {
                    SpaPageManager.Instance.STEP_4 = true;
                    SpaPageManager.Instance.CheckLevelComplete(true);
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");
                    SpaPageManager.Instance.quanpingsmallParticle.gameObject.transform.localPosition = new Vector3(0.38f, -3.47f, 0);
                    SpaPageManager.Instance.quanpingsmallParticle.Play();
                }
            }
            // Returning here skips the write-back, leaving the shoe at the alpha last written.
            return;
        }

        tool.currentCollider.gameObject.GetComponent<SpriteRenderer>().color = color;
    }
    public void OnTool5InCollision(CollisionTriggerTool tool) {
        tool.drager.enabled = false;
        // The tool stays disabled after its return while the FixUmbrella popup takes over the
        // task.
        tool.drager.backEffect = UGUIDrag.DragBackEffect.None;
        tool.drager.BackPosition(-1);
        BasePopUp.Show<FixUmbrella>("FixUmbrella");
    }
    public void CompleteTool5() {
        // Called by FixUmbrella after its fourth step; the flag guard makes later calls do
        // nothing.
        if (!SpaPageManager.Instance.STEP_5) {
            SpaPageManager.Instance.STEP_5 = true;
            SpaPageManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SpaPageManager.Instance.quanpingsmallParticle.gameObject.transform.localPosition = new Vector3(0.31f, 2.47f, 0);
            SpaPageManager.Instance.quanpingsmallParticle.Play();
        }
    }

}
