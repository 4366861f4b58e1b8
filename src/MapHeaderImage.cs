using UnityEngine;

// The map's header: the art of the event type, and the flag of the region.
public class MapHeaderImage : MonoBehaviour
{
	public UISprite HeaderSprite;
	public UISprite FlagSprite;

	public void SetImage(string missionType)
	{
		HeaderSprite.spriteName = "MapHeader_" + missionType;
	}

	public void SetFlag(int region)
	{
		FlagSprite.spriteName = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(region));
	}
}
