/// <summary>
/// Version string and build number; the rating prompt keys on the version.
/// </summary>
public static class CurrentBundleVersion
{
	public static string version = "1.0.0";
	public static int buildNumber = 1;
}
