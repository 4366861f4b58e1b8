/*
 * Start shows the main camera, lets FoalManager grow up a foal that is ready, then calls Refresh
 * every second to rebuild the foal's name, its four attributes against their maxima and each
 * activity label. Button handlers receive the pressed button, whose name is the activity id.
 * Starting and instant-finishing pass the same two gates, CanTrain then ChargeActivityCost, before
 * FoalTrainingManager acts; claiming needs only a foal and a complete activity. Each successful
 * action refreshes at once instead of waiting for the next tick.
 */
using System;
using UnityEngine;

// The foal's home: its attributes and its training activities (the children of ActivityContainer, named after their ids).
public class FoalHomeScreenScript : MonoBehaviour
{
	public UILabel FoalNameLabel;
	public UILabel FoalStatsLabel;
	public GameObject ActivityContainer;

	void Start()
	{
		BarnHelpers.Instance.EnableMainCamera();
		FoalManager.Instance.GrowUpFoalIfReady();
		InvokeRepeating("Refresh", 0f, 1f);
	}

	private void Refresh()
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		// With no foal the activity list is hidden, so its buttons cannot be pressed.
		ActivityContainer.SetActive(foal != null);
		if (foal == null)
		{
			FoalNameLabel.text = iLoc.T("lblNoFoal");
			FoalStatsLabel.text = string.Empty;
			return;
		}

		FoalNameLabel.text = foal.name;
		// N0 rounds each value to a whole number with group separators, e.g. attr1 12.6 and
		// maxAttr1 1500 give 13/1,500.
		FoalStatsLabel.text = string.Format("{0} {1}/{2}  {3} {4}/{5}  {6} {7}/{8}  {9} {10}/{11}",
			iLoc.T("Speed"), foal.attr1.ToString("N0"), foal.maxAttr1.ToString("N0"),
			iLoc.T("Acceleration"), foal.attr2.ToString("N0"), foal.maxAttr2.ToString("N0"),
			iLoc.T("Stamina"), foal.attr3.ToString("N0"), foal.maxAttr3.ToString("N0"),
			iLoc.T("Finish"), foal.attr4.ToString("N0"), foal.maxAttr4.ToString("N0"));

