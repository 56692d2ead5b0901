/*
 * Runs a cloth-sorting step where each cloth in clothes is offered once, in random order, and
 * dragged into the basket. StartGame slides the basket and notice in, then PlayStartAnim picks a
 * cloth, enables its collider and removes it from the list. OnClothInTrigger places each drop in
 * the basket and either offers the next cloth or, once clothes is empty, hides the basket, scales
 * Lianzi and takeLianzi in and enters the next module. OutClothRoom scales them back out and
 * restores buy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ChangeClothView : BaseView {

    public List<GameObject> clothes = new List<GameObject>();

    public Transform basket;
    public Transform basketNotice;
    public Transform Lianzi;
    public Transform take;
    public Transform buy;
    public Transform takeLianzi;
    public Transform charactor;
    public Sprite[] ClothIcon;
    public Sprite[] ClothBasketIcon;
    public Vector3[] ClothPos;
    public Image stepBar;
    string[] randomSound = new string[]{"lv4/new/perfect","lv4/new/nice","lv4/new/great","lv4/new/amazing"};
    /// <summary>
    /// Counts drops starting at 1; the praise sound plays when it is even before the increment, so
    /// on the 2nd, 4th and later even drops.
    /// </summary>
    int num = 1;

    public void StartGame() {
        
        basket.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            basketNotice.gameObject.SetActive(true);
            basketNotice.DOScale(Vector3.one, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(()=> {
                StartCoroutine(PlayStartAnim());
            });
        });
    }
    IEnumerator PlayStartAnim() {
        yield return new WaitForSeconds(2f);

        basketNotice.Find("icon").GetComponent<SpriteRenderFrameAnim>().CanPlay=false;

        // This local num is separate from the field; clothes must not be empty here, since
        // Random.Range(0, 0) returns 0 and the index would be out of range.
        int num = Random.Range(0, clothes.Count);
        clothes[num].GetComponent<BoxCollider2D>().enabled = true;
       

        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_itemplus");


        // The cloth index is the integer after the first underscore in the object name, so a name
        // like x_2 selects ClothIcon[2]; a name without an underscore, or with non-numeric text
        // there, throws.
        basketNotice.Find("icon").GetComponent<SpriteRenderer>().sprite = ClothIcon[int.Parse(clothes[num].gameObject.name.Split('_')[1]) ];

        clothes.RemoveAt(num);

        yield return new WaitForEndOfFrame();

        
    }
    



	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		
	}

    public void OnClothInTrigger(SpriteDrag drag) {

        if (num % 2 == 0) {
            AudioManager.Instance.PlaySoundEffect(randomSound[Random.Range(0,randomSound.Length)]);
        }
        num++;
        // Fill is 1 minus the clothes still waiting out of 4, so with 3 waiting the bar tweens to
        // 0.25.
        stepBar.DOFillAmount(1 - clothes.Count / 4f, 0.5f);
        drag.enabled = false;
        int clothIndex = int.Parse(drag.dragTarget.gameObject.name.Split('_')[1]);
        drag.dragTarget.GetComponent<SpriteRenderer>().sprite = ClothBasketIcon[clothIndex];

        // Writes into the shared ClothPos entry; the cloth is parented only after the move, so its
        // z is minus the clothes already in the basket and each later cloth gets a smaller z.
        ClothPos[clothIndex].z = -basket.childCount;

        drag.dragTarget.DOLocalMove(ClothPos[clothIndex], 1f).OnComplete(()=> {
            ChangeClothPage.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            drag.dragTarget.transform.SetParent(basket.transform);
            if(clothes.Count>0)
                StartCoroutine(PlayStartAnim());
            else {

                stepBar.transform.parent.gameObject.SetActive(false);
                basketNotice.gameObject.SetActive(false);
                basket.DOLocalMoveY(1f, 1f).SetDelay(1f).OnComplete(() => {
                    basket.gameObject.SetActive(false); });
                buy.DOScale(Vector3.one*0.8f,1f);
                buy.DOLocalMoveY(1.1f,1f);
                

                AudioManager.Instance.PlaySoundEffect("lv4/new/curtain", 2f);

                Lianzi.DOScaleX(1.2f, 1f).SetDelay(1f).SetEase(Ease.OutBack);
                takeLianzi.DOScaleX(1.2f, 1f).SetDelay(1f).SetEase(Ease.OutBack);
               take.DOLocalMoveX(0, 1f).SetDelay(2f).OnComplete(() => {
                   StartCoroutine(ChangeClothPage.Instance.ui.ShowUI());
               });
                if (!ChangeClothPage.Instance.STEP_1) {
                    ChangeClothPage.Instance.STEP_1 = true;
                }
                ModuleManager.Instance.EnterModule("comb1.0_core_dress up", false);
            }
        }); 
    }
    public void OutClothRoom() {
        basket.gameObject.SetActive(false);

        AudioManager.Instance.PlaySoundEffect("lv4/new/curtain");

        Lianzi.DOScaleX(0, 1f).SetEase(Ease.OutBack);
        takeLianzi.DOScaleX(0, 1f).SetEase(Ease.OutBack);
        charactor.DOLocalMove(new Vector3(-1, 0.79f, 0), 0.5f).SetDelay(1f);
        charactor.DOScale(Vector3.one * 0.8f, 0.5f).SetDelay(1f);
        buy.DOScale(Vector3.one,1f).SetDelay(1f);
        buy.DOLocalMoveY(0, 1f).SetDelay(1f);
    }

}
