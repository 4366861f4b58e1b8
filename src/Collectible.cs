/// <summary>
/// One collectible item: its type, sprite name and horse skin.
/// </summary>
public class Collectible
{
	public CollectibleType ItemType;
	public string SpriteName;
	public PremiumHorse HorseSkin;
}
