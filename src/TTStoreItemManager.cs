/*
 * Keeps a table of store items loaded from the "iap_data" section of dynamic data and answers
 * lookups over it. Awake sets the singleton and loads the locally available data at once. It then
 * subscribes so that each later download replaces the table, and OnDestroy unsubscribes. The table
 * is replaced only when the section deserializes to a non-empty dictionary, so a bad or empty
 * download keeps the previous items. Tag queries skip expired items, and items tagged interstitial
 * or hud pass only if the bundle manager lists them among the player's active bundles. Until data
 * arrives the table is null, and queries return null or an empty list.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System;

public class TTStoreItemManager : MonoBehaviour
{
    #region INSTANCE
    public static TTStoreItemManager Instance;

    #endregion

    /// <summary>
    /// Keyed by store item id and null until the first successful load; after loading, each value's
    /// storeItemId is set to its key.
    /// </summary>
    private Dictionary<string, TTStoreItem> _ttStoreItems;

    void Awake()
    {
        Instance = this;
        // Loading the local data before subscribing fills the table at startup even if no download
        // event ever fires.
        OnDataDownloaded(TTDynamicData.GetLocalDynamicData());
        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary)
    {
        Logger.Info("OnDataDownloaded ...", "cyan");
        if (friendlyDictionary.ContainsKey("iap_data"))
        {
            Logger.Info("OnDataDownloaded ... found iap_data", "cyan");
            try
            {
                Dictionary<string, TTStoreItem> tempDict = friendlyDictionary["iap_data"].ToObject<Dictionary<string, TTStoreItem>>();
                // A null or empty result leaves the previous table in place rather than clearing
                // it.
                if (tempDict != null && tempDict.Count > 0)
                {
                    _ttStoreItems = tempDict;
                    foreach (KeyValuePair<string, TTStoreItem> pair in _ttStoreItems)
                    {
                        // Copies the dictionary key into each item, so an item found by a scan
                        // over values still knows its id, as the targeted-item log uses.
                        pair.Value.storeItemId = pair.Key;
                    }
                }
            }
            catch (Exception e)
            {
                // A deserialization failure is logged, and the old table is kept.
                Logger.Exception(e);
            }
        }
        else
        {
            Logger.Warning("No iap_data found.");
        }
    }

    //grabbing data
    public List<string> GetAllProductIds()
    {
        List<string> results = new List<string>();
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            // Several items can share one productId; the Contains check keeps each id once, in
            // first-seen order.
            foreach (TTStoreItem i in _ttStoreItems.Values)
            {
                if (!results.Contains(i.productId))
                {
                    results.Add(i.productId);
                }
            }
        }
        return results;
    }

    //get TT Store Item for a particular Apple/Google product Id
    public TTStoreItem GetTTStoreItemByProductId(string id)
    {
        TTStoreItem returnItem = null;
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            // Linear scan; when several items share the productId, the first in dictionary
            // enumeration order wins.
            foreach (TTStoreItem i in _ttStoreItems.Values)
            {
                if (i.productId == id)
                {
                    returnItem = i;
                    break;
                }
            }
        }
        if (returnItem == null)
        {
            // Logs at error level on any miss, including when the table has not been loaded yet.
            Logger.Error("Error on GetTTStoreItemByProductId id = " + id);
        }
        return returnItem;
    }

    public TTStoreItem GetTTStoreItemByItemId(string id)
    {
        TTStoreItem returnItem = null;
        // Direct key lookup that returns null on a miss without logging, unlike the productId
        // variant.
        if (_ttStoreItems != null && _ttStoreItems.ContainsKey(id))
        {
            returnItem = _ttStoreItems[id];
        }
        return returnItem;
    }

    public TTStoreItem GetTargetedTTStoreItem()
    {
        // highestIAPSpend is compared directly against costUsd, so both are read in the same unit.
        int spendTier = UserDataManager.Instance.userData.highestIAPSpend;
        TTStoreItem returnItem = null;
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            foreach (TTStoreItem i in _ttStoreItems.Values)
            {
                if (i.HasTag(TTStoreItemTag.targeted_bundle))
                { //costUsd is used here, but its the same for all platforms
                    // Example: with a spend of 10 and targeted bundles costing 5, 10 and 20, the
                    // 20 bundle is skipped and the 10 bundle wins, being the highest cost not
                    // above the spend.
                    if (spendTier >= i.costUsd) //found a tier to use!
                    {
                        if (returnItem == null) //first assignment
                        {
                            returnItem = i;
                        }
                        else if (returnItem != null && returnItem.costUsd <= i.costUsd) //to overwrite, it must be higher priority (higher cost = higher gift value in this case)
                        {
                            // Because the test is <=, a later item of equal cost replaces an
                            // earlier one, so ties go to the last in enumeration order.
                            returnItem = i;
                        }
                    }
                }
            }
            //last resort; use a basic premium currency package
            if (returnItem == null)
            {
                // The fallback applies only when no targeted bundle fits; it uses the same expiry
                // and active-bundle filters as the tag lookups and may itself return null.
                returnItem = GetFirstStoreItemByTag(TTStoreItemTag.premium);
            }
            Logger.Info("Targeted item = " + (returnItem != null ? returnItem.storeItemId : "none"), "cyan");
        }
        // Returns null without logging when the table is unloaded or empty.
        return returnItem;
    }

    //get all TTStoreItems with a particular tag
    public List<TTStoreItem> GetTTStoreItemsByTag(TTStoreItemTag tag)
    {
        List<TTStoreItem> returnItems = new List<TTStoreItem>();
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            foreach (TTStoreItem i in _ttStoreItems.Values)
            {
                if (i.HasTag(tag))
                {
                    // An item with no expiration date counts as always available.
                    if (i.actualExpirationDate == null || i.actualExpirationDate > TTDateTime.Now)
                    {
                        if (i.HasTag(TTStoreItemTag.interstitial) || i.HasTag(TTStoreItemTag.hud))
                        { //encompasses all types of bundle tags (INTERSTITIAL, HUD, PREMIUM, and CURRENCY)
                            // GetMyActiveBundles is called anew for each matching bundle item, and
                            // bundle items not in that list are dropped even when unexpired.
                            if (TTBundleManager.Instance.GetMyActiveBundles().Contains(i)) //only HUD, Premium, and Currency bundles need to be checked
                            {
                                returnItems.Add(i);
                            }
                        }
                        else
                        {
                            // Items without a bundle tag only need to be unexpired.
                            returnItems.Add(i);
                        }
                    }
                }
            }
        }
        return returnItems;
    }

    //get the first occurence of a TTStoreItem with a particular tag
    public TTStoreItem GetFirstStoreItemByTag(TTStoreItemTag tag)
    {
        // Applies the same filters as GetTTStoreItemsByTag but stops at the first match in
        // dictionary enumeration order, which Dictionary does not define.
        TTStoreItem returnItem = null;
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            foreach (TTStoreItem i in _ttStoreItems.Values)
            {
                if (i.HasTag(tag))
                {
                    if (i.actualExpirationDate == null || i.actualExpirationDate > TTDateTime.Now)
                    {
                        if (i.HasTag(TTStoreItemTag.interstitial) || i.HasTag(TTStoreItemTag.hud))
                        { //encompasses all types of bundle tags (INTERSTITIAL, HUD, PREMIUM, and CURRENCY)
                            if (TTBundleManager.Instance.GetMyActiveBundles().Contains(i)) //only HUD, Premium, and Currency bundles need to be checked
                            {
                                returnItem = i;
                                break;
                            }
                        }
                        else
                        {
                            returnItem = i;
                            break;
                        }
                    }
                }
            }
        }
        return returnItem;
    }

    // Clean up any bound leftovers
    void OnDestroy()
    {
        // Removing the handler from the static event keeps the destroyed instance from receiving
        // later downloads.
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }
}
