// Horse bucks go by four names in the callers; they are one value.
public enum CollectibleType
{
	Standard,
	Cash = Standard,
	Gold = Standard,
	Unit = Standard,
	Premium,
	Seasonal,
	HorseSkin
}
