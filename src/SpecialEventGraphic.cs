using UnityEngine;

// The art of a special event (a race deal), or none.
public class SpecialEventGraphic : MonoBehaviour
{
	public enum EVENT_GRAPHIC
	{
		NONE
	}

	public UISprite Graphic;

	public void UpdateGraphic(EVENT_GRAPHIC eventGraphic)
	{
		Graphic.gameObject.SetActive(false);
	}

	public void UpdateGraphic(string raceId)
	{
		Graphic.spriteName = raceId;
		Graphic.gameObject.SetActive(true);
	}
}
