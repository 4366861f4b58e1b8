/// <summary>
/// Ten country values, USA first at 0, UnitedArabEmirates last.
/// </summary>
public enum CountryEnum
{
	USA,
	UnitedKingdom,
	Ireland,
	France,
	HongKong,
	Japan,
	Canada,
	Australia,
	Germany,
	UnitedArabEmirates
}
