/*
 * Makes a sprite grow sideways into place. Awake flattens its x scale to 0 before it is drawn, and
 * Start tweens it back to 1 over 0.7 s after a 0.25 s delay.
 */
using System.Linq;
using UnityEngine;

using DG.Tweening;

[RequireComponent (typeof(UISprite))]
public class AnimatedLineExpand : MonoBehaviour
{
    /*
     * ScaleX from 0 -> 1
     */


    private Transform spriteTransform;

    void Awake()
    {
        transform.localScale = new Vector3(0, transform.localScale.y, transform.localScale.z);
    }

    void Start()
    {
        transform.DOScaleX(1, 0.7f).SetDelay(0.25f);
    }
}
