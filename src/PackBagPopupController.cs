/*
 * Runs a packing popup in which the player drags items into containers. Each item's name suffix
 * indexes ItemInfo for its final local pose in the container. A drag mask blocks input while an
 * item animates, and the popup closes when the last item leaves ItemParent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PackBagPopupController : BasePopUp
{
	[Serializable]
	public class ItemAnimInfo
	{
		public Vector3 rotation;
		public Vector3 position;
		public Vector3 scale;
	}
    public GameObject DragMask;
    public ItemAnimInfo[] ItemInfo;
    public Transform ItemParent;
    public Transform SchoolBag;
    public Transform Basket;
    public Animation HandTip;
    public Image Bg;

    protected override IEnumerator Start()
    {
        HandTip.gameObject.SetActive(true);
        // Range with int bounds excludes the upper one, so one of clips PackBag_0 to PackBag_7
        // plays.
        HandTip.Play("PackBag_" + UnityEngine.Random.Range(0,8));

        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
        Bg.sprite = loadedSprite["Level2/lv2_0011.png"];
    }
	
    public void OnDragItemToContainer(Transform item)
    {
        // The item name must have an integer after its first underscore that is a valid ItemInfo
        // index; "item_5" gives 5.
        int itemIndex = int.Parse(item.name.Split('_')[1]);

        // The mask stays up until PlayItemAnim's move completes.
        DragMask.SetActive(true);
        item.GetComponent<UGUIDrag>().enabled = false;
        // The first collider the trigger tool recorded is taken as the target container.
        Transform container = item.GetComponent<CollisionTriggerTool>().colliders[0].transform;
        // Reparenting removes the item from ItemParent, which is how that parent's child count
        // falls to zero.
        item.SetParent(container);
        if (itemIndex > 3)
        {
            // Set after the reparent, so it orders the item within the container.
            item.transform.SetSiblingIndex(itemIndex);
        }

        // Items 0 to 3 and items 4 and up each have their own particle spot.
        if (itemIndex < 4)
        {
            MakeupPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(1.28f, -2.08f, 0);
        }
        else
        {
            MakeupPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(-1f, -2.25f, 0);
        }
        PlayItemAnim(item, ItemInfo[itemIndex].position, ItemInfo[itemIndex].scale, ItemInfo[itemIndex].rotation);
    }

    /// <summary>
    /// Rotates for 0.5s, then scales and moves together for 0.5s; the move's callback lifts the
    /// mask, plays effects and closes the popup when no items remain.
    /// </summary>
    void PlayItemAnim(Transform item, Vector3 pos, Vector3 scale, Vector3 rotation)
    {

        item.DOLocalRotate(rotation, 0.5f).OnComplete(() => {
            item.DOScale(scale, 0.5f);
            item.DOLocalMove(pos, 0.5f).OnComplete(() =>
            {
                DragMask.SetActive(false);

                MakeupPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny",1.0f, 0.0f);

                //最后一个道具飞入后，执行最后一个动作
                if (ItemParent.childCount == 0)
                {
                    Complete();
                }
            });
        });
    }

    public void ShadowItem(Transform item)
    {
        HandTip.gameObject.SetActive(false);

        // The shake can leave the item offset, so its start position is restored when the shake
        // ends.
        Vector3 startPos = item.localPosition;
        item.DOShakePosition(1.0f, 10.0f, 10, 90, false, true).OnComplete(() =>
        {
            item.localPosition = startPos;
        });

    }

    void Complete()
    {
        Close();
    }
}
