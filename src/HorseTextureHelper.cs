using UnityEngine;

// Puts the horse, shirt, cap and face textures on a horse model (children hBody, jUpperBody, hCap, jHead).
public class HorseTextureHelper : MonoBehaviour
{
	private const string FALLBACK_JOCKEY_SKIN = "Jockey_Face_01";

	// shows a horse texture on the body for a moment (the breeding screen flips through them)
	public void PreviewHorseTexture(string textureName, bool isHybrid)
	{
		SetPartTexture("hBody", GetHorseTexture(textureName, isHybrid));
	}

	// dresses the model; a textureIndex of -1 picks a random classic horse texture. Returns the horse texture's name.
	public string SetTextures(int textureIndex, bool isHybrid, string jockeyColor, bool hideJockey, bool hideCap, bool keepBody)
	{
		string horseTexture = string.Empty;
		if (!keepBody)
		{
			var names = HorseTextureManager.Instance.horseTextures;
			if (textureIndex < 0 || textureIndex >= names.Count)
			{
				textureIndex = Random.Range(0, names.Count);
			}
			horseTexture = names[textureIndex];
			SetPartTexture("hBody", GetHorseTexture(horseTexture, isHybrid));
		}

		SetPartTexture("jUpperBody", Helpers.instance.GetTexture("Shirt", jockeyColor));
		SetPartTexture("hCap", Helpers.instance.GetTexture("Caps", jockeyColor.Replace("Shirt_", "Cap_")));
		SetPartTexture("jHead", Helpers.instance.GetTexture("Jockey_Face", FALLBACK_JOCKEY_SKIN));
		SetPartActive("jUpperBody", !hideJockey);
		SetPartActive("jHead", !hideJockey);
		SetPartActive("hCap", !hideCap);
		return horseTexture;
	}

	// dresses the model as the player's horse
	public void SetUserHorseTextures(Horse horse)
	{
		SetPartTexture("hBody", GetHorseTexture(horse.horsecolor, horse.breed == "hybrid"));
		SetPartTexture("jUpperBody", Helpers.instance.GetTexture("Shirt", horse.jockeycolor));
		SetPartTexture("hCap", Helpers.instance.GetTexture("Caps", horse.jockeycolor.Replace("Shirt_", "Cap_")));
		SetPartTexture("jHead", Helpers.instance.GetTexture("Jockey_Face", horse.jockeyskin));
	}

	private Texture GetHorseTexture(string textureName, bool isHybrid)
	{
		return Helpers.instance.GetTexture(isHybrid ? "Horse_Hybrid" : "Horse", textureName);
	}

	private void SetPartTexture(string part, Texture texture)
	{
		Transform partTransform = transform.Find(part);
		if (partTransform != null)
		{
			partTransform.GetComponent<Renderer>().material.mainTexture = texture;
		}
	}

	private void SetPartActive(string part, bool isActive)
	{
		Transform partTransform = transform.Find(part);
		if (partTransform != null)
		{
			partTransform.gameObject.SetActive(isActive);
		}
	}
}
