using UnityEngine;

// This is the state we enter into when we are
// just about to start the race.  It shows the
// countdown.
public class CountdownState :MonoBehaviour 
{
	public static CountdownState Instance;
	private bool _isActive;
	
	void Awake()
	{
		Instance = this;
		_isActive = false;
	}
	
	public void StateStart()
	{
		// The horses go into the gate before the countdown screen is shown.
		HorseManager.Instance.StickHorsesInGate();
		
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_COUNTDOWN, ScreenTweens.NONE);
		// IsStateActive reports true only between StateStart and StateEnd.
		_isActive = true;

		if (HUDScript.Instance != null)
			HUDScript.Instance.HideHUD ();
	}
	
	public void StateEnd()
	{
		_isActive = false;
	}
	
	public bool IsStateActive() { return _isActive; }
}
