using UnityEngine;
using DG.Tweening;

// The barn of the "Main" scene: its cameras and the horses shown in the front end.
public class BarnHelpers : MonoBehaviour
{
	public static BarnHelpers Instance;

	public Camera MainCamera;

	// The stalls stand in a row, one per tier.
	const float STALL_SPACING = 4f;

	Camera _lastCamera;

	void Awake()
	{
		Instance = this;
		_lastCamera = MainCamera;
	}

	public void EnableMainCamera()
	{
		MainCamera.enabled = true;
		_lastCamera = MainCamera;
	}

	public void Disable3dCameras()
	{
		MainCamera.enabled = false;
	}

	public void EnableLastCamera()
	{
		_lastCamera.enabled = true;
	}

	public void LookAtHorseOfTier(int tier, bool animate)
	{
		Vector3 stall = new Vector3((tier - 1) * STALL_SPACING, MainCamera.transform.position.y, MainCamera.transform.position.z);
		MainCamera.transform.DOKill();
		if (animate)
		{
			MainCamera.transform.DOMove(stall, 0.5f);
		}
		else
		{
			MainCamera.transform.position = stall;
		}
	}
}
