/*
 * Runs a customization screen where the player reviews names and picks a jockey (team) color and a
 * horse coat for the active horse, previewed live on a front-end horse model. ScreenInit copies
 * the active horse's stored values into private strings, finds the matching picker button to
 * restore each swatch, and applies textures. Picker taps open scaled-in containers, and each
 * selection rewrites a string, updates a swatch and calls UpdateHorseTextures. Continue runs
 * SaveData, which validates and writes the values back, then slides the panel out and switches to
 * the share screen after a delay.
 */
using System;
using DG.Tweening;


using UnityEngine;

public class HorseAppearanceScreenScript : MonoBehaviour {

    public UILabel HorseNameLabel;
    public UILabel JockeyNameLabel;
    public UILabel NickNameLabel;
    public ColorWrapper PrimaryColorSprite;
    public ColorWrapper SecondaryColorSprite;
    public ColorWrapper HorseColorSprite;
    public GameObject ContinueButton;

    public GameObject TeamColorContainer;
    public GameObject HorseColorContainer;
    public GameObject HorseColorButton;
    public GameObject TeamColorButton;
    public UILabel HorseColorLabel;
    public GameObject TeamColorScrim;
    public GameObject RightSideContainer;

    /// <summary>
    /// Preset jockey buttons that GetJockeyButtonFromColor returns for a matching "Shirt_" key.
    /// OnJockeyColorSelect turns the tapped button's name into that key by swapping "Color_" for
    /// "Shirt_", so button names must follow that pattern.
    /// </summary>
    public GameObject JockeyColor_BlackYellow;
    public GameObject JockeyColor_BlueYellow;
    public GameObject JockeyColor_GreenRed;
    public GameObject JockeyColor_OrangeWhite;
    public GameObject JockeyColor_PurpleWhite;
    public GameObject JockeyColor_RedWhite;
    public GameObject JockeyColor_SkyblueGreen;
    public GameObject JockeyColor_PinkWhite;

    /// <summary>
    /// Preset coat buttons that GetHorseButtonFromColor returns. Their names become keys by
    /// swapping "HorseColor_" for "Horse_".
    /// </summary>
    public GameObject HorseColor_Black;
    public GameObject HorseColor_Brown;
    public GameObject HorseColor_BrownLight;
    public GameObject HorseColor_Gray;

    /// <summary>
    /// Texture keys being edited. _jockeyColor starts with "Shirt_", and the cap key comes from the
    /// same string, e.g. "Shirt_GreenRed" gives "Cap_GreenRed".
    /// </summary>
    private string _jockeyColor;
    private string _horseColor;
    private string _horseBreed;
    private string _jockeySkin;

    /// <summary>
    /// Child objects of the preview horse, looked up by name in ScreenInit; UpdateHorseTextures
    /// only logs an error if any of them is still null.
    /// </summary>
    private GameObject _jockeyShirt;
    private GameObject _jockeyHead;
    private GameObject _horseCap;
    private GameObject _horseBody;

    void Awake()
    {
        // These are static events, so they hold a reference to this instance until OnDestroy
        // removes the handlers.
        CountryColorSelector.OnSelected += OnCountryIconPressed;
        LockedHorseTextureButton.OnSelected += OnPremiumHorseColorSelect;

        BarnHelpers.Instance.EnableMainCamera();   
    }

    void Start()
    {
        // The panel starts hidden; ScreenInit then starts the transition coroutine for it.
        RightSideContainer.SetActive(false);
        ScreenInit();
    }

