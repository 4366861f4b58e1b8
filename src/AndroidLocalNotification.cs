/*
 * Wraps a Java notification plugin through Unity's Android bridge. Each public call opens a handle
 * to the plugin class, calls one of its static methods and disposes the handle. Scheduling turns
 * seconds into milliseconds and packs a colour into one integer. Cancelling everything walks ids
 * down from a counter stored in PlayerPrefs.
 */
using UnityEngine;

class AndroidLocalNotification
{
	private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
	private static string mainActivityClassName = "com.unity3d.player.UnityPlayerNativeActivity";
	
	
	public enum NotificationExecuteMode : int
	{
		Inexact,
		Exact,
		ExactAndAllowWhileIdle
	}
	
	public static void SendNotification(int id, int totalSeconds, string title, string message)
	{
		// Uses opaque black plus all defaults: sound, vibration and lights on, no big icon,
		// Inexact mode.
		SendNotification(id, totalSeconds, title, message, new Color32 (0, 0, 0, 255));
	}

	private static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound=true, bool vibrate=true, bool lights=true, string bigIcon="", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
        if (pluginClass != null)
        {
            // The delay goes out in milliseconds, so 60 becomes 60000. The colour packs as RGB
            // with alpha dropped: (255,128,0) gives 16711680+32768+0 = 16744448.
            pluginClass.CallStatic("SetNotification", id, delay * 1000, title,
                message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon,
                "notify_icon_small", bgColor.r * 65536 + bgColor.g * 256 + bgColor.b, (int)executeMode, mainActivityClassName);
        }
        pluginClass.Dispose();
    }
	
	
	public static void CancelNotification(int id)
	{
		AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
		if (pluginClass != null)
		{
			pluginClass.CallStatic("CancelNotification", id);
		}
		pluginClass.Dispose();
	}

	public static void CancelAllNotifications()
	{
		int numToCancel = -1;
		if (PlayerPrefs.HasKey(PlayerPrefKeys.UniqueLocalNotifId))
			numToCancel = PlayerPrefs.GetInt(PlayerPrefKeys.UniqueLocalNotifId, 0);
		
		// With no stored key, numToCancel stays -1 and nothing is cancelled; a stored 5 cancels
		// ids 5 down to 0, six calls.
		for (int i = numToCancel; i >= 0; --i)
		{
			CancelNotification(i);
		}
	}
}
