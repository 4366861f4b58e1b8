// Stand-in for the CameraFade screen effect: nothing is drawn; the last fade asked for is kept.
using UnityEngine;
using UnityStandIn;

public static class CameraFade
{
	static CameraFade()
	{
		Engine.Resetting += () => { OverlayColor = default(Color); IsFadeIn = false; FadeDuration = 0f; };
	}

	public static Color OverlayColor { get; private set; }
	public static bool IsFadeIn { get; private set; }
	public static float FadeDuration { get; private set; }

	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration)
	{
		OverlayColor = newScreenOverlayColor;
		IsFadeIn = isFadeIn;
		FadeDuration = fadeDuration;
	}
}
