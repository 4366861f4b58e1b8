/*
 * Describes one store offer read from JSON through Newtonsoft attributes, plus fields filled at
 * runtime such as textures and expiry. HasTag checks the tag list first, then compares the
 * lowercased tag name with category. LocalizedTitle prefers a server-sent title for the current
 * language and otherwise looks up title in the localization table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Store item.
/// </summary>
public class TTStoreItem
{
	public string category = null; // Category.  Can be used as tag.

    /// <summary>
    /// Required.Always makes deserialization throw when the key is missing or null, so a store
    /// entry lacking any of these fields fails to load.
    /// </summary>
    [JsonProperty(Required=Required.Always)]
	public string productId;
    [JsonProperty(Required=Required.Always)]
	public int premium;
    [JsonProperty(Required=Required.Always)]
	public int cash;
    [JsonProperty(Required=Required.Always)]
	public int energy;
    [JsonProperty(Required=Required.Always)]
	public int costUsd;
    [JsonProperty(Required=Required.Always)]
	public string title;
	
    /// <summary>
    /// Required.Default lets the key be absent; a missing key keeps the field's default value (null
    /// or false).
    /// </summary>
    [JsonProperty(Required=Required.Default)]
	public string description;
    [JsonProperty(Required=Required.Always)]
	public string sprite;
    [JsonProperty(Required = Required.Default)]
	public bool mostPopular;
    [JsonProperty(Required = Required.Default)]
    public bool greatDeal;
    [JsonProperty(Required = Required.Default)]
    public bool bestValue;

	public string imageUrlPath;
	public string expirationDate;
	public int? expirationTimeSecs;
	public TTDateTime actualExpirationDate;
	public List<TTStoreItemTag> tags;
	public bool singlePurchaseOnly;
	public bool showDynamicDiscount;
	public bool showDynamicRewards;
	public Dictionary<string, string> localizedTitles;
	public int? spins;
	public string storeItemId;

	public Texture2D InterstitialTexture, HudTexture, StoreItemTexture;

	public bool HasTag(TTStoreItemTag tagToFind)
	{
		bool found = false;

		if (tags != null && tags.Count > 0)
		{
			foreach (TTStoreItemTag tag in tags)
			{
				if (tagToFind == tag)
				{
					found = true;
					break;
				}
			}
		}

		// category acts as a fallback tag. Example: a tag whose name is Sale matches category
		// "sale" but not "Sale". A null category never matches.
		if (found == false && category == tagToFind.ToString().ToLower())
		{
			found = true;
		}

		return found;
	}

	public string LocalizedTitle
	{
		get
		{
			string localizedTitle = string.Empty;
			// The key is the lowercased name of the current language, so server-sent keys must
			// also be lowercase to match.
			string currentLanguage = iLoc.Instance.CurLanguage.ToString().ToLower();

			if (localizedTitles != null && localizedTitles.ContainsKey(currentLanguage))
			{ // If the title was sent from the server
				localizedTitle = localizedTitles[currentLanguage];
			}
			else if (!string.IsNullOrEmpty(title))
			{ // Otherwise attempt to get the title from our localization file.
				// Note that the server doesn't provide titles for gold packs.
				localizedTitle = iLoc.T(title);
			}

			return localizedTitle;
		}
	}
}
