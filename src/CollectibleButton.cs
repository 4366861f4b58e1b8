/*
 * A collectible grid button. Initialize names the GameObject and the icon sprite after the given
 * name and sets the count label to 0/1. A click only logs the object's name.
 */
using UnityEngine;

public class CollectibleButton : MonoBehaviour
{
    public UISprite ColIcon;
    public UILabel ColLabel;
    public bool IsActive;


	// Use this for initialization
	void Start ()
    {
	}

    public void Initialize(string name)
    {
        this.gameObject.name = name;
        ColIcon.spriteName = name;
        ColLabel.text = "0/1";
    }

    public void OnButtonClicked()
    {
        Logger.Debug(gameObject.name + " clicked");
    }
}
