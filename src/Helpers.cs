using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// Some methods that are useful in many scenarios and don't fit in any particular other class.
/// This one probably has too many methods......
/// </summary>
public class Helpers : MonoBehaviour
{
	public static Helpers instance;

	public const string ATTR1 = "Speed";
	public const string ATTR2 = "Acceleration";
	public const string ATTR3 = "Stamina";
	public const string ATTR4 = "Finish";
	public const string ATTR5 = "Form";

	public string FORCE_SCREEN_LOAD = string.Empty;
	public bool ALLOW_UPGRADE_PROMPTS = true;
	public bool ALLOW_BREEDING_PROMPTS = true;

	public string _lastRequirement = String.Empty;

	private int[] LEVELS;

	public static string IconHorseshoesSpriteName = "HorshoeColorIcon";
	public static string IconCashSpriteName = "HorseBucksColorIcon";

	public string _upgradeDeepLink = string.Empty;
	public bool _mainMenuNeedsUpdate = true;

	public bool _levelUpQueued = false;
	public RaceStartResult _raceStartResult;
	public enum RaceStartResult
	{
		OKAY,
		GOOD,
		GREAT,
		PERFECT
	}

	public bool QUEUE_INTERSTITIAL = false;
	public bool QUEUE_RATE_POPUP = false;
	public bool QUEUE_INVITE_FRIENDS = false;

	public bool IS_DEBUG_RACE = false;

	public bool IsInRace
	{
		get; set;
	}

	public string _userName = String.Empty;

	public string SCENE_TO_LOAD = string.Empty;

	public bool BOOT_PROMPT = true;

	public bool QUEUE_CUP_WIN = false;

	public Dictionary<string, Texture> ProfilePictureCache;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Each Awake overwrites the static reference, so the last Helpers to wake is the one used.
		instance = this;

		_userName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		// Only '/' is treated as a separator, so a path without it is kept whole.
		string[] pathArray = _userName.Split('/');

		if ( pathArray.Length > 0 )
		{
			_userName = pathArray[pathArray.Length - 1];
		}

