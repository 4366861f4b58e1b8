using UnityEngine;

// Owns the player's User; it is saved through PersistentData.
public class UserDataManager : MonoBehaviour
{
	public static UserDataManager Instance;

	public User userData;
	public Mission _activeMission;

	void Awake()
	{
		Instance = this;
		userData = new User();
	}

	// The active race is won: its progress moves on and its reward, with the race's bonuses, is paid.
	public void CompleteActiveMission(RaceType.RaceBonus bonuses = null)
	{
		RegionDataManager.Instance.IncrementRaceTypeIndexForRegion(_activeMission.type, _activeMission.region);
		uint total = _activeMission.reward + (bonuses != null ? bonuses.GetTotal() : 0);
		ResourceManager.Instance.AddCash((int)total, ResourceManager.Category.RaceReward, GetAnalyticsCodeForActiveMission());
		userData.totalMissions++;
	}

	// For example "R1-circuit-2": the region, type and number of the active race.
	public string GetAnalyticsCodeForActiveMission()
	{
		if (_activeMission == null)
		{
			return string.Empty;
		}
		return "R" + _activeMission.region + "-" + _activeMission.type + "-" + _activeMission.idx;
	}

	// The jockey wears the pumpkin head (a part named in the space-separated equipped list).
	public bool IsPumpkinHeadEquipped()
	{
		return (" " + userData.equippedJockeyParts + " ").Contains(" pumpkinhead ");
	}
}
