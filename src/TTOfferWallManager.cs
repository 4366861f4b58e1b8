/*
 * Connects the Tapjoy SDK under the player's id, preloads two offer-wall placements, shows them on
 * request and pays out pending offer rewards held by the game server. Awake reads the id, and only
 * a non-empty id sets the static TapjoyIsEnabled flag, hooks the SDK and identity events and lets
 * Start check rewards and connect. Connect keeps its callbacks in fields that the SDK's connect
 * events fire later. Showing goes through ShowContent and RequestThenShowContent. These show
 * loaded content at once, or request it under the _userInitiated flag with a 10-second DOTween
 * watchdog, and the content-ready and request-failure handlers clear that flag and the watchdog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TTWebServices.Tapjoy;
using TapjoyUnity;

public class TTOfferWallManager : MonoBehaviour {
	/// <summary>
	/// Gates only Log(); the direct Logger.Debug and Logger.Error calls in this class print
	/// regardless.
	/// </summary>
	private bool VERBOSE_LOGGING = true;

	private const string ANDROID_KEY = "YOUR_TAPJOY_ANDROID_SDK_KEY";
	private const string IOS_KEY = "YOUR_TAPJOY_IOS_SDK_KEY";

	/// <summary>
	/// The shown code assigns this only in Awake and only to true. Both listener registration and
	/// unregistration check it, so they stay paired while it is unchanged.
	/// </summary>
	public static bool TapjoyIsEnabled = false;

	/// <summary>
	/// Each Awake overwrites this, so the most recently awakened instance wins.
	/// </summary>
	public static TTOfferWallManager Instance;

	/// <summary>
	/// Created lazily by placement name in RequestContentForPlacements or the Show*OfferWall
	/// methods, then reused, so each name gets one placement object per instance.
	/// </summary>
	TJPlacement _cashPlacement;
	TJPlacement _premiumPlacement;
	/// <summary>
	/// Watchdog for a user-requested load. It is killed on content show, on dismiss, on a
	/// user-initiated ready event and on a handled failure.
	/// </summary>
	Tweener _timeout;

	/// <summary>
	/// Stored by Connect and fired by OnConnectSuccess/OnConnectFailure. Nothing here clears them
	/// after firing, so a later SDK connect event runs the same callbacks again.
	/// </summary>
	System.Action _connectSuccessCallback;
	System.Action _connectFailureCallback;

	/// <summary>
	/// True only from RequestThenShowContent's request until the next ready or failure event. It
	/// lets those handlers tell a user's request from the background preloads, which leave it
	/// false.
	/// </summary>
	bool _userInitiated;

	string userId;

	private void Log(string info) {
		if (VERBOSE_LOGGING) {
			Logger.Debug("[TJLog custom] " + info);
		}
	}
		

	/// <summary>
	/// The id must be read before RegisterListeners, because that method checks TapjoyIsEnabled.
	/// With an empty id, no handlers are attached and Start does nothing.
	/// </summary>
	void Awake() {
		userId = AWSManager.Instance.GetCognitoId();
		if (!string.IsNullOrEmpty(userId)) {
			Logger.Debug("Setting Tapjoy user id to " + userId);
			TapjoyIsEnabled = true;
		}

		Log("Awake()");
		TTOfferWallManager.Instance = this;
		RegisterListeners();
	}
	void Start() {
		Log("Start()");
		if (TapjoyIsEnabled) {
			// Passes no callback, so rewards are credited to balances here but no popup is shown.
			CheckPendingOffers();
			ConnectAndRequestContent();
		}
	}
	public void ConnectAndRequestContent() {
		Log("ConnectAndRequestContent()");
		// If already connected, Connect runs this lambda immediately; otherwise it runs from
		// OnConnectSuccess.
		Connect(() => {
			Tapjoy.SetUserID(userId);
			RequestContentForPlacements();
		});
	}

	public void RequestContentForPlacements() {
		Log("RequestContentForPlacements()");
		if (_cashPlacement == null) {
			_cashPlacement = TJPlacement.CreatePlacement("BuyCash");
		}
		if(_premiumPlacement == null) {
			_premiumPlacement = TJPlacement.CreatePlacement("BuyPremium");
		}
		// These background requests leave _userInitiated false, so OnContentRequestSuccess loads
		// but does not show them.
		_cashPlacement.RequestContent();
		_premiumPlacement.RequestContent();
	}

	void OnDestroy() {
		Log("OnDestroy()");
		UnregisterListeners();
	}

	void RegisterListeners() {
		if (TapjoyIsEnabled) {
			Log("RegisterListeners()");
			Tapjoy.OnConnectFailure += OnConnectFailure;
			Tapjoy.OnConnectSuccess += OnConnectSuccess;
			Tapjoy.OnSetUserIDSuccess += HandleSetUserIDSuccess;
			Tapjoy.OnSetUserIDFailure += HandleSetUserIDFailure;
			TJPlacement.OnContentShow += HandlePlacementContentShow;
			TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
			TJPlacement.OnRewardRequest += HandleRewardRequest;
			TJPlacement.OnContentReady += OnContentRequestSuccess;
			TJPlacement.OnRequestFailure += OnContentRequestFailure;
			AWSManager.OnIdentityChange += OnCredentialsChanged;
		}
	}

	void HandleSetUserIDSuccess() {
		Logger.Debug("C#: HandleSetUserIDSuccess");
	}
	void HandleSetUserIDFailure (string error){
		Logger.Debug("C#: HandleSetUserIDFailure: " + error);
	}

	/// <summary>
	/// Runs on AWSManager.OnIdentityChange and pushes the new id to the SDK without reconnecting or
	/// reloading placements.
	/// </summary>
	void OnCredentialsChanged() {
		string newId = AWSManager.Instance.GetCognitoId();
		Logger.Debug("Resetting Tapjoy user id to " + newId);
		Tapjoy.SetUserID(newId);
	}

	/// <summary>
	/// Only logs. Currency is credited through CheckPendingOffers, from the server's pending list.
	/// </summary>
	void HandleRewardRequest (TJPlacement placement, TJActionRequest request, string itemId, int quantity) {
		Log("HandleRewardRequest() for " + placement.GetName());
	}

	void UnregisterListeners() {
		if (TapjoyIsEnabled) {
			Log("UnregisterListeners()");
			Tapjoy.OnConnectFailure -= OnConnectFailure;
			Tapjoy.OnConnectSuccess -= OnConnectSuccess;
			Tapjoy.OnSetUserIDSuccess -= HandleSetUserIDSuccess;
			Tapjoy.OnSetUserIDFailure -= HandleSetUserIDFailure;
			TJPlacement.OnContentShow -= HandlePlacementContentShow;
			TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
			TJPlacement.OnRewardRequest -= HandleRewardRequest;
			TJPlacement.OnContentReady -= OnContentRequestSuccess;
			TJPlacement.OnRequestFailure -= OnContentRequestFailure;
			AWSManager.OnIdentityChange -= OnCredentialsChanged;
		}
	}

	/**
	* Callback method for when content for a placement is shown.
	*/
	public void HandlePlacementContentShow(TJPlacement placement) {
		Log("HandlePlacementContentShow() for " + placement.GetName());
		// Paired with PlayBackgroundMusic in the dismiss handler.
		AudioManager.instance.StopBackgroundMusic();

		// Stops the watchdog so that it cannot report a timeout while content is on screen.
		if (_timeout != null) {
			_timeout.Kill();
		}
	}
		
	/**
	* Callback method for when content for a placement is dismissed.
	*/
	public void HandlePlacementContentDismiss(TJPlacement placement) {
		Log("HandlePlacementContentDismiss() for " + placement.GetName());
		AudioManager.instance.PlayBackgroundMusic();

		if (_timeout != null) {
			_timeout.Kill();
		}
	}

	/// <summary>
	/// Asks the server for pending rewards and credits each one to ResourceManager. It then hands
	/// per-currency totals to onCheckComplete and finally reports the credited ids as claimed.
	/// </summary>
	public void CheckPendingOffers(Action<Dictionary<string, int>> onCheckComplete = null) {
		Dictionary<string, int> awards = new Dictionary<string, int>();

		Service.GetPendingRewards(
			(GetPendingRewardsResponse pendingResponse) => {  // pending offers success
				List<string> completedIds = new List<string>();
				int availablePremiumRewards = 0;
				int availableCashRewards = 0;
				// Only "horseshoes" (premium) and "bucks" (cash) are credited, with amounts cast
				// to int. Rewards in any other currency are logged and left out of completedIds.
				// Example: 5 and 3 horseshoes plus 200 bucks give {"premium":8,"cash":200} and
				// three claimed ids.
				foreach(var reward in pendingResponse.pendingRewards) {
					switch (reward.currency) {
						case "horseshoes":
							ResourceManager.Instance.AddPremium((int)reward.amount);
							availablePremiumRewards += (int)reward.amount;
							completedIds.Add(reward.id);
							break;
						case "bucks":
							ResourceManager.Instance.AddCash((int)reward.amount);
							availableCashRewards += (int)reward.amount;
							completedIds.Add(reward.id);
							break;
						default:
							Logger.Error("Tapjoy reward for invalid currency " + reward.currency);
							break;
					}
				}

				// A key is added only for a positive total, so with nothing credited the
				// dictionary is empty.
				if(availablePremiumRewards > 0) {
					awards.Add("premium", availablePremiumRewards);
				}
				if(availableCashRewards > 0) {
					awards.Add("cash", availableCashRewards);
				}

				// The callback runs before the claim call, so crediting and any UI do not wait on
				// the server.
				if(onCheckComplete != null) {
					onCheckComplete(awards);
				}

				// We actually alrady know these are completed since we've accounted for the payout in the current session,
				// but contact the server to report the award payouts when we are at the dashboard.
				// We want to do this so that if the user has already claimed these awards we still payout like we normally do.
				if(completedIds.Count > 0) {
					// Both result callbacks are empty, so the outcome of the claim report is
					// ignored.
					Service.MarkRewardsClaimed(completedIds,
						(MarkRewardsClaimedResponse claimResponse) => {
						},
						() => { // claimed rewards failure
						}
					);
				}
				
			},
			() => { 
				// Call completion, but don't change server, since the server says there are no pending offers for us to claim
				if(onCheckComplete != null) {
					// On failure the callback still runs, with the empty dictionary.
					onCheckComplete(awards);
				}
			}
		);
	}

	/// <summary>
	/// Takes the totals built by CheckPendingOffers and tracks a resource event for each positive
	/// currency. It shows one reward popup and, if anything was awarded, one Tapjoy analytics
	/// event. Example: {"cash":200} shows CreateRewardPopup(200, 0, ...) and tracks (tag, 200, 0).
	/// An empty dictionary does nothing.
	/// </summary>
	public void NotifyUserOfEarnedCurrency(Dictionary<string, int> currencyAmounts, TTStoreItemTag tag) {
		int cashAwarded = 0;
		int premiumAwarded = 0;

		if(currencyAmounts.ContainsKey("premium") && currencyAmounts["premium"] > 0 && currencyAmounts.ContainsKey("cash") && currencyAmounts["cash"] > 0) {
			TTAnalyticsManager.Instance.TrackResourceEvent("source", "premium", currencyAmounts["premium"], ResourceManager.Category.OfferWall, "tapjoy");
			TTAnalyticsManager.Instance.TrackResourceEvent("source", "cash", currencyAmounts["cash"], ResourceManager.Category.OfferWall, "tapjoy");
			ScreenManager.Instance.CreateRewardPopup(currencyAmounts["cash"], currencyAmounts["premium"], "SUCCESS");
			cashAwarded = currencyAmounts["cash"];
			premiumAwarded = currencyAmounts["premium"];
		} else if(currencyAmounts.ContainsKey("premium") && currencyAmounts["premium"] > 0) {
			TTAnalyticsManager.Instance.TrackResourceEvent("source", "premium", currencyAmounts["premium"], ResourceManager.Category.OfferWall, "tapjoy");
			ScreenManager.Instance.CreateRewardPopup(0, currencyAmounts["premium"], "SUCCESS");
			premiumAwarded = currencyAmounts["premium"];
		} else if(currencyAmounts.ContainsKey("cash") && currencyAmounts["cash"] > 0) {
			TTAnalyticsManager.Instance.TrackResourceEvent("source", "cash", currencyAmounts["cash"], ResourceManager.Category.OfferWall, "tapjoy");
			ScreenManager.Instance.CreateRewardPopup(currencyAmounts["cash"], 0, "SUCCESS");
			cashAwarded = currencyAmounts["cash"];
		}

		if(cashAwarded > 0 || premiumAwarded > 0) {
			TTAnalyticsManager.Instance.TrackTapjoyEvent("reward", tag, cashAwarded, premiumAwarded);
		}
	}
		
	/**
	* Returns true if connected to Tapjoy servers, false otherwise
	*/
	public bool IsConnected(){
		Log("IsConnected() ---> which is " + Tapjoy.IsConnected);
		return Tapjoy.IsConnected;
	}
	
	/**
	* Connect to the Tapjoy servers.
	*/
	public void Connect(System.Action successCallback = null, System.Action failureCallback = null) {
		Log("Connect()");
		// When already connected, the success callback runs synchronously, the failure callback is
		// dropped and the stored callbacks stay as they were.
		if (IsConnected()) {
			Log("Already connected to Tapjoy, quit trying to connect again.");
			if (successCallback != null) {
				successCallback();
			}
		} else {
			// Replaces any callbacks still waiting from an earlier Connect call.
			_connectSuccessCallback = successCallback;
			_connectFailureCallback = failureCallback;
			Log("Tapjoy.Connect() with YOUR_TAPJOY_ANDROID_SDK_KEY");
			Tapjoy.Connect(ANDROID_KEY);
		}
	}
		
	/**
	* Callback method for when the SDK is successfully connected to the Tapjoy server.
	*/
	public void OnConnectSuccess() {
		Log("OnConnectSuccess()");
		
		if (_connectSuccessCallback != null) {
			Log("_connectSuccessCallback() is not null and firing!");
			_connectSuccessCallback();
		}
	}
		
	/**
	* Callback method for when the SDK is unsuccessful in connecting to Tapjoy
	*/
	public void OnConnectFailure() {
		Log("OnConnectFailure()");
		if (_connectFailureCallback != null) {
			Log("_connectFailureCallback() is not null and firing!");
			_connectFailureCallback();
		}
	}

	public void ShowCashOfferWall() {
		Log("ShowCashOfferWall()");
		if (_cashPlacement == null) {
			_cashPlacement = TJPlacement.CreatePlacement("BuyCash");
		}
		ShowContent(_cashPlacement);
	}

	public void ShowPremiumOfferWall() {
		Log("ShowPremiumOfferWall()");
		if(_premiumPlacement == null) {
			_premiumPlacement = TJPlacement.CreatePlacement("BuyPremium");
		}
		ShowContent(_premiumPlacement);
	}
	private void ShowContent(TJPlacement content){
		Log("ShowContent()");
		// The Connect() can fail intermittently.
		if (!IsConnected()){
			// On connect success, it sets the user id before requesting the placement. On failure,
			// it shows the localized download-failed popup.
			Connect(
				() => { // success
					Tapjoy.SetUserID(userId);
					Log("Calling RequestThenShowContent(" + content.GetName() + ") on Connect() successcallback");
					RequestThenShowContent(content);
				},
				() => {
					Log("Failure callback on Connect()");
					var okayBtn = new PopupButton("OKAY", null, String.Empty, new Color(0, 0, 0, 0));
					ScreenManager.Instance.CreateMiniPopup(iLoc.T("tapjoyFailedDownload"), okayBtn, null);
				}
			);
		}
		// If it already is connected, proceed as normal.
		else{
			Log("Connected, Calling RequestThenShowContent(" + content.GetName() + ")");
			RequestThenShowContent(content);
		}
	}

	void RequestThenShowContent(TJPlacement content) {
		Log("RequestThenShowContent(" + content.GetName() + ")");
		// Loaded content is shown at once with no watchdog; otherwise it is requested and shown
		// from OnContentRequestSuccess.
		if (!content.IsContentAvailable()) {
			Log("RequestThenShowContent(" + content.GetName() + "), content IsContentAvailable() was false");
			InputThief.Instance.Activate(iLoc.T("tapjoyConnecting"), 1); // 1 second timeout, then it's over
			// Set before the request so that the ready or failure handler treats this load as
			// user-initiated.
			_userInitiated = true;
			content.RequestContent();

			// In our experience, the Publisher SDK for Android (v 9.4.1235) can fail to call 
			// OnContentRequestSuccess/OnContentRequestFailure so we protect all Android calls into Tapjoy 
			// with a hard-coded watchdog timer. 10 seconds is short enough to not trap a player indefinitely.
			if(_timeout != null) {
				_timeout.Kill();
			}
			float val = 10f;
			float finalVal = 0f;
			// Tweens an unused local from 10 to 0 over 10 seconds purely as a timer.
			// SetUpdate(true) runs it on unscaled time, so it still fires while Time.timeScale is
			// 0. On completion it goes through OnContentRequestFailure, which shows a popup only
			// if _userInitiated is still true.
			_timeout = DOTween.To(()=> val, x=> val = x, finalVal, 10).SetUpdate(true).OnComplete(() => {
				Log("Manual 10 second timeout.");
				OnContentRequestFailure(content, "Timed out.");
			});
			
		} else {

			Log("RequestThenShowContent(" + content.GetName() + "), IsContentAvailable() was true showing it.");
			content.ShowContent();
		}
	}
		
	void OnContentRequestSuccess(TJPlacement content) {
		Log("OnContentRequestSuccess(" + content.GetName() + ")");

		// Runs on every ready event, background preloads included.
		InputThief.Instance.Deactivate();
		if (_userInitiated) {
			_userInitiated = false;
			// Kill the hard-coded timeout if we weren't pending.
			if(_timeout != null) {
				_timeout.Kill();
			}
			content.ShowContent();
		}
	}

    /**
    * Callback method for when content has failed to retrieve.
    */
	void OnContentRequestFailure(TJPlacement content, string error) {
		Log("OnContentRequestFailure(" + content.GetName() + ") with error " + error);
		InputThief.Instance.Deactivate();
		// Failures of background preloads just release the input blocker and return.
		if (!_userInitiated) {
			return;
		}
		_userInitiated = false;
		if(_timeout != null) {
			_timeout.Kill();
		}

		var okayBtn = new PopupButton("OKAY", null, String.Empty, new Color(0, 0, 0, 0));
		// The error is appended to the localized text; a watchdog expiry shows "Timed out.".
		ScreenManager.Instance.CreateMiniPopup(iLoc.T("tapjoyFailedDownload") + " Error: " + error, okayBtn, null);
	}
}
