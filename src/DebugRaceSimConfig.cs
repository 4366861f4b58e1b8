/// <summary>
/// One debug race setup: two horses, whip and start timing values, a label and a tier.
/// </summary>
public class DebugRaceSimConfig
{
	public Horse UserHorse;
	public Horse CPUHorse;
	public float DelayBetweenWhips;
	public float WhipDistFromPerfect;
	public float StartError;
	public int SimCount;
	public string FriendlyName;
	public int Tier;
}
