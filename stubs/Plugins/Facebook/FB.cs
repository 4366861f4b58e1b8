// Stand-in for the Facebook SDK (sign-in service): every login is cancelled; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result);

	public interface ILoginResult
	{
		bool Cancelled { get; }
		string Error { get; }
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public string UserId;
	}

	public static class FB
	{
		class CancelledLogin : ILoginResult
		{
			public bool Cancelled { get { return true; } }
			public string Error { get { return null; } }
			public AccessToken AccessToken { get { return null; } }
		}

		public static bool IsLoggedIn
		{
			get { return false; }
		}

		/// <summary>
		/// This stub always answers with a cancelled result and no token, while the SDK shows its
		/// login dialog.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("[Facebook] login cancelled");
			UnityStandIn.Engine.RunOnMainThread(() => callback(new CancelledLogin()));
		}

		public static void AppRequest(string message)
		{
			Debug.Log("[Facebook] app request: " + message);
		}

		public static void LogPurchase(float amount, string currency, Dictionary<string, object> parameters)
		{
			Debug.Log("[Facebook] purchase " + amount + " " + currency);
		}
	}
}
