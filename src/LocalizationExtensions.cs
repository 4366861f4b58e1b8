// "key".T(): the text of a localization key.
public static class LocalizationExtensions
{
	public static LocalizedString T(this string key)
	{
		return iLoc.T(key);
	}
}
