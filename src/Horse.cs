/*
 * Holds one horse: its name and looks, five attributes with floors for four of them, life stage
 * and dates, training progress, hybrid texture blend and upgrade levels. Every public property
 * writes its backing field and then calls PersistentData.SetDirty, while the constructors and
 * ReadRecord write the fields directly and call no SetDirty. GenerateRecord and ReadRecord turn
 * the horse into a HorseRecord and back. The training ceilings maxAttr1 to maxAttr4 are derived,
 * not saved: ComputeMaxAttributeValues rebuilds them at construction and at the end of ReadRecord,
 * and must be called again after attributes or floors change through the properties.
 */
using System;
using System.Collections.Generic;
using PhotoFinish.Storage;
using UnityEngine;

public class Horse
{
	/// <summary>
	/// Saved by name through ToString and read back by name, so renaming or removing a member makes
	/// saved horses holding that name keep their current stage instead.
	/// </summary>
	public enum LifeStage
	{
		UNBORN,
		BABY,
		FOAL,
		ADULT
	}

	/// <summary>
	/// Its only member selects the second constructor.
	/// </summary>
	public enum GeneticSource
	{
		Theoretical
	}


	/// <summary>
	/// The properties below wrap these fields and mark the save dirty; writes to the fields
	/// themselves do not.
	/// </summary>
	private string _name;
	private string _jockeyname;
	private string _jockeycolor;
	private string _horsecolor;
	private string _jockeyskin;
	private string _mane;
	private string _tail;
	private string _breed;
	private int _number;
	private int _tier;

	/// <summary>
	/// attr5 has no floor and no training ceiling, and GetHorseValue leaves it out.
	/// </summary>
	private float _attr1;
	private float _attr2;
	private float _attr3;
	private float _attr4;
	private float _attr5;
	/// <summary>
	/// The training ceiling is computed from these floors, not from the current attribute values.
	/// </summary>
	private float _minAttr1;
	private float _minAttr2;
	private float _minAttr3;
	private float _minAttr4;

	private LifeStage _lifeStage;
	private TTDateTime _bornDate;
	private TTDateTime _adultDate;

	private bool _completedSecretTrainingOne;
	private bool _completedSecretTrainingTwo;
	private int _totalTrainingSessions;

	/// <summary>
	/// Hybrid look: two texture names, a tint and a blend amount; the tint is saved as an RGBA
	/// string.
	/// </summary>
	private string _hybridtextureone;
	private string _hybridtexturetwo;
	private Color _hybridColorMod;
	private float _hybridblendamount;

	/// <summary>
	/// Maps an upgrade category to its next level; a category with no entry reads as level 1.
	/// </summary>
	private Dictionary<string, int> _upgradeLevelIndexes;

	public HorseStats stats;

	// training ceiling, rebuilt by ComputeMaxAttributeValues
	public float maxAttr1;
	public float maxAttr2;
	public float maxAttr3;
	public float maxAttr4;

	// breeding candidates only
	public int cost;
	public string costcurrency;

	/// <summary>
	/// In memory only: GenerateRecord does not write it and ReadRecord does not read it.
	/// </summary>
	public bool didInstantFinishFoal;



