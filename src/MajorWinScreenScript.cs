/*
 * Fills the win screen after a championship or major race win. Labels come from the active horse,
 * and the CPU horses and HUD are hidden. A championship title uses the country and mission idx.
 * Once IsEventTypeComplete reports the region's championships done, a pulsing jockey silk unlock
 * shows the country flag. A major race title uses the current major mission's idx minus one,
 * falling back to 5. Sharing hides both buttons for the screenshot, shares it, destroys it and
 * shows the buttons again.
 */
using UnityEngine;
using DG.Tweening;

public class MajorWinScreenScript : MonoBehaviour
{
	// These to hide for screenshot
	public GameObject ExitButton;
	public GameObject ShareButton;
	
	// Horse's name
	public UILabel HorseLabel;
	// Jockey's name
	public UILabel JockeyLabel;
	// Race's name
	public UILabel RaceNameLabel;
	
	public GameObject JockeySilkUnlockHolder;
	public UILabel JockeySilkMessage;
	public UISprite JockeySilkFlag;
	public UISprite UnlockSprite;
	
	public UISprite JockeyShirtFlag;
	
	private void Start()
	{
		HorseLabel.text = UserHorseManager.GetActiveHorse().name;
		JockeyLabel.text = UserHorseManager.GetActiveHorse().jockeyname;
		
		HorseManager.Instance.HideCPUHorses();
		
		JockeySilkUnlockHolder.SetActive(false);
		int championCount = 5;
		
		if (UserDataManager.Instance._activeMission.type == TTMissionTypes.championship)
		{
			//Championship win
			championCount = UserDataManager.Instance._activeMission.idx;
			//Setup the race title for championship win screen
			string country = TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_REGION).ToString();
			string flag = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_REGION));
			RaceNameLabel.text = (iLoc.T(country) + " " + iLoc.T("Championship") + " " + championCount).ToUpper();
			
			//Check if the championship is finished them show the silk unlock ui
			if (RegionDataManager.Instance.IsEventTypeComplete(TTMissionTypes.championship, RegionDataManager.Instance.CUR_REGION))
			{
				JockeySilkUnlockHolder.SetActive(true);
				// A 1 s tween to 0.9 with infinite Yoyo loops pulses the holder between its
				// starting scale and 0.9.
				JockeySilkUnlockHolder.transform.DOScale(0.9f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
				//Setup the jockey test
				JockeySilkFlag.spriteName = flag;
				JockeyShirtFlag.spriteName = flag;
				JockeySilkMessage.text = (iLoc.T(country) + " " + iLoc.T("Jockey Silk") + " " + iLoc.T("Unlocked")).ToUpper();
			}
		}
		else
		{
			//Major Race win
			if (RegionDataManager.Instance.GetCurMajorMission() != null)
				championCount = RegionDataManager.Instance.GetCurMajorMission().idx - 1;
			// Example: viewing region 1 with a current major mission of idx 4 gives the key
			// t1major3_name.
			string missionNameString = "t" + RegionDataManager.Instance.CUR_VIEWING_REGION + "major" + championCount + "_name";
			//Setup the race title for Major race win screent
			RaceNameLabel.text = (iLoc.T(missionNameString).ToUpper() + " " + iLoc.T("CHAMPION").ToUpper());
		}
		
		HUDScript.Instance.HideHUD();
	
	}
	
	public void OnShareButtonPressed()
	{
		ExitButton.SetActive(false);
		ShareButton.SetActive(false);
		
		TTScreenshotMaker.Instance.GetScreenshot(OnShareReady);
		
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
	}
	
	private void OnShareReady(Texture2D screenGrab)
	{
		// Uses the same idx-minus-one rule as the major title, even after a championship win. With
		// no current major mission the key is tweetMajorRace5.
		int championCount = 5;
		if (RegionDataManager.Instance.GetCurMajorMission() != null)
			championCount = RegionDataManager.Instance.GetCurMajorMission().idx - 1;
		string str = iLoc.T("tweetMajorRace" + championCount);
		TTNativeUtils.Instance.ShareMedia(str, screenGrab);
		
		// Remove the screenshot out of memory to avoid leak
		Destroy(screenGrab);
		
		// Runs only after sharing, so the buttons stay hidden until the screenshot callback
		// arrives.
		ReEnableControls();
	}
	
	private void ReEnableControls()
	{
		ExitButton.SetActive(true);
		ShareButton.SetActive(true);
	}
	
	public void OnExitScreen()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		InGameFlowManager.Instance.Finish();
	}
}
