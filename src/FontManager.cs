using UnityEngine;

public class FontManager : MonoBehaviour
{
	public static FontManager Instance;

	void Awake()
	{
		Instance = this;
	}

	// The project holds one font for every language, so no label needs another one.
	public void CheckForLocalizedTextFieldSwap()
	{
	}
}
