/*
 * Supplies dynamic data text, using a locally cached copy instead of the bundled default when the
 * cache's stored hash matches. SaveCachedData writes the cache as a JSON wrapper holding the raw
 * data, a save-time string and a SHA-1 hex digest of both. GetDynamicData reads the cache back,
 * recomputes the digest, and falls back to BASE_DYNAMIC_DATA on a mismatch or a parse failure.
 * Awake must run first: it creates the SHA-1 instance both paths use and reads two integers from
 * the PEPPER asset into a PepperShaker, which other code fetches through GetShaker.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using System;
using System.Security.Cryptography;

public class TextAssetManager : MonoBehaviour
{
    #region Instance
    public static TextAssetManager Instance;
    #endregion

    #region Assets
    public TextAsset TRAINING_ACTIVITY_DATA;
    public TextAsset UPGRADE_DATA;
    public TextAsset MYSTERYBOX_DATA;
    public TextAsset MISSION_DATA;
    public TextAsset BASE_DYNAMIC_DATA;
    public TextAsset DEBUG_RACE_SIM_DATA;

    public TextAsset PEPPER;
    #endregion

    /// <summary>
    /// Created once in Awake and reused for every ComputeHash call.
    /// </summary>
    private SHA1 _sha1;
    private PepperShaker _shaker;

    #region Monobehaviour
    void Awake()
    {
        Instance = this;
        _sha1 = SHA1.Create();
        _shaker = new PepperShaker();
        // First takes the asset's first character and Second the next two; int.Parse throws if
        // they are not digits or the text is shorter than three characters.
        _shaker.First = int.Parse(PEPPER.text.Substring(0, 1));
        _shaker.Second = int.Parse(PEPPER.text.Substring(1, 2));
    }
    #endregion

    public class PepperShaker
    {
        public int First;
        public int Second;
    }

    public PepperShaker GetShaker()
    {
        return _shaker;
    }

    public string GetDynamicData()
    {
        string baseDynamicData = BASE_DYNAMIC_DATA.text;

        FileInfo sourceFile = new FileInfo(Path.Combine(Application.persistentDataPath, "trashstash"));
        // With no cache file, the bundled text is returned unchanged.
        if (sourceFile.Exists)
        {
            Logger.Info("Loading file! " + sourceFile.FullName, "yellow");
            StreamReader reader = sourceFile.OpenText();
            string rawJson = reader.ReadToEnd();
            reader.Close();
            try
            {
                LocalDynamicData cachedData = JsonConvert.DeserializeObject<LocalDynamicData>(rawJson);

                // The digest is recomputed from the stored json and date, so an edit to either
                // that does not also update hash causes a fallback.
                string newHash = ComputeHash(cachedData.rawJson, cachedData.date);
                if (newHash != cachedData.hash)
                {
                    Logger.Error("Unexpected hash. Not going to use locally cached dynamic data, falling back to default.");
                }
                else
                {
                    Logger.Info("Hash matches, using dynamic data!", "cyan");
                    baseDynamicData = cachedData.rawJson;
                }
            }
            catch
            {
                // A parse error, a null wrapper, or a null rawJson or date reaching ComputeHash
                // all end here and keep the bundled text.
                Logger.Error("Failed to deserialize dynamic data object");
            }
        }

        return baseDynamicData;
    }

    public void SaveCachedData(string rawJson)
    {
        FileInfo sourceFile = new FileInfo(Path.Combine(Application.persistentDataPath, "trashstash"));

        // Every top-level type in the bundled default must also appear in the new data, apart from
        // the three override sections; otherwise the existing cache is deleted and nothing is
        // saved, so the next load uses the bundled text.
        List<string> keysInBase = TTDynamicData.GetDynamicDataTypes(BASE_DYNAMIC_DATA.text);
        List<string> keysInNew = TTDynamicData.GetDynamicDataTypes(rawJson);

        foreach (string item in keysInBase)
        {
            if (!keysInNew.Contains(item))
            {
                if (item != "upgrade_cost_overrides" && item != "upgrade_time_overrides" && item != "mission_reward_overrides")
                {
                    Logger.Warning("Not caching data locally, as Omniata data is missing " + item);
                    if (sourceFile.Exists)
                    {
                        sourceFile.Delete();
                    }
                    return;
                }
            }
        }

        //delete if exists
        if (sourceFile.Exists)
        {
            sourceFile.Delete();
        }

        // The culture-dependent date string is stored exactly as hashed, so the check on load
        // compares strings and never needs to parse a date.
        string date = DateTime.Now.ToString();

        LocalDynamicData localDynamicData = new LocalDynamicData();
        localDynamicData.date = date;
        localDynamicData.rawJson = rawJson;
        localDynamicData.hash = ComputeHash(rawJson, date);
        // version is written into the wrapper but not read in this class.
        localDynamicData.version = "1";

        string cachedJson = JsonConvert.SerializeObject(localDynamicData);

        Logger.Info("Saving caching file! " + sourceFile.FullName, "yellow");
        StreamWriter writer = new StreamWriter(sourceFile.FullName);
        writer.WriteLine(cachedJson);
        writer.Close();
        writer.Dispose();
    }

    string ComputeHash(string jsonString, string dateString)
    {
        // Example: json "{}" and date "d" hash the string "{}2d1", since each part's length is
        // appended after it.
        string hashThis = jsonString + jsonString.Length + dateString + dateString.Length;

        var hash = _sha1.ComputeHash(Encoding.UTF8.GetBytes(hashThis));

        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
        {
            // "X2" gives two uppercase hex digits per byte, so SHA-1's 20 bytes become a
            // 40-character string.
            sb.Append(b.ToString("X2"));
        }
        return sb.ToString();
    }
}

/// <summary>
/// Wrapper serialized to the cache file; it is used on load only when hash equals
/// ComputeHash(rawJson, date).
/// </summary>
public class LocalDynamicData
{
    public string rawJson;
    public string hash;
    public string date;
    public string version;
}
