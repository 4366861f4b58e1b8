/*
 * Maps a city's progress state to one of three sprite names and applies it to an NGUI sprite,
 * which is then resized to its native pixel size.
 */
using UnityEngine;

public class MapMajorCity : MonoBehaviour{
	
	public UISprite icon;	
	
	private string _circle = "MapSmallClosed", _trophy = "MapCityTrophy", _lock = "lockSmall";

	public enum CityIconTypes {
		LOCKED,
			CURRENT,
			COMPLETE
	};
	
	void Start(){

	}

	public void SetIcon(CityIconTypes iconType){
		// If the value matches none of the cases, the name stays empty, and that empty name is
		// still assigned and the sprite resized.
		string iconName = string.Empty;
		switch (iconType) {
		case CityIconTypes.LOCKED: {
			iconName = _lock;
			break;
		}
		case CityIconTypes.CURRENT: {
			iconName = _trophy;
			break;
		}
		case CityIconTypes.COMPLETE: {
			iconName = "CheckSmall";
			break;
		}
		}

		if(icon != null){
			icon.spriteName = iconName;
			icon.MakePixelPerfect();
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
