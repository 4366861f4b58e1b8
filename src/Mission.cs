// One race of a region, read from MISSION_DATA.
public class Mission
{
	public string type;
	public int idx;
	public int region;
	public string objective;
	public uint reward;
	public int energycost;

	// Speed, Acceleration, Stamina, Finish and Form the race asks of the horse.
	public float req_attr1;
	public float req_attr2;
	public float req_attr3;
	public float req_attr4;
	public float req_attr5;

	// true: the requirements must be met to race; false: they are only recommended.
	public bool lockedreqs;

	public RaceType.RaceLength length;
	public RaceType.RaceWeather weather;

	// The bet placed on this race; null when there is none.
	public Wager wager;

	// What the bet pays back when the race is won: the stake and the winnings.
	public uint GetWagerWinnings()
	{
		if (wager == null)
		{
			return 0;
		}
		return wager.BetAmount + wager.WinAmount;
	}

	public string TruncatedTypeName()
	{
		if (string.IsNullOrEmpty(type))
		{
			return string.Empty;
		}
		return type.Substring(0, System.Math.Min(3, type.Length)).ToUpper();
	}
}
