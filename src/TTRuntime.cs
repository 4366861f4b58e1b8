using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A MonoBehaviour that persists in the game for the entire runtime of the game. 
/// </summary>
public class TTRuntime : MonoBehaviour {
    public static TTRuntime Instance;                // static reference to the actual object used at runtime (singleton)
    public TTRuntimeVars Variables;
    public TTPurchaseBehaviour PurchaseBehaviour;

    /// <summary>
    /// Becomes true only after a runtime_vars payload deserializes, from local data or from a
    /// download.
    /// </summary>
    public bool IsReady {get; set;}

    // Awake is called before anything else in the game, meant for things that need initialiazation before anything else
    void Awake() {
        //set singleton reference to this object
        TTRuntime.Instance = this;
        
        // These defaults stay in use until a payload parses.
        Variables = new TTRuntimeVars();
        // Local data is applied before subscribing, so later downloads override it.
        OnDataDownloaded(TTDynamicData.GetLocalDynamicData());

        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    /// <summary>
    /// In the format of [
    ///   {
    ///       "type" : "runtime_vars",        
    ///       "value" : {}
    ///   }
    /// ]
    ///    
    /// </summary>
    /// <param name="friendlyDictionary">Friendly dictionary.</param>
    void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary) {
        if (friendlyDictionary.ContainsKey("runtime_vars")) {  
            Logger.Info("OnDataDownloaded ... found runtime_vars", "cyan");
            try {
                // A payload that lacks any Required.Always field throws here, and the previous
                // Variables are kept.
                TTRuntimeVars tmpRuntimeVars = friendlyDictionary["runtime_vars"].ToObject<TTRuntimeVars>();
                if (tmpRuntimeVars != null) {
                    Variables = tmpRuntimeVars;
                    IsReady = true;
                }
            } catch (Exception e) {
                Logger.Exception(e);
            }
        } else {
            Logger.Warning("No runtime_vars found in OnDataDownloaded");
        }

        if (friendlyDictionary.ContainsKey("purchase_behaviour")) {
            Logger.Info("OnDataDownloaded ... found purchase_behaviour", "cyan");
            try {
                // When the key is absent or parsing fails, PurchaseBehaviour keeps its previous
                // value, which is null if nothing ever parsed.
                PurchaseBehaviour = friendlyDictionary["purchase_behaviour"].ToObject<TTPurchaseBehaviour>();
            } catch (Exception e) {
                Logger.Exception(e);
            }
        } else {
            Logger.Warning("No purchase_behaviour found in OnDataDownloaded");
        }
        
    }

    void OnDestroy() {
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }

    /// <summary>
    /// Gets a TTDateTime from a "10/30/2016 00:00:00Z" string
    /// </summary>
    /// <returns>TT date time.</returns>
    /// <param name="strVal">String value.</param>
    /// <param name="fallback">Fallback.</param>
    public TTDateTime GetRuntimeDateTime(string strVal, TTDateTime fallback) {
        TTDateTime val = new TTDateTime(DateTime.Now);

        // TryParse assigns val through the out parameter either way; fallback replaces it when
        // strVal does not parse.
        bool worked = TTDateTime.TryParse(strVal, out val);
            if(!worked) {
                val = fallback;
            }

        return val;
    }
}  
