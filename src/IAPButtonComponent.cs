/*
 * Fills one store entry from a TTStoreItem. Initialize writes the title, the contents lines, the
 * localized price and the sprite, sets the badges, and hides the overlay and glint. It also keeps
 * the item so that a tap can later pass it on to the purchase confirmation. Initialize must run
 * before any click.
 */
using UnityEngine;

// One store item on the store page: its title, contents and price; a tap buys it.
public class IAPButtonComponent : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel AmountLabel;
	public UILabel PriceLabel;
	public UISprite ItemSprite;
	public GameObject MostPopularBadge;
	public GameObject GreatDealBadge;
	public GameObject BestValueBadge;
	public GameObject SpecialOverlay;
	public GameObject Glint;

	private TTStoreItem _item;

	public void Initialize(TTStoreItem item, UIScrollView scrollView)
	{
		_item = item;
		gameObject.name = item.storeItemId;

		TitleLabel.text = item.LocalizedTitle;
		// Each positive amount adds one line ending in a newline, and TrimEnd drops the last
		// newline. For example, premium 1200, cash 0 and energy 5 give a horseshoes line and an
		// energy line with nothing after them.
		AmountLabel.text = (Amount(item.premium, "HORSESHOES") + Amount(item.cash, "HORSE BUCKS") + Amount(item.energy, "ENERGY")).TrimEnd();
		PriceLabel.text = TTIAPManager.Instance.GetLocalizedPriceString(item.productId);
		ItemSprite.spriteName = item.sprite;

		MostPopularBadge.SetActive(item.mostPopular);
		GreatDealBadge.SetActive(item.greatDeal);
		BestValueBadge.SetActive(item.bestValue);
		SpecialOverlay.SetActive(false);
		Glint.SetActive(false);
	}

	// One line of what the item gives, or nothing
	private static string Amount(int amount, string key)
	{
		// An amount of zero or less gives an empty string. The "#,0" format groups thousands in
		// the current culture, so 12500 shows as 12,500 in English.
		return amount > 0 ? amount.ToString("#,0") + " " + iLoc.T(key) + "\n" : string.Empty;
	}

	public void PlayIAPGlintAnimation()
	{
		Glint.SetActive(true);
		UIUtils.PunchScale(Glint);
	}

	public void ShowSpecialOverlay()
	{
		SpecialOverlay.SetActive(true);
	}

	void OnClick()
	{
		AudioManager.instance.PlayButtonSound();
		// _item stays null until Initialize has run.
		ResourceManager.Instance.ConfirmPurchase(_item, null);
	}
}
