/*
 * Runs a popup where a collision tool clears two marks, wuzi1 and wuzi2, while the zang overlay
 * fades as both counters rise; once both pass 30 it starts CompleteTool2 on the page manager and
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FacePopup : BasePopUp {

    public GameObject hair1f;
    public GameObject hair1b;
    public GameObject hair2f;
    public GameObject hair2b;
    public GameObject yushui;

    int wuzirightNum = 0;
	int wuzileftNum = 0;
    public Sprite wuzi2;

 

    /// <summary>
    /// Shared by both marks and zang; only its alpha changes, so the colour stays white.
    /// </summary>
    Color color = Color.white;
 
    public Image zang;
    protected override void OnShow() {
        base.OnShow();
        AudioManager.Instance.PlaySoundEffect("lv5/new/inamess");
    }
    void Awake() {
        // Until STEP_1 is set, the second hair pair and yushui are shown instead of the first
        // pair.
        if (!SpaPageManager.Instance.STEP_1) {
            hair1f.SetActive(false);
            hair1b.SetActive(false);
            hair2f.SetActive(true);
            hair2b.SetActive(true);
            yushui.SetActive(true);
        }
    }
	public void OnToolTrigger(CollisionTriggerTool tool)
	{
		if (tool.currentCollider.gameObject.name.Equals("wuzi1")) {
			// Each trigger call advances the counter: at 0 the mark fades in over a second, at 15
			// its sprite becomes wuzi2, and from 16 to 29 alpha is 1 - n/30, so 20 gives about
			// 0.33; from 30 on it is left as is.
			if (wuzirightNum == 0) {
				tool.currentCollider.gameObject.GetComponent<Image> ().DOFade (1, 1);
                
			} else if (wuzirightNum == 15) {
				tool.currentCollider.gameObject.GetComponent<Image> ().sprite = wuzi2;
				tool.currentCollider.gameObject.GetComponent<Image> ().SetNativeSize ();
			} else if(wuzirightNum>15&& wuzirightNum<30){
				color.a = (1-wuzirightNum/30f);
				tool.currentCollider.gameObject.GetComponent<Image> ().color =color;
			}
			wuzirightNum++;
		}
		if (tool.currentCollider.gameObject.name.Equals("wuzi2")) {
			if (wuzileftNum == 0) {
				tool.currentCollider.gameObject.GetComponent<Image> ().DOFade (1, 1);
                
			} else if (wuzileftNum == 15) {
				tool.currentCollider.gameObject.GetComponent<Image> ().sprite = wuzi2;
				tool.currentCollider.gameObject.GetComponent<Image> ().SetNativeSize ();
			} else if (wuzileftNum > 15 && wuzileftNum < 30) {
				color.a = (1 - wuzileftNum / 30f);
                tool.currentCollider.gameObject.GetComponent<Image> ().color = color;
			}
		
			wuzileftNum++;

		}
        
        
		// Each counter is capped at 30, so zang alpha runs from 1 to 0; counts 10 and 20 give 0.5,
		// and completion needs both at 31 or more.
		float f =1- ((wuzileftNum > 30 ? 30 : wuzileftNum) + (wuzirightNum > 30 ? 30 : wuzirightNum)) / 60f;
		print (f);
        color.a = (f);
        zang.color = color;
        
		if (wuzirightNum>30&&wuzileftNum>30) {
            SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.uiController.CompleteTool2());
			tool.drager.enabled = false;
			tool.drager.BackPosition (-1);
			Close ();
		}
        
	}
    public void HideObj(GameObject obj) {
        obj.SetActive(false);
    }
}
