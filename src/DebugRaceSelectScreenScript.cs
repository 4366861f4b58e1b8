using UnityEngine;

// Developer screen, opened instead of the main menu while PlayerPrefs "debug_race" is 1: lists the race simulation's
// configurations; Start races them one after another, each writing its report, then comes back here.
public class DebugRaceSelectScreenScript : MonoBehaviour
{
	public UILabel ConfigsLabel;

	void Start()
	{
		ScreenManager.Instance.SetBackgroundVisibility(true);
		// Back from a simulated race: the next configuration is raced, and after the last one the
		// run ends.
		if (Helpers.instance.IS_DEBUG_RACE)
		{
			if (!DebugRaceSimManager.IsLastConfig())
			{
				DebugRaceSimManager.NextConfig();
				LoadRace();
				return;
			}
			DebugRaceSimManager.Deactivate();
			Helpers.instance.IS_DEBUG_RACE = false;
		}

		// Runs again on every visit that shows the list.
		DebugRaceSimManager.Initialize();
		string text = "";
		foreach (DebugRaceSimConfig config in DebugRaceSimManager.GetConfigs().Values)
		{
			text += "Tier " + config.Tier + ": " + config.FriendlyName + "\n";
		}
		ConfigsLabel.text = text;
	}

	public void OnStartClicked()
	{
		DebugRaceSimManager.Activate();
		Helpers.instance.IS_DEBUG_RACE = true;
		// The region is set from the configuration's tier before LoadRace reads CUR_REGION.
		RegionDataManager.Instance.CUR_REGION = DebugRaceSimManager.CurConfig().Tier;
		LoadRace();
	}

	// The region's race, loaded as the map loads one.
	void LoadRace()
	{
		UserDataManager.Instance._activeMission = RegionDataManager.Instance.GetCurAmateurMission(RegionDataManager.Instance.CUR_REGION);
		HUDScript.Instance.HideHUD();
		// Must be set before the loading screen opens.
		Helpers.instance.SCENE_TO_LOAD = "Gameplay";
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_LOADING, ScreenTweens.NONE);
	}
}
