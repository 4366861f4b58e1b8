using System;
using UnityEngine;

// The foal of the "Main" scene, and the poppit that leads to its training.
public class FoalManager : MonoBehaviour
{
	public static FoalManager Instance;

	public HorseTextureHelper FoalModel;

	private FoalPoppitComponent _foalPoppit;

	// the grown foal that the magazine cover has shown
	private Horse _presentedFoal;

	void Awake()
	{
		Instance = this;
		// the poppit is a widget of the UI, anchored to the foal
		GameObject poppit = Instantiate(Resources.Load("Prefabs/FoalPoppit"), ScreenManager.Instance.transform) as GameObject;
		poppit.name = "FoalPoppit";
		_foalPoppit = poppit.GetComponent<FoalPoppitComponent>();
	}

	void Start()
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		FoalModel.gameObject.SetActive(foal != null);
		if (foal != null)
		{
			LoadFoalPrefab(foal, false);
		}
	}

	void OnDestroy()
	{
		if (_foalPoppit != null)
		{
			Destroy(_foalPoppit.gameObject);
		}
	}

	// shows the foal in the barn, dressed as the bred horse
	public void LoadFoalPrefab(Horse foal, bool isNewFoal)
	{
		FoalModel.gameObject.SetActive(true);
		FoalModel.SetUserHorseTextures(foal);
		if (isNewFoal)
		{
			Logger.Info("FoalManager: a new foal, " + foal.name + ", grows up on " + foal.adultDate);
		}
	}

	// how far the foal has grown, 1 or more once its adult date has passed
	public double GetPercentageTilAdulthood(out TimeSpan timeLeft)
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		timeLeft = foal.adultDate - TTDateTime.Now;
		TimeSpan growth = foal.adultDate - foal.bornDate;
		return (TTDateTime.Now - foal.bornDate).TotalSeconds / growth.TotalSeconds;
	}

	public void ShowFoalPoppitIfExists()
	{
		_foalPoppit.ShowIfFoalExists();
	}

	public void HideFoalPoppit()
	{
		_foalPoppit.Hide();
	}

	public void DoFoalTap()
	{
		_foalPoppit.Punch();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_FOALTRAINING);
	}

	// a foal past its adult date is first shown on the magazine cover, then it becomes an adult racer; false while it grows
	public bool GrowUpFoalIfReady()
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		TimeSpan timeLeft;
		if (foal == null || GetPercentageTilAdulthood(out timeLeft) < 1)
		{
			return false;
		}

		if (_presentedFoal != foal)
		{
			_presentedFoal = foal;
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAGAZINECOVER);
			return true;
		}

		foal.lifeStage = Horse.LifeStage.ADULT;
		TTAnalyticsManager.Instance.TrackFoalToAdult(foal);
		HideFoalPoppit();
		FoalModel.gameObject.SetActive(false);
		return true;
	}
}
