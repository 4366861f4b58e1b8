// Stand-in for the GameAnalytics SDK: events are written to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Source, Sink }
	public enum GAProgressionStatus { Start, Complete, Fail }

	/// <summary>
	/// Nothing is queued or sent to the GameAnalytics servers, as the SDK would do.
	/// </summary>
	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("[GameAnalytics] NewDesignEvent " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("[GameAnalytics] NewDesignEvent " + eventName + " " + eventValue);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("[GameAnalytics] NewResourceEvent " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			Debug.Log("[GameAnalytics] NewProgressionEvent " + progressionStatus + " " + progression01);
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Debug.Log("[GameAnalytics] NewBusinessEvent " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
		}
	}
}
