/*
 * Chooses a currency icon sprite from the reward type and amount. Cash and horseshoe amounts map
 * to six tiers, suffixes "01" to "06", and every threshold uses a strict greater-than. A bundle
 * always uses one fixed sprite.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

public class CurrencyRewardIcon : MonoBehaviour
{
    public enum RewardType
    {
        HORSEBUCKS,
        HORSESHOES,
        BUNDLE,
    }

    private UISprite _image;

    void Awake()
    {
        // Stays null when the GameObject has no UISprite, and SetRewardIcon then does nothing.
        _image = GetComponent<UISprite>();
    }

    public void SetRewardIcon(RewardType rewardType, int amount)
    {
        if (_image == null)
        {
            return;
        }

        // Fallback for any type not matched below.
        string itemIconName = "Cash01";
        if (rewardType == RewardType.HORSEBUCKS)
        {
            itemIconName = "Cash";
            // Example: 300000 gives "Cash05", and exactly 5000 gives "Cash01".
            if( amount > 500000)
                itemIconName += "06";
            else if( amount > 250000)
                itemIconName += "05";
            else if( amount > 100000)
                itemIconName += "04";
            else if( amount > 10000)
                itemIconName += "03";
            else if( amount > 5000)
                itemIconName += "02";
            else
                itemIconName += "01";
        }

        if (rewardType == RewardType.HORSESHOES)
        {
            itemIconName = "Gold";
            // Example: 7 gives "Gold02", and exactly 500 gives "Gold05".
            if( amount > 500)
                itemIconName += "06";
            else if( amount > 250)
                itemIconName += "05";
            else if( amount > 100)
                itemIconName += "04";
            else if( amount > 10)
                itemIconName += "03";
            else if( amount > 5)
                itemIconName += "02";
            else
                itemIconName += "01";
        }

        if(rewardType == RewardType.BUNDLE) {
            itemIconName = "GoldAndCash01";
        }

        _image.spriteName = itemIconName;
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