	/// <summary>
	/// Gives every field a value, so ReadRecord can fall back to these for anything a record lacks.
	/// </summary>
	public Horse(int tier)
	{
		_name = "Dash";
		_jockeyname = "Jockey";
		_jockeycolor = "Shirt_RedWhite";
		_horsecolor = "Horse_Brown";
		_jockeyskin = "Jockey_Face_01";
		_mane = string.Empty;
		_tail = string.Empty;
		_breed = "standard";
		_number = 1;
		_tier = tier;

		// 100 everywhere marks a placeholder horse; the starter horse is off that mark
		_attr1 = (tier <= 1) ? 101f : 100f;
		_attr2 = 100f;
		_attr3 = 100f;
		_attr4 = 100f;
		_attr5 = 100f;
		_minAttr1 = 100f;
		_minAttr2 = 100f;
		_minAttr3 = 100f;
		_minAttr4 = 100f;

		// the first horse is the one the player starts with, every other slot waits for breeding
		_lifeStage = (tier <= 1) ? LifeStage.ADULT : LifeStage.UNBORN;
		_bornDate = null;
		_adultDate = null;

		_completedSecretTrainingOne = false;
		_completedSecretTrainingTwo = false;
		_totalTrainingSessions = 0;

		_hybridtextureone = string.Empty;
		_hybridtexturetwo = string.Empty;
		_hybridColorMod = Color.white;
		_hybridblendamount = 1f;

		_upgradeLevelIndexes = new Dictionary<string, int>();
		// Must exist before ReadRecord, which reads into this object rather than replacing it.
		stats = new HorseStats();

		cost = 0;
		costcurrency = "cash";
		didInstantFinishFoal = false;

		// Uses the floors of 100 set above; with no RegionDataManager yet, 10 tiers are assumed.
		ComputeMaxAttributeValues();
	}

	/// <summary>
	/// Builds the same horse as tier 1: an adult with attr1 101 and every other attribute 100.
	/// </summary>
	public Horse(GeneticSource source) : this(1)
	{
	}



	/// <summary>
	/// Each setter stores the value and then calls PersistentData.SetDirty(false), and every
	/// property down to hybridblendamount follows this pattern. Setting an attribute or a floor
	/// here leaves maxAttr1 to maxAttr4 unchanged until ComputeMaxAttributeValues runs.
	/// </summary>
	public string name
	{
		get { return _name; }
		set
		{
			_name = value;
			PersistentData.SetDirty(false);
		}
	}

	public string jockeyname
	{
		get { return _jockeyname; }
		set
		{
			_jockeyname = value;
			PersistentData.SetDirty(false);
		}
	}

	public string jockeycolor
	{
		get { return _jockeycolor; }
		set
		{
			_jockeycolor = value;
			PersistentData.SetDirty(false);
		}
	}

	public string horsecolor
	{
		get { return _horsecolor; }
		set
		{
			_horsecolor = value;
			PersistentData.SetDirty(false);
		}
	}

	public string jockeyskin
	{
		get { return _jockeyskin; }
		set
		{
			_jockeyskin = value;
			PersistentData.SetDirty(false);
		}
	}

	public string mane
	{
		get { return _mane; }
		set
		{
			_mane = value;
			PersistentData.SetDirty(false);
		}
	}

	public string tail
	{
		get { return _tail; }
		set
		{
			_tail = value;
			PersistentData.SetDirty(false);
		}
	}

	public string breed
	{
		get { return _breed; }
		set
		{
			_breed = value;
			PersistentData.SetDirty(false);
		}
	}

	public int number
	{
		get { return _number; }
		set
		{
			_number = value;
			PersistentData.SetDirty(false);
		}
	}

	public int tier
	{
		get { return _tier; }
		set
		{
			_tier = value;
			PersistentData.SetDirty(false);
		}
	}

	public float attr1
	{
		get { return _attr1; }
		set
		{
			_attr1 = value;
			PersistentData.SetDirty(false);
		}
	}

	public float attr2
	{
		get { return _attr2; }
		set
		{
			_attr2 = value;
			PersistentData.SetDirty(false);
		}
	}

	public float attr3
	{
		get { return _attr3; }
		set
		{
			_attr3 = value;
			PersistentData.SetDirty(false);
		}
	}

	public float attr4
	{
		get { return _attr4; }
		set
		{
			_attr4 = value;
			PersistentData.SetDirty(false);
		}
	}

	public float attr5
	{
		get { return _attr5; }
		set
		{
			_attr5 = value;
			PersistentData.SetDirty(false);
		}
	}

	public float minAttr1
	{
		get { return _minAttr1; }
		set
		{
			_minAttr1 = value;
			PersistentData.SetDirty(false);
		}
	}

