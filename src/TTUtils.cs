using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Utility class for static functions
///      
///     Good practice :
///            Any public function should have a function header specifying :
///              * Loosed Enforcements (i.e, upper case this imput variable; min value clamping) 
///              * Description (i.e, performs a vector cross product on the 3 vectors)
///              * Example (i.e, wall_normal = TTUtils.CrossVector3((p1-p0),(p3-p0), normalize = true);
///       
///     typically when you see the op code :     public static myfunction(){
///     due to a refactor take the time to write the function header )
/// 
/// </summary>


// [FTUE] This is a quick way to get access to functions used by multiple classes without having to copy and paste the same code everywhere.
// [FTUE] vs. StandardUtils.cs? : This is a more universal place where general, often complex algorithms can be implemented. A handmade library if you will.
// [FTUE] Alternatively, you can instantiate static function classes and create object of them effectively so you don't need to do this


public static class TTUtils {
    #region Core Function library 

    //converts a vector 3 with an Y coordinate to a vector2, discarding the y coord. !
    public static Vector2 XZ (this Vector3 vec)
    {
        // Drops y; the result's y holds the source z, e.g. (1,2,3) becomes (1,3).
        return new Vector2(vec.x, vec.z);
    }
    
    // flattens a 3d vector to x,0,z
	public static Vector3 X0Z(this Vector3 vec)
	{
		return new Vector3(vec.x, 0, vec.z);
	}

    
    // joins the returned Vector2 with the provided float Y
    public static Vector3 ToVector3(this Vector2 vecXZ, float y)
    {
        // Inverse of XZ: the Vector2's y goes back into z, e.g. (1,3) with y 2 gives (1,2,3).
        return new Vector3(vecXZ.x, y, vecXZ.y);
    }
	
	/////////////////////////////////////////////////////////////////	
	// COLOR HELPERS
	
	public static string ColorToRGBAString(Color color)
	{
		// Invariant culture keeps the decimal point a '.', so it never clashes with the comma
		// separator and StringToColor can read the text back.
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", color.r, color.g, color.b, color.a);
	}
	
	/// <summary>
	/// Returns opaque white for null, empty, or anything without exactly four comma-separated
	/// parts. Channels parsed before a failing part keep their values, e.g. "0.5,x,0,1" gives r 0.5
	/// and 1 elsewhere.
	/// </summary>
	public static Color StringToColor(string colorStr) {
		Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		if (!string.IsNullOrEmpty(colorStr)) {
			string[] strArray = colorStr.Split(','); // Split string into array
			
			if (strArray.Length == 4) {
				try {
					color.r = float.Parse(strArray[0], System.Globalization.CultureInfo.InvariantCulture);
					color.g = float.Parse(strArray[1], System.Globalization.CultureInfo.InvariantCulture);
					color.b = float.Parse(strArray[2], System.Globalization.CultureInfo.InvariantCulture);
					color.a = float.Parse(strArray[3], System.Globalization.CultureInfo.InvariantCulture);
				} catch (System.Exception e) {
					Logger.Warning(e.Message);
				}
			}
		}
		
		return color;
	}
	
    // returns true when the transform argument has at least one child
    public static bool HasChild(this Transform transform) {
        bool hasChild = false;

        if (transform.childCount > 0) {
            hasChild = true;
        }

        return hasChild;
    }

	public static float Angle360( this Vector3 v1, Vector3 v2 )
	{
		float angle = Vector3.Angle(v1, v2);
	  	// Mathf.Sign returns 1 for zero, so parallel or opposite vectors keep the plain 0 or 180.
	  	float sign = Mathf.Sign (Vector3.Dot(Vector3.up, Vector3.Cross (v1, v2)));
	  
	  
		// The result runs 0 to 360 about world up: forward to right gives 90, forward to left
		// gives 270.
		return (sign >= 0) ? angle : 360 - angle;
	}	
	
