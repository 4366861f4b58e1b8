/*
 * A scene singleton drives the pre-race intro. On start it picks an intro screen and sounds from
 * the active mission's type, and sets the finish line by race length. StateEnd finishes the intro
 * camera and clears the flag that IsStateActive reports.
 */
using UnityEngine;

public class IntroState :MonoBehaviour 
{
	public static IntroState Instance;
	private bool _isActive;
	
	void Awake()
	{
		Instance = this;
		_isActive = false;
	}
	
	public void StateStart()
	{
		if (ScreenManager.Instance)
		{
			if (HUDScript.Instance != null)
				HUDScript.Instance.HideHUD();
			
			// The mission is read only when a ScreenManager exists, so the screen and audio setup
			// is skipped without one.
			Mission m = UserDataManager.Instance._activeMission;
			
			if (m.type == TTMissionTypes.onlinestakes)
			{
				ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_ONLINERACEINTRO, ScreenTweens.NONE, true);
				if (AudioManager.instance != null)
				{
					AudioManager.instance.PlayBugleSound();
					AudioManager.instance.StopBackgroundMusic();
				}
			}
			else
			{
				// Horses walk to the gate for every mission type except online stakes.
				HorseManager.Instance.StartHorsesWalkingToGate();
				if (m.type == TTMissionTypes.major)
				{
					ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAJORRACEINTRO, ScreenTweens.NONE, true);
					AudioManager.instance.PlayWinStinger();
				}
				else
				{
					ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_RACEINTRO, ScreenTweens.NONE, true);
					
					if (AudioManager.instance != null)
					{
						AudioManager.instance.PlayBugleSound();
						AudioManager.instance.StopBackgroundMusic();
					}
					
				}

			}
		}
		
		// Runs whether or not a ScreenManager was found, so the finish line is always set.
		SetupRaceLength();
		_isActive = true;
	}
	
	
	void SetupRaceLength()
	{
		if (UserDataManager.Instance != null)
		{
			RaceType.RaceLength l = UserDataManager.Instance._activeMission.length;
			// FULL races deactivate the finish line; any other length activates it.
			switch (l)
			{
				case RaceType.RaceLength.FULL:
					FinishLine.Instance.Deactivate();
					break;
				
				default:
					FinishLine.Instance.Activate();
					break;
			}
		}
	}
	
	
	public void StateEnd()
	{
		if (IntroCameraManager.Instance != null)
			IntroCameraManager.Instance.Finish();
		_isActive = false;
	}
	
	public bool IsStateActive() { return _isActive; }
}
