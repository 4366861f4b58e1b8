/// <summary>
/// Tags that choose a store page; hud and interstitial mark bundles.
/// </summary>
public enum TTStoreItemTag
{
	energy,
	interstitial,
	cash,
	premium,
	hud,
	limited_bundle,
	spin,
	targeted_bundle
}
