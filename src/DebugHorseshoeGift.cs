/*
 * A one-time button that grants 100 horseshoes. It starts inactive and pays out only while the
 * stored flag reads 0, then writes 1 so that later clicks do nothing.
 */
using UnityEngine;

public class DebugHorseshoeGift : MonoBehaviour
{

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void OnClicked()
    {
        // A missing key reads as 1, which counts as already redeemed.
        int val = PlayerPrefs.GetInt(PlayerPrefKeys.HasRedeemedDebugGift, 1);
        if (val == 0)
        {
            gameObject.SetActive(false);
            PopupButton okButton = new PopupButton("OK", gameObject);
            string message = iLoc.T("100 horseshoes added to your account.");
            ScreenManager.Instance.CreateMiniPopup(message, okButton);
            ResourceManager.Instance.AddPremium(100, ResourceManager.Category.Gift, "debugGift");
            // Marks the gift as redeemed before the HUD refresh.
            PlayerPrefs.SetInt(PlayerPrefKeys.HasRedeemedDebugGift, 1);
            HUDScript.Instance.DoHUDUpdate();
        }
    }

}