    void ScreenInit()
    {
        ScreenManager.Instance.SetBackgroundVisibility(false);
        // The first front-end horse serves as the preview model for every texture change on this
        // screen.
        Transform horse = BarnHelpers.Instance.FrontEndHorses[0].transform;
        _jockeyShirt    = horse.Find("jUpperBody").gameObject;
        _jockeyHead     = horse.Find("jHead").gameObject;
        _horseCap       = horse.Find("hCap").gameObject;
        _horseBody      = horse.Find("hBody").gameObject;

        HorseNameLabel.text     = UserHorseManager.GetActiveHorse().name;
        JockeyNameLabel.text    = UserHorseManager.GetActiveHorse().jockeyname;

        string nickname = UserDataManager.Instance.userData.nickName;
        // A missing nickname is replaced only in the label; it reaches user data when SaveData
        // accepts it.
        if (string.IsNullOrEmpty(nickname))
        {
            nickname = UIUtils.GenerateGuestUsername();
        }
        NickNameLabel.text = nickname;

        _jockeyColor    = UserHorseManager.GetActiveHorse().jockeycolor;
        _horseColor     = UserHorseManager.GetActiveHorse().horsecolor;
        _horseBreed     = UserHorseManager.GetActiveHorse().breed;
        _jockeySkin     = UserHorseManager.GetActiveHorse().jockeyskin;
        Logger.Debug("JOCKEY SKIN! " + _jockeySkin);

        // A preset button takes priority; the country sprite is used only when no preset matches
        // and the helper returns a non-empty sprite name.
        GameObject buttonFromJockeyColor = GetJockeyButtonFromColor();
        string spriteFromJockeyColor = Helpers.instance.GetCountrySpriteFromJockeyColor(_jockeyColor);
        if (buttonFromJockeyColor != null)
        {
            SetTeamColorContainerToButtonColor(buttonFromJockeyColor);
        }
        else if (spriteFromJockeyColor != string.Empty)
        {
            SetTeamColorContainerToCountrySprite(spriteFromJockeyColor);
        }

        // The error shows the key with the "Color_" prefix, the form preset button names use.
        if (buttonFromJockeyColor == null && spriteFromJockeyColor == string.Empty)
        {
            Logger.Error("HEY DIDN'T FIND A THING CALLED " + _jockeyColor.Replace("Shirt_", "Color_"));
        }

        // When horse editing is not allowed, the coat picker is hidden, but UpdateHorseTextures
        // still applies the stored coat.
        if (FTUEManager.Instance.IsHorseEditingAllowed()) 
        {
            HorseColorButton.SetActive(true);
            HorseColorLabel.gameObject.SetActive(true);
            GameObject buttonFromHorseColor = GetHorseButtonFromColor();
            if (buttonFromHorseColor != null)
            {
                SetHorseColorContainerToButtonColor(buttonFromHorseColor);
            }
            else
            {
                Logger.Error("HEY DIDN'T FIND A THING CALLED " + _horseColor.Replace("Horse_", "HorseColor_"));
            }
        }
        else 
        {
            HorseColorButton.SetActive(false);
            HorseColorLabel.gameObject.SetActive(false);
        }

        UpdateHorseTextures();

        // Both pickers and the shared scrim start closed; the tap handlers open them.
        TeamColorContainer.SetActive(false);
        HorseColorContainer.SetActive(false);
        TeamColorScrim.SetActive(false);

        StartCoroutine(Helpers.instance.SmoothZoomIn(33));
        StartCoroutine(ScreenManager.Instance.CustomTransitionLeftFromRight(RightSideContainer, 0.25f));
    }

