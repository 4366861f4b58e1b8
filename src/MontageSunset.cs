using System.Collections;
using UnityEngine;

// The sunset montage after a foal is bred: the screen fades out and in, then the breeding screen goes on.
public class MontageSunset : MonoBehaviour
{
	public delegate void CompleteHandler();
	public static event CompleteHandler OnComplete;

	public float Duration = 3f;

	void Start()
	{
		CameraFade.StartAlphaFade(Color.black, false, 0.4f);
		StartCoroutine(PlayMontage());
	}

	private IEnumerator PlayMontage()
	{
		yield return new WaitForSeconds(Duration);
		if (OnComplete != null)
		{
			OnComplete();
		}
		Destroy(gameObject);
	}
}
