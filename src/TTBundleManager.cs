using UnityEngine;
using System.Collections.Generic;

// The bundle offers (store items tagged hud or interstitial) that the player can buy now.
public class TTBundleManager : MonoBehaviour
{
	public static TTBundleManager Instance;

	private const string BUNDLE_START_PREFIX = "bundle.start.";
	private const string BUNDLE_PURCHASED_PREFIX = "bundle.purchased.";

	void Awake()
	{
		Instance = this;
	}

	// The current instances held by TTStoreItemManager, so that callers may compare them by reference.
	public List<TTStoreItem> GetMyActiveBundles()
	{
		List<TTStoreItem> bundles = new List<TTStoreItem>();
		TTStoreItemManager storeManager = TTStoreItemManager.Instance;
		if (storeManager == null)
		{
			return bundles;
		}

		foreach (string productId in storeManager.GetAllProductIds())
		{
			TTStoreItem item = storeManager.GetTTStoreItemByProductId(productId);
			if (item == null || !(item.HasTag(TTStoreItemTag.hud) || item.HasTag(TTStoreItemTag.interstitial)))
			{
				continue;
			}

			if (item.singlePurchaseOnly && PlayerPrefs.GetInt(BUNDLE_PURCHASED_PREFIX + item.storeItemId, 0) != 0)
			{
				continue;
			}

			item.actualExpirationDate = GetExpirationDate(item);
			if (item.actualExpirationDate == null || item.actualExpirationDate > TTDateTime.Now)
			{
				bundles.Add(item);
			}
		}
		return bundles;
	}

	public void OnBundlePurchased(TTStoreItem item)
	{
		if (item != null && item.singlePurchaseOnly)
		{
			Logger.Info("[TTBundleManager] Single purchase bundle bought: " + item.storeItemId, "cyan");
			PlayerPrefs.SetInt(BUNDLE_PURCHASED_PREFIX + item.storeItemId, 1);
		}
	}

	// A fixed date wins; otherwise the offer lasts expirationTimeSecs from the first time the player was offered it.
	private TTDateTime GetExpirationDate(TTStoreItem item)
	{
		TTDateTime expiration = null;
		if (!string.IsNullOrEmpty(item.expirationDate) && TTDateTime.TryParse(item.expirationDate, out expiration))
		{
			return expiration;
		}

		if (item.expirationTimeSecs.HasValue)
		{
			string key = BUNDLE_START_PREFIX + item.storeItemId;
			if (!PlayerPrefs.HasKey(key))
			{
				PlayerPrefs.SetString(key, TTDateTime.Now.UnixTime.ToString());
			}

			long start;
			if (!long.TryParse(PlayerPrefs.GetString(key), out start))
			{
				start = TTDateTime.Now.UnixTime;
			}
			return TTDateTime.FromUnixTime(start).AddSeconds(item.expirationTimeSecs.Value);
		}

		if (!string.IsNullOrEmpty(item.expirationDate))
		{
			Logger.Warning("[TTBundleManager] Unreadable expirationDate '" + item.expirationDate + "' for " + item.storeItemId);
		}
		return null;
	}
}
