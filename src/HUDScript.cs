/*
 * Runs the menu HUD: cash, premium and energy readouts, the back and add buttons, an energy
 * "poppit", and the energy refill flows through purchase or video ad. DoHUDUpdate is the central
 * refresh. Each readout compares the stored value against the last value it showed to choose
 * between setting text, animating a count with a decrease doober, or a punch effect. The HUD
 * starts hidden. ShowHUD and HideHUD switch it on and off, and ShowHUD also resets the doobers and
 * refreshes. Energy is treated as a 0–10 scale for the bar fill, the poppit and the cap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUDScript : MonoBehaviour
{
    /// <summary>
    /// Awake keeps only the first instance that sets it. Later HUDs leave it unchanged.
    /// </summary>
    public static HUDScript Instance;

    public UILabel CashLabel;
    public UILabel PremiumLabel;

    public GameObject BackButton;
    public GameObject Container;

    public GameObject AddCashButton;
    public GameObject AddPremiumButton;

    /* Energy / Stamina Bar ***********************************************/
    [Header("Energy / Stamina Bar")]
    public GameObject EnergyPoppit;
    public UILabel TimeUntilRecharge;
    public SegmentBar StaminaSegmentBar;
    public UISprite StaminaBar;
    public UILabel StaminaLabel;
    public GameObject FullSizeRefillButton;
    public GameObject DualEnergyRefillButtons;

    /* Offers ************************************************************/
    [Header("Offers")] 
    public HudSaleButtonComponent SaleButton;

    /* Mystery Box *******************************************************/
    [Header("Mystery Box")]
    public MysteryBoxHudComponent MysteryBoxComponent;

    /********************************************************************/

    private bool _isHidden;
    private bool _isEnergyPoppitShown;

    /// <summary>
    /// These are the last values each readout showed. Gold and energy use -1 to mean nothing shown
    /// yet, and cash uses 0.
    /// </summary>
    private uint _cashHudValue;
    private int _premiumHudValue;
    private uint _oldCashAmount;
    private int _oldGoldAmount = -1;
    private int _oldEnergyAmount = -1;
    /// <summary>
    /// The stamina animation moves the bar 1/70 of its length per step.
    /// </summary>
    private int _staminaBarWidth = 70;
    private const float _energyMeterWidth = 78f;

    [Header("Decrease Doobers")]     
    public Doober CashDecreaseDoober;
    public Doober GoldDecreaseDoober;
    public Doober EnergyDecreaseDoober;

    [Header("HudIconDooberTargets")] 
    public Transform CashIcon;
    public Transform GoldIcon;
    public Transform EnergyIcon;

    [Header("Net Status")]
    public NetStatusComponent NetworkStatus;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        _cashHudValue = UserDataManager.Instance.userData.cash;
        _premiumHudValue = UserDataManager.Instance.userData.premium;
        EnergyPoppit.SetActive(false);

        // _isHidden starts false, so this hide always runs. DoHUDUpdate then fills the labels
        // while the HUD is still hidden.
        HideHUD();
        DoHUDUpdate();
    }

    public void EnableBackButton()
    {
        BackButton.SetActive(true);
    }

    public void DisableBackButton()
    {
        BackButton.SetActive(false);
    }

    private void CashLabelRefresh()
    {
        _cashHudValue = UserDataManager.Instance.userData.cash;

        // With a previous cash value of 0 (first refresh or empty wallet) the text is set with no
        // animation. "#,#" prints 0 as an empty string, which DoHUDUpdate later replaces with "0".
        if (_oldCashAmount == 0)
        {
            CashLabel.text = _cashHudValue.ToString("#,#");
        }
        else if (_oldCashAmount != _cashHudValue)
        {
            // The label counts from the old value to the new one over 2 s. A drop, for example 500
            // to 300, also fires the cash doober at the icon.
            ScreenManager.Instance.AnimateText(CashLabel, _oldCashAmount, _cashHudValue, 2f);
            if (_oldCashAmount > _cashHudValue)
            {
                CashDecreaseDoober.DecreaseDoober(Doober.DooberType.CASH, CashIcon.position);
            }
            else
            {
                // Player cash amount was increased from outside the currency screen flow.
                UIUtils.PunchScale(CashIcon.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 2);
            }
        }
        else
        {
            CashLabel.text = _cashHudValue.ToString("#,#");
        }

        _oldCashAmount = _cashHudValue;
    }

    private void PremiumLabelRefresh()
    {
        _premiumHudValue = UserDataManager.Instance.userData.premium;

        // The first refresh sees the -1 sentinel and sets the text directly.
        if (_oldGoldAmount == -1)
        {
            PremiumLabel.text = _premiumHudValue.ToString("#,#");
        }
        else if (_oldGoldAmount != _premiumHudValue)
        {
            ScreenManager.Instance.AnimateText(PremiumLabel, _oldGoldAmount, _premiumHudValue, 2f);
            if (_oldGoldAmount > _premiumHudValue)
            {
                GoldDecreaseDoober.DecreaseDoober(Doober.DooberType.GOLD, GoldIcon.position);
            }
            else
            {
                // Player gold amount was increased from outside the currency screen flow.
                UIUtils.PunchScale(GoldIcon.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.3f);
            }
        }
        else
        {
            PremiumLabel.text = _premiumHudValue.ToString("#,#");
        }

        _oldGoldAmount = _premiumHudValue;
    }

    private void StaminaRefresh()
    {
        // The doober fires only when energy fell since the last refresh and the icon exists. The
        // -1 sentinel skips the very first call.
        if (_oldEnergyAmount != -1 &&
            _oldEnergyAmount > UserDataManager.Instance.userData.energy && EnergyIcon != null)
        {
            EnergyDecreaseDoober.DecreaseDoober(Doober.DooberType.ENERGY, EnergyIcon.position);
        }

        StaminaLabel.text = UserDataManager.Instance.userData.energy.ToString();
        // This is float division on the 0–10 scale, so 7 energy gives a 0.7 fill.
        float progress = UserDataManager.Instance.userData.energy / 10f;
        StaminaBar.fillAmount = progress;

        _oldEnergyAmount = UserDataManager.Instance.userData.energy;
    }

    public void DoHUDUpdate()
    {
        CashLabelRefresh();
        PremiumLabelRefresh();
        StaminaRefresh();

        // Update Mystery Box widget
        MysteryBoxComponent.BoxRefresh();

        SaleButton.Refresh();

        // These overwrite the empty string that "#,#" produces for zero.
        if (UserDataManager.Instance.userData.cash == 0)
        {
            CashLabel.text = "0";
        }

        if (UserDataManager.Instance.userData.premium == 0)
        {
            PremiumLabel.text = "0";
        }

        // Caps stored energy at 10. The refreshes above have already read the value before this
        // cap.
        if (UserDataManager.Instance != null && UserDataManager.Instance.userData.energy > 10)
        {
            UserDataManager.Instance.userData.energy = 10;
        }

        // Other listeners are told the screen changed after every HUD refresh.
        ScreenManager.RaiseScreenChange();
    }

    public void OnAddButtonPress()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
        // The add button stays hidden until SetAddButtonVisibility runs again, for example from
        // ShowHUD.
        AddCashButton.SetActive(false);
        ScreenManager.Instance.ShowBuyCashScreen();
    }
    public void OnAddPremiumButtonPress()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
        AddPremiumButton.SetActive(false);
        ScreenManager.Instance.ShowBuyPremiumScreen();
    }

    public void SetAddButtonVisibility(bool vis = true)
    {
        if (AddCashButton != null)
        {
            AddCashButton.SetActive(vis);
        }

        if (AddPremiumButton != null)
        {
            AddPremiumButton.SetActive(vis);
        }
    }

    public void OnBackButtonPress()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
        ScreenManager.Instance.GoBack();
    }

    public void DebugAddFunds()
    {
    }

    public void HideHUD()
    {
        // The _isHidden guard makes repeat calls do nothing.
        if (!_isHidden)
        {
            _isHidden = true;
            MysteryBoxComponent.SetIsVisible(false);
            NetworkStatus.SetVisibility(false);
            Container.SetActive(false);
        }
    }

    public void ShowHUD()
    {
        if (_isHidden)
        {
            _isHidden = false;
            MysteryBoxComponent.SetIsVisible(true);
            NetworkStatus.SetVisibility(true);
            Container.SetActive(true);
            // The doobers are reset before the refresh, so changes made while hidden start from a
            // clean state.
            CashDecreaseDoober.Reset();
            GoldDecreaseDoober.Reset();
            EnergyDecreaseDoober.Reset();
            DoHUDUpdate();
        }
        // This runs even when the HUD was already visible, so every ShowHUD call re-enables both
        // add buttons.
        SetAddButtonVisibility();
    }

    public void ShowFirstTimeEnergyRefill()
    {
        // The string matches the public AnimateEnergyRefill method below, which plays the bar
        // animation when the popup button is pressed.
        PopupButton okBtn = new PopupButton("THANKS!", gameObject, "AnimateEnergyRefill");
        ScreenManager.Instance.CreateFTUEPopup("tutFirstOutOfEnergyTitle",
            "tutFirstOutOfEnergyBody", okBtn);

        // Energy is granted at once, before the popup is dismissed. The animation only shows the
        // change.
        ResourceManager.Instance.RefillEnergy(ResourceManager.Category.Gift, PlayerPrefKeys.FirstTimeEnergyGrant);
        UserDataManager.Instance.userData.firstTimeEnergyGrant = true;
    }

    public void AnimateEnergyRefill()
    {
        StartCoroutine(AnimateStaminaBar());
    }

    private IEnumerator AnimateStaminaBar()
    {
        StaminaLabel.text = UserDataManager.Instance.userData.energy.ToString();
        // The target fill is read once. After 0.25 s the bar steps 1/70 every 0.01 s toward it,
        // then snaps to the exact value because steps can overshoot. Filling from 0 to 1.0 takes
        // 70 steps.
        float pct = UserDataManager.Instance.userData.energy / 10f;
        yield return new WaitForSeconds(0.25f);
        if (StaminaBar.fillAmount > pct)
        {
            while (StaminaBar.fillAmount > pct && this.gameObject != null && this != null)
            {
                StaminaBar.fillAmount -= 1f / _staminaBarWidth;
                yield return new WaitForSeconds(0.01f);
            }
            StaminaBar.fillAmount = pct;
        }
        else
        {
            while (StaminaBar.fillAmount < pct && this.gameObject != null && this != null)
            {
                StaminaBar.fillAmount += 1f / _staminaBarWidth;
                yield return new WaitForSeconds(0.01f);
            }
            StaminaBar.fillAmount = pct;
        }
    }

    public void ShowEnergyPoppit()
    {
        // The poppit opens only below full energy and not when it is already open.
        if (UserDataManager.Instance.userData.energy < 10 && !_isEnergyPoppitShown)
        {
            _isEnergyPoppitShown = true;
            EnergyPoppit.SetActive(true);
            UIUtils.PunchScale(EnergyPoppit, Vector3.zero, .3f);
            // A runtime variable picks the two-button layout (ad and purchase) or the single
            // refill button.
            if (TTRuntime.Instance.Variables.enableAdsForEnergy)
            {
                DualEnergyRefillButtons.SetActive(true);
                FullSizeRefillButton.SetActive(false);
            }
            else
            {
                DualEnergyRefillButtons.SetActive(false);
                FullSizeRefillButton.SetActive(true);
            }

            StartCoroutine(UpdateEnergyPoppitLabel());
            if (AudioManager.instance != null)
            {
                AudioManager.instance.PlayButtonSound();
            }
        }
    }

    private IEnumerator UpdateEnergyPoppitLabel()
    {
        // The countdown text updates every second. Reaching 10 energy calls HideEnergyPoppit,
        // which clears the flag and ends this loop.
        while (_isEnergyPoppitShown)
        {
            TimeUntilRecharge.text = iLoc.T("EnergyRefillIn", 
                                            new iLocHash(new[] { "time", TimedEnergyManager.Instance.GetTimeStringUntilNextRecharge() }));
            yield return new WaitForSeconds(1f);
            if (UserDataManager.Instance.userData.energy >= 10)
            {
                HideEnergyPoppit();
            }
        }
    }

    public void OnEnergyRefillPressed()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
        // The string names the private OnRefillEnergy method below as the yes callback.
        PopupButton yesRefillBtn = new PopupButton("YES!", gameObject, "OnRefillEnergy");
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupRefillPrompt"), yesRefillBtn);
    }

    private void OnRefillEnergy()
    {
        // The first store item tagged energy is the one offered for purchase.
        TTStoreItem refill = TTStoreItemManager.Instance.GetFirstStoreItemByTag(TTStoreItemTag.energy);
        TTIAPManager.Instance.AttemptPurchase(refill, OnEnergyRefillSuccess, OnEnergyRefillFailure);
    }

    private void OnEnergyRefillSuccess(TTStoreItem storeItem)
    {
        PopupButton okBtn = new PopupButton("OK", gameObject);
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupEnergyRefilled"), okBtn);
        ResourceManager.Instance.RefillEnergy(ResourceManager.Category.IAP, "energyRefill");
        Instance.DoHUDUpdate();
    }

    private void OnEnergyRefillFailure(string reason)
    {
        PopupButton okBtn = new PopupButton("OK", gameObject);
        // The failure reason is appended after the localized text.
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupEnergyRefillFail") + reason, okBtn);
    }

    public void OnWatchAdPressed()
    {
        AdManager.Instance.ShowVideoAd(OnVideoComplete,1,"HUD-Energy");
    }

    public void OnVideoComplete(bool success)
    {
        // Both branches below replace the initial message.
        PopupButton okBtn = new PopupButton("OKAY", gameObject, string.Empty);
        LocalizedString messageString = iLoc.T("popupEarnedOneEnergy");
        if (success)
        {
            ResourceManager.Instance.AddEnergy(1, ResourceManager.Category.ADS, "HUD");
            messageString = iLoc.T("popupEarnedOneEnergy");
        }
        else
        {
            messageString = iLoc.T("popupEnergyRefillFail") +
                                    " Connection error to ad manager.";
        }
        ScreenManager.Instance.CreateMiniPopup(messageString, okBtn);
    }

    public void HideEnergyPoppit()
    {
        _isEnergyPoppitShown = false;
        EnergyPoppit.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The Escape key works as the back button only outside a race, while the back button is
        // visible and the HUD is shown.
        if (Input.GetKeyDown(KeyCode.Escape) 
            && !Helpers.instance.IsInRace 
            && BackButton.activeSelf && !_isHidden)
        {
            OnBackButtonPress();
        }
    }
}
