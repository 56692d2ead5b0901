/*
 * Runs a breakfast popup in three stages. Awake picks three distinct random cereals as targets and
 * shows them in targetCerealImage. Dropping a target cereal on the bowl tilts it, pours, fills
 * five bowl slots and ticks its target image. After all three are poured, the milk's UGUIDrag is
 * enabled. Pouring milk and letting it return enables the scoop, and the scoop's stir shows the
 * completion mark, notifies LibraryPageManager and closes the popup. The order cereal, milk, scoop
 * is kept by enabling each UGUIDrag only when the previous stage ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MakeCerealPopup : BasePopUp
{
    public GameObject[] cereals;
    public GameObject[] targetCerealImage;
    public Texture2D[] cerealTexture;
    public Material materal;
    public ParticleSystem cerealParticle;
    public Sprite[] cerealtSprite;
    public Image[] bowlCereal;
    public Image milk;
    public Image milkShow;
    public GameObject MilkNotice;
    public GameObject scoopNotice;
    public GameObject complete;
    public RectTransform milkCover;
    public Transform bowl;
    public Transform content1;
    private bool step1 = false;
    private bool step2 = false;
    private bool step3 = false;
    /// <summary>
    /// The three chosen targets in the order shown; an entry becomes null once poured, so the same
    /// cereal cannot match twice.
    /// </summary>
    private List<GameObject> targetCereal = new List<GameObject> ();
    /// <summary>
    /// Next free slot in bowlCereal; it grows by five per pour.
    /// </summary>
    private int cerealNum;

    private void Awake ()
    {
        // Works on a copy so cereals stays intact; removing each pick makes the three targets
        // distinct, which needs at least three cereals.
        List<GameObject> cerealList = new List<GameObject> ();
        foreach (var item in cereals) {
            cerealList.Add (item);
        }
        int index = Random.Range (0, cerealList.Count);
        targetCereal.Add (cerealList [index]);
        cerealList.RemoveAt (index);
        index = Random.Range (0, cerealList.Count);
        targetCereal.Add (cerealList [index]);
        cerealList.RemoveAt (index);
        index = Random.Range (0, cerealList.Count);
        targetCereal.Add (cerealList [index]);
        cerealList.RemoveAt (index);
        // Each target image needs a "complete" child, hidden until its cereal is poured; at most
        // three images can be filled.
        for (int i = 0; i < targetCerealImage.Length; i++) {
            targetCerealImage [i].GetComponent<Image> ().sprite = targetCereal [i].GetComponent<Image> ().sprite;
            targetCerealImage [i].transform.Find ("complete").gameObject.SetActive (false);
        }
    }

    protected override void OnUnlockContents ()
    {
        // Unlocks every child of content1 except the last, each of which must carry a
        // CollisionTriggerTool.
        for (int i = 0; i < content1.childCount - 1; i++) {
            content1.GetChild (i).GetComponent<CollisionTriggerTool> ().Unlock ();
        }
    }

    protected override void OnShow ()
    {
        AudioManager.Instance.PlaySoundEffect ("lv1/new/havebreakfast");
        base.OnShow ();
    }

    public void OnTrigerCollision (CollisionTriggerTool tool)
    {
        bool iscorrect = false;
        int pour = -1;
        for (int i = 0; i < targetCereal.Count; i++) {
            // The list position of the matched cereal decides which step flag is set; a cereal not
            // among the three targets, or one already poured, does nothing.
            if (tool.drager.dragTarget.gameObject.Equals (targetCereal [i])) {
                iscorrect = true;
                pour = i;
                targetCereal [i] = null;
                if (i == 0) {
                    step1 = true;
                } else if (i == 1) {
                    step2 = true;
                } else if (i == 2) {
                    step3 = true;
                }
                break;
            }
        }
        if (iscorrect) {
            // The praise follows the cereal poured now, not the flags left by earlier pours.
            if (pour == 0) {
                AudioManager.Instance.PlaySoundEffect ("lv1/new/yummy");
            } else if (pour == 1) {

                AudioManager.Instance.PlaySoundEffect ("lv1/new/delicious");
            } else if (pour == 2) {
                AudioManager.Instance.PlaySoundEffect ("lv1/new/great");
            }
            // The block layer is kept until the cereal's return tween ends at 2.5 seconds.
            BlockLayer.Show ("BlockLayer2");
            tool.drager.enabled = false;
            int index = 0;
            // Finds the dragged cereal's position in cereals, not in the target list, to pick its
            // texture and bowl sprite.
            while (index < cereals.Length) {
                if (cereals [index].Equals (tool.drager.dragTarget.gameObject)) {
                    break;
                }
                index++;
            }
            materal.mainTexture = cerealTexture [index];
            RectTransform t = tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ();
            // Move and tilt to -75 degrees take 0.5 s; the pour starts then, and the tilt back
            // starts at 2 s and ends at 2.5 s.
            t.DOAnchorPos (new Vector2 (47, -123f), 0.5f);
            t.DOLocalRotate (new Vector3 (0, 0, -75), 0.5f).OnComplete (() => {
                AudioManager.Instance.PlaySoundEffect ("lv1/new/pour_ceral");
                cerealParticle.Play ();
                // Each pour fills the next five bowl slots: first pour 0-4, second 5-9, third
                // 10-14, so bowlCereal needs fifteen entries; a poured cereal is no longer a target.
                for (int i = cerealNum; i < cerealNum + 5; i++) {
                    bowlCereal [i].sprite = cerealtSprite [index];
                    // Each slot fades in one second after the pour begins, while the particles are
                    // still running.
                    bowlCereal [i].DOFade (1, 0.2f).SetDelay (1f);
                }
                cerealNum += 5;
            });
            t.DOLocalRotate (new Vector3 (0, 0, 0), 0.5f).SetDelay (2f).OnComplete (() => {
                cerealParticle.Stop ();
                tool.drager.enabled = true;
                tool.drager.BackPosition ();
                BlockLayer.Remove ();
                // All set flags are re-checked on every return, so ticks from earlier pours are
                // simply set again.
                if (step1) {
                    targetCerealImage [0].transform.Find ("complete").gameObject.SetActive (true);
                }
                if (step2) {
                    targetCerealImage [1].transform.Find ("complete").gameObject.SetActive (true);
                }
                if (step3) {
                    targetCerealImage [2].transform.Find ("complete").gameObject.SetActive (true);
                }
                // True only on the return of the third pour, which opens the milk stage.
                if (step1 && step2 && step3) {
                    print ("complete");
                    container.Find ("down/milk").GetComponent<UGUIDrag> ().enabled = true;
                    MilkNotice.SetActive (true);
                }
            });
        }
    }

    public void HideObj (GameObject obj)
    {
        obj.SetActive (false);
    }

    public void DropMilk (CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
        // Tilt and move take 0.5 s, then the milk images fill; milkShow starts 0.5 s after milk.
        tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOLocalRotate (new Vector3 (0, 0, -66.5f), 0.5f);
        tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (25f, -192.5f), 0.5f).OnComplete (() => {
            AudioManager.Instance.PlaySoundEffect ("lv1/new/pour_milk");
            milk.DOFillAmount (1, 0.5f);
            milkShow.DOFillAmount (1, 0.5f).SetDelay (0.5f);
        });
        // A move to the same position with a 2 s delay serves as the wait before the carton is
        // sent back.
        tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (25f, -192.5f), 0.5f).SetDelay (2f).OnComplete (() => {
            milk.gameObject.SetActive (false);
            tool.drager.BackPosition ();
            // Runs when the carton's return ends: it shows the scoop hint, enables the scoop,
            // closes the cover and disables the milk drag so it cannot pour again.
            tool.drager.OnTweenOverAction += (UGUIDrag drag) => {
                scoopNotice.SetActive (true);
                container.Find ("down/scoop").GetComponent<UGUIDrag> ().enabled = true;
                OnDropMilkEnd ();
                drag.enabled = false;
            };
        });
    }

    public void OnDropMilkStart ()
    {
        // Lifts the cover in two steps through (-180, -190); OnDropMilkEnd goes back through the
        // same point to (-132, -197) after 0.5 s.
        milkCover.DOAnchorPos (new Vector2 (-180, -190f), 0.2f).OnComplete (() => {
            milkCover.DOAnchorPos (new Vector2 (-204, -303), 0.3f);
        });
    }

    public void OnDropMilkEnd ()
    {
        milkCover.DOAnchorPos (new Vector2 (-180, -190f), 0.2f).SetDelay (0.5f).OnComplete (() => {
            milkCover.DOAnchorPos (new Vector2 (-132, -197), 0.2f);
        });
    }

    public void OnDropScoop (CollisionTriggerTool tool)
    {
        // Places the scoop second to last among its siblings, so only the last child draws over
        // it.
        tool.transform.SetSiblingIndex (tool.transform.parent.childCount - 2);
        tool.drager.enabled = false;
        tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOLocalRotate (new Vector3 (0, 0, -69.5f), 0.5f);
        tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (65, -246f), 0.5f).OnComplete (() => {
            // Four 0.5 s strokes between x 65 and 106.9, a straighten and a move out: 3 seconds in
            // total.
            Sequence sequence = DOTween.Sequence ();

            sequence.Append (tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (106.9f, -246f), 0.5f));
            sequence.Append (tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (65, -246f), 0.5f));
            sequence.Append (tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (106.9f, -246f), 0.5f));
            sequence.Append (tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (65f, -246f), 0.5f));
            sequence.Append (tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOLocalRotate (new Vector3 (0f, 0f), 0.5f));
            sequence.Append (tool.drager.dragTarget.gameObject.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-30f, -295f), 0.5f).OnComplete (() => {
                // Completion shows the mark, reports tool 3 done to the library page's UI
                // controller and closes the popup.
                complete.gameObject.SetActive (true);
                LibraryPageManager.Instance.uiController.CompleteTool3 ();
                Close ();
            }));
            AudioManager.Instance.PlaySoundEffect ("lv1/new/spoon_stir");
            sequence.Play ();
        });
    }
}
