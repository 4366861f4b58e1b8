using UnityEngine;
using DG.Tweening;

public class AdManager : MonoBehaviour {
	public static AdManager Instance;
	private System.Action<bool> _onCompleteCallback;
	private int _reward;
	private int _maxAdsAllowed = 20;
	private string _location = string.Empty;

	void Awake() {
		Instance = this;
	}

	void Start() {
		Supersonic.Agent.start (); 
		Supersonic.Agent.initRewardedVideo("SUPERSONIC_APP_KEY_PLACEHOLDER", SystemInfo.deviceUniqueIdentifier);
		RegisterListeners ();
	}

	private void RegisterListeners() {
		// Rewarded Videos
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;

		// Availability
		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;
	}

	private void UnregisterListeners() {
		// Rewarded Videos
		SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;

		// Availability
		SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
		SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
		SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
	}

	// The rewarded video ad was initialized successfully.
	private void RewardedVideoInitSuccessEvent() {
		Log("RewardedVideoInitSuccessEvent");
	}

	// The rewarded video ad failed to initialize.
	private void RewardedVideoInitFailEvent (SupersonicError error){
		if (error != null) {
			Log ("RewardedVideoInitFailEvent, error= " + error.getDescription ());
		}

		if (_onCompleteCallback != null) {
			_onCompleteCallback (false);
		}

		TTUtils.SetTimeScale (1f);

		#if UNITY_ANDROID
			TTAnalyticsManager.Instance.TrackWatchAd("skipped", 0, string.Empty, string.Empty);
			TTAnalyticsManager.Instance.TrackAdjustEvent("AdEvent", "rewarded_video_init_failure");
		#endif
	}

	// The rewarded video ad was opened. The user is now seeing an ad.
	private void RewardedVideoAdOpenedEvent() {
		Log("RewardedVideoAdOpenedEvent");
		TTUtils.SetTimeScale (0f);
		AudioManager.instance.StopBackgroundMusic ();
	}

	// The rewarded video ad was closed. The user is now back at the game’s screen.
	private void RewardedVideoAdClosedEvent() {
		Log("RewardedVideoAdClosedEvent");
		TTUtils.SetTimeScale (1f);
		AudioManager.instance.PlayBackgroundMusic ();
	}

	// Invoked when there is a change in the ad availability status.
	// @param - available - value will change to true when rewarded videos are available.
	// You can then, show the video by calling showRewardedVideo().
	// Value will change to false when no videos are available.
	private void VideoAvailabilityChangedEvent(bool available) {
		Log ("VideoAvailabilityChangedEvent:" + available);
	}

	private void VideoStartEvent() {
		Log("VideoStartEvent");
	}

	// The Video reached its end.
	private void VideoEndEvent() {
		Log("VideoEndEvent");
		AudioManager.instance.PlayBackgroundMusic ();
	} 
 
	// Indicates that the user has completed the rewarded video.
	// The placement parameter holds the reward details
	private void RewardedVideoAdRewardedEvent(SupersonicPlacement placement) {
		Log("RewardedVideoAdRewardedEvent");
		TTUtils.SetTimeScale(1f);
		UserDataManager.Instance.userData.adsWatchedToday++;
		TTAnalyticsManager.Instance.TrackAdjustEvent("AdEvent", "ad_completed");
		TTAnalyticsManager.Instance.TrackWatchAd("completed", _reward, _location, placement.ToString());

		if (_onCompleteCallback != null) {
			_onCompleteCallback(true);
		}
	}

	void OnApplicationPause(bool isPaused) {
	}

	// --

	// Picture ad calls

	public void ShowPictureAd() {
	}

	// --

	// Video ad calls

	private void PromptForPermissions() {
		PopupButton confirm = new PopupButton("TRY AGAIN", this.gameObject, "RequestPermissions");
		ScreenManager.Instance.CreateFTUEPopup("PERMISSIONS NEEDED", "In order to earn horseshoes from ads, we need permission to access and write data to your device.", confirm, true);
	}

	private void RequestPermissions() {
		TTNativeUtils.Instance.RequestPermissions ();
	}

	public void ShowVideoAd(System.Action<bool> callback, int reward, string location) {
		if (UnityEngine.Application.isEditor) {
			Logger.Info("ShowVideoAd simulating in Unity Editor.", "cyan");
			InputThief.Instance.Activate(iLoc.T("SIMULATING AD"), 1);
			int val = 0;
			DOTween.To(() => { return val; }, x => val = x, 1, 3f).SetUpdate(true).OnComplete(() => {
				InputThief.Instance.Deactivate();
				callback(true);
			});
		} else {
			Log ("ShowVideoAd");
			if (!TTNativeUtils.Instance.HasAndroidPermissions ()) {
				PromptForPermissions ();
				return;
			}

			// set callback
			_onCompleteCallback = callback;

			// set award data
			_reward = reward;
			_location = location;

			// fetch ad info
			_maxAdsAllowed = TTRuntime.Instance.Variables.maxWatchToEarnPerSession;

			// play ad
			if (UserDataManager.Instance.userData.adsWatchedToday < _maxAdsAllowed) {
				if (Supersonic.Agent.isRewardedVideoAvailable ()) {
					#if UNITY_ANDROID
					TTAnalyticsManager.Instance.TrackWatchAd("started", 0, string.Empty, string.Empty);
					TTAnalyticsManager.Instance.TrackAdjustEvent("AdEvent", "ad_view");
					#endif
					Supersonic.Agent.showRewardedVideo ();
				} else { // no valid ad/video available
					Logger.Info("No rewarded video available", "cyan");
					// no reward since no video shown
					_onCompleteCallback = null;
					PopupButton confirm = new PopupButton ("YES", this.gameObject);
					ScreenManager.Instance.CreateMiniPopup (iLoc.T ("popupNoVideoAvailable"), confirm);
				}
			} else { // seems that user has watched too many videos per session
				_onCompleteCallback = null;
				PopupButton confirm = new PopupButton ("YES", this.gameObject);
				ScreenManager.Instance.CreateMiniPopup (iLoc.T ("popupTooManyAds"), confirm);
			}
		}
	}

	// => end of ad calls

	void OnDestroy() {
		// clean up event listeners
		UnregisterListeners ();
	}

	private void Log(string s) {
		Logger.Info ("AdManager: " + s, "cyan");
	}
}
