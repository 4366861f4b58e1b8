/*
 * Wraps a localization key and lowercases it so lookups match the lowercased keys iLoc loads;
 * converts implicitly to and from string.
 */
using System;
public class LocalizationKey
{
	public static readonly LocalizationKey YES = "YES";
	public static readonly LocalizationKey OKAY = "OKAY";
	public static readonly LocalizationKey POPUP_EXIT_TO_TOS = "popupExitToTos";
	public static readonly LocalizationKey POPUP_EXIT_TO_PRIVACY = "popupExitToPrivacy";
	public static readonly LocalizationKey FoalTrainCompleteNotif = "foalTrainCompleteNotif";

	string _key;

	public LocalizationKey(string key)
	{
		// Null or empty input becomes an empty key.
		if(!String.IsNullOrEmpty(key)){
			_key = key.ToLower();
		}else{
			_key = String.Empty;
		}
	}

	public override string ToString()
	{
		return _key;
	}

	/// <summary>
	/// Lets the static keys above be written as string literals.
	/// </summary>
	public static implicit operator LocalizationKey(string key)
	{
		return new LocalizationKey(key);
	}

	public static implicit operator string(LocalizationKey key)
	{
		return key.ToString();
	}
}