		// AddTextureToPictureCache needs this dictionary, so it cannot be called before Awake has
		// run.
		ProfilePictureCache = new Dictionary<string, Texture>();
	}

	/// <summary>
	/// Sets the visibility of the GameObject and all of its children.
	/// </summary>
	/// <param name="go"></param>
	/// <param name="visibility"></param>
	public void SetGameObjVis(GameObject go, bool visibility)
	{
		// Only direct children are toggled. The object itself keeps its active flag, and
		// grandchildren keep theirs but follow their parent in the hierarchy.
		foreach (Transform child in go.transform)
		{
			child.gameObject.SetActive(visibility);
		}
	}

	/// <summary>
	/// Returns a int value from an inout string
	/// Returns 0 if the input param is wrongly formatted
	/// </summary>
	/// <returns>0 or positive integer.</returns>
	/// <param name="s">string input.</param>
	public static int IntFromString(string s)
	{
		int asInt;
		// Negative input such as "-5" comes back as -5, while null or unparsable text gives 0.
		bool parsedOK = int.TryParse(s, out asInt);
		if (!parsedOK)
		{  //parsing failed so just return with 0
			asInt = 0;
		}
		return asInt;
	}
	
	/// <summary>
	/// Returns a float value from an inout string
	/// Returns 0f if the input param is wrongly formatted
	/// </summary>
	/// <returns>0f or positive float.</returns>
	/// <param name="s">string input.</param>
	public static float FloatFromString(string s)
	{
		float asFloat;
		// Parsing follows the current culture, so the decimal separator depends on the device
		// locale.
		bool parsedOK = float.TryParse(s, out asFloat);
		if (!parsedOK)
		{  //parsing failed so just return with 0f
			asFloat = 0f;
		}
		return asFloat;
	}

	/// <summary>
	/// Checks if the horse has an attribute bonus. If they do it will add that to the *P string.
	/// </summary>
	/// <returns>The attribute.</returns>
	/// <param name="f">Float that represents current bonus</param>
	/// <param name="name">Name of the attribute being checked</param>
	private string CheckAttr(float f, string name)
	{
		string s = string.Empty;
		// Zero and negative bonuses give an empty string. For example, 2.5 and "Speed" give "+2.5
		// Speed\n".
		if (f > 0)
		{
			s+= "+" + f + " " + name + "\n";
		}
		return s;
	}

	/// <summary>
	/// Gets the level from the xp that is passed into it.
	/// </summary>
	/// <returns>The level from the XP.</returns>
	/// <param name="xp">The Current XP of the Horse or the player.</param>
	public int GetLevelFromXP(int xp)
	{
		GenerateLevelTable();
		
		int levelIndex = 0;
		// The loop relies on LEVELS being ascending, since it stops at the first threshold above
		// xp. For example, xp 130 passes 125 at index 3 and stops at 200, giving level 3. Any xp
		// of 0 or more is at least level 1 because of the negative first entries, and 2900 or more
		// caps at 9.
		for (int idx = 0; idx < LEVELS.Length; idx++)
		{  //I realize there's a better way to do this, but due to the time this had to happen faster than that.
			if (xp >= LEVELS[idx])
			{
				levelIndex = idx;
			}
			else
				break;
		}
		return levelIndex;
	}

	public int GetDistanceToNextLevel(int xp)
	{
		GenerateLevelTable();
		
		int level = 0;
		// This returns the absolute XP threshold of the next level, not a difference. For example,
		// xp 130 gives 200. From xp 1900 upward it stays 2900. Below -2 it returns 0.
		for (int idx = 0; idx < LEVELS.Length - 1; idx++)
		{
			if (xp >= LEVELS[idx])
			{
				level = LEVELS[idx+1];
			}
			else
				break;
		}
		return level;
	}

	private void GenerateLevelTable()
	{
		// The table is rebuilt on every lookup. Keep it strictly ascending, since both lookups
		// break at the first larger value.
		LEVELS = new int[10];
		
		LEVELS[0] = -2;
		LEVELS[1] = -1;
		LEVELS[2] = 50;
		LEVELS[3] = 125;
		LEVELS[4] = 200;
		LEVELS[5] = 300;
		LEVELS[6] = 700;
		LEVELS[7] = 1200;
		LEVELS[8] = 1900;
		LEVELS[9] = 2900;
	}

	/// <summary>
	/// Common time spans in seconds.
	/// </summary>
	public static class SecondSpans
	{
		public const int ONE_DAY	        = 86400;
		public const int TWO_DAYS	        = 172800;
		public const int THREE_DAYS       	= 259200;
		public const int SEVEN_DAYS       	= 604800;
		public const int FOURTEEN_DAYS    	= 1209600;
		public const int TWENTYONE_DAYS   	= 1814400;
		public const int THIRTY_DAYS      	= 2592000;
		public const int MINUTE           	= 60;
		public const int HOUR             	= 3600;
	}

	/// <summary>
	/// Maps the range from the source to 
	/// a valid value between the 
	/// target range.
	/// </summary>
	/// <returns>The range.</returns>
	/// <param name="srcVal">Source value.</param>
	/// <param name="srcMin">Source minimum.</param>
	/// <param name="srcMax">Source max.</param>
	/// <param name="tgtMin">Target minimum.</param>
	/// <param name="tgtMax">Target max.</param>
	public float MapRange(float srcVal, float srcMin, float srcMax, float tgtMin, float tgtMax)
	{
		// There is no clamping, so values outside the source range extrapolate. For example, (5,
		// 0, 10, 100, 200) gives 150. If srcMin equals srcMax the float division yields infinity
		// or NaN.
		return tgtMin + (((srcVal - srcMin) * (tgtMax - tgtMin)) / (srcMax - srcMin));
	}

	/// <summary>
	/// Smoothly zooms the in the camera FOV.
	/// </summary>
	/// <returns>The zoom in.</returns>
	public IEnumerator SmoothZoomIn(float targetFov = 33)
	{  //this looks like garbage but it was designed based on some tests. We're as smooth as possible without destroying framerate this way.
		// The Unity null check on this stops the zoom when this component has already been
		// destroyed.
		if (this != null && Camera.main != null)
		{
			// The step is a fixed 0.04 per frame and ignores frame time. For example, 38 down to
			// 33 takes 125 frames. The last step can overshoot the target by up to 0.04.
			while (Camera.main.fieldOfView > targetFov)
			{
				yield return new WaitForEndOfFrame();
				Camera.main.fieldOfView -= 0.04f;
			}
		}
	}
	
	/// <summary>
	/// Smoothly zooms the camera out to a specified FOV.
	/// </summary>
	/// <returns>The zoom out.</returns>
	public IEnumerator SmoothZoomOut(float targetFov = 38)
	{  //this looks like garbage but it was designed based on some tests. We're as smooth as possible without destroying framerate this way.
		if (this != null && Camera.main != null)
		{
			// The same fixed 0.04 per frame step applies here, and it can finish up to 0.04 above
			// the target.
			while(Camera.main.fieldOfView < targetFov)
			{
				yield return new WaitForEndOfFrame();
				Camera.main.fieldOfView += 0.04f;
			}
		}
	}

	/// <summary>
	/// Gets the country sprite from jockey color.
	/// </summary>
	/// <returns>The country sprite from jockey color.</returns>
	/// <param name="textureName">Texture name.</param>
	public string GetCountrySpriteFromJockeyColor(string textureName)
	{
		// Unknown texture names return an empty string.
		string result = string.Empty;
		switch(textureName)
		{
		case "Shirt_UnitedKingdom"  :
			result = "UK";
			break;
		case "Shirt_Ireland"  :
			result = "Ireland";
			break;
		case "Shirt_France"  :
			result = "France";
			break;
		case "Shirt_HongKong"  :
			result = "HongKong";
			break;
		case "Shirt_Japan"  :
			result = "Japan";
			break;
		case "Shirt_Canada"  :
			result = "Canada";
			break;
		case "Shirt_Australia"  :
			result = "Australia";
			break;
		case "Shirt_USA"  :
			result = "USA";
			break;
		case "Shirt_UnitedArabEmirates"  :
			result = "UAE";
			break;
        case "Shirt_Germany":
            result = "Germany";
            break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Gets a Color from a jockey texture
	/// </summary>
	/// <returns>The color from jockey color.</returns>
	/// <param name="textureName">Texture name.</param>
	public Color GetColorFromJockeyColor(string textureName)
	{
		// Unknown texture names return black.
		Color result = Color.black;
		switch(textureName)
		{
		case "Shirt_BlackYellow"  :
			result = new Color( (38f/255f), (38f/255f), (38f/255f));
			break;
		case "Shirt_BlueYellow"  :
			result = new Color( (2f/255f), (17f/255f), (133f/255f));
			break;
		case "Shirt_GreenRed"  :
			result = new Color( (27f/255f), (69f/255f), (30f/255f));
			break;
		case "Shirt_OrangeWhite"  :
			result = new Color( (238f/255f), (109f/255f), 0f );
			break;
		case "Shirt_PurpleWhite"  :
			result = new Color( (51f/255f), (9f/255f), (86f/255f));
			break;
		case "Shirt_PinkWhite"  :
			result = new Color( 1f, 0.01f, (187f/255f));
			break;
		case "Shirt_RedWhite"  :
            // Germany shares the red used by Shirt_RedWhite.
            case "Shirt_Germany":
			result = new Color( (165f/255f), (21f/255f), (21f/255f));
			break;
		case "Shirt_SkyblueGreen"  :
			result = new Color( (14f/255f), (95f/255f), (124f/255f));
			break;
		
		case "Shirt_USA"	:
		case "Shirt_UnitedKingdom" :
		case "Shirt_France" :
		case "Shirt_Australia" :
			result = new Color( (2f/255f), (17f/255f), (133f/255f));
			break;
		case "Shirt_Ireland" :
			result = new Color( (238f/255f), (109f/255f), 0f );
			break;
		case "Shirt_UnitedArabEmirates" :
		case "Shirt_Japan" :
		case "Shirt_HongKong" :
		case "Shirt_Canada" :
			result = new Color( (165f/255f), (21f/255f), (21f/255f));
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Gets whether a texture name falls into the classic special horse texture mapping.
	/// </summary>
	/// <returns><c>true</c>, if is special horse texture should be handled, <c>false</c> otherwise.</returns>
	/// <param name="textureName">Texture name.</param>
	public bool GetIsSpecialHorseTexture(string textureName)
	{
		bool result = false;
		switch(textureName)
		{
		case "Horse_Cow_Black": 
		case "Horse_Cow_Brown": 
		case "Horse_Okapi": 
		case "Horse_Spotted": 
		case "Horse_Tiger": 
		case "Horse_Zebra_Brown": 
		case "Horse_Zebra_Panda": 
		case "Horse_Zebra_White": 
			result = true;
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Gets whether the texture is premium
	/// </summary>
	/// <returns><c>true</c>, if is premium special horse texture should be handled, <c>false</c> otherwise.</returns>
	/// <param name="textureName">Texture name.</param>
	public bool GetIsPremiumSpecialHorseTexture(string textureName)
	{
		bool result = false;
		switch(textureName)
		{
		case "Horse_Premium_Alligator":
		case "Horse_Premium_Bengal":
		case "Horse_Premium_BlackSnakeskin":
		case "Horse_Premium_BlackWhiteSpots":
		case "Horse_Premium_BrownBlackOdd":
		case "Horse_Premium_BrownSpots":
		case "Horse_Premium_BrownWhite":
		case "Horse_Premium_Camo":
		case "Horse_Premium_CamoSliced":
		case "Horse_Premium_CamoSnow":
		case "Horse_Premium_CamoSnowTop":
		case "Horse_Premium_Cheetah":
		case "Horse_Premium_FunkyZebra":
		case "Horse_Premium_Giraffe":
		case "Horse_Premium_GrayBackSpots":
		case "Horse_Premium_GrayWhiteSliced":
		case "Horse_Premium_GrayWhiteSpots":
		case "Horse_Premium_Hairy":
		case "Horse_Premium_Heart":
		case "Horse_Premium_Jewels":
		case "Horse_Premium_Khaleesi":
		case "Horse_Premium_LeopardSmall":
		case "Horse_Premium_RainbowZebra":
		case "Horse_Premium_Rhino":
		case "Horse_Premium_Snakeskin":
		case "Horse_Premium_SnowLeopard":
		case "Horse_Premium_Spatter":
		case "Horse_Premium_Suits":
		case "Horse_Premium_TigerTop":
		case "Horse_Premium_Watercolor":
		case "Horse_Premium_WhiteCamo":
		case "Horse_Premium_ZebraWatercolor":
			result = true;
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Gets whether the texture is a country shirt texture that uses a special mask.
	/// </summary>
	/// <returns><c>true</c>, if is special mask texture, <c>false</c> otherwise.</returns>
	/// <param name="textureName">Texture name.</param>
	public bool GetIsSpecialMaskTexture(string textureName)
	{
		bool result = false;
		switch(textureName)
		{
		case "Shirt_Australia"  :
		case "Shirt_France"  :
		case "Shirt_UnitedKingdom"  :
		case "Shirt_USA"  :
		case "Shirt_Ireland"  :
		case "Shirt_Canada"  :
		case "Shirt_HongKong"  :
		case "Shirt_Japan"  :
            // Germany falls through to the same true result. These country names match those in
            // GetCountrySpriteFromJockeyColor and GetColorFromJockeyColor, so adding a country
            // means updating all three switches.
            case "Shirt_Germany":
                    
		case "Shirt_UnitedArabEmirates"  :
			result = true;
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Sets a classic horse's color based on a given horse texture.
	/// </summary>
	/// <returns>The color from horse color.</returns>
	/// <param name="textureName">Texture name.</param>
	public Color32 GetColorFromHorseColor(string textureName)
	{
		// The default equals the Horse_Black colour, so unknown names render as black.
		Color32 result = new Color32(28, 27, 34, 255);
		switch(textureName)
		{
		case "Horse_Black": 
		case "Horse_BlackWhite":
			result = new Color32(28, 27, 34, 255);
			break;
		case "Horse_Brown": 
			result = new Color32(74, 29, 17, 255);
			break;
		case "Horse_BrownCombo1": 
			result = new Color32(52, 26, 20, 255);
			break;
		case "Horse_BrownCombo2": 
			result = new Color32(65, 35, 25, 255);
			break;
		case "Horse_BrownCombo3": 
			result = new Color32(80, 46, 33, 255);
			break;
		case "Horse_BrownCombo4": 
			result = new Color32(102, 74, 55, 255);
			break;
		case "Horse_BrownCombo5": 
			result = new Color32(58, 27, 19, 255);
			break;
		case "Horse_BrownDark": 
			result = new Color32(49, 23, 17, 255);
			break;
		case "Horse_BrownLight": 
			result = new Color32(141, 84, 62, 255);
			break;
		case "Horse_BrownMedium": 
			result = new Color32(98, 48, 34, 255);
			break;
		case "Horse_Gray": 
			result = new Color32(163, 154, 145, 255);
			break;
		case "Horse_GrayCombo1": 
		case "Horse_GrayCombo2": 
			result = new Color32(90, 88, 88, 255);
			break;
		case "Horse_GrayDark": 
			result = new Color32(60, 56, 52, 255);
			break;
		case "Horse_GrayMedium": 
			result = new Color32(106, 100, 94, 255);
			break;
		case "Horse_Slate": 
			result = new Color32(63, 66, 71, 255);
			break;
		case "Horse_TanDark": 
			result = new Color32(147, 93, 70, 255);
			break;
		case "Horse_TanLight": 
			result = new Color32(177, 139, 102, 255);
			break;
		case "Horse_TanMedium": 
			result = new Color32(171, 117, 86, 255);
			break;
		case "Horse_White": 
			result = new Color32(208, 202, 197, 255);
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Gets the texture from resources by the horse color coded texture name.
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="folder">Folder.</param>
	/// <param name="fileName">Either fileName[0] or [1].</param>
	public Texture GetTexture(string folder, string fileName, Horse horse = null)
	{
		Texture result = null;
		
		if (fileName != null && !fileName.Equals(string.Empty))
		{
			
			string path = Path.Combine("HorseTextures",folder);
			
			// Hybrid textures come from HybridTextureManager first. If that yields null, loading
			// falls back to Resources under HorseTextures/Horse_Hybrid.
			if (folder == "Horse_Hybrid")
			{
				result = HybridTextureManager.Instance.GetHybridTexture(fileName);
			}
			
			if (result == null)
			{	
				result = Resources.Load(Path.Combine(path,fileName)) as Texture;
			}
		}
		// A null or empty fileName also reaches this warning and returns null.
		if (result == null)
		{
			Logger.Warning("Never found texture " + fileName + " in " + folder);
		}
		return result;
	}

	/// <summary>
	/// Gets the race name from a race type code
	/// </summary>
	/// <returns>The race name from type.</returns>
	/// <param name="raceType">Race type.</param>
	public LocalizedString GetRaceNameFromType(string raceType)
	{
		// Types other than "ftue" are passed as-is as the localization key.
		string result = raceType;
		switch(raceType)
		{
		case "ftue" :
			result = "Beginner Sprint";
			break;
		default:
			break;
		}
		return iLoc.T(result);
	}

	/// <summary>
	/// Gets the string to use for the race start result
	/// </summary>
	/// <returns>The race start result string.</returns>
	/// <param name="startResult">Start result.</param>
	public LocalizedString GetRaceStartResultString(RaceStartResult startResult)
	{
		string result = "StartResult_OKAY";
		switch (startResult)
		{
		case RaceStartResult.OKAY:
			result = "StartResult_OKAY";
			break;
		case RaceStartResult.GREAT:
			result = "StartResult_GREAT";
			break;
		case RaceStartResult.PERFECT:
			result = "StartResult_PERFECT";
			break;
		// GOOD is handled here along with any undefined enum value.
		default:
			result = "StartResult_GOOD";
			break;
		}
		return iLoc.T(result);
	}

	/// <summary>
	/// Shuffles an integer array in place.
	/// You should make a copy of this before passing it into
	/// the function if you don't want it to shuffle the array
	/// originally passed in.
	/// </summary>
	/// <returns>The array.</returns>
	/// <param name="origArray">Original array.</param>
	public int[] ShuffleArray(int[] origArray)
	{
		string debugString = "{";
		// write array out
		for (int i = 0; i < origArray.Length; i++)
		{
			debugString += origArray[i] + ",";
		}
		debugString += "}\n";
		
		// shuffle array in place
		for (int i=0; i < origArray.Length; i++)
		{
			int temp = origArray[i];
			// Random.Range with ints excludes the upper bound, so the index lies in [i, Length -
			// 1]. Including i lets an element stay in place. The caller's array is changed and the
			// same reference is returned.
			int randomIndex = UnityEngine.Random.Range(i, origArray.Length);
			origArray[i] = origArray[randomIndex];
			origArray[randomIndex] = temp;
		}
		
		debugString += "{";
		// write array out
		for (int i = 0; i < origArray.Length; i++)
		{
			debugString += origArray[i] + ",";
		}
		debugString += "}";
		Logger.Debug(debugString);
		return origArray;
	}

	/// <summary>
	/// Theres different versions of Parse() that take different
	/// parameters. We want one that will not throw an exception
	/// if it's failing. This is what this does
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="str">String.</param>
	/// <param name="defaultInt">Default int.</param>
	public static int SafeInt(string str, int defaultInt = 0)
	{
		int	i	= defaultInt;
		// On failure TryParse overwrites i with 0, so the default has to be restored afterwards.
		bool parsedOK = int.TryParse(str, out i);
		if (!parsedOK)
		{
			Logger.Error("Failed to parse " + str);
			i = defaultInt;
		}
		return i;
	}

	/// <summary>
	/// Checks for region unlock.
	/// </summary>
	public static void CheckForRegionUnlock()
	{
		int curRegion = RegionDataManager.Instance.CUR_REGION;
		// At the last region the clamp makes nextRegion equal curRegion, so nothing is unlocked.
		int nextRegion = Mathf.Clamp(curRegion + 1, 1, RegionDataManager.Instance.MAX_REGIONS);
		if (nextRegion > curRegion && RegionDataManager.Instance.IsRegionDefeated(curRegion))
		{
			RegionDataManager.Instance.SetRegionLockStatus(nextRegion, false);
		}
	}

	public void AddTextureToPictureCache(string key, Texture tex)
	{
		// A duplicate key is ignored and the texture already cached for it is kept.
		if (!ProfilePictureCache.ContainsKey(key))
		{
			ProfilePictureCache.Add(key, tex);
			
			if (ProfilePictureCache.Count > 151)
			{
				// The evicted entry is whichever the dictionary enumerates first, and Dictionary
				// does not promise that this is the oldest one. One entry goes per insert past the
				// limit, so the count settles at 151. The evicted Texture is only dropped from the
				// dictionary, not destroyed here.
				Dictionary<string, Texture>.Enumerator enumerator = ProfilePictureCache.GetEnumerator();
				enumerator.MoveNext();
				KeyValuePair<string, Texture> pair = enumerator.Current;

				//now remove the first texture we added, this is to keep things smooth, hopefully.
				if (ProfilePictureCache.ContainsKey(pair.Key))
				{
					ProfilePictureCache.Remove(pair.Key);
				}
			}
		}
	}
}
