/*
 * Describes one popup button. The label is localized once, when the button is constructed, and the
 * optional target object, callback name and colour are stored for the popup to use.
 */
using UnityEngine;

public class PopupButton
{
	public LocalizationKey ButtonKey;
	public string ButtonLabel;
	public GameObject ButtonCallbackObject;
	public string ButtonCallback;
	public Color ButtonColor;

	public PopupButton(LocalizationKey label, GameObject target = null, string callback = null, Color color = default(Color))
	{
		ButtonKey = label;
		ButtonLabel = iLoc.T(label);
		ButtonCallbackObject = target;
		ButtonCallback = callback;
		ButtonColor = color;
	}
}
