/*
 * Moves a highlight sprite around a rectangle of _size, one leg at a time: right, down, left, then
 * up. Each leg chains the next through OnComplete, so the loop never ends. A leg lasts distance
 * divided by moveSpeed, for example 134 / 200 = 0.67 s. During each leg the sprite stretches along
 * the direction of travel and returns to its original size. With isLowerRight set, the loop starts
 * at the leftward leg, for a highlight placed at the lower right.
 */
using UnityEngine;

using DG.Tweening;

public class AnimatedRectHighlight : MonoBehaviour
{
    private UISprite _highlight;
    private Vector2 _highlightStandardSize; //we find this out
    /*
     * These values need to be found out by the initiating class
     * We assume that the highlight starts in the UPPER LEFT hand corner
     */
    public Vector2 _size = new Vector2(134f, 75f);
    public float moveSpeed = 200f;
    private float stretchPercent = 0.8f;
    public bool isLowerRight;

    /*
     * Use DOTween for rect movement
     */

    // Use this for initialization
    void Start()
    {
        _highlight = this.GetComponent<UISprite>();
        // The original size is captured once before any stretch tween runs, so the shrink tweens
        // always return to it.
        _highlightStandardSize = new Vector2(_highlight.width, _highlight.height);
        if(isLowerRight)
        {
            Animate3();
        }
        else
        {
            Animate1();
        }
    }

    void Animate1()
    {
        // Each target is computed from the position at the moment the leg starts, so every leg
        // moves relative to where the previous one ended.
        transform.DOLocalMoveX(transform.localPosition.x + _size.x, _size.x / moveSpeed).OnComplete(Animate2).SetEase(Ease.Linear);
        GrowWidth();
    }

    void Animate2()
    {
        transform.DOLocalMoveY(transform.localPosition.y - _size.y, _size.y / moveSpeed).OnComplete(Animate3).SetEase(Ease.Linear);
        GrowHeight();
    }

    void Animate3()
    {
        transform.DOLocalMoveX(transform.localPosition.x - _size.x, _size.x / moveSpeed).OnComplete(Animate4).SetEase(Ease.Linear);
        GrowWidth();
    }

    void Animate4()
    {
        transform.DOLocalMoveY(transform.localPosition.y + _size.y, _size.y / moveSpeed).OnComplete(Animate1).SetEase(Ease.Linear);
        GrowHeight();
    }

    void GrowWidth()
    {
        // The sprite grows for half the leg time, then ShrinkWidth takes the other half, so both
        // finish with the move. Example: width plus 134 * 0.8 = 107.2, cast to int, grows by 107
        // over 0.335 s, then shrinks back over 0.335 s.
        DOTween.To(()=> { return _highlight.width; }, x => _highlight.width = x, (int)(_highlightStandardSize.x + _size.x *stretchPercent), (_size.x / moveSpeed) * 0.5f).OnComplete(ShrinkWidth).SetEase(Ease.Linear);
    }

    void ShrinkWidth()
    {
        DOTween.To(()=> {return _highlight.width; }, x => _highlight.width = x, (int)_highlightStandardSize.x, (_size.x / moveSpeed) * 0.5f).SetEase(Ease.Linear);
    }

    void GrowHeight()
    {
        DOTween.To(()=> { return _highlight.height; }, x => _highlight.height = x, (int)(_highlightStandardSize.y + _size.y * stretchPercent), (_size.y / moveSpeed) * 0.5f).OnComplete(ShrinkHeight).SetEase(Ease.Linear);
    }

    void ShrinkHeight()
    {
        DOTween.To(()=> {return _highlight.height; }, x => _highlight.height = x, (int)_highlightStandardSize.y, (_size.y / moveSpeed) * 0.5f).SetEase(Ease.Linear);
    }
}
