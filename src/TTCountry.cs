/*
 * Maps CountryEnum values to sprite names and to championship region indexes, and maps region
 * indexes back to countries. All three methods are plain switch statements with no shared state.
 * The two index methods are inverses for the ten mapped countries: Germany gives 9, and 9 gives
 * Germany.
 */
using UnityEngine;

public static class TTCountry 
{
    public static string GetSpriteNameFromCountry(CountryEnum country)
    {
        // Countries without a case get an empty sprite name. UnitedKingdom and UnitedArabEmirates
        // map to the short names UK and UAE rather than their enum names.
        string str = string.Empty;
        switch (country)
        {
            case CountryEnum.UnitedKingdom:
                str = "UK";
                break;
            case CountryEnum.Ireland:
                str = "Ireland";
                break;
            case CountryEnum.France:
                str = "France";
                break;
            case CountryEnum.HongKong:
                str = "HongKong";
                break;
            case CountryEnum.Japan:
                str = "Japan";
                break;
            case CountryEnum.Canada:
                str = "Canada";
                break;
            case CountryEnum.Australia:
                str = "Australia";
                break;
            case CountryEnum.USA:
                str = "USA";
                break;
            case CountryEnum.UnitedArabEmirates:
                str = "UAE";
                break;
			case CountryEnum.Germany:
				str = "Germany";
				break;
            default:
                break;
        }
        return str;
    }
	/// <summary>
	/// Indexes run from 1 to 10 in this order; GetCountryFromRegion must list the same pairs for
	/// the round trip to hold.
	/// </summary>
	public static int GetChampionshipRegionIndex(CountryEnum country)
    {
        // 999 marks a country that has no championship region.
        int idx = 999;
        switch(country)
        {
            case CountryEnum.USA:
                idx = 1;
                break;
            case CountryEnum.UnitedKingdom:
                idx = 2;
                break;
            case CountryEnum.Ireland:
                idx = 3;
                break;
            case CountryEnum.France:
                idx = 4;
                break;
            case CountryEnum.HongKong:
                idx = 5;
                break;
            case CountryEnum.Japan:
                idx = 6;
                break;
            case CountryEnum.Canada:
                idx = 7;
                break;
            case CountryEnum.Australia:
                idx = 8;
                break;
            case CountryEnum.Germany:
                idx = 9;
                break;
            case CountryEnum.UnitedArabEmirates:
                idx = 10;
                break;
            default:
                break;
        }
        return idx;
    }

    /// <summary>
    /// Any index outside 1 to 10, including 999, falls back to USA. An unmapped country read back
    /// through this method therefore comes out as USA.
    /// </summary>
    public static CountryEnum GetCountryFromRegion(int Idx)
    {
        CountryEnum ret = CountryEnum.USA;
        switch(Idx)
        {
            case 1:
                ret = CountryEnum.USA;
                break;
            case 2:
                ret = CountryEnum.UnitedKingdom;
                break;
            case 3:
                ret = CountryEnum.Ireland;
                break;
            case 4:
                ret = CountryEnum.France;
                break;
            case 5:
                ret = CountryEnum.HongKong;
                break;
            case 6:
                ret = CountryEnum.Japan;
                break;
            case 7:
                ret = CountryEnum.Canada;
                break;
            case 8:
                ret = CountryEnum.Australia;
                break;
            case 9:
                ret = CountryEnum.Germany;
                break;
            case 10:
                ret = CountryEnum.UnitedArabEmirates;
                break;
            default:
                break;
        }
        return ret;
    }
}
