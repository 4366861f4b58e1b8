/*
 * Start sets a premium horse texture's icon and shows its lock once. A click raises the static
 * OnSelected event if the texture is unlocked at that moment, or opens the locked popup otherwise.
 */
using UnityEngine;

// A premium horse colour on the appearance screen: it can be picked once the player has unlocked it.
public class LockedHorseTextureButton : MonoBehaviour
{
	public delegate void SelectedHandler(LockedHorseTextureButton button);
	public static event SelectedHandler OnSelected;

	public string ActualTextureName;
	public UISprite ButtonSprite;
	public GameObject LockIcon;

	void Start()
	{
		ButtonSprite.spriteName = "icon_" + ActualTextureName;
		LockIcon.SetActive(!IsUnlocked());
	}

	private bool IsUnlocked()
	{
		PremiumHorse premiumHorse = PremiumHorseManager.Instance.GetPremiumHorseFromId(ActualTextureName);
		// A texture counts as unlocked when the user owns it, or when a premium horse with that id
		// has an unlock cost of zero or less. An id with no premium horse counts as locked unless
		// the user owns it.
		return UserDataManager.Instance.userData.unlockedHorseTextures.Contains(ActualTextureName) || (premiumHorse != null && premiumHorse.unlockCost <= 0);
	}

	void OnClick()
	{
		if (IsUnlocked())
		{
			if (OnSelected != null)
			{
				OnSelected(this);
			}
		}
		else
		{
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("lblPremiumHorseLocked"), new PopupButton("OKAY", gameObject));
		}
	}
}
