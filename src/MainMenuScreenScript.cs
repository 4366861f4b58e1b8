/*
 * Runs the main menu. Start hides the menu items, slides them in on staggered delays and unlocks
 * input once the logo is due. It then runs boot popups gated by Helpers.instance.BOOT_PROMPT.
 * Handlers that leave through DoCustomScreenTransitionOut share the _isInputLocked flag with it.
 * That coroutine locks input, plays the exit animations and only then runs the handler's
 * navigation callback, so an exit started while locked does nothing. Escape opens an exit
 * confirmation whose YES button reaches KillTheApp by name. Sharing hands a screenshot to the
 * native share call and then destroys the texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class MainMenuScreenScript : MonoBehaviour
{
	/// <summary>
	/// Start deactivates these items and DoCustomScreenTransitionIn hands each one to a
	/// ScreenManager slide with its own delay. DoCustomScreenTransitionOut slides them out again.
	/// </summary>
	public GameObject BottomBacking;
	public GameObject BtnSpecials;
	public GameObject BtnOptions;
	public GameObject BtnPlay;
	public GameObject Logo;
	public GameObject BtnFacebook;
	public GameObject BtnAskFriends;
	public GameObject BtnFreeHorseshoes;
	public GameObject MainContainer;
	public GameObject BtnShare;
	public GameObject BtnSeasonCompetition;
	
	/// <summary>
	/// Set by LockInput in Start and by every exit transition, and cleared only by UnlockInput at
	/// the logo delay. DoCustomScreenTransitionOut and OnFoalPoppitTap do nothing while it is true.
	/// </summary>
	private bool _isInputLocked = false;
	/// <summary>
	/// Read once in Start from the purchase behaviour and stays false when PurchaseBehaviour is
	/// null. It picks whether BtnFreeHorseshoes or the two social buttons slide in and out.
	/// </summary>
	private bool _showFreeHorseshoes = false;
	
	private void Awake()
	{
		// Awake runs before Start, so the container is active before its children are animated.
		// The refresh also makes specialRaceOfferSecondsRemaining current before DoBootPopupChecks
		// reads it.
		MainContainer.SetActive(true);
		UserDataManager.Instance.userData.RefreshSpecialRaceTime();
	}
	
	// Use this for intialization
	private void Start () 
	{
		if (TTRuntime.Instance.PurchaseBehaviour != null)
		{
			_showFreeHorseshoes = TTRuntime.Instance.PurchaseBehaviour.show_free_horseshoes_button;
		}
		
		BarnHelpers.Instance.EnableMainCamera();
		
		// All side buttons start hidden, and only the set chosen by _showFreeHorseshoes is later
		// slid in.
		BtnFreeHorseshoes.SetActive(false);
		BtnFacebook.SetActive(false);
		BtnAskFriends.SetActive(false);
		
		// Input stays locked until UnlockInput is invoked at the 0.7 s logo delay. This keeps an
		// early tap from starting an exit while items are still arriving.
		LockInput();
		if(HUDScript.Instance != null)
		{
            HUDScript.Instance.ShowHUD();
            HUDScript.Instance.DisableBackButton();
        }
		ScreenManager.Instance.SetBackgroundVisibility(false);
		
		BottomBacking.SetActive(false);
		BtnSpecials.SetActive(false);
        BtnOptions.SetActive(false);
		BtnPlay.SetActive(false);
		BtnShare.SetActive(false);
		BtnSeasonCompetition.SetActive(false);
		Logo.SetActive(false);
		
		DoCustomScreenTransitionIn();
		
		// Runs after the entry animations are queued, so any boot popup opens over a menu that is
		// still sliding in.
		DoBootPopupChecks();
		
		// FOAL POPPIT
		FoalManager.Instance.ShowFoalPoppitIfExists();
	}
	
	public void KillTheApp()
	{
		Logger.Debug("Killing the app!");
		Application.Quit();
	}
	
	private void Update()
	{
		// The IsPopupActive check keeps repeated Escape presses from stacking confirmation
		// dialogs.
		if(Input.GetKeyUp(KeyCode.Escape) && !ScreenManager.Instance.IsPopupActive)
		{
			// KillTheApp is named as a string on this gameObject, so renaming the method breaks
			// the YES button; NO THANKS has no target.
			PopupButton okButton = new PopupButton("YES", gameObject, "KillTheApp");
			PopupButton cancelButton = new PopupButton("NO THANKS", null, "");
			ScreenManager.Instance.CreatePopup(iLoc.T("CONFIRMATION"), iLoc.T("lblExitConfirmation"), true, okButton, cancelButton);
		}
	}
	
	/// <summary>
	/// Nothing shows until the FTUE is done and BOOT_PROMPT is set. An upgrade popup replaces every
	/// other check. Otherwise the bundle interstitial is tried first, then the timed offer or the
	/// stakes intro, and each also needs BOOT_PROMPT still true, so a shown interstitial suppresses
	/// both.
	/// </summary>
	private void DoBootPopupChecks()
	{
		if (FTUEManager.Instance.IsFtueDone())
		{
			if (Helpers.instance.BOOT_PROMPT)
			{
				bool shouldShowVersionUpgradePopup = false;
				bool isForced = false;

				int latestAndroidVersion = TTRuntime.Instance.Variables.latestAndroidVersion;
				
				// Example: a latestAndroidVersion of 42 against build 40 shows the upgrade popup.
				// Equal values fall through to the other checks.
				if (latestAndroidVersion > CurrentBundleVersion.buildNumber)
				{
					shouldShowVersionUpgradePopup = true;
					isForced = TTRuntime.Instance.Variables.forceUpgradeAndroidVersion;
				}
				
				// Skip OTHER popups if we're showing the version upgrade popup
				if (shouldShowVersionUpgradePopup)
				{            
					LocalizedString title = iLoc.T("newUpdateTitle");
					LocalizedString message = iLoc.T("newUpdateDetails");
					string buttonClickFunction = "GoToAppStore";
					
					// A forced upgrade uses the handler that also quits the app and passes false
					// as the fourth CreateFTUEPopup argument.
					if (isForced)
					{
						buttonClickFunction = "GoToAppStoreForced";
					}
					
					PopupButton button = new PopupButton("GET IT NOW", gameObject, buttonClickFunction);
					ScreenManager.Instance.CreateFTUEPopup(title, message, button, !isForced, false);
				}
				
				// Version upgrade check not satisfied
				else
				{
					//------------------------------------------
					// CHECK FOR BUNDLE INTERSTITIAL POPUP
					//------------------------------------------
					List<TTStoreItem> myBundles = TTBundleManager.Instance.GetMyActiveBundles();
					
					if (myBundles.Count > 0 && Helpers.instance.BOOT_PROMPT)
					{
						// Only the first bundle tagged interstitial opens the popup; the break
						// stops the loop and the cleared BOOT_PROMPT stops later boot popups.
						foreach (TTStoreItem bundle in myBundles)
						{
							if (bundle != null && bundle.HasTag(TTStoreItemTag.interstitial))
							{
								Helpers.instance.BOOT_PROMPT = false;
								
								ScreenManager.Instance.ShowInterstitialPopup();
								break;
							}
						}
					}
					
					
					
					
					
					if (UserDataManager.Instance.userData.specialRaceOfferSecondsRemaining > 0 && Helpers.instance.BOOT_PROMPT)
					{
						Helpers.instance.BOOT_PROMPT = false;
						ScreenManager.Instance.ShowTimedSpecialOfferScreen();
					}
					else if (!PlayerPrefs.HasKey(PlayerPrefKeys.HasLearnedAboutOnlineStakes) && Helpers.instance.BOOT_PROMPT)
					{
						// The key is written before the popup opens, so the intro shows only while
						// the key is absent from PlayerPrefs, whatever the player then does.
						PlayerPrefs.SetInt(PlayerPrefKeys.HasLearnedAboutOnlineStakes, 1);
						LocalizedString title = iLoc.T("ONLINE STAKES");
						LocalizedString message = iLoc.T("onlineStakesDetails");
						string buttonClickFunction = "OnNewPlayButtonClicked";
						
						PopupButton button = new PopupButton("LET'S GO!", gameObject, buttonClickFunction);
						ScreenManager.Instance.CreateFTUEPopup(title, message, button, true, false);
					}
				}
			}
		}
	}
	
	public void GoToAppStore()
	{
		// Opens the app's store listing. GoToAppStoreForced opens the same listing and then quits.
		Application.OpenURL("market://details?id=com.example.racinggame");
	}
	
	public void GoToAppStoreForced()
	{
		Application.OpenURL("market://details?id=com.example.racinggame");
		Application.Quit();
	}
	
	private void OnMotdChosen()
	{
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSEAPPEARANCE, ScreenTweens.TWEEN_UP);
	}

	/* animations */
	private void DoCustomScreenTransitionIn()
	{
		// Delays are in seconds from Start. The backing and bottom buttons rise in order (0.1,
		// 0.3, 0.4, 0.5), then the logo (0.7), share (0.75) and season competition (1.2) enter
		// from the right.
		float backingDelay = 0.1f;
		float specialsDelay = 0.3f;
		float optionsDelay = 0.4f;
		float playDelay = 0.5f;
		float logoDelay = 0.7f;
		
		float shareDelay = 0.75f;
		float seasonCompetitionDelay = 1.2f;
		
		StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(BottomBacking, backingDelay));
		StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(BtnSpecials, specialsDelay));
		StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(BtnOptions, optionsDelay));
		StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(BtnPlay, playDelay));
		StartCoroutine(ScreenManager.Instance.CustomTransitionLeftFromRight(Logo, logoDelay));
		StartCoroutine(ScreenManager.Instance.CustomTransitionLeftFromRight(BtnShare, shareDelay));
		StartCoroutine(ScreenManager.Instance.CustomTransitionLeftFromRight(BtnSeasonCompetition, seasonCompetitionDelay));
		
		// Called by name at 0.7 s, so input unlocks before the share, side and season competition
		// items finish arriving.
		Invoke("UnlockInput", logoDelay);
		
		if (_showFreeHorseshoes)
		{
			// The side buttons enter at 0.7 + 0.4 = 1.1 s.
			float sideButtonsDelay = logoDelay + 0.4f;
			StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(BtnFreeHorseshoes, sideButtonsDelay));
		}
		else
		{
			float sideButtonsDelay = logoDelay + 0.4f;
			StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(BtnFacebook, sideButtonsDelay));
			StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(BtnAskFriends, sideButtonsDelay));
		}
	}
	
	/// <summary>
	/// Skips everything when input is locked and locks it at once, so only one exit can run. Input
	/// is not unlocked again here. The tapped item is punched, after 0.1 s every item slides off in
	/// its own direction, and after another 0.3 s onComplete runs.
	/// </summary>
	private IEnumerator DoCustomScreenTransitionOut( GameObject clicked, GameObject other1, GameObject other2, Action onComplete )
	{
		if( !_isInputLocked )
		{ 
			FoalManager.Instance.HideFoalPoppit();
			LockInput();
			
			UIUtils.PunchScale(clicked, Vector3.zero, 0.3f);
			
			// Start all the close animations
			yield return new WaitForSeconds(0.1f);
			ScreenManager.Instance.CustomTransitionItemDown(other1);
			ScreenManager.Instance.CustomTransitionItemDown(other2);
			ScreenManager.Instance.CustomTransitionItemDown(clicked);
			ScreenManager.Instance.CustomTransitionItemRight(Logo);
			ScreenManager.Instance.CustomTransitionItemRight(BtnShare);
			ScreenManager.Instance.CustomTransitionItemRight(BtnSeasonCompetition);
			
			if (_showFreeHorseshoes)
			{
				ScreenManager.Instance.CustomTransitionItemLeft(BtnFreeHorseshoes);
			}
			else
			{
				ScreenManager.Instance.CustomTransitionItemLeft(BtnFacebook);
				ScreenManager.Instance.CustomTransitionItemLeft(BtnAskFriends);
			}

			// Wait for the animations to finish
			yield return new WaitForSeconds(0.3f);
			
			// Finally, call the specific screen navigation
			onComplete();
		}
	}
	
	private void OnPlayButtonClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		Action onComplete = delegate() {
			// Restores the background that Start hid, before the map screen loads.
			ScreenManager.Instance.SetBackgroundVisibility(true);
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAP, ScreenTweens.NONE);
		};
	
		StartCoroutine(DoCustomScreenTransitionOut(BtnPlay, BtnOptions, BtnSpecials, onComplete));
	}

	public void OnWheelButtonClicked(GameObject btn)
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		Action onComplete = delegate() {
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_WHEELSPIN, ScreenTweens.TWEEN_UP);
		};
		
		StartCoroutine(DoCustomScreenTransitionOut(BtnOptions, BtnPlay, BtnSpecials, onComplete));
	}

	// Stakes is basically New Play, though the player may call it online stakes
	// Also we leverage this method to handle Season Competition button
	private void OnNewPlayButtonClicked(GameObject btn)
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		Action onComplete = delegate() {
			ScreenManager.Instance.SetBackgroundVisibility(true);
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_ONLINE_STAKES_LEADERBOARD, ScreenTweens.TWEEN_UP);
		};
		
		// When btn carries a SeasonCompetitionButton, the exit starts only when that component's
		// OnButtonPressed calls back. Otherwise it starts at once, and both paths end on the
		// online stakes leaderboard.
		SeasonCompetitionButton seasonCompButton = btn.GetComponent<SeasonCompetitionButton>();
		
		if (seasonCompButton != null)
		{
			seasonCompButton.OnButtonPressed(delegate()
			{
				StartCoroutine(DoCustomScreenTransitionOut(BtnSeasonCompetition, BtnPlay, BtnSpecials, onComplete));
			});
		}
		else
		{
			// Probably not the right way to show Stakes/New Play if it's got 
			// no button attached to it... but we're covered here anyway.
			StartCoroutine(DoCustomScreenTransitionOut(BtnSeasonCompetition, BtnPlay, BtnSpecials, onComplete));
		}
	}

	private void OnOptionsButtonClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		// Opens options at once, with no exit animation and no input-lock check.
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_OPTIONS, ScreenTweens.TWEEN_UP, false);
	}

	private void OnNewsButtonClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		ScreenManager.Instance.ShowBuyPremiumScreen();
	}

	private void OnStableButtonClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		Action onComplete = delegate() {
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MYSTABLE, ScreenTweens.TWEEN_UP);
		};
		
		StartCoroutine(DoCustomScreenTransitionOut(BtnSpecials, BtnOptions, BtnPlay, onComplete));
	}

	private void LockInput()
	{
		_isInputLocked = true;
	}

	private void UnlockInput()
	{
		_isInputLocked = false;
	}

	public void OnLogoClicked()
	{
		// Goes to credits without the exit animation and without checking _isInputLocked.
		AudioManager.instance.PlayNeighSnort();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_CREDITS, ScreenTweens.TWEEN_UP);
	}
	
	public void OnInvitePressed()
	{
		AudioManager.instance.PlayButtonSound();
		
		if (FacebookManager.Instance != null)
		{
			// When logged in, this sends the invite request; otherwise it only attempts a login
			// and sends no invite on this tap.
			if (FacebookManager.Instance.IsLoggedIn())
			{
				FacebookManager.Instance.SendInviteAppRequest();
			}
			else
			{
				FacebookManager.Instance.AttemptLogin();
			}
		}
	}
	
	public void OnFreeHorseshoesClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.ShowFreeHorseshoesScreen();
	}

    public void OnBarnTap()
    {
        Logger.Debug("OnBarnTap()");
    }

    public void OnFoalPoppitTap(GameObject btn)
    {
        // Uses the same lock as the exit transitions, so taps during the entry animation or after
        // an exit has started are ignored. GoToFoalTraining is invoked by name after the 0.3 s
        // punch.
        if (!_isInputLocked)
        {
            _isInputLocked = true;
            if (AudioManager.instance != null)
            {
                AudioManager.instance.PlayButtonSound();
            }
			
			UIUtils.PunchScale(btn, Vector3.zero, 0.3f);

            Invoke("GoToFoalTraining", 0.3f);
        }
    }

    void GoToFoalTraining()
    {
        ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_FOALTRAINING, ScreenTweens.TWEEN_LEFT);
    }
	
	public void OnShareButtonClicked()
	{
		// Capture the screenshot
		TTScreenshotMaker.Instance.GetScreenshot(OnScreenshotReady);
		
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
	}

	/// <summary>
	/// Callback passed to GetScreenshot. The texture goes to ShareMedia with a fixed message and is
	/// destroyed as soon as that call returns.
	/// </summary>
	private void OnScreenshotReady(Texture2D screenGrab)
	{
		// Hand that bad boy off to social manager and He should do the magic.
		TTNativeUtils.Instance.ShareMedia("Check out this horse racing game I found! http://share.example/racinggame", screenGrab);
		
		// Remove the screenshot out of memory to avoid leak
		Destroy(screenGrab);
	}
}
