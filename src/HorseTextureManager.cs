/*
 * Holds the classic horse texture names in a singleton list that Awake fills. Anything reading
 * Instance or the list, such as the texture helper, must run after this Awake.
 */
using System.Collections.Generic;
using UnityEngine;

// The names of the classic horse textures (Resources HorseTextures/Horse).
public class HorseTextureManager : MonoBehaviour
{
	public static HorseTextureManager Instance;

	public List<string> horseTextures;

	void Awake()
	{
		Instance = this;
		// The list is in a fixed order, so an index into it picks the same texture each time.
		horseTextures = new List<string> { "Horse_Black", "Horse_BlackWhite", "Horse_Brown", "Horse_BrownDark", "Horse_BrownLight", "Horse_BrownMedium", "Horse_Gray", "Horse_GrayDark", "Horse_GrayMedium", "Horse_Slate", "Horse_TanDark", "Horse_TanLight", "Horse_TanMedium", "Horse_White" };
	}
}
