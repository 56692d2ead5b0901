/*
 * Extends BaseTool with target sprites, colliders, a touch count and a completion event; Start
 * allocates one counter per target sprite, leaving it null when none are set, and dragging defers
 * to BaseTool.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MoveCleanSpriteTool : BaseTool
{
    public SpriteRenderer[] targetSprite;
    public Collider[] targetCollider;

    [Header("----触碰的次数----")]
    public int touchNum = 5;

    private int[] CurrentNum;


    public UnityEvent OnCompleteEvent = new UnityEvent();

    protected override void Start()
    {
        base.Start();
        if (targetSprite != null && targetSprite.Length > 0)
        {
            CurrentNum = new int[targetSprite.Length];
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

    }

}
