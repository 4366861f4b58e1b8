using UnityEngine;

// A requirement box: a value and its label, coloured by whether the horse meets it.
public class ReqIconScript : MonoBehaviour
{
	public UILabel ValueLabel;
	public UILabel NameLabel;
	public UILabel ExtraLabel;
	public UISprite Background;

	public void SetData(string value, string label, string extra)
	{
		ValueLabel.text = value;
		NameLabel.text = label;
		ExtraLabel.text = extra;
	}

	public void SetRequired()
	{
		Background.spriteName = "ReqBoxRed";
	}

	public void SetRecommended()
	{
		Background.spriteName = "ReqBoxYellow";
	}

	public void SetNormal()
	{
		Background.spriteName = "ReqBoxGreen";
	}
}
