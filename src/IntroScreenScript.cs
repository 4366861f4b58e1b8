/*
 * Handles the intro screen's login choices: Facebook login or guest play, both ending in
 * ExitIntroScreen, which routes to age select, appearance setup, a debug race or the main menu.
 * For Facebook, input is blocked and two handlers are subscribed before the login attempt.
 * Whichever of data sync or login failure fires first unsubscribes both and unblocks input.
 */
using UnityEngine;



public class IntroScreenScript : MonoBehaviour

{

	bool _canExit;



	private void Start()

	{

		Bootstrap.FadeOutSplashScreen();

		ScreenManager.Instance.SetBackgroundVisibility(true);

	}



	private void Update()

	{

        if (Bootstrap.IsReady() && !_canExit)

		{

			_canExit = true;

		}

	}



	public void OnFacebookSelect()

	{

		InputThief.Instance.Activate(iLoc.T("lblConnectingToFacebook"));



		AudioManager.instance.PlayButtonSound();

		PhotoFinish.Storage.PersistentData.OnSynchronize += HandleDataSync;

		FacebookManager.OnFacebookFailedLogin += OnFacebookFailedLogin;

		FacebookManager.Instance.AttemptLogin();

	}



	private void OnFacebookFailedLogin()

	{

		PhotoFinish.Storage.PersistentData.OnSynchronize -= HandleDataSync;

		FacebookManager.OnFacebookFailedLogin -= OnFacebookFailedLogin;



		InputThief.Instance.Deactivate();

		PopupButton okayButton = new PopupButton("OKAY", gameObject);

		ScreenManager.Instance.CreateMiniPopup(iLoc.T("facebookFail"), okayButton);

	}



	void HandleDataSync ()

	{

		FacebookManager.OnFacebookFailedLogin -= OnFacebookFailedLogin;

		PhotoFinish.Storage.PersistentData.OnSynchronize -= HandleDataSync;

		InputThief.Instance.Deactivate();

		ExitIntroScreen();

	}



	void ExitIntroScreen()

	{

		User user = UserDataManager.Instance.userData;

		// Checks run in order, so a new user, or anyone aged 12 or under, goes to age select even
		// when ftuePhaseIndex is 0.
		if(user.isNewUser || user.age <= 12)

		{

			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_AGESELECT, ScreenTweens.NONE);

		}

		else if(user.ftuePhaseIndex == 0)

		{

			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSEAPPEARANCE, ScreenTweens.NONE);

		}

		else if(PlayerPrefs.GetInt(PlayerPrefKeys.DebugRace,0) == 1)

		{

			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_DEBUGRACE, ScreenTweens.NONE);

		}

		else

		{

			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU, ScreenTweens.NONE);

		}

		// Cleared after routing, so a later exit only forces age select when the age is 12 or
		// under.
		UserDataManager.Instance.userData.isNewUser = false;

	}



	public void OnGuestLogin()

	{

		AudioManager.instance.PlayButtonSound();



		ExitIntroScreen();

	}



}
