/*
 * Holds one horse's race record: starts, placings, earnings, best sprint and full-race times, and
 * major and championship wins. Every setter stores the value and calls
 * PersistentData.SetDirty(false), while the constructor writes the fields directly. GenerateRecord
 * copies the fields into a HorseStatsRecord together with a horse value the caller passes, and
 * ReadRecord loads one back.
 */
using PhotoFinish.Storage;

public class HorseStats
{
	private int _starts;
	private int _firsts;
	private int _seconds;
	private int _thirds;
	private int _totalEarnings;
	private float _fastestSprint;
	private float _fastestFull;
	private int _majorRacesWon;
	private int _championshipRacesWon;



	public HorseStats()
	{
		_starts = 0;
		_firsts = 0;
		_seconds = 0;
		_thirds = 0;
		_totalEarnings = 0;
		// The best times start at 999, not 0, so an unraced horse never shows a best time of zero.
		_fastestSprint = 999f;
		_fastestFull = 999f;
		_majorRacesWon = 0;
		_championshipRacesWon = 0;
	}

	public int starts
	{
		get { return _starts; }
		set
		{
			_starts = value;
			PersistentData.SetDirty(false);
		}
	}

	public int firsts
	{
		get { return _firsts; }
		set
		{
			_firsts = value;
			PersistentData.SetDirty(false);
		}
	}

	public int seconds
	{
		get { return _seconds; }
		set
		{
			_seconds = value;
			PersistentData.SetDirty(false);
		}
	}

	public int thirds
	{
		get { return _thirds; }
		set
		{
			_thirds = value;
			PersistentData.SetDirty(false);
		}
	}

	public int totalEarnings
	{
		get { return _totalEarnings; }
		set
		{
			_totalEarnings = value;
			PersistentData.SetDirty(false);
		}
	}

	public float fastestSprint
	{
		get { return _fastestSprint; }
		set
		{
			_fastestSprint = value;
			PersistentData.SetDirty(false);
		}
	}

	public float fastestFull
	{
		get { return _fastestFull; }
		set
		{
			_fastestFull = value;
			PersistentData.SetDirty(false);
		}
	}

	public int majorRacesWon
	{
		get { return _majorRacesWon; }
		set
		{
			_majorRacesWon = value;
			PersistentData.SetDirty(false);
		}
	}

	public int championshipRacesWon
	{
		get { return _championshipRacesWon; }
		set
		{
			_championshipRacesWon = value;
			PersistentData.SetDirty(false);
		}
	}



	public HorseStatsRecord GenerateRecord(int horseValue)
	{
		HorseStatsRecord record = new HorseStatsRecord();
		record.starts = _starts;
		record.firsts = _firsts;
		record.seconds = _seconds;
		record.thirds = _thirds;
		record.totalEarnings = _totalEarnings;
		record.fastestSprint = _fastestSprint;
		record.fastestFull = _fastestFull;
		// horseValue is not kept in this class; it comes from the caller each time a record is
		// made.
		record.horseValue = horseValue;
		record.majorRacesWon = _majorRacesWon;
		record.championshipRacesWon = _championshipRacesWon;
		return record;
	}

	public void ReadRecord(HorseStatsRecord record)
	{
		// A null record leaves every field as it is.
		if (record == null)
		{
			return;
		}

		// Each field passes its current value as the fallback to RecordUtils.GetValueOrDefault;
		// the writes go to the fields, not the setters, so nothing is marked dirty, and the
		// record's horseValue is not read back.
		_starts = RecordUtils.GetValueOrDefault(record.starts, _starts);
		_firsts = RecordUtils.GetValueOrDefault(record.firsts, _firsts);
		_seconds = RecordUtils.GetValueOrDefault(record.seconds, _seconds);
		_thirds = RecordUtils.GetValueOrDefault(record.thirds, _thirds);
		_totalEarnings = RecordUtils.GetValueOrDefault(record.totalEarnings, _totalEarnings);
		_fastestSprint = RecordUtils.GetValueOrDefault(record.fastestSprint, _fastestSprint);
		_fastestFull = RecordUtils.GetValueOrDefault(record.fastestFull, _fastestFull);
		_majorRacesWon = RecordUtils.GetValueOrDefault(record.majorRacesWon, _majorRacesWon);
		_championshipRacesWon = RecordUtils.GetValueOrDefault(record.championshipRacesWon, _championshipRacesWon);
	}
}
