using UnityEngine;

// At is photo finish there can be several thigns happening. The finish line will pass
// the midway spot.  This will trigger the system to slow down the time within the race
// and zoom out the camera to give a more exciting feel.
public class PhotoFinishState :MonoBehaviour 
{
	public static PhotoFinishState Instance;
	private bool _isActive;
	private float elapsed;
	
	#region SETUP
	void Awake()
	{
		Instance = this;
		_isActive = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		// mellow out the shake intensity, feels more dramatic in PF.
		GameplayCameraManager.Instance.SetShakeIntensity(0.0015f);
	}

	#endregion
	
	#region UPDATE
	// Update is called once per frame
	void Update ()
	{
		if (_isActive)
		{
			// Time.deltaTime is scaled by Time.timeScale, so while time is slowed this counts
			// scaled seconds, not real ones.
			elapsed += Time.deltaTime;
			if (elapsed > Tunables.PHOTO_FINISH_TIME)
			{
				// Normal speed comes back only here, once the timer passes PHOTO_FINISH_TIME.
				// StateEnd clears the flag but leaves the time scale alone.
				_isActive = false;
				TTUtils.SetTimeScale(1.0f);
			}
		}
	}
	#endregion
	
	#region METHODS
	public void StateStart()
	{
		_isActive = true;
		
		AudioManager.instance.StopAllSoundEffects();
		AudioManager.instance.PlayZoomSound();
		
		// Slow down time for the photo finish
		TTUtils.SetTimeScale(0.15f);
	}
	
	public void StateEnd()
	{
		// The flash fires before the state is marked inactive.
		InGameCameraManager.Instance.DoCameraFlash();		// Flash!
		_isActive = false;
	}
	#endregion
}
