/*
 * Connects the game to AWS. A Cognito identity, optionally linked to a Facebook login, supplies
 * credentials that are shared by a Cognito Sync manager and an SNS client. On Android the device
 * is registered with GCM, turned into an SNS platform endpoint, and subscribed to one push topic
 * per language. Initialize drives this in order, and the credentials and the SNS client are
 * created lazily on first use. SubscribeToTopics depends on the endpoint ARN, which is only set
 * once registration finishes and OnDeviceRegistered fires. Awake must also run first to build the
 * language topic table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using Amazon.Runtime;
using Amazon.CognitoSync.SyncManager;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;
using PhotoFinish.Storage;

public class AWSManager : MonoBehaviour {
	public delegate void IdentityChangedHandler();
	public delegate void DeviceRegisteredHandler();
	/// <summary>
	/// Fires only when an existing identity is replaced by a different one, not when the first
	/// identity is assigned.
	/// </summary>
	public static event IdentityChangedHandler OnIdentityChange;
	public static event DeviceRegisteredHandler OnDeviceRegistered;

	public string GetCognitoId() {
		return _cognitoId;
	}

	/// <summary>
	/// The null check makes raising the event with no subscribers a no-op.
	/// </summary>
	public static void RaiseIdentityChanged()
	{
		if (OnIdentityChange != null) {
			OnIdentityChange();
		}
	}

	public static void RaiseDeviceRegistered() {
		if (OnDeviceRegistered != null) {
			OnDeviceRegistered();
		}
	}

	public static AWSManager Instance;

	#region private members

	/// <summary>
	/// Stays null until CreatePlatformEndpointAsync succeeds, and is reset to null on a null
	/// response.
	/// </summary>
	private string _snsPlatformEndpointArn;

	/// <summary>
	/// Built in Awake, with one topic ARN per supported language; languages missing from it fall
	/// back to English in SubscribeToTopics.
	/// </summary>
	private Dictionary<iLoc.Language, string> _localizedTopics;

	// cognito
	private string _cognitoId;

	private string IdentityPoolId = "us-east-1:IDENTITY_POOL_ID_PLACEHOLDER";

	public CognitoSyncManager syncManager;

	/// <summary>
	/// Stored as a system name string and converted to a RegionEndpoint by the property below on
	/// every access.
	/// </summary>
	public string CognitoIdentityRegion = RegionEndpoint.USEast1.SystemName;
	private RegionEndpoint _CognitoIdentityRegion
	{
		get { return RegionEndpoint.GetBySystemName(CognitoIdentityRegion); }
	}

	public string APIGatewayRegion = RegionEndpoint.USWest2.SystemName;
	
	// cognito

	private CognitoAWSCredentials _credentials;

	// sns

	private IAmazonSimpleNotificationService _snsClient;
	private string SNSRegion = RegionEndpoint.USEast1.SystemName;
	private RegionEndpoint _SNSRegion
	{
		get { return RegionEndpoint.GetBySystemName(SNSRegion); }
	}
	private string PlatformApplicationArn = "arn:aws:sns:us-east-1:000000000000:app/GCM/PLATFORM_APPLICATION_PLACEHOLDER";
	private string GoogleConsoleProjectNumber = "GOOGLE_PROJECT_NUMBER_PLACEHOLDER";
	
	// sns

	#endregion

	void Awake() {
		Instance = this;

		_localizedTopics = new Dictionary<iLoc.Language, string>();
		_localizedTopics[iLoc.Language.English] = "arn:aws:sns:us-east-1:000000000000:photo-finish-english";
		_localizedTopics[iLoc.Language.French] = "arn:aws:sns:us-east-1:000000000000:photo-finish-french";
		_localizedTopics[iLoc.Language.Italian] = "arn:aws:sns:us-east-1:000000000000:photo-finish-italian";
		_localizedTopics[iLoc.Language.German] = "arn:aws:sns:us-east-1:000000000000:photo-finish-german";
		_localizedTopics[iLoc.Language.Spanish] = "arn:aws:sns:us-east-1:000000000000:photo-finish-spanish";
		_localizedTopics[iLoc.Language.Chinese] = "arn:aws:sns:us-east-1:000000000000:photo-finish-chinese";
		_localizedTopics[iLoc.Language.Japanese] = "arn:aws:sns:us-east-1:000000000000:photo-finish-japanese";
		_localizedTopics[iLoc.Language.Arabic] = "arn:aws:sns:us-east-1:000000000000:photo-finish-arabic";
	}

	/// <summary>
	/// Fetches credentials asynchronously, with the callback forced onto the main thread so that cb
	/// and errorCb can touch Unity objects. On failure the exception is logged and errorCb runs; on
	/// success cb runs. Both callbacks are optional.
	/// </summary>
	public void RefreshCredentials(Action cb = null, Action errorCb = null) {
		Credentials.GetCredentialsAsync(result => {
			if(result.Exception != null) {
				Logger.Exception(result.Exception);
				if(errorCb != null) {
					errorCb();
				}
			}
			else {
				if(cb != null) {
					cb();
				}
			}
		}, new AsyncOptions(){ExecuteCallbackOnMainThread = true});
	}

	/// <summary>
	/// The UnityInitializer must be attached before any async AWS call. Facebook login is added
	/// before the first credential use so that the sync manager and SNS client share the linked
	/// identity.
	/// </summary>
	public void Initialize(string facebookAccessToken = null) {
		UnityInitializer.AttachToGameObject(gameObject);

		SetFacebookCredentials(facebookAccessToken);

		RegisterDevice();

		// cognito sync
		AmazonCognitoSyncConfig config = new AmazonCognitoSyncConfig()
		{
			RegionEndpoint = _CognitoIdentityRegion
		};
		syncManager = new CognitoSyncManager(Credentials, config);

		// The wipe runs only when the flag exists and equals 1. The flag is deleted and saved
		// immediately, so the wipe happens once.
		if (PlayerPrefs.HasKey(PlayerPrefKeys.WipeData) && PlayerPrefs.GetInt(PlayerPrefKeys.WipeData) == 1) {
			Logger.Warning("Wiping Data!");
			syncManager.WipeData();
			PlayerPrefs.DeleteKey(PlayerPrefKeys.WipeData);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// A null token does nothing, and cb is not called. If the refresh fails, cb is never called
	/// either, because no error callback is passed on.
	/// </summary>
	public void SetFacebookCredentials(string accessToken, System.Action cb = null) {
		if (accessToken != null) {
			Logger.Debug("Setting facebook credentials into cognito");
			Credentials.AddLogin("graph.facebook.com", accessToken);
			RefreshCredentials(cb);
		}
	}

	#region cognito

	/// <summary>
	/// Lazily creates the credentials once. The identity handler and the cached-ID lookup therefore
	/// run only on that first access.
	/// </summary>
	public CognitoAWSCredentials Credentials
	{
		get 
		{
			if (_credentials == null)
			{
				Logger.Info("Creating credentials...", "cyan");
				_credentials = new CognitoAWSCredentials(
					IdentityPoolId, 
					_CognitoIdentityRegion);

				if (_credentials == null) {
					Logger.Error("Oh No! credentials are null!");
				}
				else {
					_credentials.IdentityChangedEvent += (object sender, CognitoAWSCredentials.IdentityChangedArgs e) => {
						Logger.Info("Cognito ID changed: " + e.OldIdentityId + " => " + e.NewIdentityId, "cyan");
						_cognitoId = e.NewIdentityId;
						// An empty old ID means this is the first identity assigned, so it is not
						// reported as a change.
						if (!string.IsNullOrEmpty(e.OldIdentityId)) {
							RaiseIdentityChanged();
						}
					};

					// set initial id
					string identityId = _credentials.GetCachedIdentityId();
					// Lets GetCognitoId return an ID before any network call completes.
					if (!string.IsNullOrEmpty(identityId)) {
						Logger.Info("Cached Cognito ID: " + identityId, "cyan");
						_cognitoId = identityId;
					}
				}
			}
			return _credentials;
		}
	}

	#endregion

	#region sns

	private IAmazonSimpleNotificationService SnsClient {
		get {
			if (_snsClient == null) {
				Logger.Info("Creating an Sns client...", "cyan");
				_snsClient = new AmazonSimpleNotificationServiceClient(Credentials, _SNSRegion);

				if (_snsClient == null) {
					Logger.Info("Oh no!  sns client is null!", "cyan");
				}
			}
			return _snsClient;
		}
	}

	/// <summary>
	/// Compares the stored subscription records with the wanted topic. For example, if the records
	/// hold a French subscription for this endpoint and English is requested, the French one is
	/// unsubscribed and an English one is created. A record matching both topic and endpoint is
	/// kept and suppresses the new subscription.
	/// </summary>
	public void SubscribeToTopics(iLoc.Language language) {
		if (_snsPlatformEndpointArn == null) {
			Logger.Error("No platform endpoint is set!  Have we registered device yet?");
			return;
		}

		if (!_localizedTopics.ContainsKey(language)) {
			Logger.Warning("Could not find topic for language: " + language);
			language = iLoc.Language.English;
		}
		string topicArn = _localizedTopics[language];

		bool needSub = true;
		List<SubscriptionRecord> subs = SubscriptionRecords.Get();
		foreach (SubscriptionRecord record in subs) {
			Logger.Debug("Detected prior subscription " + record.subscriptionArn + " to topic " + record.topicArn + " for endpoint " + record.endpointArn);
			if (record.topicArn == topicArn && record.endpointArn == _snsPlatformEndpointArn) {
				Logger.Debug("Proper existing subscription detected");
				needSub = false;
			}
			else {
				Logger.Debug("Unsubscribing " + record.subscriptionArn);

				// Unsubscribes are fired without waiting. A record is removed only after its
				// unsubscribe succeeds, so a failed one is retried on the next call.
				SnsClient.UnsubscribeAsync(record.subscriptionArn, (result) => {
					if (result == null) {
						Logger.Error("Response object was null");
					}
					else if (result.Exception != null) {
						Logger.Exception(result.Exception);
					}
					else {
						Logger.Debug("Removed subscription " + result.Request.SubscriptionArn);
						SubscriptionRecords.Remove(result.Request.SubscriptionArn);
					}
				});
			}
		}

		if (needSub) {
			SubscribeToTopic(_snsPlatformEndpointArn, topicArn);
		}
	}

	/// <summary>
	/// On success the new subscription is saved through SubscriptionRecords, so later
	/// SubscribeToTopics calls can recognise or remove it.
	/// </summary>
	private void SubscribeToTopic(string platformEndpointArn, string topicArn) {
		// each of these can be run multiple times to create multiple subscriptions

		// subscribing the endpoint to the topic
		SnsClient.SubscribeAsync(new SubscribeRequest {
			Endpoint = platformEndpointArn,
			Protocol = "application",
			TopicArn = topicArn
		}, (responseObject) => {
			if (responseObject == null) {
				Logger.Error("responseObject was null!");
			}
			else if (responseObject.Exception != null) {
				Logger.Exception(responseObject.Exception);
			} else {
				string subscriptionArn = responseObject.Response.SubscriptionArn;
				Logger.Debug("Subscription " + subscriptionArn + " created for endpoint " + platformEndpointArn + " on topic " + topicArn);

				SubscriptionRecords.Add(_snsPlatformEndpointArn, topicArn, subscriptionArn);
			}
		});
	}

	/// <summary>
	/// An empty project number skips registration entirely, so no endpoint is created and no topic
	/// subscriptions can follow.
	/// </summary>
	private void RegisterDevice() {
		if (string.IsNullOrEmpty(GoogleConsoleProjectNumber)) {
			Logger.Info("sender id is null", "cyan");
			return;
		}

		// GCM.Register calls into Java synchronously and invokes this callback before returning.
		GCM.Register(regId => {
			if (string.IsNullOrEmpty(regId))
			{
				Logger.Error("Failed to get the registration id");
			}
			else
			{
				Logger.Info("Your registration Id is = " + regId, "cyan");
				// make platform endpoint
				CreatePlatformEndpointAsync(regId, PlatformApplicationArn);
			}
		}, GoogleConsoleProjectNumber);
	}

	private void CreatePlatformEndpointAsync(
		string token,
		string platformApplicationArn)
	{
		// Exchanges the GCM registration token for an SNS endpoint ARN under the platform
		// application.
		SnsClient.CreatePlatformEndpointAsync(new CreatePlatformEndpointRequest{
			Token = token,
			PlatformApplicationArn = platformApplicationArn
		}, (createPlatformEndpointResponseObject) => {
			if (createPlatformEndpointResponseObject == null) {
				Logger.Error("createPlatformEndpointResponseObject was null!");
				_snsPlatformEndpointArn = null;
			}
			else if(createPlatformEndpointResponseObject.Exception != null) {
				// when user opens app multiple times device returns you previously created endpoint
				if(createPlatformEndpointResponseObject.Exception is ArgumentNullException) {
					// Only an ArgumentNullException whose message lacks that prefix is logged. In
					// every exception case the endpoint ARN is left unchanged and no event is
					// raised.
					if(!createPlatformEndpointResponseObject.Exception.Message.StartsWith("Argument cannot be null.\nParameter name: baseStream"))
						Logger.Exception(createPlatformEndpointResponseObject.Exception);
				}
			}
			else {
				var response = createPlatformEndpointResponseObject.Response;
				_snsPlatformEndpointArn = response.EndpointArn;
				Logger.Info("Created platform endpoint " + response.EndpointArn, "cyan");
				// Listeners can now call SubscribeToTopics, since the endpoint ARN is set.
				RaiseDeviceRegistered();
			}
		});
	}

	#endregion

	/// <summary>
	/// Wraps a Java class through AndroidJavaClass, so it works only in an Android player.
	/// </summary>
	public class GCM {
		private const string CLASS_NAME = "com.amazonaws.unity.AWSUnityGCMWrapper";

		public static void Register(Action<string> OnRegisterCallback, params string[] senderId) {
			using (var androidJavaClass = new AndroidJavaClass(CLASS_NAME)) {
				// Multiple sender IDs are joined with commas, for example "123" and "456" become
				// "123,456".
				string s_senderId = string.Join(",", senderId);
				string regId = androidJavaClass.CallStatic<string>(
					"register", 
					s_senderId);

				Logger.Debug("regId = " + regId);
				// The callback receives regId even when it is null or empty, and RegisterDevice
				// treats that as a failure.
				if (OnRegisterCallback != null) {
					OnRegisterCallback(regId);
				}
			}
		}
	}
}
