/// <summary>
/// Five collectible classes, Basic through Legendary, valued 0 to 4.
/// </summary>
public enum CollectibleClass
{
	Basic,
	Silver,
	Gold,
	Platinum,
	Legendary
}
