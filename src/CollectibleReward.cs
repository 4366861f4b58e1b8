/// <summary>
/// A reward of Amount units of one collectible Item.
/// </summary>
public class CollectibleReward
{
	public Collectible Item;
	public int Amount;
}
