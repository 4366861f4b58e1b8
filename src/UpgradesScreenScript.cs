/*
 * Refresh runs every second from Start and again after a purchase. It writes the active horse's
 * four attributes and gives each category's row its next level and price, or a note that the
 * category is maxed or in progress. OnUpgradeSelected takes the category from a row object's name
 * and checks, in order, that an upgrade is left and not running, the one-at-a-time rule, and then
 * cash and premium funds. Only when all pass are the costs deducted and the timed upgrade begun.
 */
using UnityEngine;

// The active horse's upgrades: one row per category (the children of UpgradeContainer, named "Upgrade<category>"), each
// offering the next level for its price; an upgrade takes its time, then raises the horse's attribute.
public class UpgradesScreenScript : MonoBehaviour
{
	public UILabel HorseStatsLabel;
	public GameObject UpgradeContainer;

	void Start()
	{
		InvokeRepeating("Refresh", 0f, 1f);
	}

	private void Refresh()
	{
		Horse horse = UserHorseManager.GetActiveHorse();
		HorseStatsLabel.text = string.Format("{0} {1}  {2} {3}  {4} {5}  {6} {7}",
			iLoc.T("Speed"), horse.attr1.ToString("N0"), iLoc.T("Acceleration"), horse.attr2.ToString("N0"),
			iLoc.T("Stamina"), horse.attr3.ToString("N0"), iLoc.T("Finish"), horse.attr4.ToString("N0"));

		foreach (string category in UpgradeManager.Instance.GetUpgradesList(horse.tier))
		{
			// Categories without a matching child row are skipped, so the list may name more
			// categories than the screen shows.
			Transform row = UpgradeContainer.transform.Find("Upgrade" + category);
			if (row == null)
			{
				continue;
			}
			row.GetComponent<UILabel>().text = GetRowText(horse.tier, category);
		}
	}

	private string GetRowText(int tier, string category)
	{
		Upgrade upgrade = UpgradeManager.Instance.GetNextUpgrade(tier, category);
		if (upgrade == null)
		{
			return iLoc.T("lblUpgradeMaxed");
		}

		string text = iLoc.T(upgrade.name) + " " + iLoc.T("lblLevel") + " " + upgrade.level + ": ";
		if (UpgradeManager.IsUpgradeInProgress(tier, category))
		{
			return text + iLoc.T("lblUpgradeInProgress");
		}
		// A price in horseshoes is shown instead of any cash price, even when the upgrade costs
		// both.
		if (upgrade.cost_premium > 0)
		{
			return text + upgrade.cost_premium.ToString("#,0") + " " + iLoc.T("HORSESHOES");
		}
		return text + upgrade.cost_cash.ToString("#,0") + " " + iLoc.T("HORSE BUCKS");
	}

	public void OnUpgradeSelected(GameObject row)
	{
		Horse horse = UserHorseManager.GetActiveHorse();
		// For a row named "UpgradeSpeed" this gives "Speed", the same category that Refresh used
		// to find the row.
		string category = row.name.Replace("Upgrade", string.Empty);
		Upgrade upgrade = UpgradeManager.Instance.GetNextUpgrade(horse.tier, category);
		if (upgrade == null || UpgradeManager.IsUpgradeInProgress(horse.tier, category))
		{
			return;
		}
		if (TTRuntime.Instance.Variables.oneUpgradeAtATime && TimedUpgradeManager.Instance.AreAnyUpgradesInProgress())
		{
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("upgradeOneAtATime"), new PopupButton("OKAY", gameObject));
			return;
		}

		User user = UserDataManager.Instance.userData;
		// Both balances are checked before anything is deducted, so a shortfall in either currency
		// charges nothing.
		if (user.cash < upgrade.cost_cash)
		{
			ScreenManager.Instance.CreatePopup(iLoc.T("upgradeNotEnoughCash"), iLoc.T("upgradeNotEnoughBucks"), true, new PopupButton("GO TO SHOP", gameObject, "GoToCashShop"));
			return;
		}
		if (user.premium < upgrade.cost_premium)
		{
			ScreenManager.Instance.CreatePopup(iLoc.T("upgradeNeedHorseshoes"), iLoc.T("upgradeNotEnoughShoes"), true, new PopupButton("GO TO SHOP", gameObject, "GoToPremiumShop"));
			return;
		}

		// Each nonzero cost is charged. The analytics label joins name and level, so "Speed" at
		// level 3 gives "Speed3".
		if (upgrade.cost_cash > 0)
		{
			ResourceManager.Instance.DeductCash(upgrade.cost_cash, "Upgrade", upgrade.name + upgrade.level);
		}
		if (upgrade.cost_premium > 0)
		{
			ResourceManager.Instance.DeductPremium(upgrade.cost_premium, "Upgrade", upgrade.name + upgrade.level);
		}
		HUDScript.Instance.DoHUDUpdate();
		TimedUpgradeManager.Instance.BeginUpgrade(upgrade);
		// This redraws the rows now rather than at the next one-second tick.
		Refresh();
	}

	public void GoToCashShop()
	{
		ScreenManager.Instance.ShowBuyCashScreen();
	}

	public void GoToPremiumShop()
	{
		ScreenManager.Instance.ShowBuyPremiumScreen();
	}
}
