/*
 * Tweens container over 0.5 s between its rest framing, zero position with scale one, and two
 * zoomed framings: scale 1.5 at y 2.89 and scale 3 at y -7.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level5GameViewController : BaseView {

    public Transform container;

    public void OnTool4ZoomIn() {
        container.DOLocalMove(new Vector3(0, 2.89f, 0), 0.5f);
        container.DOScale(Vector3.one * 1.5f, 0.5f);
    }
    public void ZoomOut() {
        container.DOLocalMove(Vector3.zero, 0.5f);
        container.DOScale(Vector3.one, 0.5f);
    }
    public void OnTool2ZoomIn() {
        container.DOLocalMove(new Vector3(0, -7, 0), 0.5f);
        container.DOScale(Vector3.one * 3, 0.5f);
    }
}
