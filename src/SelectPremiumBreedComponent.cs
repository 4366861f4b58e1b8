/*
 * Shows one premium horse: its icon sprite, a backing coloured by its rarity from
 * PremiumHorseManager, and a lock unless the player has unlocked it or it costs nothing. SetData
 * must run first, because the other methods read the stored horse. OnBreedSelected raises the
 * static OnHorseSelected event with the horse and whether it is unlocked.
 */
using UnityEngine;

// A pattern of the hybrid breeding grid: one premium horse texture, tinted by its rarity.
public class SelectPremiumBreedComponent : MonoBehaviour
{
	public delegate void HorseSelectedHandler(PremiumHorse horse, bool isUnlocked);
	public static event HorseSelectedHandler OnHorseSelected;

	public UISprite HorseSprite;
	public UISprite RarityBacking;
	public GameObject LockIcon;

	private PremiumHorse _premiumHorse;

	public void SetData(PremiumHorse horse)
	{
		_premiumHorse = horse;
		gameObject.name = horse.id;
		HorseSprite.spriteName = "icon_" + horse.id;
		RarityBacking.color = PremiumHorseManager.Instance.GetColorFromRarity(PremiumHorseManager.Instance.GetRarityFromPremiumHorse(horse));
		LockIcon.SetActive(!IsUnlocked());
	}

	public string GetPremiumHorseID()
	{
		return _premiumHorse.id;
	}

	private bool IsUnlocked()
	{
		return UserDataManager.Instance.userData.unlockedHorseTextures.Contains(_premiumHorse.id) || _premiumHorse.unlockCost <= 0;
	}

	public void OnBreedSelected()
	{
		if (OnHorseSelected != null)
		{
			OnHorseSelected(_premiumHorse, IsUnlocked());
		}
	}
}
