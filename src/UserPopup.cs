/*
 * Shows a player-info popup built from leaderboard metadata. It fills in the name, tier, horse
 * icon and flag, shows a cached or downloaded profile picture, can wire one action button, and
 * scales the container in from zero. Both Start and InitializeNewPopup set the container scale to
 * zero so that the DOTween scale-in starts from nothing. Closing shrinks the container back to
 * zero before ClosePopup runs. Downloaded pictures go into the shared Helpers cache, so later
 * popups for the same URL skip the download.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UserPopup : TTPopupBase
{
	public UILabel TitleLabel;
	public UILabel BodyLabel;
	
	public GameObject ButtonOne;
	public GameObject ButtonTwo;
	public GameObject CloseButton;
	public GameObject Scrim;
	public GameObject PopupContainer;
	public UILabel PlayerName;
	public UILabel Tier;
	public HorseAppearanceIcon Horse;
	public UISprite FlagIcon;
	public UISprite PlayerPic;
	public UITexture PlayerRawPic;

	private void Awake()
	{
		PopupInit();
	}

	private void Start()
	{
		gameObject.SetActive(true);
		PopupContainer.transform.localScale = Vector3.zero;
	}

	public void InitializeNewPopup(LeaderboardRow.UserMetadata userMetaData, bool allowClose, PopupButton button1, System.Action onPopupOpen, bool isBlocked = false)
	{
		// The scale is zeroed here as well as in Start, so the scale-in below grows from nothing
		// even when Start has already run.
		PopupContainer.transform.localScale = Vector3.zero;

		// Set strings
		if( TitleLabel )
		{
			TitleLabel.text = iLoc.T("Player Info").ToUpper();
		}

		// Handle buttons
		if( ButtonOne ) 
		{
			// Both buttons start hidden. Only ButtonOne is shown again, by InitButton, and only
			// when button1 is given.
			ButtonOne.SetActive(false);
		}
		if( ButtonTwo ) 
		{
			ButtonTwo.SetActive(false);
		}

		PlayerName.text = userMetaData.nickName;
		Tier.text = userMetaData.tier;
		Horse.SetHorseIconFromJockeyColorAndHorseColor(userMetaData.jockeyColor, 
		                                               userMetaData.horseColor, 
		                                               TTUtils.StringToColor(userMetaData.horseColorMod));
		// An empty sprite name hides the flag. A null name does not equal string.Empty, so it is
		// treated as present and assigned.
		if (userMetaData.countryCodeSpriteName != string.Empty)
		{
			FlagIcon.enabled = true;
			FlagIcon.spriteName = userMetaData.countryCodeSpriteName;
		}
		else 
		{
			FlagIcon.enabled = false;
		}
		// A blocked user keeps the default PlayerPic sprite. Otherwise the texture comes from the
		// shared cache or from the download coroutine, which swaps it in once the download
		// finishes.
		if (!isBlocked && !string.IsNullOrEmpty(userMetaData.profilePicUrl))
		{
			if (Helpers.instance.ProfilePictureCache.ContainsKey(userMetaData.profilePicUrl))
			{
				SetProfilePicTexture(Helpers.instance.ProfilePictureCache[userMetaData.profilePicUrl]);
			}
			else 
			{
				StartCoroutine(DownloadProfilePic(userMetaData.profilePicUrl));
			}
		}

		// Close
		if (!allowClose) 
		{
			// The close button is only ever hidden here and is never shown again by this method.
			CloseButton.SetActive(false);
		}
		
		// Init buttons
		if(button1 != null && ButtonOne != null )
		{
			InitButton(ButtonOne, button1);
		}

		// With a callback, onPopupOpen runs once the 0.33 s OutBack scale-in has completed.
		if (onPopupOpen == null)
		{
			// Play a scale animation
			PopupContainer.transform.DOScale(1f, .33f)
				.SetDelay(0.01f)
				.SetEase(Ease.OutBack);
		}
		else 
		{
			PopupContainer.transform.DOScale(1f, .33f)
				.SetDelay(0.01f)
				.SetEase(Ease.OutBack)
				.OnComplete(() => { onPopupOpen(); });
		}
		
	}

	void SetProfilePicTexture(Texture tex) 
	{
		PlayerRawPic.mainTexture = tex;
		
		PlayerRawPic.gameObject.SetActive(true);
		PlayerPic.gameObject.SetActive(false);
	}
	
	IEnumerator DownloadProfilePic(string url) 
	{
		WWW www = new WWW(url);
		yield return www;
		Texture2D tex = new Texture2D(2, 2);
		// On a network error, or on bytes that LoadImage cannot decode, nothing is shown or cached
		// and the default picture stays.
		if (string.IsNullOrEmpty(www.error) && tex.LoadImage(www.bytes))
		{
			SetProfilePicTexture(tex);
			Helpers.instance.AddTextureToPictureCache(url, tex);
		}
		www.Dispose();
	}

	private void InitButton(GameObject btnObj, PopupButton btnScript)
	{
		btnObj.SetActive(true);
		
		// This expects a child named "Label" that holds a UILabel. The existing UIButtonMessage
		// sends clicks to the caller's object and function.
		UILabel btnLblOne = btnObj.transform.FindChild("Label").GetComponent<UILabel>();
		btnLblOne.text = btnScript.ButtonLabel;
		UIButtonMessage btnMessageOne = btnObj.GetComponent<UIButtonMessage>();
		btnMessageOne.functionName = btnScript.ButtonCallback;
		btnMessageOne.target = btnScript.ButtonCallbackObject;
		
		// Close
		UIButtonMessage thisMessage = btnObj.AddComponent<UIButtonMessage>();
		thisMessage.functionName = "OnCloseClicked";
		thisMessage.target = gameObject;
	}

	/// <summary>
	/// Reached from the close button and, through the added UIButtonMessage, from the action
	/// button. The AudioManager null check lets closing work without audio.
	/// </summary>
	private void OnCloseClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		// Tween the whole thing off, and then remove it
		PopupContainer.transform.DOScale(0f, 0.3f).SetEase(Ease.OutExpo).OnComplete(ClosePopup);
	}
	
	private void OnPopupShown()
	{
		
	}
}