	public float minAttr2
	{
		get { return _minAttr2; }
		set
		{
			_minAttr2 = value;
			PersistentData.SetDirty(false);
		}
	}

	public float minAttr3
	{
		get { return _minAttr3; }
		set
		{
			_minAttr3 = value;
			PersistentData.SetDirty(false);
		}
	}

	public float minAttr4
	{
		get { return _minAttr4; }
		set
		{
			_minAttr4 = value;
			PersistentData.SetDirty(false);
		}
	}

	/// <summary>
	/// FoalManager.GrowUpFoalIfReady sets ADULT through this setter, which marks the save dirty.
	/// </summary>
	public LifeStage lifeStage
	{
		get { return _lifeStage; }
		set
		{
			_lifeStage = value;
			PersistentData.SetDirty(false);
		}
	}

	/// <summary>
	/// Null until set, as the constructor leaves it; FoalManager measures a foal's growth from both
	/// dates.
	/// </summary>
	public TTDateTime bornDate
	{
		get { return _bornDate; }
		set
		{
			_bornDate = value;
			PersistentData.SetDirty(false);
		}
	}

	public TTDateTime adultDate
	{
		get { return _adultDate; }
		set
		{
			_adultDate = value;
			PersistentData.SetDirty(false);
		}
	}

	public bool completedSecretTrainingOne
	{
		get { return _completedSecretTrainingOne; }
		set
		{
			_completedSecretTrainingOne = value;
			PersistentData.SetDirty(false);
		}
	}

	public bool completedSecretTrainingTwo
	{
		get { return _completedSecretTrainingTwo; }
		set
		{
			_completedSecretTrainingTwo = value;
			PersistentData.SetDirty(false);
		}
	}

	public int totalTrainingSessions
	{
		get { return _totalTrainingSessions; }
		set
		{
			_totalTrainingSessions = value;
			PersistentData.SetDirty(false);
		}
	}

	public string hybridtextureone
	{
		get { return _hybridtextureone; }
		set
		{
			_hybridtextureone = value;
			PersistentData.SetDirty(false);
		}
	}

	public string hybridtexturetwo
	{
		get { return _hybridtexturetwo; }
		set
		{
			_hybridtexturetwo = value;
			PersistentData.SetDirty(false);
		}
	}

	public Color hybridColorMod
	{
		get { return _hybridColorMod; }
		set
		{
			_hybridColorMod = value;
			PersistentData.SetDirty(false);
		}
	}

	public float hybridblendamount
	{
		get { return _hybridblendamount; }
		set
		{
			_hybridblendamount = value;
			PersistentData.SetDirty(false);
		}
	}



	public int GetNextUpgradeLevel(string category)
	{
		int level;
		// A category never set, such as any category of a new horse, reads as level 1.
		return _upgradeLevelIndexes.TryGetValue(category, out level) ? level : 1;
	}

	public void SetNextUpgradeLevel(string category, int level)
	{
		// Adds the entry or overwrites it.
		_upgradeLevelIndexes[category] = level;
		PersistentData.SetDirty(false);
	}

	// the ceiling that training can raise each attribute to: one tier's share of the attribute range above the bred value
	public void ComputeMaxAttributeValues()
	{
		// Each attribute uses its own range from Tunables, and its floor, not its current value,
		// sets the ceiling.
		maxAttr1 = ComputeMaxAttributeValue(_attr1, _minAttr1, Tunables.ATTR1_MIN, Tunables.ATTR1_MAX);
		maxAttr2 = ComputeMaxAttributeValue(_attr2, _minAttr2, Tunables.ATTR2_MIN, Tunables.ATTR2_MAX);
		maxAttr3 = ComputeMaxAttributeValue(_attr3, _minAttr3, Tunables.ATTR3_MIN, Tunables.ATTR3_MAX);
		maxAttr4 = ComputeMaxAttributeValue(_attr4, _minAttr4, Tunables.ATTR4_MIN, Tunables.ATTR4_MAX);
	}

