/*
 * Plays a click sound and a brief enlarge-then-restore pulse when a single-finger press lands on
 * this object's 2D collider rather than on UI. Update filters the press, IsInputHitMoregame
 * raycasts at the pointer, and the first hit stores the resting scale that every later pulse
 * returns to.
 */
using UnityEngine;
using DG.Tweening;
public class MoreGameAnim : MonoBehaviour
{

    float _baseScale;

    public float changeScale = 0.07f;
    public float during = 0.4f;


    void Update()
    {

        if (Input.GetMouseButtonDown(0) && Input.touchCount < 2 && !InputUtil.CheckMouseOnUI())
        {
            if (IsInputHitMoregame())
            {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                // The rest scale is captured only once, so a pulse cut short by DOKill never
                // records a half-enlarged size as the rest size.
                if (_baseScale == 0.0f)
                {
                    _baseScale = transform.localScale.x;
                }
                transform.DOKill();
                Sequence action = DOTween.Sequence();
                action.Append(transform.DOScale(_baseScale * (1 + changeScale), during / 2));
                action.Append(transform.DOScale(new Vector3(_baseScale, _baseScale, 1), during / 2));
                action.Play();

            }
        }
    }

    private bool IsInputHitMoregame()
    {
        RaycastHit2D[] rays = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0, LayerMask.NameToLayer("Everything"));
        foreach (RaycastHit2D ray in rays)
        {
            if (ray && ray.collider.gameObject == this.gameObject)
            {
                return true;
            }
        }
        return false;

    }



}
