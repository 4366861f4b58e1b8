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
	private UIScrollView _scrollView;

	public void Initialize(TTStoreItem item, UIScrollView scrollView)
	{
		_item = item;
		_scrollView = scrollView;
		gameObject.name = item.storeItemId;

		TitleLabel.text = item.LocalizedTitle;
		AmountLabel.text = (item.premium > 0 ? item.premium : item.cash).ToString("#,0");
		PriceLabel.text = TTIAPManager.Instance.GetLocalizedPriceString(item.productId);
		ItemSprite.spriteName = item.sprite;

		MostPopularBadge.SetActive(item.mostPopular);
		GreatDealBadge.SetActive(item.greatDeal);
		BestValueBadge.SetActive(item.bestValue);
		SpecialOverlay.SetActive(false);
		Glint.SetActive(false);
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
		ResourceManager.Instance.ConfirmPurchase(_item, null);
	}
}
