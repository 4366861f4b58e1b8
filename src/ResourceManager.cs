/*
 * Keeps the player's cash, premium, energy and race crowns in UserDataManager's user data, and
 * runs store purchases from confirmation to payment. Deductions, and energy and crown additions,
 * are clamped to what the balance allows, and the amount actually moved is reported to analytics
 * only when a category is given. A purchase goes through ConfirmPurchase, then an optional
 * YES/CANCEL popup, then TTIAPManager.AttemptPurchase, whose callbacks grant the contents and
 * raise OnPurchaseFinished. The item in flight is kept in _pendingPurchase between those steps.
 */
using UnityEngine;
using System;

// Every change of the player's cash, horseshoes, energy and crowns, and the purchases of store items.
public class ResourceManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so callers reach the instance that ran Awake last; it is null before any Awake
	/// has run.
	/// </summary>
	public static ResourceManager Instance;

	/// <summary>
	/// Raised once per finished attempt with the item and whether it was paid; the item can be null
	/// when a failure happens with nothing pending.
	/// </summary>
	public static event Action<TTStoreItem, bool> OnPurchaseFinished;

	// Analytics categories of the resource events
	public static class Category
	{
		/// <summary>
		/// Passing one of these as the category makes a change tracked; an empty category skips
		/// analytics.
		/// </summary>
		public const string ADS = "ADS";
		public const string Breeding = "Breeding";
		public const string DailyBonus = "DailyBonus";
		public const string EnergyTimer = "EnergyTimer";
		public const string Gift = "Gift";
		public const string IAP = "IAP";
		public const string Leaderboard = "Leaderboard";
		public const string OfferWall = "OfferWall";
		public const string RaceCost = "RaceCost";
		public const string RaceReward = "RaceReward";
		public const string RaceCrowns = "RaceCrowns";
	}

	/// <summary>
	/// AddEnergy never raises energy above this, and RefillEnergy asks for this much, which the cap
	/// trims to what is missing.
	/// </summary>
	private const int MAX_ENERGY = 10;

	/// <summary>
	/// Holds the item between ConfirmPurchase and the store's answer; calling ConfirmPurchase again
	/// before that answer replaces it.
	/// </summary>
	private TTStoreItem _pendingPurchase;
	private Action _onDeclinePurchase;

	void Awake()
	{
		Instance = this;
	}

	#region Cash
	public void AddCash(int amount, string category = "", string id = "")
	{
		// Zero and negative amounts are rejected, so a negative value cannot be used to take cash
		// away.
		if (amount <= 0)
		{
			Logger.Warning("[ResourceManager] AddCash ignored amount " + amount);
			return;
		}
		User user = UserDataManager.Instance.userData;
		// Adding in long avoids uint wraparound: cash 4294967290 plus 10 gives 4294967300, which
		// is capped at uint.MaxValue.
		long total = (long)user.cash + amount;
		user.cash = total > uint.MaxValue ? uint.MaxValue : (uint)total;
		TrackResource("source", "cash", amount, category, id);
	}

	public void DeductCash(int amount, string category, string id)
	{
		if (amount <= 0)
		{
			Logger.Warning("[ResourceManager] DeductCash ignored amount " + amount);
			return;
		}
		User user = UserDataManager.Instance.userData;
		// Overdrawing is clamped: with 30 cash, deducting 50 takes 30, tracks 30 and leaves 0.
		if (user.cash < amount)
		{
			Logger.Warning("[ResourceManager] DeductCash " + amount + " with only " + user.cash + " cash");
			amount = (int)user.cash;
		}
		user.cash = user.cash - (uint)amount;
		TrackResource("sink", "cash", amount, category, id);
	}
	#endregion

	#region Premium
	public void AddPremium(int amount, string category = "", string id = "")
	{
		if (amount <= 0)
		{
			Logger.Warning("[ResourceManager] AddPremium ignored amount " + amount);
			return;
		}
		User user = UserDataManager.Instance.userData;
		user.premium = user.premium + amount;
		TrackResource("source", "premium", amount, category, id);
	}

	public void DeductPremium(int amount, string category, string id)
	{
		if (amount <= 0)
		{
			Logger.Warning("[ResourceManager] DeductPremium ignored amount " + amount);
			return;
		}
		User user = UserDataManager.Instance.userData;
		if (user.premium < amount)
		{
			Logger.Warning("[ResourceManager] DeductPremium " + amount + " with only " + user.premium + " premium");
			// Mathf.Max keeps the deducted amount from going negative when premium itself is
			// already below zero.
			amount = Mathf.Max(user.premium, 0);
		}
		user.premium = user.premium - amount;
		TrackResource("sink", "premium", amount, category, id);
	}
	#endregion

	#region Energy
	public void AddEnergy(int amount, string category, string id)
	{
		User user = UserDataManager.Instance.userData;
		// Only the room below MAX_ENERGY is added: energy 7 plus 5 adds 3. A full bar or a
		// negative amount makes added zero or less, so nothing changes and nothing is tracked.
		int added = Mathf.Min(amount, MAX_ENERGY - user.energy);
		if (added <= 0)
		{
			return;
		}
		user.energy = user.energy + added;
		TrackResource("source", "energy", added, category, id);
	}

	public void RefillEnergy(string category, string id)
	{
		AddEnergy(MAX_ENERGY, category, id);
	}

	public void DeductEnergy(int amount, string category = "", string id = "")
	{
		User user = UserDataManager.Instance.userData;
		// Takes what there is: with energy 2, deducting 5 removes 2. With no energy left it only
		// logs a warning.
		int deducted = Mathf.Min(amount, user.energy);
		if (deducted <= 0)
		{
			Logger.Warning("[ResourceManager] DeductEnergy " + amount + " with " + user.energy + " energy");
			return;
		}
		user.energy = user.energy - deducted;
		TrackResource("sink", "energy", deducted, category, id);
	}
	#endregion

	#region Crowns
	public void AddCrowns(int amount, string category)
	{
		User user = UserDataManager.Instance.userData;
		// Capped the same way as energy, against MysteryBoxManager.MAX_CROWNS; crown gains are
		// tracked with an empty id.
		int added = Mathf.Min(amount, MysteryBoxManager.MAX_CROWNS - user.raceCrowns);
		if (added <= 0)
		{
			return;
		}
		user.raceCrowns = user.raceCrowns + added;
		TrackResource("source", "crowns", added, category, string.Empty);
	}
	#endregion

	#region Purchases
	// Asks the player to confirm when the remote purchase behaviour says so, then buys the item from the store.
	// Its contents are granted only when the store reports it paid; OnPurchaseFinished is raised either way.
	public void ConfirmPurchase(TTStoreItem item, Action onDecline)
	{
		// With no item or no store manager the attempt fails at once through OnPurchaseFailure,
		// which shows the failure popup and raises OnPurchaseFinished with false. The decline
		// callback is dropped so it cannot fire later.
		if (item == null || TTIAPManager.Instance == null)
		{
			Logger.Error("[ResourceManager] ConfirmPurchase: " + (item == null ? "no store item" : "no TTIAPManager"));
			_pendingPurchase = item;
			_onDeclinePurchase = null;
			OnPurchaseFailure("Purchasing invalid item... Please try again...");
			return;
		}

		_pendingPurchase = item;
		_onDeclinePurchase = onDecline;

		TTPurchaseBehaviour behaviour = TTRuntime.Instance != null ? TTRuntime.Instance.PurchaseBehaviour : null;
		// The popup buttons call back by method name on this game object, so OnPurchaseConfirmed
		// and OnPurchaseDeclined must keep those names. Without a purchase behaviour, or with
		// confirmation off, buying starts straight away.
		if (behaviour != null && behaviour.confirm_purchases)
		{
			PopupButton yesButton = new PopupButton("YES", gameObject, "OnPurchaseConfirmed");
			PopupButton noButton = new PopupButton("CANCEL", gameObject, "OnPurchaseDeclined");
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupConfirmPurchase", new iLocHash("item", item.LocalizedTitle, "price", TTIAPManager.Instance.GetLocalizedPriceString(item.productId))), yesButton, noButton);
		}
		else
		{
			OnPurchaseConfirmed();
		}
	}

	private void OnPurchaseConfirmed()
	{
		// Ignores a YES that arrives after the pending purchase has already been cleared.
		if (_pendingPurchase == null)
		{
			return;
		}
		Logger.Info("[ResourceManager] Purchasing " + _pendingPurchase.storeItemId, "cyan");
		// Once the store has been asked, a later CANCEL can no longer run the decline callback.
		_onDeclinePurchase = null;
		TTIAPManager.Instance.AttemptPurchase(_pendingPurchase, OnPurchaseSuccess, OnPurchaseFailure);
	}

	private void OnPurchaseDeclined()
	{
		Logger.Info("[ResourceManager] Purchase declined", "cyan");
		// State is cleared before the callback runs, so a callback that starts a new purchase
		// keeps its own pending item.
		Action onDecline = _onDeclinePurchase;
		_pendingPurchase = null;
		_onDeclinePurchase = null;
		if (onDecline != null)
		{
			onDecline();
		}
	}

	private void OnPurchaseSuccess(TTStoreItem item)
	{
		Logger.Info("[ResourceManager] Purchase paid: " + item.storeItemId, "cyan");
		User user = UserDataManager.Instance.userData;
		// Contents go through the Add methods with the IAP category, so they are tracked and
		// clamped; purchased energy above MAX_ENERGY is not added.
		if (item.cash > 0)
		{
			AddCash(item.cash, Category.IAP, item.storeItemId);
			user.totalCashPurchased = user.totalCashPurchased + item.cash;
		}
		if (item.premium > 0)
		{
			AddPremium(item.premium, Category.IAP, item.storeItemId);
			user.totalPremiumPurchased = user.totalPremiumPurchased + item.premium;
		}
		if (item.energy > 0)
		{
			AddEnergy(item.energy, Category.IAP, item.storeItemId);
			user.isFirstTimeEnergyBundleAvailable = false;
		}
		// Keeps the largest single item cost the player has paid.
		if (item.costUsd > user.highestIAPSpend)
		{
			user.highestIAPSpend = item.costUsd;
		}
		if (TTBundleManager.Instance != null)
		{
			TTBundleManager.Instance.OnBundlePurchased(item);
		}

		// The caller compares the item with the one it asked for, which data downloaded meanwhile may have replaced
		TTStoreItem finished = item;
		if (_pendingPurchase != null && _pendingPurchase.storeItemId == item.storeItemId)
		{
			finished = _pendingPurchase;
		}
		_pendingPurchase = null;
		RaisePurchaseFinished(finished, true);
	}

	private void OnPurchaseFailure(string reason)
	{
		Logger.Warning("[ResourceManager] Purchase failed: " + reason);
		// Can be null when the failure came from ConfirmPurchase without an item, or when nothing
		// was pending.
		TTStoreItem failed = _pendingPurchase;
		_pendingPurchase = null;

		PopupButton okButton = new PopupButton("OKAY", gameObject);
		ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupPurchaseFail") + " " + reason, okButton);

		RaisePurchaseFinished(failed, false);
	}

	private void RaisePurchaseFinished(TTStoreItem item, bool wasSuccess)
	{
		if (OnPurchaseFinished != null)
		{
			OnPurchaseFinished(item, wasSuccess);
		}
	}
	#endregion

	private void TrackResource(string flowType, string currency, int amount, string category, string id)
	{
		// Nothing is tracked when the category is empty or null, as with the default arguments of
		// AddCash, AddPremium and DeductEnergy, or when no analytics manager exists.
		if (!string.IsNullOrEmpty(category) && TTAnalyticsManager.Instance != null)
		{
			TTAnalyticsManager.Instance.TrackResourceEvent(flowType, currency, amount, category, id);
		}
	}
}
