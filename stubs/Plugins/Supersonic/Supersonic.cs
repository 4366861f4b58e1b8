// Stand-in for the Supersonic ads SDK: it starts and initialises, but no rewarded video is ever available.
using System;
using UnityEngine;
using UnityStandIn;

public static class Supersonic
{
	public static SupersonicIAgent Agent { get; } = new SupersonicIAgent();
}

public class SupersonicIAgent
{
	public void start()
	{
		Debug.Log("[Supersonic] start");
	}

	public void initRewardedVideo(string appKey, string userId)
	{
		Debug.Log("[Supersonic] initRewardedVideo " + appKey);
		// Initialisation success, then availability false, are raised at the start of the next
		// Engine.Step, whatever the key and user id, not after any reply from the ad network.
		// Handlers added to the empty events below are simply discarded.
		Engine.RunOnMainThread(SupersonicEvents.RaiseInitialised);
	}

	public bool isRewardedVideoAvailable() { return false; }

	public void showRewardedVideo()
	{
		Debug.Log("[Supersonic] showRewardedVideo: no video available");
	}
}

public class SupersonicError
{
	public string getDescription() { return ""; }
}

public class SupersonicPlacement { }

public static class SupersonicEvents
{
	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;

	// no video is ever shown, so these are never raised
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent { add { } remove { } }
	public static event Action onRewardedVideoAdOpenedEvent { add { } remove { } }
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent { add { } remove { } }
	public static event Action onRewardedVideoAdClosedEvent { add { } remove { } }
	public static event Action onVideoStartEvent { add { } remove { } }
	public static event Action onVideoEndEvent { add { } remove { } }

	static SupersonicEvents()
	{
		Engine.Resetting += () => { onRewardedVideoInitSuccessEvent = null; onVideoAvailabilityChangedEvent = null; };
	}

	internal static void RaiseInitialised()
	{
		onRewardedVideoInitSuccessEvent?.Invoke();
		onVideoAvailabilityChangedEvent?.Invoke(false);
	}
}