	private float ComputeMaxAttributeValue(float attr, float minAttr, float rangeMin, float rangeMax)
	{
		// The tier count falls back to 10 when the manager does not exist yet or reports 0 or
		// less, which also keeps the division below from dividing by zero.
		int tierCount = (RegionDataManager.Instance != null && RegionDataManager.Instance.MAX_REGIONS > 0) ? RegionDataManager.Instance.MAX_REGIONS : 10;
		// With a range of 0 to 200 and 10 regions, potential is 20, so a floor of 100 gives 120,
		// and a horse already at 130 keeps 130.
		float potential = (rangeMax - rangeMin) / tierCount;
		// Clamped into the attribute's range, so a floor near rangeMax gives rangeMax.
		float maxAttr = Mathf.Clamp(minAttr + potential, rangeMin, rangeMax);

		// never below what the horse already has, or training would take points away
		return Mathf.Max(maxAttr, attr);
	}

	public int GetHorseValue()
	{
		// The four trained attributes times 100, rounded, plus earnings: 101, 100, 100 and 100
		// with 500 earned give 40100 + 500 = 40600.
		return Mathf.RoundToInt((_attr1 + _attr2 + _attr3 + _attr4) * 100f) + stats.totalEarnings;
	}



	public HorseRecord GenerateRecord()
	{
		// Copies every saved field; the maxAttr values, cost, costcurrency and
		// didInstantFinishFoal are not written.
		HorseRecord record = new HorseRecord();
		record.name = _name;
		record.jockeyname = _jockeyname;
		record.attr1 = _attr1;
		record.attr2 = _attr2;
		record.attr3 = _attr3;
		record.attr4 = _attr4;
		record.attr5 = _attr5;
		record.minAttr1 = _minAttr1;
		record.minAttr2 = _minAttr2;
		record.minAttr3 = _minAttr3;
		record.minAttr4 = _minAttr4;
		record.number = _number;
		record.jockeycolor = _jockeycolor;
		record.horsecolor = _horsecolor;
		record.jockeyskin = _jockeyskin;
		record.mane = _mane;
		record.tail = _tail;
		record.breed = _breed;
		record.tier = _tier;
		// Written by name, such as "ADULT", which ReadRecord parses back.
		record.lifeStage = _lifeStage.ToString();
		record.bornDate = RecordUtils.Serialize(_bornDate);
		record.adultDate = RecordUtils.Serialize(_adultDate);
		record.completedSecretTrainingOne = _completedSecretTrainingOne;
		record.completedSecretTrainingTwo = _completedSecretTrainingTwo;
		record.totalTrainingSessions = _totalTrainingSessions;
		record.hybridtextureone = _hybridtextureone;
		record.hybridtexturetwo = _hybridtexturetwo;
		// Written as a string, which ReadRecord turns back with TTUtils.StringToColor.
		record.hybridcolormodstring = TTUtils.ColorToRGBAString(_hybridColorMod);
		record.hybridblendamount = _hybridblendamount;
		// A copy, so later upgrades on this horse do not change a record already made.
		record.upgradeLevelIndexes = new Dictionary<string, int>(_upgradeLevelIndexes);
		// The stats record takes the value computed from the current attributes and earnings.
		record.stats = stats.GenerateRecord(GetHorseValue());
		return record;
	}

