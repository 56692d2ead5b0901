/*
 * Runs the umbrella-mending popup: each tool hit on a mark moves the tool through that mark's Pos
 * points and counts a step, and the fourth completed step closes the popup and calls
 * CompleteTool5.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class FixUmbrella : BasePopUp {
    int step = 0;
    public void OnToolInCollision(CollisionTriggerTool tool) {
        BlockLayer.Show("BlockLayer2");
       tool.drager.enabled = false;
        
        GameObject go = tool.currentCollider.gameObject;

        // Clearing the matching colliders slot and hiding its tip takes that mark out of the
        // tool's targets.
        for(int i=0;i< tool.colliders.Length;i++)
        {
            if (tool.colliders[i] != null && tool.colliders[i].Equals(tool.currentCollider))
            {
                tool.colliders[i] = null;
                tool.draggingTips[i].gameObject.SetActive(false);
                tool.draggingTips[i] = null;
            }
        }

        Transform trans_Pos = go.transform.Find("Pos");

        Sequence sequence = DOTween.Sequence();

        AudioManager.Instance.PlaySoundEffect("lv5/new/Needle Scratch 1");

        // Each child of Pos adds a 0.5 s move, so three points take 1.5 s.
        for (int i = 0; i < trans_Pos.childCount; i++) {
            sequence.Append(tool.drager.dragTarget.transform.DOMove(trans_Pos.GetChild(i).position, 0.5f));
        }
        AudioManager.Instance.PlaySoundEffect("UI/Click");
    
        // Input stays blocked and dragging stays off until this callback removes the block layer
        // and returns the tool.
        sequence.OnComplete(() => {
            step++;
            go.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            tool.drager.enabled = true;
            tool.drager.BackPosition(-1);
            BlockLayer.Remove(0);


            if (step == 4) {
                Close();
                SpaPageManager.Instance.uiController.CompleteTool5();
            }
        });

        sequence.Play();
    }

    protected override void OnShow() {
        base.OnShow();
        AudioManager.Instance.PlaySoundEffect("lv5/new/obroken");
    }
}
