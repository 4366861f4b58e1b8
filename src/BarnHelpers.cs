using UnityEngine;
using DG.Tweening;

// The barn of the "Main" scene: its cameras and the horses shown in the front end.
public class BarnHelpers : MonoBehaviour
{
	public static BarnHelpers Instance;

	public Camera MainCamera;
	public Camera BreedingCamera;

	// [0] is the player's active horse; the others stand in the barn
	public GameObject[] FrontEndHorses;
	public HybridHorseHelper HybridHorse;

	public Transform StandardHorseBreedingPos;
	public Transform PremiumHorseBreedingPos;
	public Transform HybridHorseBreedingPos;
	public Transform BreedingCameraPosOne;
	public Transform BreedingCameraPosTwo;
	public Transform FinalBreedingCameraPos;

	public bool IsBreedingActive;

	// The stalls stand in a row, one per tier.
	const float STALL_SPACING = 4f;

	Camera _lastCamera;

	void Awake()
	{
		Instance = this;
		_lastCamera = MainCamera;
		HybridHorse.gameObject.SetActive(false);
	}

	public void EnableMainCamera()
	{
		BreedingCamera.enabled = false;
		MainCamera.enabled = true;
		_lastCamera = MainCamera;
	}

	public void Disable3dCameras()
	{
		MainCamera.enabled = false;
		BreedingCamera.enabled = false;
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

	// the breeding camera looks at the three candidates; the active horse's jockey steps away
	public void EnableBreedingCamera()
	{
		MainCamera.enabled = false;
		BreedingCamera.enabled = true;
		_lastCamera = BreedingCamera;
		MoveBreedingCamera(BreedingCameraPosOne);
		SetJockeyActive(false);
	}

	// closer, on the hybrid candidate
	public void MoveBreedingCameraToPosTwo()
	{
		MoveBreedingCamera(BreedingCameraPosTwo);
	}

	// on the new foal
	public void EnableFinalBreedingCamera()
	{
		MainCamera.enabled = false;
		BreedingCamera.enabled = true;
		_lastCamera = BreedingCamera;
		MoveBreedingCamera(FinalBreedingCameraPos);
	}

	public void ReenableJockey()
	{
		SetJockeyActive(true);
	}

	void MoveBreedingCamera(Transform target)
	{
		BreedingCamera.transform.position = target.position;
		BreedingCamera.transform.rotation = target.rotation;
	}

	void SetJockeyActive(bool isActive)
	{
		foreach (string part in new string[] { "jUpperBody", "jHead", "hCap" })
		{
			FrontEndHorses[0].transform.Find(part).gameObject.SetActive(isActive);
		}
	}
}
