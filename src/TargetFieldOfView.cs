using UnityEngine;

// Narrows the camera's field of view as its target gets further away, so the target keeps its size.
public class TargetFieldOfView : MonoBehaviour
{
	public Camera Cam;
	public float TargetSize = 3f;

	Transform _target;

	public void SetTarget(Transform target)
	{
		_target = target;
	}

	void LateUpdate()
	{
		if (_target != null)
		{
			// The 0.1 floor keeps the division finite. TargetSize 3 at distance 30 gives
			// 2·atan(0.1) ≈ 11.4°; at distance 3 it gives 90°, clamped to 60°.
			float dist = Mathf.Max(Vector3.Distance(transform.position, _target.position), 0.1f);
			Cam.fieldOfView = Mathf.Clamp(2f * (float)System.Math.Atan(TargetSize / dist) * Mathf.Rad2Deg, 5f, 60f);
		}
	}
}
