// Stand-in for CryptoPlayerPrefs: its values are kept, unencrypted, in PlayerPrefs under their own keys.
using UnityEngine;

public static class CryptoPlayerPrefs
{
	const string Prefix = "CryptoPlayerPrefs.";

	public static bool HasKey(string key) { return PlayerPrefs.HasKey(Prefix + key); }

	public static int GetInt(string key) { return PlayerPrefs.GetInt(Prefix + key, 0); }

	public static float GetFloat(string key) { return PlayerPrefs.GetFloat(Prefix + key, 0f); }
}
