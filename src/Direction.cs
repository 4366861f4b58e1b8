/// <summary>
/// A direction enum with one value, Center, equal to 0.
/// </summary>
public enum Direction
{
	Center
}
