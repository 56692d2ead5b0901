/*
 * Animates a menu's rope-hung bars and corner buttons in and out with DOTween tweens on
 * RectTransforms, playing a rope or button sound with each move. ShowUI plays the entrance
 * sequence, HideUI sends everything back out, and ShowSecondBar swaps the first bar for a second
 * bar whose content panel is parented in on demand. BlockLayer.Show and BlockLayer.Remove are
 * paired, with Remove often deferred to a tween's completion callback. The single-bar methods kill
 * earlier tweens on their bar before starting a new one, so two moves never fight over one
 * position.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class BaseUIController : MonoBehaviour {

	public RectTransform firstBar;
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnSecondBar;
    public RectTransform btnMoreGame;
    public RectTransform btnProgress;

    public RectTransform scondContent;
    public string checkListPrefabName;

    public void HideUI(){
        HideFirstBar();
        btnHome.DOAnchorPosY(55f, 0.5f);
        btnStore.DOAnchorPosY(55f, 0.5f);
        btnMoreGame.DOAnchorPosY(55f, 0.5f);
        // Buttons go back to y 55, the opposite of the -55 that ShowUI drops them to; the progress
        // button slides horizontally instead.
        btnProgress.DOAnchorPosX(78f, 0.5f);
    }

    public virtual IEnumerator ShowUI(){

        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Only children 1 to 6 are animated, and child 0 stays with the bar. Each is first pushed
        // 200 units left so the second loop can slide it back where it was, e.g. x 30 goes to -170
        // and returns to 30.
        int l = firstBar.childCount;
        for(int i = 1; i < l && i < 7;i ++){
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 p = child.anchoredPosition;
            p.x -=200;
            child.anchoredPosition = p;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Yielding WaitForCompletion holds the children back until the bar has reached x 85.
        yield return firstBar.DOAnchorPosX(85,0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        for(int i = 1; i < l && i < 7;i ++){
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            child.DOAnchorPosX(child.anchoredPosition.x + 200,0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            yield return new WaitForSeconds(0.1f);
        }
        // Input is unblocked once the children have started, before the corner buttons drop in.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnStore.DOAnchorPosY(-55f,0.2f).SetEase(Ease.OutBack);
        // Delays of 0.1, 0.2 and 0.5 seconds stagger the buttons, and the sound calls pass the
        // same delays as their third argument.
        btnHome.DOAnchorPosY(-55f,0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoreGame.DOAnchorPosY(-155f,0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.2f);
        btnProgress.DOAnchorPosX(-88,0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.5f);
    }


    public void ShowFirstBar(){
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // DOKill stops a running HideFirstBar tween from pulling the bar back; the sound's third
        // argument matches the 0.9 second tween delay.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.9f);
        firstBar.DOAnchorPosX(85,0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(delegate(){
            BlockLayer.Remove();
        });
    }

    public void HideFirstBar(){
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90,0.4f).SetEase(Ease.InBack);
    }

    public void ShowSecondBar(RectTransform content, UnityEngine.Events.UnityEvent callback = null){
        
        BlockLayer.Show("BlockLayer2");
        // Any earlier content panel is returned to this object first, so the container holds one
        // child.
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
        firstBar.DOAnchorPosX(-90,0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(delegate() {
            firstBar.gameObject.SetActive(false);
        });

        btnSecondBar.gameObject.SetActive(true);
        content.gameObject.SetActive(true);
        content.SetParent(scondContent);
        content.localScale = Vector3.one;
        // Content starts half its height higher and slides to y 0 once the bar has arrived (1 s
        // delay plus 0.4 s tween equals the 1.4 s delay below); for a height of 300 it starts at y
        // 150. The container takes the content's height.
        content.anchoredPosition = new Vector2(0, content.sizeDelta.y*0.5f);
        scondContent.sizeDelta = new Vector2(scondContent.sizeDelta.x, content.sizeDelta.y);
        scondContent.anchoredPosition = Vector2.zero;

        btnSecondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 1f);
        btnSecondBar.DOAnchorPosX(85,0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(delegate(){
            BlockLayer.Remove();
        });

        content.DOKill();
        content.DOAnchorPosY(0,0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    public void HideSecondBar(){
        BlockLayer.Show("BlockLayer2");
        btnSecondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
        btnSecondBar.DOAnchorPosX(-120,0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(delegate(){
            BlockLayer.Remove();
            // Content stays parented under the container here, and the next ShowSecondBar moves it
            // out.
            btnSecondBar.gameObject.SetActive(false); 
        });
    }

    void ClearSecondBarContent(){
        // Only child 0 is moved; it is parked at 2000,2000 under this object and deactivated,
        // ready to be shown again.
        if(scondContent.childCount > 0){
            RectTransform child = scondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void ShowProgressPopup(Transform btn){
        BasePopUp.Show<CheckListPopup>(checkListPrefabName,btn);
    }

    public void ShowProgressChangeAnim(){
        btnProgress.DOKill();
        // FastBeyond360 turns the 360 degree target into a full spin rather than no movement, and
        // rotation is reset to identity afterwards so the next spin starts from zero.
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1f,RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(delegate(){
            btnProgress.localRotation = Quaternion.identity;
        });
    }

    /// <summary>
    /// Empty hooks for subclasses to override.
    /// </summary>
    public virtual void UnLockLevel(){
        
    }

    public virtual void UnLockDecoration(){

    }
}
