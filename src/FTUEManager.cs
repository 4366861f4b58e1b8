using UnityEngine;

// The first-time user experience: what the player has been taught so far, from User.ftuePhaseIndex.
// 0: the horse and jockey are not named yet; 1: first beginner race (no whip); 2: second beginner race
// (the whip is taught); 3 and more: done.
public class FTUEManager : MonoBehaviour
{
	public static FTUEManager Instance;

	const int PHASE_FIRST_RACE = 1;
	const int PHASE_DONE = 3;

	const float WHIP_TIME_FTUE = 1.25f;
	const float WHIP_TIME_FIRST_REGION = 1.0f;
	const float WHIP_TIME_STEP_PER_REGION = 0.05f;

	const string STORE_URL = "market://details?id=com.example.racinggame";

	void Awake()
	{
		Instance = this;
	}

	int Phase
	{
		get
		{
			if (UserDataManager.Instance == null || UserDataManager.Instance.userData == null)
			{
				return 0;
			}
			return UserDataManager.Instance.userData.ftuePhaseIndex;
		}
	}

	public bool IsFtueDone()
	{
		return Phase >= PHASE_DONE;
	}

	// The new horse is named: the first beginner race comes next (a horse edited later keeps its phase).
	public void StartBeginnerRaces()
	{
		UserDataManager.Instance.userData.ftuePhaseIndex = Mathf.Max(Phase, PHASE_FIRST_RACE);
	}

	#region map
	public bool IsMajorEventButtonActive()
	{
		return IsFtueDone();
	}

	public bool IsTrainingButtonActive()
	{
		return IsFtueDone();
	}

	public bool IsBarnButtonActive()
	{
		return IsFtueDone();
	}

	public bool IsRegionSelectorActive()
	{
		return IsFtueDone();
	}

	// The breeding prompts are the map's own (MapScreenScript.DoPopupChecks); the FTUE adds none.
	public bool CheckToShowBreeding()
	{
		return false;
	}
	#endregion

	#region horse
	// The horse's colour is chosen once the FTUE is over; during it only the jockey is dressed.
	public bool IsHorseEditingAllowed()
	{
		return IsFtueDone();
	}
	#endregion

	#region race
	// The first beginner race is run without the whip.
	public bool IsWhipButtonActive()
	{
		return Phase != PHASE_FIRST_RACE;
	}

	public bool HasLearnedWhipMechanic()
	{
		return UserDataManager.Instance.userData.learnedWhipMechanic;
	}

	public void SetHasLearnedWhipMechanic()
	{
		UserDataManager.Instance.userData.learnedWhipMechanic = true;
	}

	// Seconds the whip cursor takes across the meter: slow while learning, quicker in each higher region.
	public float GetWhipTimerPerRegion()
	{
		if (!IsFtueDone())
		{
			return WHIP_TIME_FTUE;
		}
		int region = RegionDataManager.Instance != null ? RegionDataManager.Instance.CUR_REGION : 1;
		return WHIP_TIME_FIRST_REGION - (region - 1) * WHIP_TIME_STEP_PER_REGION;
	}
	#endregion

	#region invites and rating
	public void ShowInviteFriendsPopup()
	{
		PopupButton inviteButton = new PopupButton("INVITE", gameObject, "OnInviteFriendsAccepted");
		ScreenManager.Instance.CreateFTUEPopup(iLoc.T("popupInviteFriendsTitle"), iLoc.T("popupInviteFriendsBody"), inviteButton, true);
	}

	void OnInviteFriendsAccepted()
	{
		FacebookManager.Instance.SendInviteAppRequest();
	}

	// Asked once per game version.
	public void ShowRateUsPopup()
	{
		if (UserDataManager.Instance.userData.rateVersion == CurrentBundleVersion.version)
		{
			return;
		}
		PopupButton rateButton = new PopupButton("RATE NOW", gameObject, "OnRateUsAccepted");
		ScreenManager.Instance.CreateFTUEPopup(iLoc.T("popupRateUsTitle"), iLoc.T("popupRateUsBody"), rateButton, true);
	}

	void OnRateUsAccepted()
	{
		UserDataManager.Instance.userData.rateVersion = CurrentBundleVersion.version;
		Application.OpenURL(STORE_URL);
	}
	#endregion
}
