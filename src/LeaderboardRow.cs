/*
 * Shows one leaderboard entry. SetData resets the highlight and name colour, fills the labels,
 * flag and horse icon, and asks any subscriber of OnPictureRequested to load the profile picture.
 * The picture comes back through OnPictureReady, which applies it only when the URL still matches
 * the row's latest one. That way a row reused for another player never shows a picture from an
 * older request.
 */
using System;
using UnityEngine;

// A row of an online-stakes leaderboard.
public class LeaderboardRow : MonoBehaviour
{
	public class UserMetadata
	{
		public string nickName;
		public string tier;
		public string jockeyColor;
		public string horseColor;
		public string horseColorMod;
		public string countryCodeSpriteName;
		public string profilePicUrl;
	}

	public delegate void PictureRequestHandler(string url, Action<string, Texture2D> onComplete);
	/// <summary>
	/// The event is static, so one handler serves every row. With no subscriber, no picture is ever
	/// fetched.
	/// </summary>
	public static event PictureRequestHandler OnPictureRequested;

	public UILabel RankLabel;
	public UILabel NickNameLabel;
	public UILabel TierLabel;
	public UILabel ScoreLabel;
	public UISprite Flag;
	public HorseAppearanceIcon HorseIcon;
	public UITexture ProfilePicture;
	public GameObject Highlight;

	private string _profilePicUrl;

	// A rank of -1 leaves the row empty.
	public void SetData(int rank, string nickName, int tier, long score, string jockeyColor, string horseColor, string countryCode, string profilePicUrl, string horseColorMod)
	{
		Highlight.SetActive(false);
		NickNameLabel.color = Color.white;
		// A rank or tier of zero or less shows as a dash. The score shows a dash only when it is
		// negative, so a score of 0 prints as 0.
		RankLabel.text = rank > 0 ? rank.ToString() : "-";
		NickNameLabel.text = nickName;
		TierLabel.text = tier > 0 ? tier.ToString() : "-";
		ScoreLabel.text = score >= 0 ? score.ToString("#,0") : "-";
		Flag.spriteName = countryCode.ToLower();
		HorseIcon.SetHorseIconFromJockeyColorAndHorseColor(jockeyColor, horseColor, TTUtils.StringToColor(horseColorMod));

		_profilePicUrl = profilePicUrl;
		// The picture is cleared first so that a reused row does not keep the previous player's
		// picture while the new one loads.
		ProfilePicture.mainTexture = null;
		if (!string.IsNullOrEmpty(profilePicUrl) && OnPictureRequested != null)
		{
			OnPictureRequested(profilePicUrl, OnPictureReady);
		}
	}

	// The player's own entry: highlighted in the list, coloured in the pinned row.
	public void SetIsYou(Color32 regionColor, bool inList)
	{
		Highlight.SetActive(inList);
		NickNameLabel.color = regionColor;
	}

	private void OnPictureReady(string url, Texture2D picture)
	{
		if (url == _profilePicUrl)
		{
			ProfilePicture.mainTexture = picture;
		}
	}
}
