/// <summary>
/// Rarity grades of premium horses, listed from the most common to the rarest.
/// </summary>
public enum PremiumHorseRarity
{
	VERY_COMMON,
	COMMON,
	UNCOMMON,
	SPECIAL,
	RARE,
	VERY_RARE,
	EPIC
}
