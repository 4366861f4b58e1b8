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
}
