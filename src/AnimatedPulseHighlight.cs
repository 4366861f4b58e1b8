/*
 * Pulses one or two glow sprites forever. Each scales to 1.5 while fading to alpha 0 over one
 * second, then restarts from its starting values. The second glow lags by 0.25 s so the pulses are
 * staggered, and an unassigned glow is skipped.
 */
using UnityEngine;
using DG.Tweening;

public class AnimatedPulseHighlight : MonoBehaviour
{
    public UISprite glow1;
    public UISprite glow2;
    private float time = 1;
    
    // Use this for initialization
    void Start()
    {
        if (glow1 != null)
        {
            glow1.transform.DOScale(Vector3.one * 1.5f, time).SetLoops(-1, LoopType.Restart);
            // Alpha is a property rather than a transform value, so it is tweened through a getter
            // and setter pair.
            DOTween.To(() => { return glow1.alpha; }, x => glow1.alpha = x, 0, time).SetLoops(-1, LoopType.Restart);
        }

        if (glow2 != null)
        {
            glow2.transform.DOScale(Vector3.one * 1.5f, time).SetLoops(-1, LoopType.Restart).SetDelay(0.25f);
            DOTween.To(() => { return glow2.alpha; }, x => glow2.alpha = x, 0, time).SetLoops(-1, LoopType.Restart).SetDelay(0.25f);
        }
    }
	
    // Update is called once per frame
    void Update()
    {
    }
}
