// Stand-in for the PreciseLocale plug-in: the device locale is the current culture.
using System;
using System.Globalization;

public static class PreciseLocale
{
	static CultureInfo Culture { get { return CultureInfo.CurrentCulture; } }

	static RegionInfo Region()
	{
		try { return Culture.Name.Length == 0 ? null : new RegionInfo(Culture.Name); }
		catch (ArgumentException) { return null; }
	}

	public static string GetLanguageID() { return Culture.Name.Replace('-', '_'); }

	public static string GetLanguage() { return Culture.Name.Length == 0 ? "" : Culture.TwoLetterISOLanguageName; }

	public static string GetRegion() { return Region()?.TwoLetterISORegionName ?? ""; }

	public static string GetCurrencyCode() { return Region()?.ISOCurrencySymbol ?? ""; }

	public static string GetCurrencySymbol() { return Region()?.CurrencySymbol ?? ""; }
}
