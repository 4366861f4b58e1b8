// Stand-in for the Tapjoy SDK: it never connects and no placement ever has content.
using System;
using UnityEngine;
using UnityStandIn;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectFailure;
		public static event Action<string> OnSetUserIDFailure;

		// never connected, so these are never raised
		public static event Action OnConnectSuccess { add { } remove { } }
		public static event Action OnSetUserIDSuccess { add { } remove { } }

		static Tapjoy()
		{
			Engine.Resetting += () => { OnConnectFailure = null; OnSetUserIDFailure = null; };
		}

		public static bool IsConnected { get { return false; } }

		public static void Connect(string sdkKey)
		{
			Debug.Log("[Tapjoy] Connect: not connected");
			// Failure is raised at the next Engine.Step whatever the key, without any attempt to
			// reach Tapjoy's servers. Handlers added to OnConnectSuccess are discarded, and
			// SetUserID fails in the same way.
			Engine.RunOnMainThread(() => OnConnectFailure?.Invoke());
		}

		public static void SetUserID(string userId)
		{
			Debug.Log("[Tapjoy] SetUserID " + userId + ": not connected");
			Engine.RunOnMainThread(() => OnSetUserIDFailure?.Invoke("Tapjoy is not connected"));
		}
	}

	public class TJActionRequest { }

	public class TJPlacement
	{
		public static event Action<TJPlacement, string> OnRequestFailure;

		// there is never content, so these are never raised
		public static event Action<TJPlacement> OnContentReady { add { } remove { } }
		public static event Action<TJPlacement> OnContentShow { add { } remove { } }
		public static event Action<TJPlacement> OnContentDismiss { add { } remove { } }
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest { add { } remove { } }

		static TJPlacement()
		{
			Engine.Resetting += () => OnRequestFailure = null;
		}

		readonly string name;

		TJPlacement(string name) { this.name = name; }

		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

		public string GetName() { return name; }

		public bool IsContentAvailable() { return false; }

		public void RequestContent()
		{
			Debug.Log("[Tapjoy] RequestContent " + name + ": not connected");
			// Every request fails at the next Engine.Step with the same fixed message, so content
			// is never ready or shown.
			Engine.RunOnMainThread(() => OnRequestFailure?.Invoke(this, "Tapjoy is not connected"));
		}

		public void ShowContent()
		{
			Debug.Log("[Tapjoy] ShowContent " + name + ": no content");
		}
	}
}