    /// <summary>
    /// Applies shirt, cap, face and body textures from the current strings. It also writes breed
    /// and horse color to the active horse right away, before SaveData.
    /// </summary>
    void UpdateHorseTextures() {
        if (_jockeyShirt != null && _horseCap != null && _horseBody != null && _jockeyHead != null)
        {
            _jockeyShirt.GetComponent<Renderer>().material.mainTexture  = Helpers.instance.GetTexture("Shirt",          _jockeyColor);
            _horseCap.GetComponent<Renderer>().material.mainTexture     = Helpers.instance.GetTexture("Caps",           _jockeyColor.Replace("Shirt_", "Cap_"));
            _jockeyHead.GetComponent<Renderer>().material.mainTexture   = Helpers.instance.GetTexture("Jockey_Face",    _jockeySkin);

            Texture hTexture = Helpers.instance.GetTexture("Horse", _horseColor);
            // Breed is reset from the value read in ScreenInit on every call, so a "hybrid"
            // fallback from an earlier coat does not remain after picking a coat that has a
            // regular texture.
            UserHorseManager.GetActiveHorse().breed = _horseBreed;
            // With no "Horse" texture for the color, the horse is marked "hybrid" and the texture
            // is taken from "Horse_Hybrid" under the same key.
            if(hTexture == null) {
                UserHorseManager.GetActiveHorse().breed = "hybrid";
                hTexture = Helpers.instance.GetTexture("Horse_Hybrid", _horseColor);
            }

            _horseBody.GetComponent<Renderer>().material.mainTexture    = hTexture;
            UserHorseManager.GetActiveHorse().horsecolor = _horseColor;
        }
        else
        {
            Logger.Error("AHHHHH NO HORSE TEXTURESZZZZ");
        }
    }

    public void OnContinuePressed()
    {
        if(AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        // The outgoing transition and screen change run only if every field passed validation.
        if(SaveData() == true) {
            UIUtils.PunchScale(ContinueButton);
            ScreenManager.Instance.CustomTransitionItemRight(RightSideContainer);
            // Invoke finds the method by its string name, so renaming DelayedScreenExit breaks it
            // silently. The 0.45 second delay lets the outgoing panel transition play first.
            Invoke("DelayedScreenExit", 0.45f);
        }
    }

    void GetHorseshoes()
    {
        ScreenManager.Instance.ShowBuyPremiumScreen();
    }

    public void DelayedScreenExit()
    {
        // Unity's bool check on this is false once the object is destroyed, so the screen change
        // is skipped if this screen has gone during the delay.
        if(this) {
            ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_SHARE, ScreenTweens.NONE);
        }
    }

    /// <summary>
    /// Checks nickname, horse name and jockey name in that order. The first invalid one shows a
    /// popup and returns false, but fields already checked have been written by then; e.g. a valid
    /// nickname is saved even when the horse name fails.
    /// </summary>
    public bool SaveData()
    {
        if (UIUtils.IsValidString(NickNameLabel.text))
        {
            Logger.Info("Saving nickname: " + NickNameLabel.text, "cyan");
            UserDataManager.Instance.userData.nickName = NickNameLabel.text;
        }
        else
        {
            PopupButton okButton = new PopupButton("OKAY", this.gameObject);
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoNickName"), okButton);
            return false;
        }

        if (UIUtils.IsValidString(HorseNameLabel.text))
        {
            UserHorseManager.GetActiveHorse().name = HorseNameLabel.text;
        }
        else
        {
            // The popup calls back by method name, so OnNoHorseName must keep this exact name;
            // OnNoJockeyName works the same way below.
            PopupButton okButton = new PopupButton("OKAY", this.gameObject, "OnNoHorseName");
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoHorseName"), okButton);
            return false;
        }

        if (UIUtils.IsValidString(JockeyNameLabel.text))
        {
            UserHorseManager.GetActiveHorse().jockeyname = JockeyNameLabel.text;
        }
        else
        {
            PopupButton okButton = new PopupButton("OKAY", this.gameObject, "OnNoJockeyName");
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoJockeyName"), okButton);
            return false;
        }

        UserHorseManager.GetActiveHorse().jockeycolor = _jockeyColor;
        UserHorseManager.GetActiveHorse().horsecolor = _horseColor;
        UserHorseManager.GetActiveHorse().jockeyskin = _jockeySkin;

        // Set only on the first successful save, so later edits keep the original value.
        if (UserHorseManager.GetActiveHorse().adultDate == null) 
        {
            UserHorseManager.GetActiveHorse().adultDate = TTDateTime.Now;
        }

        return true;
    }

    public void OnNoHorseName()
    {
        Logger.Debug("No horse name bro.");
    }

