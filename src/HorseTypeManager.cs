using UnityEngine;

// The kinds of horse that can be bred for each tier ("2Standard", "2Premium", "2Hybrid"): their starting attributes and price.
public class HorseTypeManager : MonoBehaviour
{
	public static HorseTypeManager Instance;

	// a foal grows up this long after it is born
	private const int FOAL_GROWTH_SECS = 8 * 60 * 60;

	// attribute points a horse of the next tier starts above the bottom of the range, per tier
	private const float ATTR_PER_TIER = 50f;

	private const int STANDARD_CASH_PER_TIER = 2500;
	private const int PREMIUM_EXTRA_ATTR = 10;
	private const int PREMIUM_HORSESHOES_PER_TIER = 10;

	void Awake()
	{
		Instance = this;
	}

	// a new candidate horse of that kind, or null when there is no such kind
	public Horse GetHorseFromKey(string key)
	{
		string breed = null;
		foreach (string kind in new string[] { "Standard", "Premium", "Hybrid" })
		{
			if (key.EndsWith(kind))
			{
				breed = kind;
			}
		}

		int tier;
		if (breed == null || !int.TryParse(key.Substring(0, key.Length - breed.Length), out tier) || tier < 2 || tier > RegionDataManager.Instance.MAX_REGIONS)
		{
			Logger.Error("HorseTypeManager: no horse type " + key);
			return null;
		}

		Horse horse = new Horse(tier);
		float baseAttr = (tier - 1) * ATTR_PER_TIER;
		if (breed == "Standard")
		{
			horse.cost = STANDARD_CASH_PER_TIER * (tier - 1);
			horse.costcurrency = "cash";
		}
		else
		{
			baseAttr += PREMIUM_EXTRA_ATTR;
			horse.cost = PREMIUM_HORSESHOES_PER_TIER * (tier - 1);
			horse.costcurrency = "premium";
		}

		horse.attr1 = Tunables.ATTR1_MIN + baseAttr;
		horse.attr2 = Tunables.ATTR2_MIN + baseAttr;
		horse.attr3 = Tunables.ATTR3_MIN + baseAttr;
		horse.attr4 = Tunables.ATTR4_MIN + baseAttr;
		horse.breed = breed.ToLower();
		return horse;
	}

	// the foal bred from the chosen candidate: it is born now and grows up to race in the next tier
	public Horse GetNewBredHorse(Horse candidate, Horse parent)
	{
		Horse foal = new Horse(candidate.tier);
		foal.name = "Foal of " + parent.name;
		foal.jockeyname = parent.jockeyname;
		foal.jockeycolor = parent.jockeycolor;
		foal.jockeyskin = parent.jockeyskin;
		foal.breed = candidate.breed;
		foal.horsecolor = candidate.horsecolor;
		foal.hybridtextureone = candidate.hybridtextureone;
		foal.hybridtexturetwo = candidate.hybridtexturetwo;
		foal.hybridColorMod = candidate.hybridColorMod;
		foal.hybridblendamount = candidate.hybridblendamount;

		foal.attr1 = candidate.attr1;
		foal.attr2 = candidate.attr2;
		foal.attr3 = candidate.attr3;
		foal.attr4 = candidate.attr4;
		foal.attr5 = parent.attr5;
		foal.minAttr1 = candidate.minAttr1;
		foal.minAttr2 = candidate.minAttr2;
		foal.minAttr3 = candidate.minAttr3;
		foal.minAttr4 = candidate.minAttr4;
		foal.ComputeMaxAttributeValues();

		foal.lifeStage = Horse.LifeStage.FOAL;
		foal.bornDate = TTDateTime.Now;
		foal.adultDate = foal.bornDate.AddSeconds(FOAL_GROWTH_SECS);
		return foal;
	}
}
