/*
 * Holds the string names of the game's screens and HUD in static fields, and chooses the map
 * screen name each time it is read. SCREEN_MAP checks a stored player preference first; only when
 * that key is missing does it ask a runtime variable. Either way it returns one of two names:
 * "MapScreen" or "MapScreenScroll".
 */
using UnityEngine;
public static class Screens
{
	/// <summary>
	/// These are static fields that can be reassigned, not const values, so a change made at
	/// runtime is seen by every later reader.
	/// </summary>
	public static string HUD = "HUD";

	public static string SCREEN_INTRO = "IntroScreen";
	public static string SCREEN_MAP_SCROLL = "MapScreenScroll";
	public static string SCREEN_OPTIONS = "OptionsScreen";
	public static string SCREEN_MAINMENU = "MainMenuScreen";
	public static string SCREEN_UPGRADES = "UpgradesScreen";
	public static string SCREEN_LOADING = "LoadingScreen";
    public static string SCREEN_LOADING_NOIMAGE = "LoadingScreenNoImage";
	public static string SCREEN_HORSEAPPEARANCE = "HorseAppearanceScreen";
	public static string SCREEN_HORSEBREEDING = "HorseBreedingScreen";
	public static string SCREEN_MYSTABLE = "MyStableScreen";
	public static string SCREEN_TRIPLECROWNINTRO = "TripleCrownIntroScreen";
	public static string SCREEN_SHARE = "ShareScreen";
	public static string SCREEN_CREDITS = "CreditsScreen";
	public static string SCREEN_MAJORWIN = "MajorWinScreen";
	public static string SCREEN_AGESELECT = "AgeSelectionScreen";
	public static string SCREEN_DAILYBONUS = "DailyBonusScreen";
	public static string SCREEN_DEBUGRACE = "DebugRaceSelectScreen";
	public static string SCREEN_HORSESELECT = "HorseSelectScreen";
	public static string SCREEN_FOALTRAINING = "FoalHomeScreen";
	public static string SCREEN_FOALREADYTORACE = "FoalReadyToRaceScreen";
	public static string SCREEN_MAGAZINECOVER = "MagazineCoverScreen";
	public static string SCREEN_TARGETEDOFFER = "TargetedOfferScreen";
	public static string SCREEN_ONLINESTAKES = "OnlineStakesScreen";
	public static string SCREEN_IAP = "IAPScreen";
    public static string SCREEN_ONLINE_STAKES_LEADERBOARD = "OnlineStakesLeaderboard";
    public static string SCREEN_WHEELSPIN = "PopupWheelSpin";
    public static string SCREEN_RACEINTRO = "RaceIntroScreen";
    public static string SCREEN_GAMEPLAYHUD = "GameplayHud";
    public static string SCREEN_RACEFINISHBRIEF = "RaceFinishBrief";
    public static string SCREEN_RACEFINISHFULL = "RaceFinishFull";
    public static string SCREEN_COUNTDOWN = "CountdownScreen";
    public static string SCREEN_ONLINERACEINTRO = "OnlineRaceIntroScreen";
    public static string SCREEN_MAJORRACEINTRO = "MajorRaceIntroScreen";

    public static string SCREEN_MAP
    {
        get
        {
            // "MapScreen" is the default. Examples: a stored preference of 1 returns "MapScreen";
            // a stored 0 returns "MapScreenScroll"; with no stored key, TTRuntime decides.
            string mapScreen = "MapScreen";
            if (PlayerPrefs.HasKey(PlayerPrefKeys.UseOldMap))
            {
                if (PlayerPrefs.GetInt(PlayerPrefKeys.UseOldMap) == 0)
                {
                    mapScreen = "MapScreenScroll";
                }
            }
            else if (TTRuntime.Instance.Variables.shouldUseNewMap)
            {
                // This is the same text as SCREEN_MAP_SCROLL, but written as a separate literal,
                // so editing one does not change the other.
                mapScreen = "MapScreenScroll";
            }
            return mapScreen;
        }
    }
}
