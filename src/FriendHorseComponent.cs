/*
 * Fills a friend's horse card with a shortened name and the horse's details. Placeholder text
 * stays until SetData runs.
 */
using UnityEngine;

public class FriendHorseComponent : MonoBehaviour {
	public UISprite ProfilePicSprite;
	public UILabel ProfileName;
	public UILabel HorseName;
	public UILabel HorseDetails;

	void Awake() {
		ProfileName.text = iLoc.T("Loading...");
		HorseName.text = string.Empty;
		HorseDetails.text = string.Empty;
	}

	public void OnComponentSelected() {
		// Punches with a zero vector.
		UIUtils.PunchScale(gameObject, Vector3.zero);
	}

	public void SetData(FacebookManager.Friend friend, Horse horse) {
        // Keeps the first word plus the first letter of the second, so "First Last" becomes "First
        // L.". Later words are dropped, and an empty second part, as after a double space, leaves
        // only the first word.
        string[] nameParts = friend.Name.Split(' ');
        string name = nameParts[0];
        if (nameParts.Length > 1 && nameParts[1].Length > 0) {
            name = nameParts[0] + " " + nameParts[1].Substring(0, 1) + ".";
        }
		ProfileName.text = name;
		HorseName.text = horse.name;
		// Six lines: tier, localized colour, then four attributes.
		HorseDetails.text = horse.tier + "\n" 
			+ iLoc.T(horse.horsecolor) + "\n"
			+ horse.attr1 + "\n"
			+ horse.attr2 + "\n"
			+ horse.attr3 + "\n"
			+ horse.attr4;
		
	}
}
