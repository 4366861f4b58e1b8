using UnityEngine;

// A camera held on a target, a little behind and above it.
public class HandHeldCam : MonoBehaviour
{
	public Vector3 Offset = new Vector3(-6f, 2f, 0f);

	Transform _target;

	public void SetTarget(Transform target)
	{
		_target = target;
	}

	void LateUpdate()
	{
		if (_target != null)
		{
			transform.position = _target.position + Offset;
			transform.LookAt(_target);
		}
	}
}
