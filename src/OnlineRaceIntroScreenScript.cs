using UnityEngine;

// The intro of an online-stakes race: the tier raced and its purse; a tap goes on to the countdown.
public class OnlineRaceIntroScreenScript : MonoBehaviour
{
	public UILabel RaceLabel;
	public UILabel RaceRewardLabel;

	private void Start()
	{
		ScreenManager.Instance.SetBackgroundVisibility(false);
		Mission curMission = UserDataManager.Instance._activeMission;
		RaceLabel.text = iLoc.T("tier" + RegionDataManager.Instance.CUR_REGION).ToUpper();
		RaceRewardLabel.text = ((curMission.reward * 2) + (curMission.reward * 2) * 4).ToString("#,0");
	}

	public void OnTapToContinue()
	{
		AudioManager.instance.PlayButtonSound();
		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.Countdown);
	}
}
