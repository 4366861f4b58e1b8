/*
 * Keeps one current screen under this object and swaps it in InitializeNewScreen, with an optional
 * slide, transition events, and a two-step history that GoBack walks. It also owns the render
 * texture the 3-D view draws into, and offers slide and count-up animations for items inside
 * screens. The store, offer and mystery-box screens are instantiated over the current screen
 * without replacing it. Generic popups are assembled from labels and buttons at run time and
 * registered with TTPopupBase, so IsPopupActive counts them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TTWebServices.Awards;

// Opens the screens (prefabs under Resources/Screens) under the UI root, and builds the popups.
public class ScreenManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one every caller reaches.
	/// </summary>
	public static ScreenManager Instance;

	public delegate void ScreenTransitionHandler(string screenName);
	public static event ScreenTransitionHandler OnScreenTransitionIn;
	public static event ScreenTransitionHandler OnScreenTransitionOut;
	public static event Action OnBackPressed;
	/// <summary>
	/// Raised only when GetEngineTexture has to make a new texture, so listeners can retarget their
	/// cameras to it.
	/// </summary>
	public static event Action<RenderTexture> OnScreenResChanged;

	public GameObject Background;
	public UIAtlas Atlas01;
	public UIAtlas UIHorseTextures;
	public UITexture EngineTexture;

	const float SCREEN_TWEEN_TIME = 0.3f;
	/// <summary>
	/// The UI's fixed virtual size; it is also the engine texture's pixel size and the distance of
	/// every slide.
	/// </summary>
	const float SCREEN_WIDTH = 1024f;
	const float SCREEN_HEIGHT = 768f;

	/// <summary>
	/// Made lazily by GetEngineTexture and made again whenever its hardware resource is not
	/// created.
	/// </summary>
	RenderTexture _engineTexture;
	GameObject _currentScreen;
	string _currentScreenName = string.Empty;
	string _lastScreenName = string.Empty;
	/// <summary>
	/// The frame in which ResetLastScreen ran; a screen change in that same frame leaves the
	/// history alone, so the chosen back target survives.
	/// </summary>
	int _lastScreenSetFrame = -1;
	/// <summary>
	/// Where the screen in _lastScreenName goes back to, so GoBack can restore it after returning
	/// there.
	/// </summary>
	string _lastScreenBackName = string.Empty;

	void Awake()
	{
		Instance = this;
	}

	// Nothing listens to a screen change
	public static void RaiseScreenChange()
	{
	}

	public Vector2 GetNGUIScreenSize()
	{
		return new Vector2(SCREEN_WIDTH, SCREEN_HEIGHT);
	}

	// The 3-D cameras draw into this texture, which the UI shows behind its screens.
	public RenderTexture GetEngineTexture()
	{
		if (_engineTexture == null || !_engineTexture.IsCreated())
		{
			// A 24-bit depth buffer, so the 3-D scene drawn into it is depth-sorted.
			_engineTexture = new RenderTexture((int)SCREEN_WIDTH, (int)SCREEN_HEIGHT, 24);
			_engineTexture.Create();
			EngineTexture.mainTexture = _engineTexture;
			if (OnScreenResChanged != null)
			{
				OnScreenResChanged(_engineTexture);
			}
		}
		return _engineTexture;
	}

	public void ShowEngineTexture()
	{
		EngineTexture.mainTexture = GetEngineTexture();
		EngineTexture.gameObject.SetActive(true);
	}

	public void SetBackgroundVisibility(bool isVisible)
	{
		Background.SetActive(isVisible);
	}

	public bool IsPopupActive
	{
		get { return TTPopupBase.AnyPopupOpen; }
	}

	#region Screens
	public void InitializeNewScreen(string screenName, string tween = ScreenTweens.NONE, bool tweenOldScreenOut = true)
	{
		// History is shifted only when a screen is being replaced; the first screen ever shown
		// leaves both names empty.
		if (_currentScreen != null)
		{
			if (OnScreenTransitionOut != null)
			{
				OnScreenTransitionOut(_currentScreenName);
			}
			GameObject oldScreen = _currentScreen;
			// The old screen slides out only when a tween is given and the caller asks for it;
			// otherwise it is destroyed at once.
			if (tweenOldScreenOut && tween != ScreenTweens.NONE)
			{
				// It moves to the negated entry offset, so with TWEEN_LEFT it leaves to the left
				// while the new screen arrives from the right, and it is destroyed when the slide
				// ends.
				oldScreen.transform.DOLocalMove(-GetTweenOffset(tween), SCREEN_TWEEN_TIME).OnComplete(() => Destroy(oldScreen));
			}
			else
			{
				Destroy(oldScreen);
			}
			// Example: with A shown, opening B gives last A; opening C gives back A and last B.
			if (_lastScreenSetFrame != Time.frameCount)
			{
				_lastScreenBackName = _lastScreenName;
				_lastScreenName = _currentScreenName;
			}
		}

		// Re-enabled for every new screen, so a screen that hides the back button has to do so
		// after this call.
		HUDScript.Instance.EnableBackButton();
		GameObject screen = InstantiateScreen(screenName);
		if (screen == null)
		{
			return;
		}
		_currentScreen = screen;
		_currentScreenName = screenName;
		StartCoroutine(TransitionIn(_currentScreen, screenName, tween));
	}

	// The new screen has had its Start before it is said to be in.
	IEnumerator TransitionIn(GameObject screen, string screenName, string tween)
	{
		if (tween != ScreenTweens.NONE)
		{
			screen.transform.localPosition = GetTweenOffset(tween);
			screen.transform.DOLocalMove(Vector3.zero, SCREEN_TWEEN_TIME).SetEase(Ease.OutQuad);
			// Waits the tween's length rather than its completion callback before raising the
			// transition-in event.
			yield return new WaitForSeconds(SCREEN_TWEEN_TIME);
		}
		else
		{
			yield return null;
		}
		if (OnScreenTransitionIn != null)
		{
			OnScreenTransitionIn(screenName);
		}
	}

	Vector3 GetTweenOffset(string tween)
	{
		// TWEEN_LEFT starts one screen width to the right; any other tween, TWEEN_UP included,
		// starts one height below and slides up.
		if (tween == ScreenTweens.TWEEN_LEFT)
		{
			return new Vector3(SCREEN_WIDTH, 0f, 0f);
		}
		return new Vector3(0f, -SCREEN_HEIGHT, 0f);
	}

	public void GoBack(bool tweenOldScreenOut = true)
	{
		// Raised even when there is nothing to go back to.
		if (OnBackPressed != null)
		{
			OnBackPressed();
		}
		if (String.IsNullOrEmpty(_lastScreenName))
		{
			return;
		}
		// The screen gone back to keeps its own back target.
		string backName = _lastScreenBackName;
		// Replacing the screen shifts the history, which the next line then overwrites.
		InitializeNewScreen(_lastScreenName, ScreenTweens.NONE, tweenOldScreenOut);
		// Example from C with back A and last B: B is opened, then last becomes A, so Back on B
		// goes to A.
		_lastScreenName = backName;
	}

	public void ShowHorseBreedingScreen(bool isSwapWithCurrentHorse)
	{
		InitializeNewScreen(Screens.SCREEN_HORSEBREEDING, ScreenTweens.TWEEN_UP);
		// The screen just made by the call above; Init runs in the same frame, before that
		// screen's Start.
		TTScreenBase screen = _currentScreen.GetComponent<TTScreenBase>();
		if (screen != null)
		{
			Hashtable screenParams = new Hashtable();
			screenParams["isSwapWithCurrentHorse"] = isSwapWithCurrentHorse;
			screen.Init(screenParams);
		}
	}

	// Where Back goes; set just before a screen change, it is the new screen's.
	public void ResetLastScreen(string screenName)
	{
		_lastScreenName = screenName;
		// Lets the screen change in this same frame skip its own shift of the history, which would
		// otherwise overwrite this name.
		_lastScreenSetFrame = Time.frameCount;
	}
	#endregion

	#region Screen items
	public IEnumerator CustomTransitionUpFromBottom(GameObject item, float delay)
	{
		return CustomTransitionIn(item, delay, new Vector3(0f, -SCREEN_HEIGHT, 0f), null);
	}

	public IEnumerator CustomTransitionRightFromLeft(GameObject item, float delay)
	{
		return CustomTransitionIn(item, delay, new Vector3(-SCREEN_WIDTH, 0f, 0f), null);
	}

	public IEnumerator CustomTransitionLeftFromRight(GameObject item, float delay, Action onComplete = null)
	{
		return CustomTransitionIn(item, delay, new Vector3(SCREEN_WIDTH, 0f, 0f), onComplete);
	}

	// The callers hide the item first: it appears after the delay and slides in from the side.
	IEnumerator CustomTransitionIn(GameObject item, float delay, Vector3 offset, Action onComplete)
	{
		// The item's position is read only after the delay, so it ends where it sits at that
		// moment.
		yield return new WaitForSeconds(delay);
		Vector3 home = item.transform.localPosition;
		item.SetActive(true);
		// It jumps out by the offset and slides back home with a slight overshoot; onComplete runs
		// when the slide ends.
		item.transform.localPosition = home + offset;
		item.transform.DOLocalMove(home, SCREEN_TWEEN_TIME).SetEase(Ease.OutBack).OnComplete(() => {
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	public void CustomTransitionItemDown(GameObject item)
	{
		// The item moves off by one full screen and stays there; it is neither hidden nor
		// destroyed.
		item.transform.DOLocalMoveY(item.transform.localPosition.y - SCREEN_HEIGHT, SCREEN_TWEEN_TIME).SetEase(Ease.InSine);
	}

	public void CustomTransitionItemLeft(GameObject item)
	{
		item.transform.DOLocalMoveX(item.transform.localPosition.x - SCREEN_WIDTH, SCREEN_TWEEN_TIME).SetEase(Ease.InSine);
	}

	public void CustomTransitionItemRight(GameObject item)
	{
		item.transform.DOLocalMoveX(item.transform.localPosition.x + SCREEN_WIDTH, SCREEN_TWEEN_TIME).SetEase(Ease.InSine);
	}

	// Counts the label from one amount to the other.
	public void AnimateText(UILabel label, long from, long to, float duration = 1f)
	{
		// The tween drives a float, and each step shows it rounded: from 0 to 1,500 over one
		// second, halfway shows 750.
		float current = from;
		label.text = from.ToString("#,0");
		DOTween.To(() => current, x => {
			current = x;
			label.text = ((long)Mathf.Round(x)).ToString("#,0");
		}, to, duration).OnComplete(() => label.text = to.ToString("#,0"));
	}
	#endregion

	#region Store and offers
	public void ShowBuyCashScreen()
	{
		ShowStore(TTStoreItemTag.cash);
	}

	public void ShowBuyPremiumScreen()
	{
		ShowStore(TTStoreItemTag.premium);
	}

	public void ShowFreeHorseshoesScreen()
	{
		TTOfferWallManager.Instance.ShowPremiumOfferWall();
	}

	// The offers are pages of the store: the bundles, the race deal's specials, the starting-out cash packs, the energy.
	public void ShowInterstitialPopup()
	{
		ShowStore(TTStoreItemTag.interstitial);
	}

	public void ShowTimedSpecialOfferScreen()
	{
		ShowStore(TTStoreItemTag.limited_bundle);
	}

	public void ShowFirstTimeOfferScreen()
	{
		ShowStore(TTStoreItemTag.cash);
	}

	public void ShowTargetedEnergyOfferScreen()
	{
		ShowStore(TTStoreItemTag.energy);
	}

	/// <summary>
	/// The store is opened over the current screen, so the current screen and the back history are
	/// unchanged, and the given tag picks the page.
	/// </summary>
	void ShowStore(TTStoreItemTag category)
	{
		InstantiateScreen(Screens.SCREEN_IAP).GetComponent<IAPScreenScript>().Initialize(category);
	}

	public void ShowOfferCodePopup()
	{
		InstantiateScreen("OfferCodePopup");
	}

	public void CreateMysteryBoxPopup(MysteryBox box)
	{
		InstantiateScreen("PopupMysteryBox").GetComponent<PopupMysteryBoxScript>().Initialize(box);
	}

	// The crown box is not ready: how long it still cools down, or how many crowns the player has.
	public void CreateMysteryBoxSpeedupPopup()
	{
		int secondsLeft = MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable();
		// While the crown box cools down the wait is shown; only when it is ready to count do the
		// crowns against MAX_CROWNS appear.
		LocalizedString message = secondsLeft > 0
			? iLoc.T("popupMysteryBoxCooldown", new iLocHash("time", UIUtils.GetTimeStringFromSecs(secondsLeft)))
			: iLoc.T("popupMysteryBoxCrowns", new iLocHash("crowns", UserDataManager.Instance.userData.raceCrowns.ToString(), "max", MysteryBoxManager.MAX_CROWNS.ToString()));
		CreateMiniPopup(message, new PopupButton("OKAY"));
	}

	public void CreateLeaderboardResultsRewardPopup(int cash, int premium, List<Award> awards)
	{
		CreateRewardPopup(cash, premium, "YOU WON!");
	}

	public void CreateRewardPopup(int cash, int premium, string titleKey)
	{
		// Each amount above zero adds one line; with both at zero the body is empty. Example: cash
		// 1500 and premium 20 give two lines, 1,500 and 20.
		LocalizedString body = new LocalizedString(String.Empty);
		if (cash > 0)
		{
			body = body + cash.ToString("#,0") + " " + iLoc.T("HORSE BUCKS") + "\n";
		}
		if (premium > 0)
		{
			body = body + premium.ToString("#,0") + " " + iLoc.T("HORSESHOES");
		}
		CreatePopup(iLoc.T(titleKey), body, true, new PopupButton("OKAY"));
	}

	// The screen's prefab (Resources/Screens/<name>), made under the UI root and named after the screen; the store and
	// the offers open this way over the current screen.
	public GameObject InstantiateScreen(string screenName)
	{
		GameObject prefab = Resources.Load<GameObject>("Screens/" + screenName);
		if (prefab == null)
		{
			Logger.Error("No screen named " + screenName);
			return null;
		}
		// Parented without keeping world space, so it takes the prefab's local position under this
		// object.
		GameObject screen = Instantiate(prefab, transform);
		// Renamed so the object carries the screen's name rather than the default clone name.
		screen.name = screenName;
		return screen;
	}
	#endregion

	#region Popups
	public void CreateMiniPopup(LocalizedString message, PopupButton button, PopupButton secondButton = null)
	{
		// Mini popups have no title, can be closed, and always scale in.
		BuildPopup("MiniPopup", null, message, true, true, button, secondButton);
	}

	public void CreateMiniPopup(string message, PopupButton button, PopupButton secondButton = null)
	{
		CreateMiniPopup(new LocalizedString(message), button, secondButton);
	}

	public void CreatePopup(LocalizedString title, LocalizedString body, bool allowClose, PopupButton buttonOne, PopupButton buttonTwo = null)
	{
		BuildPopup("Popup", title, body, allowClose, true, buttonOne, buttonTwo);
	}

	public void CreateFTUEPopup(LocalizationKey title, LocalizationKey body, PopupButton button, bool allowClose = true, bool animate = true)
	{
		CreateFTUEPopup(iLoc.T(title), iLoc.T(body), button, allowClose, animate);
	}

	public void CreateFTUEPopup(LocalizationKey title, LocalizedString body, PopupButton button, bool allowClose = true, bool animate = true)
	{
		CreateFTUEPopup(iLoc.T(title), body, button, allowClose, animate);
	}

	public void CreateFTUEPopup(LocalizedString title, LocalizedString body, PopupButton button, bool allowClose = true, bool animate = true)
	{
		BuildPopup("FTUEPopup", title, body, allowClose, animate, button, null);
	}

	// A popup is a title, a body and its buttons; a button sends its callback, then closes the popup.
	void BuildPopup(string popupName, LocalizedString title, LocalizedString body, bool allowClose, bool animate, params PopupButton[] buttons)
	{
		GameObject popup = new GameObject(popupName);
		// Parented without keeping world space, so it sits at this object's origin at unit scale.
		popup.transform.SetParent(transform, false);
		TTPopupBase popupBase = popup.AddComponent<TTPopupBase>();
		// Registering here makes IsPopupActive true until ClosePopup runs or the object is
		// destroyed.
		popupBase.PopupInit();

		// A null title adds no Title label, as in the mini popups.
		if (title != null)
		{
			AddLabel(popup, "Title", title);
		}
		AddLabel(popup, "Body", body);

		foreach (PopupButton button in buttons)
		{
			// Skipped, so an optional second button can be passed as null.
			if (button == null)
			{
				continue;
			}
			GameObject buttonObject = new GameObject(button.ButtonKey.ToString().ToUpper());
			buttonObject.transform.SetParent(popup.transform, false);
			AddLabel(buttonObject, "Label", new LocalizedString(button.ButtonLabel));

			UIButtonMessage callback = buttonObject.AddComponent<UIButtonMessage>();
			// The callback may target any object; the second component closes the popup itself.
			callback.target = button.ButtonCallbackObject;
			callback.functionName = button.ButtonCallback;
			UIButtonMessage close = buttonObject.AddComponent<UIButtonMessage>();
			close.target = popup;
			// The root's TTPopupBase removes the popup from the open list and destroys it.
			close.functionName = "ClosePopup";
		}

		if (animate)
		{
			// Starts at zero scale and grows to full size over 0.33 seconds with a slight
			// overshoot.
			popup.transform.localScale = Vector3.zero;
			popup.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
		}
	}

	void AddLabel(GameObject parent, string labelName, LocalizedString text)
	{
		GameObject labelObject = new GameObject(labelName);
		labelObject.transform.SetParent(parent.transform, false);
		labelObject.AddComponent<UILabel>().text = text;
	}
	#endregion
}
