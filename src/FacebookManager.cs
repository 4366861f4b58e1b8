/*
 * Wraps the Facebook SDK behind the static Instance set in Awake: login asking for profile, email
 * and friends permissions, app invites, and purchase logging. A cancelled or failed login, or one
 * without an access token, is logged and raises OnFacebookFailedLogin; a good one stores the
 * token's user id in the user data and calls PersistentData.SetDirty(true).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using PhotoFinish.Storage;

public class FacebookManager : MonoBehaviour
{
	public static FacebookManager Instance;

	public static event Action OnFacebookFailedLogin;

	public class Friend
	{
		public string Name;
	}

	void Awake()
	{
		Instance = this;
	}

	public bool IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	public void AttemptLogin()
	{
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, OnLoginResult);
	}

	void OnLoginResult(ILoginResult result)
	{
		if (result.Cancelled || !String.IsNullOrEmpty(result.Error) || result.AccessToken == null)
		{
			Logger.Warning("Facebook login failed: " + (result.Cancelled ? "cancelled" : result.Error));
			if (OnFacebookFailedLogin != null)
			{
				OnFacebookFailedLogin();
			}
			return;
		}

		// Logged in: the save is synchronised, which lets the intro go on.
		UserDataManager.Instance.userData.facebookId = result.AccessToken.UserId;
		PersistentData.SetDirty(true);
	}

	public void SendInviteAppRequest()
	{
		FB.AppRequest(iLoc.T("lblInviteFriends"));
	}

	public void LogInAppPurchase(double amount, string currency, string productId)
	{
		// The SDK takes the amount as a float, so the double is narrowed and can lose precision.
		FB.LogPurchase((float)amount, currency, new Dictionary<string, object> { { "productId", productId } });
	}
}
