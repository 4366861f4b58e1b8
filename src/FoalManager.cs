using UnityEngine;

// The foal of the "Main" scene, and the poppit that leads to its training.
public class FoalManager : MonoBehaviour
{
	public static FoalManager Instance;

	public GameObject FoalPoppit;

	void Awake()
	{
		Instance = this;
		FoalPoppit.SetActive(false);
	}

	public void ShowFoalPoppitIfExists()
	{
		FoalPoppit.SetActive(UserHorseManager.GetFoalIfExists() != null);
	}

	public void HideFoalPoppit()
	{
		FoalPoppit.SetActive(false);
	}
}
