/*
 * Shows one cell of the daily-bonus calendar, with a day number and a checked or locked state
 * taken from the user's consecutive-days count.
 */
using UnityEngine;

public class DailyBonusDayComponent : MonoBehaviour {
	public UILabel Label;
	public GameObject CheckIcon;
	public GameObject LockIcon;

	void Awake() {
		Hide();
	}
	
	void Hide() {
		Label.text = string.Empty;
		CheckIcon.SetActive(false);
		LockIcon.SetActive(false);
	}

	public void Initialize(int dayIndex, int weekIndex) {
		Hide();
		int entireCountPlayed = UserDataManager.Instance.userData.consecutiveDaysPlayed;
		// Example: 9 days played gives 2, so days 1 and 2 are checked and days 3 to 7 are locked.
		// Any multiple of 7, including 0, gives 0, and every day is then checked.
		int curCountForWeek = entireCountPlayed % 7;
		if (curCountForWeek >= dayIndex || curCountForWeek == 0) {
			CheckIcon.SetActive(true);
		} else {
			LockIcon.SetActive(true);
		}
        // Numbers days across weeks. For example, week 1, day 3 reads "DAY 10".
        Label.text = (iLoc.T("DAY") + " " + (7*weekIndex + dayIndex));
	}
}
