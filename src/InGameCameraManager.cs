using UnityEngine;

// The race's two views, the standard chase camera and the broadcast camera from the rail.
public class InGameCameraManager : MonoBehaviour
{
	public static InGameCameraManager Instance;

	public Camera StandardCamera;
	public Camera BroadcastCamera;
	public PhotoFinishEffectScript PhotoFinishEffect;

	const float TURN_TILT = 5f;

	bool _isBroadcast;
	GameObject _rainEffect;

	public GameObject RainEffect
	{
		get
		{
			return _rainEffect;
		}
		set
		{
			_rainEffect = value;
			MoveRainToCurCamera();
		}
	}

	void Awake()
	{
		Instance = this;
		SetCameras();
	}

	public bool IsBroadcastMode()
	{
		return _isBroadcast;
	}

	public void ToggleCameras()
	{
		_isBroadcast = !_isBroadcast;
		SetCameras();
	}

	void SetCameras()
	{
		StandardCamera.gameObject.SetActive(!_isBroadcast);
		BroadcastCamera.gameObject.SetActive(_isBroadcast);
		MoveRainToCurCamera();
	}

	void MoveRainToCurCamera()
	{
		if (_rainEffect != null)
		{
			Camera cam = _isBroadcast ? BroadcastCamera : StandardCamera;
			_rainEffect.transform.SetParent(cam.transform);
			_rainEffect.transform.localPosition = new Vector3(0, 25, 0);
		}
	}

	public void DoCameraFlash()
	{
		PhotoFinishEffect.DoEffect();
	}

	// The chase camera tilts into a turn and straightens out of it.
	public void OnTurnCollisions(bool isTurnStart, bool isFinalTurn)
	{
		StandardCamera.transform.localRotation = Quaternion.Euler(0f, 0f, isTurnStart ? TURN_TILT : 0f);
	}
}
