using UnityEngine;


// This is the state we enter into when we have finished the race
public class PostRaceState :MonoBehaviour 
{
	public static PostRaceState Instance;
	private bool _isActive;
	
	void Awake()
	{
		Instance = this;
		_isActive = false;
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void StateStart()
	{
		// Entering shows the full race-finish screen with no tween. Leaving only clears the flag.
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_RACEFINISHFULL, ScreenTweens.NONE, true);
		_isActive = true;
	}
	
	public void StateEnd()
	{
		_isActive = false;
	}
	
	public bool IsStateActive() { return _isActive; }
	
}
