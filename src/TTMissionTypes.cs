/// <summary>
/// Mission type strings compared against Mission.type; RaceType.IsStringRaceType accepts all five.
/// </summary>
public static class TTMissionTypes
{
	public const string circuit = "circuit";
	public const string major = "major";
	public const string championship = "championship";
	public const string onlinestakes = "onlinestakes";
	public const string ftue = "ftue";
}
