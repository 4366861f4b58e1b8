using UnityEngine;

// The barn of the "Main" scene: its cameras and the horses shown in the front end.
public class BarnHelpers : MonoBehaviour
{
	public static BarnHelpers Instance;

	public Camera MainCamera;

	void Awake()
	{
		Instance = this;
	}

	public void EnableMainCamera()
	{
		MainCamera.enabled = true;
	}
}