	// the current values are the defaults for anything the record lacks
	public void ReadRecord(HorseRecord record)
	{
		// A null record leaves the horse as it was, its maxima included.
		if (record == null)
		{
			return;
		}

		// Only the backing fields are written, so loading calls no SetDirty.
		_name = RecordUtils.GetValueOrDefault(record.name, _name);
		_jockeyname = RecordUtils.GetValueOrDefault(record.jockeyname, _jockeyname);
		_attr1 = RecordUtils.GetValueOrDefault(record.attr1, _attr1);
		_attr2 = RecordUtils.GetValueOrDefault(record.attr2, _attr2);
		_attr3 = RecordUtils.GetValueOrDefault(record.attr3, _attr3);
		_attr4 = RecordUtils.GetValueOrDefault(record.attr4, _attr4);
		_attr5 = RecordUtils.GetValueOrDefault(record.attr5, _attr5);
		_minAttr1 = RecordUtils.GetValueOrDefault(record.minAttr1, _minAttr1);
		_minAttr2 = RecordUtils.GetValueOrDefault(record.minAttr2, _minAttr2);
		_minAttr3 = RecordUtils.GetValueOrDefault(record.minAttr3, _minAttr3);
		_minAttr4 = RecordUtils.GetValueOrDefault(record.minAttr4, _minAttr4);
		_number = RecordUtils.GetValueOrDefault(record.number, _number);
		_jockeycolor = RecordUtils.GetValueOrDefault(record.jockeycolor, _jockeycolor);
		_horsecolor = RecordUtils.GetValueOrDefault(record.horsecolor, _horsecolor);
		_jockeyskin = RecordUtils.GetValueOrDefault(record.jockeyskin, _jockeyskin);
		_mane = RecordUtils.GetValueOrDefault(record.mane, _mane);
		_tail = RecordUtils.GetValueOrDefault(record.tail, _tail);
		_breed = RecordUtils.GetValueOrDefault(record.breed, _breed);
		_tier = RecordUtils.GetValueOrDefault(record.tier, _tier);

		LifeStage stage;
		// Enum.TryParse also accepts numeric strings such as "7", which parse to values outside
		// the enum, and IsDefined turns those away. A null, unknown or out-of-range stage logs a
		// warning and keeps the current stage, which for a new Horse depends on its tier.
		if (record.lifeStage != null && Enum.TryParse(record.lifeStage, out stage) && Enum.IsDefined(typeof(LifeStage), stage))
		{
			_lifeStage = stage;
		}
		else
		{
			Logger.Warning("Horse: unknown life stage '" + record.lifeStage + "' for tier " + _tier + ", keeping " + _lifeStage);
		}

		_bornDate = RecordUtils.GetValueOrDefault(record.bornDate, _bornDate);
		_adultDate = RecordUtils.GetValueOrDefault(record.adultDate, _adultDate);
		_completedSecretTrainingOne = RecordUtils.GetValueOrDefault(record.completedSecretTrainingOne, _completedSecretTrainingOne);
		_completedSecretTrainingTwo = RecordUtils.GetValueOrDefault(record.completedSecretTrainingTwo, _completedSecretTrainingTwo);
		_totalTrainingSessions = RecordUtils.GetValueOrDefault(record.totalTrainingSessions, _totalTrainingSessions);
		_hybridtextureone = RecordUtils.GetValueOrDefault(record.hybridtextureone, _hybridtextureone);
		_hybridtexturetwo = RecordUtils.GetValueOrDefault(record.hybridtexturetwo, _hybridtexturetwo);
		// With no string the current tint stays.
		if (record.hybridcolormodstring != null)
		{
			_hybridColorMod = TTUtils.StringToColor(record.hybridcolormodstring);
		}
		_hybridblendamount = RecordUtils.GetValueOrDefault(record.hybridblendamount, _hybridblendamount);

		// When present, the saved levels replace the whole table as a copy; when absent, the
		// current table stays.
		if (record.upgradeLevelIndexes != null)
		{
			_upgradeLevelIndexes = new Dictionary<string, int>(record.upgradeLevelIndexes);
		}

		// Reads into the stats object the constructor made.
		stats.ReadRecord(record.stats);

		// The loaded attributes and floors may differ from the constructor's, and the ceilings are
		// not saved, so they are rebuilt last, after every field is read.
		ComputeMaxAttributeValues();
	}
}
