/*
 * Fills the options screen with version, id, nickname and cloud build labels. It then shows the
 * player's country: the override stored in PlayerPrefs if there is one, else the device locale
 * region. Choosing a country stores it lowercase as the override and updates the flag and code.
 * Closing needs a valid nickname, which is written to user data before going back. The legal
 * buttons ask for confirmation in a popup before opening a page, and the support button opens the
 * support panel.
 */
using UnityEngine;

public class OptionsScreenScript : MonoBehaviour {

    public UILabel AppVersionLabel;
    public UILabel UserIdLabel;
    public UILabel NickNameLabel;
    public UILabel CloudVersionLabel;
    public CustomerSupportScreen SupportScreen;

    [Header("Country")]
    public UILabel CountryCodeLabel;
    public UISprite CountryFlagIcon;
    public CountrySelectorPopupComponent CountrySelector;

    void Start() {
        SupportScreen.gameObject.SetActive(false);
        CountrySelector.gameObject.SetActive(false);
        AppVersionLabel.text = "App version [" + TTNativeUtils.Instance.GetLocaleInfo().Region + "]: " + CurrentBundleVersion.version;
        UserIdLabel.text = "ID: " + AWSManager.Instance.GetCognitoId();
        NickNameLabel.text = UserDataManager.Instance.userData.nickName;
        CloudVersionLabel.text = TTUtils.GetUnityCloudVersion();
        
        if (HUDScript.Instance != null) {
            HUDScript.Instance.ShowHUD();
        }

        // Flag sprite names are lowercase codes and the label is uppercase. OnNewCountrySelected
        // stores the override in lowercase, so it can be used as a sprite name directly.
        if (PlayerPrefs.HasKey(PlayerPrefKeys.CountryCodeOverride)) {
            CountryFlagIcon.spriteName = PlayerPrefs.GetString(PlayerPrefKeys.CountryCodeOverride);
            CountryCodeLabel.text = PlayerPrefs.GetString(PlayerPrefKeys.CountryCodeOverride).ToUpper();
        }
        else {
            CountryFlagIcon.spriteName = TTNativeUtils.Instance.GetLocaleInfo().Region.ToLower();
            CountryCodeLabel.text = TTNativeUtils.Instance.GetLocaleInfo().Region.ToUpper();
        }
        // Subscribed in Start and removed in OnDestroy, since the event is static.
        CountrySelectorPopupComponent.OnCountrySelected += OnNewCountrySelected;
    }

    void OnNewCountrySelected(string code) {
        PlayerPrefs.SetString(PlayerPrefKeys.CountryCodeOverride, code.ToLower());
        CountryFlagIcon.spriteName = code.ToLower();
        CountryCodeLabel.text = code.ToUpper();
    }

    public void OnShowCountrySelector() {
        CountrySelector.Show(); ;
    }

    public void OnCloseClicked() {
        // An invalid nickname blocks leaving. It shows a popup whose button has no target method
        // and plays the bad whip sound.
        if (!UIUtils.IsValidString(NickNameLabel.text)) {
            PopupButton okayButton = new PopupButton("OKAY", this.gameObject, string.Empty);
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoNickName"), okayButton);
            AudioManager.instance.PlayClip(AudioManager.instance.WHIP_VERYBAD, false);
        } else {
            AudioManager.instance.PlayButtonSound();
            UserDataManager.Instance.userData.nickName = NickNameLabel.text;
            ScreenManager.Instance.GoBack();
        }
    }

    public void OnTosClicked() {
        // "OpenTOS" names the method the YES button calls, so renaming OpenTOS breaks it.
        PopupButton leaveScreen = new PopupButton("YES", this.gameObject, "OpenTOS");
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupExitToTos"), leaveScreen);            
    }

    /// <summary>
    /// Leaves the app for the external terms page.
    /// </summary>
    public void OpenTOS() {
        Application.OpenURL("http://legal.example/tos");
    }

    public void OnPrivacyClicked() {
        // "OpenPrivacy" is matched by name, as in OnTosClicked.
        PopupButton leaveScreen = new PopupButton("YES", this.gameObject, "OpenPrivacy");
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupExitToPrivacy"), leaveScreen);
    }

    public void OpenPrivacy() {
        Application.OpenURL("http://legal.example/privacy");
    }

    public void OnSupportClicked() {
        if (AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        // The panel is activated before Show so its own setup can run on an active object.
        SupportScreen.gameObject.SetActive(true); ;
        SupportScreen.Show();
    }

    void OnDestroy() {
        CountrySelectorPopupComponent.OnCountrySelected -= OnNewCountrySelected;
    }

    /// <summary>
    /// Opens the shared offer code popup through ScreenManager.
    /// </summary>
    public void OnEnterPromoCodeClicked() {
        AudioManager.instance.PlayButtonSound();
        ScreenManager.Instance.ShowOfferCodePopup();
    }
}
