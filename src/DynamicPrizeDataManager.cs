/*
 * Holds the free and premium prize-wheel tables and draws weighted random prizes from them. Awake
 * applies the locally stored dynamic data and then subscribes to later downloads. A load replaces
 * a table only when "wheel_prizes" parses and that list has exactly 14 entries. GetFreePrizes and
 * GetPremiumPrizes give each prize a contiguous roll range, attach a reward and set the maximum
 * roll. The random draws depend on those values, so the matching Get*Prizes call must run after
 * each load, or draws use stale or zero ranges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicPrizeDataManager : MonoBehaviour
{
    public static DynamicPrizeDataManager Instance;

    /// <summary>
    /// Tables start empty. A load whose list has the wrong count keeps the previous table.
    /// </summary>
    private List<DynamicPrize> _freePrizes = new List<DynamicPrize>();
    private List<DynamicPrize> _premiumPrizes = new List<DynamicPrize>();
    private int _maxFreeRarity = 0;
    private int _maxPremiumRarity = 0;

    void Awake()
    {
        Instance = this;
        // The local data is applied before subscribing, so the tables are filled before any
        // download arrives.
        OnDataDownloaded(TTDynamicData.GetLocalDynamicData());
        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    private void OnDataDownloaded(Dictionary<string, Newtonsoft.Json.Linq.JObject> friendlyDictionary)
    {
        if (friendlyDictionary.ContainsKey("wheel_prizes"))
        {
            Logger.Info("OnDataDownloaded ... found wheel_prizes", "cyan");

            try
            {
                // A parse failure is caught below and logged, and both tables keep their earlier
                // contents.
                Dictionary<string, List<DynamicPrize>> wheelPrizeDictionary = friendlyDictionary["wheel_prizes"].ToObject<Dictionary<string, List<DynamicPrize>>>();

                //FREE
                if (wheelPrizeDictionary.ContainsKey("free_prizes"))
                {
                    List<DynamicPrize> freePrizes = wheelPrizeDictionary["free_prizes"];
                    // Any other count, including zero, is logged and ignored.
                    if (freePrizes.Count == 14)
                    {
                        _freePrizes = freePrizes;
                    }
                    else
                    {
                        Logger.Error("MUST HAVE 14 FREE PRIZES!");
                    }
                }
                else
                {
                    Logger.Warning("No free_prizes found in wheel_prizes");
                }

                //PREMIUM
                if (wheelPrizeDictionary.ContainsKey("premium_prizes"))
                {
                    List<DynamicPrize> premiumPrizes = wheelPrizeDictionary["premium_prizes"];
                    if (premiumPrizes.Count == 14)
                    {
                        _premiumPrizes = premiumPrizes;
                    }
                    else
                    {
                        Logger.Error("MUST HAVE 14 PREMIUM PRIZES!");
                    }
                }
                else
                {
                    Logger.Warning("No premium_prizes found in wheel_prizes");
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
        }
        else
        {
            Logger.Warning("No wheel_prizes found in OnDataDownloaded");
        }
    }

    private void OnDestroy()
    {
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }

    public Dictionary<int, DynamicPrize> GetFreePrizes()
    {
        Dictionary<int, DynamicPrize> prizes = new Dictionary<int, DynamicPrize>();

        // A wrong count is only logged; the dictionary is still built from whatever the list
        // holds.
        if(_freePrizes.Count != 14)
        {
            Logger.Error("Free prizes not correct length");
        }

        _maxFreeRarity = 0;
        int prizeListIdex = 0;
        int runningTotal = 0;
        foreach(DynamicPrize dynamicPrize in _freePrizes)
        {
            // Each range covers rarity+1 integers, so rarity 0 still gets one value. For rarities
            // 5 and 3, the first range is 0..5 and the total becomes 6; the second is 6..9 and the
            // total becomes 10, which becomes the maximum roll.
            dynamicPrize.rarityRangeStart = runningTotal;
            dynamicPrize.rarityRangeEnd = runningTotal + dynamicPrize.rarity;
            runningTotal += dynamicPrize.rarity + 1;
            _maxFreeRarity = runningTotal;
            // A new reward is built on every call and replaces any reward attached earlier to the
            // same prize object.
            CollectibleReward wheelReward = GetAwardFromPrize(dynamicPrize);
            dynamicPrize.AttachedReward = wheelReward;
            // Keys are list positions starting at 0, in table order.
            prizes.Add(prizeListIdex, dynamicPrize);
            prizeListIdex++;
        }
        return prizes;
    }

    public Dictionary<int, DynamicPrize> GetPremiumPrizes()
    {
        Dictionary<int, DynamicPrize> prizes = new Dictionary<int, DynamicPrize>();

        if (_premiumPrizes.Count != 14)
        {
            Logger.Error("Premium prizes not correct length");
        }

        _maxPremiumRarity = 0;
        int prizeListIdex = 0;
        int runningTotal = 0;
        foreach (DynamicPrize dynamicPrize in _premiumPrizes)
        {
            dynamicPrize.rarityRangeStart = runningTotal;
            dynamicPrize.rarityRangeEnd = runningTotal + dynamicPrize.rarity;
            runningTotal += dynamicPrize.rarity + 1;
            _maxPremiumRarity = runningTotal;
            CollectibleReward wheelReward = GetAwardFromPrize(dynamicPrize);
            dynamicPrize.AttachedReward = wheelReward;
            prizes.Add(prizeListIdex, dynamicPrize);
            prizeListIdex++;
        }

        return prizes;
    }

    private CollectibleReward GetAwardFromPrize(DynamicPrize prize)
    {
        // Each of the four prize types maps to the matching CollectibleType, and the amount is
        // copied unchanged.
        CollectibleReward returnReward = new CollectibleReward();
        returnReward.Item = new Collectible();

        if (prize.Type == DynamicPrizeType.cash)
        {
            returnReward.Item.ItemType = CollectibleType.Cash;
        }
        if (prize.Type == DynamicPrizeType.premium)
        {
            returnReward.Item.ItemType = CollectibleType.Premium;
        }
        if (prize.Type == DynamicPrizeType.seasonal)
        {
            returnReward.Item.ItemType = CollectibleType.Seasonal;
        }
        if (prize.Type == DynamicPrizeType.horseskin)
        {
            returnReward.Item.ItemType = CollectibleType.HorseSkin;
        }

        returnReward.Amount = prize.amount;

        return returnReward;
    }

    public DynamicPrize GetRandomFreePrize()
    {
        return GetPrizeFromList(_freePrizes, _maxFreeRarity);
    }

    public DynamicPrize GetRandomPremiumPrize()
    {
        return GetPrizeFromList(_premiumPrizes, _maxPremiumRarity);
    }

    private DynamicPrize GetPrizeFromList(List<DynamicPrize> listToCheck, int maxValue)
    {
        DynamicPrize returnPrize = null;

        if (listToCheck != null)
        {
            // The whole table is logged on every draw.
            string prizeList = string.Empty;
            foreach (DynamicPrize prize in listToCheck)
                prizeList += prize.Type.ToString() + "-" + prize.amount + "\n";
            Logger.Debug(prizeList);

            // The integer Range excludes maxValue, so a maximum of 10 gives rolls 0..9, which are
            // exactly the ranges built above. With a maximum of 0 the roll is always 0. If no
            // range contains the roll, null is returned.
            int random = UnityEngine.Random.Range(0, maxValue);
            foreach (DynamicPrize tempPrize in listToCheck)
            {
                if (random >= tempPrize.rarityRangeStart && random <= tempPrize.rarityRangeEnd)
                {
                    Logger.Info(random + "  rolled --  GOT THIS ONE -> " + tempPrize.Type.ToString() + "-" + tempPrize.amount, "cyan");

                    returnPrize = tempPrize;
                    break;
                }
            }
        }
        else
        {
            Logger.Error("Oh no, no prize found!");
        }

        return returnPrize;
    }
}

/// <summary>
/// Type, amount and rarity come from the downloaded JSON. The range fields and AttachedReward are
/// filled in by GetFreePrizes or GetPremiumPrizes.
/// </summary>
public class DynamicPrize
{
    public DynamicPrizeType Type;
    public int amount;
    public int rarity;
    public CollectibleReward AttachedReward;
    public int rarityRangeStart;
    public int rarityRangeEnd;
}
public enum DynamicPrizeType { cash, premium, seasonal, horseskin}
