/// <summary>
/// String names of screen transition tweens, passed with a screen to
/// ScreenManager.InitializeNewScreen.
/// </summary>
public static class ScreenTweens
{
	public const string NONE = "TWEEN_NONE";
	public const string TWEEN_LEFT = "TWEEN_LEFT";
	public const string TWEEN_UP = "TWEEN_UP";
}
