using UnityEngine;

// After the new horse is named: share it, then on to the main menu and the first beginner race.
public class ShareScreenScript : MonoBehaviour
{
	public void OnShareButtonClicked()
	{
		TTScreenshotMaker.Instance.GetScreenshot(OnScreenshotReady);

		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
	}

	private void OnScreenshotReady(Texture2D screenGrab)
	{
		TTNativeUtils.Instance.ShareMedia("Meet " + UserHorseManager.GetActiveHorse().name + ", my new racehorse! http://share.example/racinggame", screenGrab);

		// Remove the screenshot out of memory to avoid leak
		Destroy(screenGrab);
	}

	public void OnContinueClicked()
	{
		FTUEManager.Instance.StartBeginnerRaces();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU, ScreenTweens.NONE);
	}
}
