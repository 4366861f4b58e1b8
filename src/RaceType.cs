public static class RaceType
{
	public enum RaceWeather
	{
		CLEAR,
		SUNSET,
		RAINY
	}

	public enum RaceLength
	{
		SPRINT,
		FULL
	}

	// Cash bonuses earned in one race, on top of the mission's reward.
	public class RaceBonus
	{
		public uint Start;
		public uint Fame;
		public uint Finish;
		public uint Odds;
		public uint Wager;

		// The wager is settled on its own, so it is not part of the total.
		public uint GetTotal()
		{
			return Start + Fame + Finish + Odds;
		}
	}

	public static bool IsStringRaceType(string s)
	{
		switch (s)
		{
			case TTMissionTypes.circuit:
			case TTMissionTypes.major:
			case TTMissionTypes.championship:
			case TTMissionTypes.onlinestakes:
			case TTMissionTypes.ftue:
				return true;
			default:
				return false;
		}
	}
}
