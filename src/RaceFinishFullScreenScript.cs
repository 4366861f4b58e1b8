using System.Collections.Generic;
using UnityEngine;

// The full results: a row per horse in finishing order with its time and odds, the user's row marked with its
// crowns, and the cash won. Continue goes to the trophy after a won major or championship, else to the map.
public class RaceFinishFullScreenScript : MonoBehaviour
{
	public Transform RowContainer;
	public UserResultRowHighlight UserHighlight;
	public MysteryBoxHudComponent MysteryBoxHud;
	public UILabel ResultLabel;
	public UILabel WinningsLabel;

	const float ROW_DELAY = 0.15f;

	int _userPlace;

	void Start()
	{
		ScreenManager.Instance.SetBackgroundVisibility(false);

		HorseManager hm = HorseManager.Instance;
		List<HorseController> order = hm.GetFinishOrder();
		ResultRow[] rows = RowContainer.GetComponentsInChildren<ResultRow>(true);
		_userPlace = hm.GetUserPlace();

		for (int i = 0; i < order.Count && i < rows.Length; i++)
		{
			HorseController hc = order[i];
			rows[i].SetData(hc.horse, i + 1, UIUtils.GetRaceTimeString(hm.GetFinishTime(hc)), hm.GetOdds(hc) + "-1", true, i * ROW_DELAY);
			if (hc.IS_USER_HORSE)
			{
				rows[i].SetIsUserRow();
				rows[i].IsUserHorseInRow = true;
				UserHighlight.SetData(_userPlace, rows[i].transform, MysteryBoxHud);
			}
		}

		ResultLabel.text = iLoc.T(_userPlace == 1 ? "YOU WON!" : "YOU LOST");
		WinningsLabel.text = InGameFlowManager.Instance.GetRaceWinnings().ToString("#,0");

		if (AudioManager.instance != null)
		{
			if (_userPlace == 1)
			{
				AudioManager.instance.PlayWinStinger();
			}
			else
			{
				AudioManager.instance.PlayLoseStinger();
			}
		}
	}

	public void OnContinueClicked()
	{
		AudioManager.instance.PlayButtonSound();
		string type = UserDataManager.Instance._activeMission.type;
		if (_userPlace == 1 && (type == TTMissionTypes.major || type == TTMissionTypes.championship))
		{
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAJORWIN, ScreenTweens.NONE);
		}
		else
		{
			InGameFlowManager.Instance.Finish();
		}
	}
}
