using UnityEngine;

// The popup in which a mystery box drops and opens; opening it credits its rewards.
public class PopupMysteryBoxScript : TTPopupBase
{
	public MysteryBoxPresentation Presentation;

	private MysteryBox _box;

	void Awake()
	{
		PopupInit();
	}

	public void Initialize(MysteryBox box)
	{
		_box = box;
		Presentation.ParentPopup = this;
		Presentation.SetRewards(box.CollectibleRewards);
	}

	// A crown box also spends the crowns and starts the wait for the next one.
	public void ConsumeMysteryBox()
	{
		User user = UserDataManager.Instance.userData;
		string category = _box.IsCrownBox ? ResourceManager.Category.RaceCrowns : ResourceManager.Category.Gift;
		foreach (CollectibleReward reward in _box.CollectibleRewards)
		{
			switch (reward.Item.ItemType)
			{
				case CollectibleType.Standard:
					ResourceManager.Instance.AddCash(reward.Amount, category, _box.Id);
					break;
				case CollectibleType.Premium:
					ResourceManager.Instance.AddPremium(reward.Amount, category, _box.Id);
					break;
				case CollectibleType.HorseSkin:
					user.AddUnlockedHorseTexture(reward.Item.HorseSkin.id);
					break;
				default:
					Logger.Warning("[PopupMysteryBoxScript] No reward of type " + reward.Item.ItemType);
					break;
			}
		}
		TTAnalyticsManager.Instance.TrackMysteryBoxOpen(_box);

		if (_box.IsCrownBox)
		{
			user.raceCrowns = 0;
			user.lastCrownBoxClaimDate = TTDateTime.Now;
		}
		HUDScript.Instance.DoHUDUpdate();
	}

	public void OnCloseClicked()
	{
		ClosePopup();
	}
}
