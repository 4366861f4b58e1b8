/*
 * Exposes achievement IDs as string constants for callers to pass to SetAchievementComplete, and
 * publishes the component through a static Instance assigned in Awake.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour {
	/// <summary>
	/// Null until this component's Awake runs; if several instances exist, the last one to wake
	/// wins.
	/// </summary>
	public static AchievementManager Instance;

	public AchievementManager() {
	}

	/// <summary>
	/// These are const values, so their strings are copied into calling code at compile time and
	/// changing one requires recompiling callers.
	/// </summary>
	public const string ACH_FIRST_HORSE               = "ach_firsthorse";
	public const string ACH_FIRST_UPGRADE             = "ach_firstupgrade";
	public const string ACH_MAX_UPGRADE               = "ach_maxupgrade";
	public const string ACH_FIRST_MAJOR               = "ach_firstmajor";
	public const string ACH_FIRST_BREED               = "ach_firstbreed";
	public const string ACH_PERFECT_START             = "ach_perfect_start";
	public const string ACH_EARN_CASH_MILLION         = "ach_earn_cash_million";
	public const string ACH_EARN_CASH_FIVE_MILLION    = "ach_earn_cash_five_million";
	public const string ACH_EARN_CASH_TEN_MILLION     = "ach_earn_cash_ten_million";
	public const string ACH_RACE_WIN_TEN              = "ach_race_win_ten";
	public const string ACH_RACE_WIN_TWENTYFIVE       = "ach_race_win_twentyfive";
	public const string ACH_RACE_WIN_FIFTY            = "ach_race_win_fifty";
	public const string ACH_RACE_WIN_ONEHUNDRED       = "ach_race_win_onehundred";
	public const string ACH_RACE_WIN_TWOFIFTY         = "ach_race_win_twofifty";
	public const string ACH_DAILY_BONUS_THREE         = "ach_daily_bonus_three";

	// Use this for initialization
	void Awake () {
		// Runs before any Start, so other components can use Instance from their own Start.
		Instance = this;
	}

	void Start() {

	}
	
	public void SetAchievementComplete(string id) {
	}
}
