// Stand-in for the GCM push plug-in: there is no device, so calls are logged and no message ever arrives.
using System;
using UnityEngine;

public static class GCM
{
	public static void Initialize() { Debug.Log("[GCM] Initialize"); }

	public static void SetSendErrorCallback(Action<string> callback) { Debug.Log("[GCM] SetSendErrorCallback"); }

	public static void SetMessageReceivedCallback(Action<string> callback) { Debug.Log("[GCM] SetMessageReceivedCallback"); }

	public static void SetMessageSentCallback(Action<string> callback) { Debug.Log("[GCM] SetMessageSentCallback"); }

	public static void SetDeletedMessagesCallback(Action<string> callback) { Debug.Log("[GCM] SetDeletedMessagesCallback"); }

	public static void ShowToast(string message) { Debug.Log("[GCM] ShowToast " + message); }
}