		// Children whose name is no activity id, or that carry no UILabel, are left unchanged.
		foreach (Transform child in ActivityContainer.transform)
		{
			TrainingActivity activity = FoalTrainingManager.GetActivityFromId(child.name);
			UILabel label = child.GetComponent<UILabel>();
			if (activity != null && label != null)
			{
				label.text = iLoc.T(activity.TrainingLocTitle) + ": " + GetStateText(activity);
			}
		}
	}

	private string GetStateText(TrainingActivity activity)
	{
		// The state words win over the price; only an activity in none of these three states shows
		// its cost.
		switch (activity.TrainingState)
		{
			case TrainingActivity.State.InProgress:
				return UIUtils.GetTimeStringFromSecs(activity.TimeUntilCompletion.TotalSeconds);
			case TrainingActivity.State.Complete:
				return iLoc.T("COMPLETE");
			case TrainingActivity.State.Locked:
				return iLoc.T("LOCKED");
		}
		// A premium price hides any cash price: premium 5 with cash 1000 shows 5 horseshoes.
		if (activity.TrainingCostPremium > 0)
		{
			return activity.TrainingCostPremium.ToString("#,0") + " " + iLoc.T("HORSESHOES");
		}
		return activity.TrainingCostCash.ToString("#,0") + " " + iLoc.T("HORSE BUCKS");
	}

	public void OnStartTraining(GameObject button)
	{
		TrainingActivity activity = FoalTrainingManager.GetActivityFromId(button.name);
		Horse foal = UserHorseManager.GetFoalIfExists();
		// CanTrain runs first, so a closed activity never costs anything; on either failure a
		// popup is already up.
		if (!CanTrain(activity, foal) || !ChargeActivityCost(activity))
		{
			return;
		}

		foal.totalTrainingSessions++;
		TTAnalyticsManager.Instance.TrackHorseTrainingStart(activity, foal);
		FoalTrainingManager.Instance.BeginTrainingActivity(activity);
		Refresh();
	}

	// the foal's gains are shown on the rating bars, then added to it
	public void OnClaimTraining(GameObject button)
	{
		TrainingActivity activity = FoalTrainingManager.GetActivityFromId(button.name);
		Horse foal = UserHorseManager.GetFoalIfExists();
		// Only a complete activity can be claimed; any other state returns silently, without a
		// popup.
		if (foal == null || activity.TrainingState != TrainingActivity.State.Complete)
		{
			return;
		}

		GameObject rating = Instantiate(Resources.Load("Prefabs/HorseRating"), transform) as GameObject;
		rating.name = "HorseRating";
		rating.GetComponent<HorseRatingComponent>().Init(foal, activity.TrainingRewards);
		FoalTrainingManager.Instance.ClaimRewards(activity);
		Refresh();
	}

	// pays the activity's price to bring the foal to its maximum at once
	public void OnInstantFinish(GameObject button)
	{
		TrainingActivity activity = FoalTrainingManager.GetActivityFromId(button.name);
		Horse foal = UserHorseManager.GetFoalIfExists();
		if (!CanTrain(activity, foal) || !ChargeActivityCost(activity))
		{
			return;
		}

		FoalTrainingManager.Instance.InstantFinish(activity);
		Refresh();
	}

	// an activity can be trained while it is unlocked; the secret ones only in their time window, once per foal
	private bool CanTrain(TrainingActivity activity, Horse foal)
	{
		if (foal == null || activity.TrainingState != TrainingActivity.State.Unlocked)
		{
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("lblTrainingUnavailable"), new PopupButton("OKAY", gameObject));
			return false;
		}

		// The secret windows hang on the foal's growth span: born at 0 h and adult at 10 h,
		// training06 is open from 5 h to 10 h and training07 from 9 h 50 min to 10 h, each only if
		// this foal has not completed it yet.
		TimeSpan growth = foal.adultDate - foal.bornDate;
		bool isOpen = true;
		if (activity.TrainingId == "training06")
		{
			isOpen = !foal.completedSecretTrainingOne && TTDateTime.Now >= foal.bornDate.AddSeconds(growth.TotalSeconds / 2) && TTDateTime.Now <= foal.adultDate;
		}
		else if (activity.TrainingId == "training07")
		{
			isOpen = !foal.completedSecretTrainingTwo && TTDateTime.Now >= foal.adultDate.AddSeconds(-600) && TTDateTime.Now <= foal.adultDate;
		}

		if (!isOpen)
		{
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("lblSecretTrainingClosed"), new PopupButton("OKAY", gameObject));
		}
		return isOpen;
	}

	private bool ChargeActivityCost(TrainingActivity activity)
	{
		User user = UserDataManager.Instance.userData;
		// Both balances are checked before either is deducted, so a shortfall in one never leaves
		// the other already paid.
		if (user.cash < activity.TrainingCostCash)
		{
			ScreenManager.Instance.CreatePopup(iLoc.T("upgradeNotEnoughCash"), iLoc.T("trainingNotEnoughBucks"), true, new PopupButton("GO TO SHOP", gameObject, "GoToCashShop"));
			return false;
		}
		if (user.premium < activity.TrainingCostPremium)
		{
			ScreenManager.Instance.CreatePopup(iLoc.T("upgradeNeedHorseshoes"), iLoc.T("trainingNotEnoughShoes"), true, new PopupButton("GO TO SHOP", gameObject, "GoToPremiumShop"));
			return false;
		}

		if (activity.TrainingCostCash > 0)
		{
			ResourceManager.Instance.DeductCash(activity.TrainingCostCash, "Training", activity.TrainingId);
		}
		if (activity.TrainingCostPremium > 0)
		{
			ResourceManager.Instance.DeductPremium(activity.TrainingCostPremium, "Training", activity.TrainingId);
		}
		// The HUD is refreshed so the new balances show at once.
		HUDScript.Instance.DoHUDUpdate();
		return true;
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
