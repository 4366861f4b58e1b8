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
		UIUtils.PunchScale(gameObject, Vector3.zero);
	}

	public void SetData(FacebookManager.Friend friend, Horse horse) {
        string[] cleanLastName = friend.Name.Split(' ');
        string name = cleanLastName[0];
        if (cleanLastName.Length > 1 && cleanLastName[1].Length > 0) {
            name = cleanLastName[0] + " " + cleanLastName[1].Substring(0, 1) + ".";
        }
		ProfileName.text = name;
		HorseName.text = horse.name;
		HorseDetails.text = horse.tier + "\n" 
			+ iLoc.T((LocalizationKey)horse.horsecolor) + "\n"
			+ horse.attr1 + "\n"
			+ horse.attr2 + "\n"
			+ horse.attr3 + "\n"
			+ horse.attr4;
		
	}
}
