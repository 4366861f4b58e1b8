/*
 * Shows a wait as a sprite fill and a clock hand that either spins once a second without end or
 * rests at zero; each change to the hand first kills its running tween.
 */
using UnityEngine;
using DG.Tweening;

// A clock whose face fills as the wait goes by.
public class WaitTimer : MonoBehaviour
{
	public UISprite Fill;
	public GameObject Hand;

	public void UpdateFill(float pct)
	{
		Fill.fillAmount = pct;
	}

	public void PlayCompleteAnimation()
	{
		Fill.fillAmount = 1f;
		Hand.transform.DOKill();
		Hand.transform.localEulerAngles = Vector3.zero;
	}

	public void PlayStaticTimer()
	{
		Hand.transform.DOKill();
		Hand.transform.localEulerAngles = Vector3.zero;
	}

	public void PlayTimerImmediate()
	{
		Hand.transform.DOKill();
		Hand.transform.DOLocalRotate(new Vector3(0f, 0f, -360f), 1f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart);
	}
}
