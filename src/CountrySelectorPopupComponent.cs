/*
 * Builds a grid of flag buttons, one per sprite in the flag template's atlas, and broadcasts the
 * chosen country code through a static event. Each entry's GameObject name is the upper-cased
 * sprite name, and OnFlagIconPressed sends that name as the code. The template is destroyed only
 * after the delayed table refresh, so it stays available while Awake clones it.
 */
using System;
using UnityEngine;

public class CountrySelectorPopupComponent : MonoBehaviour {
	public Transform CountryScroll;
	public UITable FlagTable;
	public GameObject FlagContainerTemplate;
	public UISprite FlagSpriteTemplate;
	
	public delegate void CountrySelectHandler(string code);
	public static event CountrySelectHandler OnCountrySelected;
	/// <summary>
	/// The null check lets the call succeed when nothing is subscribed.
	/// </summary>
	public static void RaiseCountrySelected(string code) {
		if (OnCountrySelected != null) {
			OnCountrySelected(code);
		}
	}

	// Use this for initialization
	void Awake () {
		UIAtlas atlas = FlagSpriteTemplate.atlas;
		foreach (UISpriteData flagSpriteData in atlas.spriteList) {
			GameObject flagContainer = Instantiate(FlagContainerTemplate);
			flagContainer.transform.FindChild("FlagIcon").GetComponent<UISprite>().spriteName = flagSpriteData.name;
			flagContainer.transform.FindChild("CountryCode").GetComponent<UILabel>().text = flagSpriteData.name.ToUpper();
			// This name is the code that OnFlagIconPressed passes to subscribers.
			flagContainer.name = flagSpriteData.name.ToUpper();
			flagContainer.transform.SetParent(FlagTable.transform);
			TTUtils.ResetToZero(flagContainer.transform);
		}
		// Defers the reposition by 0.1 s, after the new children are in place.
		Invoke("DelayedTableRefresh", 0.1f);
	}

	void DelayedTableRefresh()
	{
		Destroy(FlagContainerTemplate);
		FlagTable.repositionNow = true;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void Show() {
		AudioManager.instance.PlayPopupOpen();
		gameObject.SetActive(true);
	}
	
	public void OnCloseButtonPressed () {
		gameObject.SetActive(false);
		AudioManager.instance.PlayButtonSound();
	}

	public void OnFlagIconPressed(GameObject btn)
	{
		Logger.Debug("Selected " + btn.name);
		// Subscribers are notified before the popup closes.
		RaiseCountrySelected(btn.name);
		OnCloseButtonPressed();
	}
}
