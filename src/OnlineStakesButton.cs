/*
 * A selectable race-tier button. Initialize(tier) fills in the flag, title, reward, horse and lock
 * state from region, mission and horse data. A click on an unlocked button raises a static
 * selection event and sets the active mission. With enough energy, it deducts the cost, may
 * schedule a recharge notification, and after 0.5 s hands off to the loading screen for gameplay;
 * otherwise it shows one of three energy offers.
 */
using UnityEngine;

public class OnlineStakesButton : MonoBehaviour {
	
	//COMPONENTS
	[Header("Components")]
	public UILabel TitleLabel;
	public UILabel RewardLabel;
	public UISprite ButtonBackground;
	public UISprite Flag;
	public GameObject LockPanel;
	public HorseAppearanceIcon HorseIcon;
	public UILabel HorseNameLabel;

	//CACHED VALUES
	private Mission _myMission;
	/// <summary>
	/// Tier this button stands for; it becomes the current region when the race starts.
	/// </summary>
	private int _raceTier = 1;
	/// <summary>
	/// Starts locked and stays locked unless Initialize finds an adult horse, an unlocked region
	/// and a mission.
	/// </summary>
	private bool _isLocked = true;

	//EVENTS
	public delegate void SelectHandler(OnlineStakesButton osb);
	public static event SelectHandler OnSelected;
	public void RaiseSelected() {
		if (OnSelected != null) {
			OnSelected(this);
		}
	}

	void Awake() {
		//Disable if they're a solid lock, prevents clicks.
		LockPanel.SetActive(true);
	}

	public void Initialize(int tier) {
		_raceTier = tier;
		Flag.spriteName = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(tier));

		//Setup Mission
		Mission newMission = RegionDataManager.Instance.GetCurTrainingMission(tier);
		Horse newHorse = UserHorseManager.GetHorseByTier(tier);

		if(newMission != null) {
			_myMission = newMission;
			TitleLabel.text = iLoc.T("tier" + tier.ToString()).ToUpper();
			// Shows reward*2 + reward*2*4, which equals ten times the reward; for example, a
			// reward of 150 shows "1,500".
			RewardLabel.text = ((newMission.reward * 2) + (newMission.reward * 2) * 4).ToString("#,0");
		}

		// With no horse, or only a baby horse, the icon, name and lock panel are left as they are,
		// so the lock set in Awake remains.
		if(newHorse != null && newHorse.lifeStage != Horse.LifeStage.BABY) {
			HorseIcon.SetHorseIcon(newHorse);
			HorseNameLabel.text = newHorse.name;
			if(RegionDataManager.Instance.GetIsRegionLocked(tier) || newHorse.lifeStage != Horse.LifeStage.ADULT || newMission == null) {
				LockPanel.SetActive(true);
				_isLocked = true;
			} else {
				LockPanel.SetActive(false);
				_isLocked = false;
			}
		}

		ButtonBackground.color = UIUtils.GetColorForRegion(tier);
	}

	public void OnComponentClicked() {
		if(!_isLocked) {
			RaiseSelected();
			// The active mission is set, and the selection event raised, before the energy check,
			// so both happen even when an energy popup appears instead.
			UserDataManager.Instance._activeMission = _myMission;
			if (UserDataManager.Instance.userData.energy >= _myMission.energycost)
			{
				DoActiveMission();
			}
			else {
				// Offers are tried in order: the one-time free refill until it has been granted,
				// then the first-time energy bundle if available, then the general energy popup.
				if (!UserDataManager.Instance.userData.firstTimeEnergyGrant) {
					HUDScript.Instance.ShowFirstTimeEnergyRefill();
				}
				else if(UserDataManager.Instance.userData.isFirstTimeEnergyBundleAvailable) {
                    ScreenManager.Instance.ShowTargetedEnergyOfferScreen();
                }
                else
                {
					HUDScript.Instance.ShowEnergyPoppit();
				}
			}
		} else {
			AudioManager.instance.PlayClip(AudioManager.instance.WHIP_VERYBAD, false);
		}
	}

	public int GetTier() {
		return _raceTier;
	}

	private void  DoActiveMission() {
		// The deduction is tagged "R<region>L<idx>" from the active mission.
		ResourceManager.Instance.DeductEnergy(UserDataManager.Instance._activeMission.energycost, ResourceManager.Category.RaceCost, "R" + UserDataManager.Instance._activeMission.region + "L" + UserDataManager.Instance._activeMission.idx);

        if (UserDataManager.Instance.userData.energy < 10)
        {
            int previousEnergyNotifIndex = PlayerPrefs.GetInt(PlayerPrefKeys.CurLocalEnergyNotifIndex, 0);
            // The delay is SecondSpans.MINUTE × (10 − energy) × 10; with energy 7 that is 30 ×
            // MINUTE.
            NotificationManager.Notification newLocalNotif = NotificationManager.Instance.ScheduleLocalNotif(Helpers.SecondSpans.MINUTE * (10 - UserDataManager.Instance.userData.energy) * 10, iLoc.T("notifRested"), NotificationManager.NotifType.ENERGY_RECHARGE);
            // The previous notification is cancelled and the stored id replaced only when the new
            // id is higher.
            if (newLocalNotif != null && newLocalNotif.id > previousEnergyNotifIndex)
            {
                NotificationManager.Instance.KillNotificationById(previousEnergyNotifIndex);
                PlayerPrefs.SetInt(PlayerPrefKeys.CurLocalEnergyNotifIndex, newLocalNotif.id);
            }
            if (newLocalNotif != null)
            {
                Logger.Info("Energy is less than 10, scheduling local notif for " + newLocalNotif.scheduleTime + ", id=" + newLocalNotif.id, "cyan");
            }
        }
		HUDScript.Instance.DoHUDUpdate();
		// Input stays taken over until TransitionToGame calls Deactivate.
		InputThief.Instance.ActivateHidden();
		
		AudioManager.instance.PlayButtonSound();
		UIUtils.PunchScale(this.gameObject, Vector3.zero, 0.3f);
		// The delay lets the 0.3 s punch-scale play before the screen change.
		Invoke("TransitionToGame", 0.5f);
	}
	
	private void  TransitionToGame() {
		// The region is set before the loading screen starts, so the gameplay scene reads this
		// tier.
		RegionDataManager.Instance.CUR_REGION = _raceTier;
		HUDScript.Instance.HideHUD();
		Helpers.instance.SCENE_TO_LOAD = "Gameplay";
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_LOADING, "TWEEN_NONE", false);
		TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Race, "start", UserDataManager.Instance.GetAnalyticsCodeForActiveMission());
		TTAnalyticsManager.Instance.TrackRaceEvent(TTEventNames.RaceAction.Start);
		InputThief.Instance.Deactivate();
	}
}
