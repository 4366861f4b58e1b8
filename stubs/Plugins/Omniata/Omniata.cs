// Stand-in for the Omniata SDK: events are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OmniataSDK
{
	public class Omniata
	{
		public enum LogLevel { Error }

		public static Omniata Instance { get; } = new Omniata();

		static string Format(Dictionary<string, string> parameters)
		{
			return parameters == null ? "{}" : "{" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
		}

		/// <summary>
		/// Only the user id is logged. The key, organisation and log level are dropped, so a wrong
		/// or empty key goes unnoticed here and no session is opened.
		/// </summary>
		public void appDidLaunch(string apiKey, string userId, string organization, LogLevel logLevel)
		{
			Debug.Log("[Omniata] appDidLaunch user " + userId);
		}

		public void TrackOm(string eventType, Dictionary<string, string> parameters)
		{
			Debug.Log("[Omniata] TrackOm " + eventType + " " + Format(parameters));
		}

		public void TrackOmLoad(Dictionary<string, string> parameters)
		{
			Debug.Log("[Omniata] TrackOmLoad " + Format(parameters));
		}

		public void TrackOmRevenue(double total, string currencyCode, Dictionary<string, string> parameters)
		{
			Debug.Log("[Omniata] TrackOmRevenue " + total + " " + currencyCode + " " + Format(parameters));
		}

		public void AutoEnableOmPushNotifications(string senderId)
		{
			Debug.Log("[Omniata] AutoEnableOmPushNotifications " + senderId);
		}
	}
}
