// Stand-in for the Android native utils plug-in: calls are logged and fresh device ids are handed out (the game keeps the first).
using System;
using UnityEngine;

public static class NativeUtils
{
	public static string GetAndroidID()
	{
		string id = Guid.NewGuid().ToString("N").Substring(0, 16);
		Debug.Log("[NativeUtils] GetAndroidID " + id);
		return id;
	}

	public static string GetGoogleAdvertisingIdSynchronous()
	{
		string id = Guid.NewGuid().ToString("D");
		Debug.Log("[NativeUtils] GetGoogleAdvertisingIdSynchronous " + id);
		return id;
	}
}