    // destroys game objects attached to the trasnform not destroying itself.
    public static void DeleteChildren(this Transform transform) {
        // Object.Destroy takes effect at the end of the frame, so childCount and the child indexes
        // stay stable while this loop runs.
        for (int i = 0; i < transform.childCount; i++) {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }    

    // resets the values passed into the transform to zero, appending the current position, rotation and scale.
    public static void ResetToZero(this Transform transform) {
        transform.localPosition = Vector3.zero;
        // Scale becomes one, not zero, so the object keeps its size.
        transform.localScale    = Vector3.one;
        transform.localRotation = Quaternion.identity;
    } 

    public static void SetLocalRotationY(this Transform trans, float yRotation) {
        Vector3 rot = trans.localEulerAngles;
        rot.y = yRotation;
        trans.localEulerAngles = rot;
    } 
		
    public static void SetLocalPosX (this Transform trans, float xPos) {
        Vector3 pos = trans.localPosition;
        pos.x = xPos;
        trans.localPosition = pos;
    }

	public static void SwitchToColor32 (this ref Color c) {
		// Treats the channels as 0 to 255 and rescales them to 0 to 1 in place, e.g. 255 becomes 1
		// and 51 becomes 0.2.
		Color color = new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		c = color;
	}
		
    // # maps a range of values of a float to another range, interpolating semantically;
    // @param srcVal input for the src range
    // @param srcMin a float variable that defines the min range value for the original set of values
    // @param srcMax a float variable that defines the max range value for the original set of values
    // @param tgtMin a float variable that defines the min range value for the mapped set of values
    // @param tgtMax a float variable that defines the max range value for the mapped set of values
    public static float MapRange (float srcVal, float srcMin, float srcMax, float tgtMin, float tgtMax) {

        // clamping input; if value is out of the original range, bring it inside the src range!
        srcVal = Mathf.Clamp (srcVal, Mathf.Min(srcMin, srcMax), Mathf.Max(srcMin, srcMax));

        // Expects srcMin and srcMax to differ. Example: MapRange(5, 0, 10, 100, 200) gives 150; a
        // srcVal of 20 is clamped to 10 first and gives 200.
        float retVal = tgtMin + (srcVal - srcMin) * (tgtMax - tgtMin) / (srcMax - srcMin);

        // this check is necessary for overlapping ranges (srcMin > srcMax or tgtMin > tgtMax);            
        if(tgtMax < tgtMin){
            retVal = Mathf.Clamp(retVal, tgtMax, tgtMin);
        }else{
            retVal = Mathf.Clamp(retVal, tgtMin, tgtMax);
        }

        return retVal;
    }

	//Draw a texture at its actual size
	public static void DrawActualSizeTexture (Vector2 pos, Texture texture, float scale = 1.0f) {
		// GUI calls only work inside OnGUI.
		Rect r = new Rect(pos.x, pos.y, texture.width * scale, texture.height * scale);
		GUI.DrawTexture(r, texture);
	}

    public static void DrawSimpleText (Vector2 pos, GUIStyle style, string text) {
        // The rect spans a full screen's size from pos, so the label is not cut short by the rect
        // before the screen edge.
        Rect r = new Rect(pos.x, pos.y, Screen.width, Screen.height);
        GUI.Label(r, text, style);
    }

    public static void KnuthShuffle<T>(this System.Random rng, T[] array){
	    int n = array.Length;
	    while (n > 1){
	        // Next(n) picks 0..n-1 before n drops, so each slot swaps with itself or any earlier
	        // slot; arrays of 0 or 1 elements are left as they are.
	        int k = rng.Next(n--);
	        T temp = array[n];
	        array[n] = array[k];
	        array[k] = temp;
	    }
	}

    public static bool GetPointToSegmentDistance(
        Vector2 startPos,
        Vector2 endPos,
        Vector2 point,
        out float dist
    ){
        // Projects the point onto the segment direction. dotA >= 0 and dotB <= 0 means the
        // projection lands between the ends, giving the perpendicular distance and true; otherwise
        // dist is to the nearer end and the result is false.
        Vector2 vecA = (endPos - startPos).normalized;
        Vector2 vecB = point - startPos;
        Vector2 vecC = point - endPos;

        float dotA = Vector2.Dot(vecA, vecB);
        float dotB = Vector2.Dot(vecA, vecC);

        if(dotA >= 0 && dotB <= 0){
            dist = Mathf.Sqrt(vecB.sqrMagnitude - dotA * dotA);
            return true;
        }else if(dotA > 0 && dotB > 0){
            dist = vecC.magnitude;
            return false;
        }else if(dotA < 0 && dotB < 0){
            dist = vecB.magnitude;
            return false;
        }

        // Reached only when none of the branches above match; callers get -1.
        dist = -1;
        return false;
    }

    public static int GetSingleLayerMaskFromName(string layerName){
        // NameToLayer returns -1 for an unknown name, and C# masks a shift count of -1 to 31.
        return (1 << LayerMask.NameToLayer(layerName));
    }

    public static int IntFromString(string str, int defaultValue = -1){
        int tmp = defaultValue;
        // TryParse writes 0 on failure, so the default has to be put back.
        if(!int.TryParse(str, out tmp)) tmp = defaultValue;
        return tmp;
    }
    
    public static float FloatFromString(string str, float defaultValue = -1){
        float tmp = defaultValue;
        // TryParse writes 0 on failure, so the default is put back; parsing uses the current
        // culture.
        if(!float.TryParse(str, out tmp)) tmp = defaultValue;
        return tmp;
    }

    public static Vector3 RotatePointAroundPivot(Vector3 point,Vector3 pivot, Vector3 angles){
        
        Vector3 dir = point - pivot;
        // Unity applies Euler angles Z, then X, then Y. Example: point (1,0,0), pivot zero, angles
        // (0,90,0) gives (0,0,-1).
        dir = Quaternion.Euler(angles) * dir;
        
        point = dir + pivot;
        return point;
    }

    public static bool TryParseEnum<T>(string value, out T result)
    {
        try
        {
            // Case-insensitive. Null, empty or unknown names land in the catch and return false;
            // numeric text such as "5" parses even without a matching member.
            result = (T)System.Enum.Parse(typeof(T), value, true);
            return true;
        }
        catch
        {
            result = default(T);
            return false;
        }
    }

    public static void SetTimeScale(float newScale){
        Time.timeScale = newScale;
        // 0.02 is Unity's default physics step; scaling it keeps the number of physics steps per
        // scaled second the same, e.g. a scale of 0.5 gives 0.01.
        Time.fixedDeltaTime = 0.02f * newScale;
    }

    #endregion
     ////////////////////////////////////////////////////
    #region Dictionary Utils

	public static Dictionary<string, string> CreateDictionary(StringKVP[] stringKeyValPairs) {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        for (int i = 0; i < stringKeyValPairs.Length; i++) {
            // Dictionary.Add throws on a duplicate or null key, so the pairs need unique non-null
            // keys.
            dict.Add(stringKeyValPairs[i].key, stringKeyValPairs[i].val);
        }

        return dict;
    
    }

    public static string GetGameVersion()
    {
        return Application.bundleIdentifier;
    }
    public static string GetGameVersionBuild()
    {
        return CurrentBundleVersion.version;
    }

    // [FTUE] If there are too many params, then it may be preferable to have a list instead.
    public static Dictionary<string, string> CombineDictionaries(params Dictionary<string, string>[] dictionaries){
        // Earlier dictionaries win on duplicate keys; later duplicates are only logged. Null
        // dictionaries and null values are skipped.
        Dictionary<string, string> newDict = new Dictionary<string, string>();
        for (int i = 0; i < dictionaries.Length; i++) {
            Dictionary<string, string> dict = dictionaries[i];

            if(dict != null) {
                foreach (KeyValuePair<string, string> entry in dict) {
                    if(!newDict.ContainsKey(entry.Key)) {
                        if(entry.Key != null && entry.Value != null) {
                            newDict.Add(entry.Key, entry.Value);
                        }
                    } else {
                        Logger.Error(entry.Key + " already exists in dictionary");
                    }
                }
            }
        }
        return newDict;
    }
    
    public static int GetInt(string key, int defaultValue, Dictionary<string, string> dict) {
        int retVal = defaultValue;

        if(dict != null) {
            if(dict.ContainsKey(key)) {
                // TryParse zeroes retVal on failure, hence the reset below. A missing key or a
                // null dict falls back to defaultValue with a log line.
                bool success = int.TryParse(dict[key], out retVal);
                if(!success) {
                    Logger.Info("Failed to parse key in dict: " + key + ", returning " + defaultValue, "cyan");
                    retVal = defaultValue;
                }
            } else {
                Logger.Info("Failed to find key in dict: " + key, "cyan");
            }
        } else {
            Logger.Info("dictionary not available, asking for " + key, "cyan");
        }

        return retVal;
    }

    public static string GetString(string key, string defaultValue, Dictionary<string, string> dict) {
        string retVal = defaultValue;

        if(dict != null) {
            if(dict.ContainsKey(key)) {
                retVal = dict[key];
            } else {
                Logger.Info("Failed to find key in dict: " + key, "cyan");
            }
        } else {
            Logger.Info("dictionary not ready, asking for " + key, "cyan");
        }

        return retVal;
    }

    public static bool GetBool(string key, bool defaultValue, Dictionary<string, string> dict) {
        bool retVal = defaultValue;
        if(dict != null) {
            if(dict.ContainsKey(key)) {
                bool success = bool.TryParse(dict[key], out retVal);
                if(!success) {
                    Logger.Info("Failed to parse key in dict: " + key + ", returning " + defaultValue, "cyan");
                    retVal = defaultValue;
                }
            } else {
                Logger.Info("Failed to find key in dict: " + key, "cyan");
            }
        } else {
            Logger.Info("dictionary not ready, asking for " + key, "cyan");
        }

        return retVal;
    }
    
    public static float GetFloat(string key, float defaultValue, Dictionary<string, string> dict) {
        float retVal = defaultValue;
        
        if(dict != null) {
            if(dict.ContainsKey(key)) {
                bool success = float.TryParse(dict[key], out retVal);
                if(!success) {
                    Logger.Info("Failed to parse key in dict: " + key + ", returning " + defaultValue, "cyan");
                    retVal = defaultValue;
                }
            } else {
                Logger.Info("Failed to find key in dict: " + key, "cyan");
            }
        } else {
            Logger.Info("dictionary not ready, asking for " + key, "cyan");
        }        

        return retVal;
    }

    public static TTDateTime GetDateTime(string key, TTDateTime defaultValue, Dictionary<string, string> dict) {
        TTDateTime retVal = defaultValue;
        
        if(dict != null) {
            if(dict.ContainsKey(key)) {
                bool success = TTDateTime.TryParse(dict[key], out retVal);
                if(!success) {
                    Logger.Info("Failed to parse key in dict: " + key + ", returning " + defaultValue, "cyan");
                    retVal = defaultValue;
                }
            } else {
                Logger.Info("Failed to find key in dict: " + key, "cyan");
            }
        } else {
            Logger.Info("dictionary not ready, asking for " + key, "cyan");
        }

        return retVal;
    }

    public static void ParseDataDictionaryFromRawJson(string rawJson, System.Action<Dictionary<string, object>> onSuccessCallback)
    {
        // Expects {"content":[{"data":{...}}]} and uses only the first content element. The
        // callback runs only when every level is found.
        Dictionary<string, object> dict = MiniJSON.Json.Deserialize(rawJson) as Dictionary<string, object>;
        List<object> contentList = (dict != null && dict.ContainsKey("content")) ? dict["content"] as List<object> : null;

        if(contentList != null && contentList.Count > 0)
        {
            // This cast throws if the first element is not a JSON object.
            Dictionary<string, object> contentDict = (Dictionary<string, object>)contentList[0];

            if(contentDict != null && contentDict.ContainsKey("data"))
            {
                Dictionary<string, object> dataDict = (Dictionary<string, object>)contentDict["data"];

                if(dataDict != null) {
                    onSuccessCallback(dataDict);
                } else {
                    Logger.Info("Failed to find 'data' object in json", "cyan");
                }
            } else {
                Logger.Info("Failed to find contend dictionary object in json", "cyan");
            }
        } else {
            Logger.Info("Failed to deserialize dictionary via TTUtils", "cyan");
        }
    }

    public static string GetUnityCloudVersion() {
        string toReturn = string.Empty;

        TextAsset manifestAsset = (TextAsset)Resources.Load("UnityCloudBuildManifest.json");

        if(manifestAsset != null) {
            try {
                Dictionary<string, object> dict = MiniJSON.Json.Deserialize(manifestAsset.text) as Dictionary<string, object>;

                if(dict.ContainsKey("buildNumber")) {
                    // The result looks like "Build: 42"; it stays empty when the asset or the key
                    // is missing or parsing throws.
                    toReturn = toReturn + "Build: " + dict["buildNumber"].ToString();
                }
            } catch (System.Exception ex) {
                Logger.Info("No cloud info. " + ex.Message, "cyan");
            }
        }

        return toReturn;
    }
    #endregion

	public static uint MaxUINT()
	{
		return uint.MaxValue;
	}

	/////////////////////////////////////////////////////////////////	
    #region MATH HELPERS
	
	// Rounds given value to decimal places specified
	public static float Round(float value, int digits)
	{
		// Example: Round(3.14159, 2) gives 3.14; negative digits round left of the point, so
		// Round(1234, -2) gives 1200.
		float mult = Mathf.Pow(10.0f, digits);
		return Mathf.Round(value * mult) / mult;
	}
		
	#endregion

}

/// StringKVP /////////////////////////////////////////////////////////
#region StringKVP Classes

public class StringKVP {
    public string key;
    public string val;

    public StringKVP(string k, string v) {
        key = k;    
        val = v;
    }
}

#endregion

/// Wager /////////////////////////////////////////////////////////
#region Wager Class

public class Wager {
    public uint BetAmount;
    public uint WinAmount;
	public int PremiumCost;

	public Wager(uint betAmount, uint winAmount, int premiumCost = 0) {
        BetAmount = betAmount;
        WinAmount = winAmount;
		PremiumCost = premiumCost;
    }
}

#endregion
////////////////////////////////////////////////////



public static class Tickle {
	public static int TickleIt(int a) {
		// Computes First * a + Second, and UntickleIt undoes it. Example with First 3 and Second
		// 5: 4 becomes 17, and (17 - 5) / 3 gives 4 back. Integer division drops any remainder.
		return (TextAssetManager.Instance.GetShaker().First) * a + (TextAssetManager.Instance.GetShaker().Second);
	}
	
	public static int UntickleIt(int a) {
		return (a - (TextAssetManager.Instance.GetShaker().Second)) / (TextAssetManager.Instance.GetShaker().First);
	}
	
	public static uint UntickleIt(uint a) {
		// Goes through int, so a value above int.MaxValue turns negative before the call.
		return (uint)(UntickleIt((int)a));
	}
}
