/// <summary>
/// Sorts an event as general information, an in-app purchase or a race.
/// </summary>
public enum TTAMEventType
{
	Info,
	IAP,
	Race
}
