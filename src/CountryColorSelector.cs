/*
 * A jockey silk country icon. Start shows the country's sprite and locks the icon unless the
 * championship of the country's region is complete. A press then raises the static OnSelected
 * event with this selector, or, while locked, opens a popup explaining how to unlock.
 */
using UnityEngine;

public class CountryColorSelector : MonoBehaviour
{
    public GameObject LockIcon;
    public UISprite CountryIcon;
    public CountryEnum Country;

    public delegate void SelectedHandler(CountryColorSelector selector);
    public static event SelectedHandler OnSelected;

    public static void RaiseSelected(CountryColorSelector selector)
    {
        if (OnSelected != null)
            OnSelected(selector);
    }

    bool _isLocked;
	
    void Start()
    {
        CountryIcon.spriteName = TTCountry.GetSpriteNameFromCountry(Country);
        int regionIndex = TTCountry.GetChampionshipRegionIndex(Country);
        bool isCompleted = RegionDataManager.Instance.DidCompleteChampionshipInRegion(regionIndex);
        // The lock state is read only here in Start, so finishing a championship while the icon is
        // shown does not unlock it.
        _isLocked = !(isCompleted) ;
        LockIcon.SetActive(_isLocked);
    }

    public void OnIconPressed()
    {
        if (!_isLocked)
        {
            RaiseSelected(this);
        }
        else
        {
            var okButton = new PopupButton("OKAY");
            var message = iLoc.T("Defeat the Championship Series in this country to unlock this Jockey Silk!");
            ScreenManager.Instance.CreateMiniPopup(message, okButton);
        }
    }
}
