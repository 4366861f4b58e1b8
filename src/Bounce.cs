/*
 * Bobs an object forever along local y or x. It eases out by Amount from its start position and
 * back, 0.5 s each way, as a yoyo loop; a negative Amount bounces the other way.
 */
using UnityEngine;
using DG.Tweening;

public class Bounce : MonoBehaviour {
    /*
     * Horizontal or Vertical
     * Amount
     */

    public enum BounceDirection { UPDOWN, LEFTRIGHT };
    public BounceDirection Direction;
    public float Amount;

    void Start() {
        if(Direction == BounceDirection.UPDOWN) {
            transform.DOLocalMoveY(transform.localPosition.y + Amount, 0.5f).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo);
        }
        if(Direction == BounceDirection.LEFTRIGHT) {

            transform.DOLocalMoveX(transform.localPosition.x + Amount, 0.5f).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