    public void OnNoJockeyName()
    {
        Logger.Debug("No Jockey Name bro.");
    }

    // Color Picking Region

    public void OnColorTap()
    {
        if(AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        TeamColorContainer.SetActive(true);
        TeamColorScrim.SetActive(true);
        // Width starts at zero and tweens to full over 0.2 seconds so the picker opens
        // horizontally. The scrim is shared with the horse picker.
        TeamColorContainer.transform.localScale = new Vector3(0, 1, 1);
        TeamColorContainer.transform.DOScaleX(1, 0.2f);
    }

    public void OnHorseColorTap()
    {
        if(AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        HorseColorContainer.SetActive(true);
        TeamColorScrim.SetActive(true);
        HorseColorContainer.transform.localScale = new Vector3(0, 1, 1);
        HorseColorContainer.transform.DOScaleX(1, 0.2f);
    }

    /// <summary>
    /// Closes both pickers and the scrim whichever one is open; nothing is changed.
    /// </summary>
    public void OnNoColorTap()
    {
        if(AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        TeamColorContainer.SetActive(false);
        HorseColorContainer.SetActive(false);
        TeamColorScrim.SetActive(false);
    }

    public void OnJockeyColorSelect(GameObject button)
    {
        if(AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        TeamColorContainer.SetActive(false);
        TeamColorScrim.SetActive(false);

        // E.g. a button named "Color_GreenRed" gives "Shirt_GreenRed", a key
        // GetJockeyButtonFromColor knows.
        _jockeyColor = button.name.Replace("Color_", "Shirt_");
        SetTeamColorContainerToButtonColor(button);
        UpdateHorseTextures();
    }

    public void OnCountryIconPressed(CountryColorSelector selector)
    {
        if(AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        TeamColorContainer.SetActive(false);
        TeamColorScrim.SetActive(false);

        // Country shirts have no preset button, so on the next ScreenInit the swatch is restored
        // through the country sprite lookup instead.
        _jockeyColor = "Shirt_" + selector.Country;
        SetTeamColorContainerToCountrySprite(selector.CountryIcon.spriteName);
        UpdateHorseTextures();
    }

    void OnHorseColorSelect(GameObject button)
    {
        if(AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        HorseColorContainer.SetActive(false);
        TeamColorScrim.SetActive(false);

        // E.g. "HorseColor_Gray" becomes "Horse_Gray".
        _horseColor = button.name.Replace("HorseColor_", "Horse_");
        SetHorseColorContainerToButtonColor(button);
        UpdateHorseTextures();
    }

    void OnPremiumHorseColorSelect(LockedHorseTextureButton button)
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
        HorseColorContainer.SetActive(false);
        TeamColorScrim.SetActive(false);

        // The texture name is used unchanged; if it matches none of the four preset keys, the next
        // ScreenInit cannot find a button for it and logs an error.
        _horseColor = button.ActualTextureName;
        SetHorseColorContainerToSprite(button.ButtonSprite);
        UpdateHorseTextures();
    }

    /// <summary>
    /// Copies the tint of the button's "PrimaryColor" and "SecondaryColor" children onto the team
    /// swatches. Nothing changes unless both children and both UISprites exist.
    /// </summary>
    void SetTeamColorContainerToButtonColor(GameObject btn)
    {
        Transform trPrimaryColor = btn.transform.FindChild("PrimaryColor");
        Transform trSecondaryColor = btn.transform.FindChild("SecondaryColor");
        if (trPrimaryColor != null && trSecondaryColor != null)
        {
            UISprite backgroundPrimaryColor     = trPrimaryColor.GetComponent<UISprite>();
            UISprite backgroundSecondaryColor   = trSecondaryColor.GetComponent<UISprite>();

            if (backgroundPrimaryColor != null && backgroundSecondaryColor != null)
            {
                // Sets the plain square sprite so each tint shows as a solid block.
                backgroundPrimaryColor.spriteName   = "16px_square";
                backgroundSecondaryColor.spriteName = "16px_square";

                PrimaryColorSprite.SetColor(backgroundPrimaryColor.color);
                PrimaryColorSprite.GetComponent<UISprite>().spriteName = "16px_square";

                SecondaryColorSprite.SetColor(backgroundSecondaryColor.color);
            }
        }
    }

    void SetTeamColorContainerToCountrySprite(string spriteName)
    {
        Transform trPrimaryColor = TeamColorButton.transform.FindChild("PrimaryColor");
        if (trPrimaryColor != null)
        {
            UISprite background = trPrimaryColor.GetComponent<UISprite>();
            if (background != null)
            {
                background.color = Color.white;
                // The sprite changes only if the atlas has it; otherwise the current sprite stays,
                // now tinted white.
                if (background.atlas.GetSprite(spriteName) != null)
                {
                    background.spriteName = spriteName;
                }
                // Alpha 0 hides the secondary swatch so only the country sprite is visible.
                SecondaryColorSprite.SetColor(new Color(1,1,1,0));
            }
        }
    }

    void SetHorseColorContainerToButtonColor(GameObject btn)
    {
        Transform trPrimaryColor = btn.transform.FindChild("PrimaryColor");
        if (trPrimaryColor != null)
        {
            UISprite background = trPrimaryColor.GetComponent<UISprite>();

            if (background != null)
            {
                // Restores the plain coat sprite, which a premium selection may have replaced,
                // before tinting it with the button's color.
                HorseColorSprite.GetComponent<UISprite>().spriteName = "UI_horse_color";
                HorseColorSprite.SetColor(background.color);
            }
        }
    }

    void SetHorseColorContainerToSprite(UISprite sprite)
    {
        // A white tint leaves the premium sprite's own colors as they are.
        HorseColorSprite.SetColor(Color.white);
        HorseColorSprite.GetComponent<UISprite>().spriteName = sprite.spriteName;
    }

    /// <summary>
    /// Any key outside the eight presets, including country shirts and null, returns null.
    /// </summary>
    GameObject GetJockeyButtonFromColor()
    {
        GameObject btnColor = null;
        switch (_jockeyColor)
        {
            case "Shirt_BlackYellow":
                btnColor = JockeyColor_BlackYellow;
                break;

            case "Shirt_BlueYellow":
                btnColor = JockeyColor_BlueYellow;
                break;

            case "Shirt_GreenRed":
                btnColor = JockeyColor_GreenRed;
                break;

            case "Shirt_OrangeWhite":
                btnColor = JockeyColor_OrangeWhite;
                break;

            case "Shirt_PurpleWhite":
                btnColor = JockeyColor_PurpleWhite;
                break;

            case "Shirt_PinkWhite":
                btnColor = JockeyColor_PinkWhite;
                break;

            case "Shirt_RedWhite":
                btnColor = JockeyColor_RedWhite;
                break;

            case "Shirt_SkyblueGreen":
                btnColor = JockeyColor_SkyblueGreen;
                break;
        }

        return btnColor;
    }

    GameObject GetHorseButtonFromColor()
    {
        GameObject btnColor = null;
        switch (_horseColor)
        {
            case "Horse_Black":
                btnColor = HorseColor_Black;
                break;

            case "Horse_Brown":
                btnColor = HorseColor_Brown;
                break;

            case "Horse_BrownLight":
                btnColor = HorseColor_BrownLight;
                break;

            case "Horse_Gray":
                btnColor = HorseColor_Gray;
                break;
        }

        return btnColor;
    }



    /// <summary>
    /// Removes the static handlers added in Awake so the events no longer call this destroyed
    /// instance.
    /// </summary>
    void OnDestroy()
    {
        CountryColorSelector.OnSelected -= OnCountryIconPressed;
        LockedHorseTextureButton.OnSelected -= OnPremiumHorseColorSelect;
    }
}
