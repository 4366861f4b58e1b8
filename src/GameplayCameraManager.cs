using System;
using UnityEngine;

// The race camera that follows the user horse with a little shake; a swipe turns it around the horse.
public class GameplayCameraManager : MonoBehaviour
{
	public static GameplayCameraManager Instance;

	public static event Action OnCameraSwiped;

	public Vector3 Offset = new Vector3(-10f, 4f, -6f);
	public float SwipeDegreesPerPixel = 0.2f;

	float _shakeIntensity = 0.005f;
	float _orbit;
	Transform _target;

	void Awake()
	{
		Instance = this;
	}

	public void SetShakeIntensity(float intensity)
	{
		_shakeIntensity = intensity;
	}

	// NGUI drag on the race view.
	public void OnDrag(Vector2 delta)
	{
		_orbit += delta.x * SwipeDegreesPerPixel;
		if (OnCameraSwiped != null)
		{
			OnCameraSwiped();
		}
	}

	void LateUpdate()
	{
		if (_target == null)
		{
			GameObject user = GameObject.Find("UserHorseContainer");
			if (user == null)
			{
				return;
			}
			_target = user.transform;
		}
		Vector3 shake = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f) * _shakeIntensity * 100f;
		transform.position = _target.position + Quaternion.Euler(0f, _orbit, 0f) * Offset + shake;
		transform.LookAt(_target);
	}
}
