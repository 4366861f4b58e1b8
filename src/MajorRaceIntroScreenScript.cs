/*
 * Shows the intro card for a major race. Start builds the race name key from the viewed region and
 * the active mission's idx, and formats the reward with thousands separators. It parks the two
 * labels 1200 units off opposite sides and tweens them to ±20 after one second. When the name
 * lands, DoRaceLabelDrift scales up the scrim and separator that Awake zeroed. Tapping moves the
 * flow to Countdown and swaps the music for the bugle.
 */
using UnityEngine;
using DG.Tweening;

public class MajorRaceIntroScreenScript : MonoBehaviour
{
	public UISprite TextGradientScrim;
	public UILabel RaceLabel;
	public UILabel RaceRewardLabel;
	
	public GameObject LineSeparator;
	
	private void Awake()
	{
		LineSeparator.transform.localScale = Vector3.zero;
		TextGradientScrim.transform.localScale = Vector3.zero;
	}
	
	// Use this for initialization
	private void Start()
	{
		ScreenManager.Instance.SetBackgroundVisibility(false);
		
		// Setup the test
		Mission curMission = UserDataManager.Instance._activeMission;
		

		// Example: viewing region 2 with mission idx 3 gives the key t2major3_name.
		string str = "t" + RegionDataManager.Instance.CUR_VIEWING_REGION + "major" + curMission.idx + "_name";
		RaceLabel.text = iLoc.T(str);
		RaceRewardLabel.text = curMission.reward.ToString("#,##0");
		
		RaceLabel.transform.localPosition = new Vector3(-1200, RaceLabel.transform.localPosition.y, 0f);
		RaceRewardLabel.transform.localPosition = new Vector3(1200, RaceRewardLabel.transform.localPosition.y, 0f);
		
		// Just do them and forget, since we sequence their lifetimes with the animation
		RaceRewardLabel.transform.DOLocalMoveX(20, 0.5f, false).SetDelay(1f).OnComplete(DoRaceRewardLabelDrift).SetEase(Ease.InSine);
		RaceLabel.transform.DOLocalMoveX(-20, 0.5f, false).SetDelay(1f).OnComplete(DoRaceLabelDrift).SetEase(Ease.InSine).OnStart(delegate { AudioManager.instance.PlayWhooshSound(); });
	}
	
	private void DoRaceLabelDrift()
	{
		TextGradientScrim.transform.DOScale(Vector3.one, 0.5f);
		LineSeparator.transform.DOScale(1f, 0.15f);
	}
	
	private void DoRaceRewardLabelDrift()
	{
		// NOT USING THIS PIECE RIGHT NOW
	}
	
	public void OnTapToContinue()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.Countdown);
		
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayBugleSound();
			AudioManager.instance.StopBackgroundMusic();
		}
	}
}
