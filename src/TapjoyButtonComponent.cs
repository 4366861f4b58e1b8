using UnityEngine;

// The store page's button to the offer wall of its currency.
public class TapjoyButtonComponent : MonoBehaviour
{
	private TTStoreItemTag _category;

	public void Initialize(TTStoreItemTag category)
	{
		_category = category;
		// The object gets a fixed name, whatever its prefab was called.
		gameObject.name = "TapjoyButton";
	}

	void OnClick()
	{
		AudioManager.instance.PlayButtonSound();
		// Every category but cash, energy and hud included, opens the premium wall.
		if (_category == TTStoreItemTag.cash)
		{
			TTOfferWallManager.Instance.ShowCashOfferWall();
		}
		else
		{
			TTOfferWallManager.Instance.ShowPremiumOfferWall();
		}
	}
}
