// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, JValue> values;
		static string file;

		internal static void Clear() { lock (gate) { values = null; file = null; } }

		static Dictionary<string, JValue> Values
		{
			get
			{
				if (values != null) return values;
				file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
				values = new Dictionary<string, JValue>();
				if (File.Exists(file))
				{
					try
					{
						foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties())
							if (p.Value is JValue v) values[p.Name] = v;
					}
					catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + file + ": " + e.Message); }
				}
				return values;
			}
		}

		static void Write()
		{
			var o = new JObject();
			foreach (var kv in values) o[kv.Key] = kv.Value;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, o.ToString(Formatting.Indented));
		}

		/// <summary>
		/// Each change rewrites the file at once, whereas Unity holds changes in memory until Save
		/// or quit. There is no SetFloat, so GetFloat only sees floats already in the file.
		/// </summary>
		static void Set(string key, JValue value) { lock (gate) { Values[key] = value; Write(); } }
		static JValue Get(string key) { lock (gate) return Values.TryGetValue(key, out var v) ? v : null; }

		public static void SetInt(string key, int value) => Set(key, new JValue(value));
		public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) { var v = Get(key); return v != null && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue; }
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) { var v = Get(key); return v != null && v.Type == JTokenType.Float ? v.Value<float>() : defaultValue; }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) { var v = Get(key); return v != null && v.Type == JTokenType.String ? v.Value<string>() : defaultValue; }
		public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Write(); } }
		public static void DeleteAll() { lock (gate) { Values.Clear(); Write(); } }
		public static void Save() { lock (gate) { Values.GetHashCode(); Write(); } }
	}
}
