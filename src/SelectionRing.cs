using UnityEngine;
using DG.Tweening;

// The ring around the chosen event button.
public class SelectionRing : MonoBehaviour
{
	public void ShowRing()
	{
		gameObject.SetActive(true);
		transform.DOKill();
		transform.localScale = Vector3.zero;
		transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
	}
}
