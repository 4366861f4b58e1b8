// Stand-in for Amazon Cognito: a local identity id, made once and kept in PlayerPrefs; credentials always refresh; nothing remote is wiped.
using System;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using UnityEngine;
using UnityStandIn;

namespace Amazon.CognitoIdentity
{
	public class AmazonCognitoIdentityResult
	{
		public Exception Exception { get; }
	}

	public class CognitoAWSCredentials
	{
		public class IdentityChangedArgs : EventArgs
		{
			internal IdentityChangedArgs(string oldIdentityId, string newIdentityId) { OldIdentityId = oldIdentityId; NewIdentityId = newIdentityId; }
			public string OldIdentityId { get; }
			public string NewIdentityId { get; }
		}

		public event EventHandler<IdentityChangedArgs> IdentityChangedEvent;

		readonly RegionEndpoint region;
		readonly string cacheKey;

		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
		{
			this.region = region;
			cacheKey = "CognitoIdentity:IdentityId:" + identityPoolId;
		}

		// Cognito's form "region:guid"; the first one made is kept for good
		string IdentityId()
		{
			string id = PlayerPrefs.GetString(cacheKey, "");
			if (id.Length == 0)
			{
				id = region.SystemName + ":" + Guid.NewGuid().ToString("D");
				PlayerPrefs.SetString(cacheKey, id);
				Debug.Log("[AWS] Cognito identity made: " + id);
				IdentityChangedEvent?.Invoke(this, new IdentityChangedArgs(null, id));
			}
			return id;
		}

		/// <summary>
		/// This stub makes and stores an id when none is kept, unlike the SDK, whose call only
		/// returns an id already cached.
		/// </summary>
		public string GetCachedIdentityId() { return IdentityId(); }

		/// <summary>
		/// This stub only logs; the SDK adds the token to its logins.
		/// </summary>
		public void AddLogin(string providerName, string token)
		{
			Debug.Log("[AWS] Cognito AddLogin " + providerName);
		}

		public void GetCredentialsAsync(Action<AmazonCognitoIdentityResult> callback, AsyncOptions options)
		{
			IdentityId();
			Engine.RunOnMainThread(() => callback?.Invoke(new AmazonCognitoIdentityResult()));
		}
	}
}

namespace Amazon.CognitoSync
{
	public class AmazonCognitoSyncConfig
	{
		public RegionEndpoint RegionEndpoint { get; set; }
	}
}

namespace Amazon.CognitoSync.SyncManager
{
	public class CognitoSyncManager
	{
		/// <summary>
		/// Both arguments are ignored here.
		/// </summary>
		public CognitoSyncManager(CognitoAWSCredentials credentials, AmazonCognitoSyncConfig config) { }

		public void WipeData()
		{
			Debug.Log("[AWS] CognitoSyncManager.WipeData: nothing remote is cleared");
		}
	}
}
