// Stand-in for the Unity engine: Application, Screen, SystemInfo, JsonUtility and the Android bridge (device-free).
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityStandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ApplicationInstallMode { Unknown = 0, Store = 1, DeveloperBuild = 2, Adhoc = 3, Enterprise = 4, Editor = 5 }
	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
		Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
		Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
		ChineseTraditional = 41, Unknown = 42
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				// Taken from PERSISTENT_DATA_PATH or else from a folder under the user's home, and
				// the folder is created on each read; in Unity the platform sets this path.
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "PhotoFinish");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// These are fixed values whatever the host: an Android store build, playing, outside the
		/// editor and reachable over a local network.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static string bundleIdentifier => "com.tiltingpoint.photofinish";
		public static string unityVersion => "5.6.0f3";
		public static ApplicationInstallMode installMode => ApplicationInstallMode.Store;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Follows the host's current culture rather than a device setting. Only the languages
		/// listed below are told apart and all others become English, so zh-TW gives
		/// ChineseTraditional and pl-PL gives English.
		/// </summary>
		public static SystemLanguage systemLanguage => Language(CultureInfo.CurrentCulture);

		/// <summary>
		/// Only logs the URL and keeps it in Engine.LastOpenedUrl; nothing is opened.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
			Engine.LastOpenedUrl = url;
		}
		/// <summary>
		/// Only sets Engine.QuitRequested, and the process keeps running.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }

		static SystemLanguage Language(CultureInfo c)
		{
			switch (c.TwoLetterISOLanguageName)
			{
				case "ar": return SystemLanguage.Arabic;
				case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				case "fr": return SystemLanguage.French;
				case "de": return SystemLanguage.German;
				case "it": return SystemLanguage.Italian;
				case "ja": return SystemLanguage.Japanese;
				case "pt": return SystemLanguage.Portuguese;
				case "ru": return SystemLanguage.Russian;
				case "es": return SystemLanguage.Spanish;
				case "tr": return SystemLanguage.Turkish;
				case "ko": return SystemLanguage.Korean;
				case "nl": return SystemLanguage.Dutch;
				default: return SystemLanguage.English;
			}
		}
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => "standin-" + Environment.MachineName.ToLowerInvariant();
		public static string operatingSystem => "Android OS 8.0.0 / API-26";
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
	}

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}

	// No device: each call is written to the log and does nothing; asked-for objects are inert stand-ins, a static string
	// field answers its own name, the GCM registration answers an id made from the sender ids, other strings are empty.
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName, args); }
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(string) ? (T)(object)fieldName : Answer<T>(fieldName, new object[0]);
		public void Dispose() { }
		public override string ToString() => className;
		void Log(string methodName, object[] args) => Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		static T Answer<T>(string methodName, object[] args)
		{
			if (typeof(T) == typeof(string)) return (T)(object)(methodName == "register" ? "gcm-" + string.Join(",", args) : "");
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
