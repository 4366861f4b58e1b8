// Stand-in for the Adjust SDK: events are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		internal readonly string eventToken;
		internal readonly List<KeyValuePair<string, string>> callbackParameters = new List<KeyValuePair<string, string>>();
		internal string revenue;

		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

		public void addCallbackParameter(string key, string value)
		{
			callbackParameters.Add(new KeyValuePair<string, string>(key, value));
		}

		public void setRevenue(double amount, string currency)
		{
			revenue = amount + " " + currency;
		}
	}

	/// <summary>
	/// Events are only logged here; nothing is sent to Adjust's servers, as the real SDK does.
	/// </summary>
	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
			Debug.Log("[Adjust] trackEvent " + adjustEvent.eventToken
				+ (adjustEvent.revenue == null ? "" : " revenue " + adjustEvent.revenue)
				+ " {" + string.Join(", ", adjustEvent.callbackParameters.Select(p => p.Key + "=" + p.Value)) + "}");
		}
	}
}
