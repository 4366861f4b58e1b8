/*
 * Runs the horse-breeding screen: it spawns one candidate foal each for standard, premium and
 * hybrid breeds, lets the player pick and pay for one, then either plays a walk-out and sunset
 * montage before a naming screen or, in swap mode, only recolours the active horse. Start
 * subscribes to static events and launches InitializeSteeds, which runs the three spawn coroutines
 * in sequence; the breed buttons raise OnHorseChosen, which leads to a confirm popup,
 * AttemptPurchase, OnSuccessfulPurchase and then DoFoalPresentation and OnCameraFadeComplete. The
 * chosen Horse, its scene transform and the bred result are held in fields shared across these
 * steps, and OnDestroy unsubscribes and cleans up.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class HorseBreedingScreenScript : TTScreenBase
{
    #region Containers

    [Header("Containers")]
    public GameObject SelectHorseTypeContainer;
    public GameObject MyHorseRatingsContainer;
    public GameObject FinalScreenContainer;
    public HybridCustomizationComponent HybridContainer;

    #endregion

    #region Local Variables

    /// <summary>
    /// Clones made by the spawn coroutines and destroyed by DestroySpawnedHorses; the hybrid entry
    /// is the shared hybrid model from BarnHelpers, which is only deactivated, never destroyed.
    /// </summary>
    private GameObject _spawnedStandard;
    private GameObject _spawnedPremium;
    private GameObject _spawnedHybrid;

    #endregion

    #region  Breeding Buttons

    [Header("Breeding buttons")]
    public UISprite InfoPanelBacking;
    public UILabel InfoPanelLabel;
    public GameObject HorseshoeObject;
    public GameObject SpinnerObject;
    
    public HorseBreedingButton StandardHorseButton;
    public HorseBreedingButton PremiumHorseButton;
    public HorseBreedingButton HybridHorseButton;

    public UILabel FinishValueLabel;
    public UILabel StaminaValueLabel;
    public UILabel AccelerationValueLabel;
    public UILabel TopSpeedValueLabel;
    public UILabel BreedingNameLabel;

    public UILabel MyFinishValueLabel;
    public UILabel MyStaminaValueLabel;
    public UILabel MyAccelerationValueLabel;
    public UILabel MyTopSpeedValueLabel;
    public UILabel MyNameLabel;

    #endregion

    #region Final Screen Params

    public UILabel FinalFinishValueLabel;
    public UILabel FinalStaminaValueLabel;
    public UILabel FinalAccelerationValueLabel;
    public UILabel FinalTopSpeedValueLabel;
    public UILabel FinalNameLabel;
    public UILabel FinalLevelLabel;

    #endregion

    #region Class Variables

    /// <summary>
    /// Set by OnHorseChosen and possibly changed by OnHorseSelected before purchase;
    /// AttemptPurchase reads its cost, currency, breed, colour and tier.
    /// </summary>
    private Horse _selectedHorseToBreed;
    /// <summary>
    /// Used by OnBackPressed to tell whether the hybrid customization view is open, and by
    /// DoFoalPresentation as the horse that walks out.
    /// </summary>
    private Transform _selectedHorseTransform;
    private Horse _finalHorse;
    /// <summary>
    /// False while InitializeSteeds is generating horses, so OnRegenerateHorses cannot start a
    /// second overlapping generation.
    /// </summary>
    private bool _canRegenerate;
    /// <summary>
    /// Taken from the screen parameters in Init; when true a purchase only replaces the active
    /// horse's colour instead of breeding a foal.
    /// </summary>
    private bool _swapWithCurrentHorse;

    #endregion

    #region Constants

    /// <summary>
    /// Local z position the bought horse trots to during the five-second walk-out tween in
    /// DoFoalPresentation.
    /// </summary>
    private float TARGET_Z_WALK_OUT = 10f;

    #endregion

    private void Awake()
    {

    }

    /// <summary>
    /// The flag is only overwritten when the key is present, so without it the field keeps its
    /// default of false and the full foal flow runs.
    /// </summary>
    public override void Init(Hashtable screenParams)
    {
        if (screenParams.ContainsKey("isSwapWithCurrentHorse"))
        {
            _swapWithCurrentHorse = (bool)screenParams["isSwapWithCurrentHorse"];
        }
    }

    /// <summary>
    /// Handles a premium appearance being picked in the hybrid customization; a locked selection
    /// changes nothing. Price goes to cash whenever costCash is positive, otherwise to premium,
    /// e.g. costCash 0 and costPremium 15 gives cost 15 in "premium".
    /// </summary>
    private void OnHorseSelected(PremiumHorse horse, bool isUnlocked)
    {
        if (isUnlocked)
        {
            _selectedHorseToBreed.horsecolor = horse.id;
            if (horse.costCash > 0)
            {
                _selectedHorseToBreed.cost = horse.costCash;
                _selectedHorseToBreed.costcurrency = "cash";
            }
            else
            {
                _selectedHorseToBreed.cost = horse.costPremium;
                _selectedHorseToBreed.costcurrency = "premium";
            }
        }
    }

    /// <summary>
    /// Standard and premium go straight to the purchase confirmation; hybrid first opens the
    /// customization panel and sets the back target to this screen so the back button returns to
    /// type selection. A breed other than these three only stores the horse.
    /// </summary>
    private void OnHorseChosen(Horse horse)
    {
        _selectedHorseToBreed = horse;

        if (horse.breed == "standard")
        {
            _selectedHorseTransform = _spawnedStandard.transform;
            OnConfirmSelect();
        }
        else if (horse.breed == "premium")
        {
            _selectedHorseTransform = _spawnedPremium.transform;
            OnConfirmSelect();
        }
        else if (horse.breed == "hybrid")
        {
            ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_HORSEBREEDING);
            _selectedHorseTransform = _spawnedHybrid.transform;
            SelectHorseTypeContainer.SetActive(false);
            HybridContainer.gameObject.SetActive(true);
            // Delayed by 0.1 seconds so the customization component, just activated, gets its
            // initial selection after it has been enabled.
            Invoke("SetInitialPremiumSelection", 0.1f);



            BarnHelpers.Instance.MoveBreedingCameraToPosTwo();
           
        }
    }

    private void SetInitialPremiumSelection()
    {
        HybridContainer.SetInitialSelection();
    }

    public void OnHybridComplete()
    {
        OnConfirmSelect();
    }

    /// <summary>
    /// While the hybrid is selected, back leaves customization and returns to type selection,
    /// resetting the back target to the stable; otherwise the spawned horses are removed as the
    /// screen is left.
    /// </summary>
    private void OnBackPressed()
    {
        if (_spawnedHybrid != null && _selectedHorseTransform == _spawnedHybrid.transform)
        {
            ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MYSTABLE);
            SelectHorseTypeContainer.SetActive(true);
            HybridContainer.gameObject.SetActive(false);
            BarnHelpers.Instance.EnableBreedingCamera();
        }
        else
        {
            CleanupObjects();
        }
    }

    /// <summary>
    /// Hides front-end horse 3, which CleanupObjects, OnSuccessfulPurchase and OnFinalizeSelect
    /// show again only if the tier-3 horse is an adult.
    /// </summary>
    private void Start()
    {
        BarnHelpers.Instance.FrontEndHorses[3].SetActive(false);

        SelectHorseTypeContainer.SetActive(true);
        MyHorseRatingsContainer.SetActive(false);
        FinalScreenContainer.SetActive(false); 
        HybridContainer.gameObject.SetActive(false);

        // These static event subscriptions are removed in OnDestroy; without that, the events
        // would keep calling handlers on a destroyed screen.
        HorseBreedingButton.OnHorseSelected += OnHorseChosen;
        ScreenManager.OnBackPressed += OnBackPressed;
        SelectPremiumBreedComponent.OnHorseSelected += OnHorseSelected;
        

        //special controls for breeding
        HUDScript.Instance.ShowHUD();
        ScreenManager.Instance.SetBackgroundVisibility(false);
        BarnHelpers.Instance.IsBreedingActive = true;

        BarnHelpers.Instance.EnableBreedingCamera();


        // Anchors the current-horse ratings panel to front-end horse 0, the same object each spawn
        // coroutine clones.
        MyHorseRatingsContainer.GetComponent<UIWidget>().SetAnchor(BarnHelpers.Instance.FrontEndHorses[0]);

        //set up current horse rating
        Horse currentHorse = UserHorseManager.GetActiveHorse();
        // attr1 to attr4 map in turn to top speed, acceleration, stamina and finish; "N0" shows
        // them as whole numbers with group separators.
        MyTopSpeedValueLabel.text = currentHorse.attr1.ToString("N0");
        MyAccelerationValueLabel.text = currentHorse.attr2.ToString("N0");
        MyStaminaValueLabel.text = currentHorse.attr3.ToString("N0");
        MyFinishValueLabel.text = currentHorse.attr4.ToString("N0");
        MyNameLabel.text = currentHorse.name;

        MyHorseRatingsContainer.transform.localScale = Vector3.zero;
        MyHorseRatingsContainer.SetActive(true);
        MyHorseRatingsContainer.transform.DOScale(0.6f, 0.2f);
        MyHorseRatingsContainer.SetActive(false);

        CameraFade.StartAlphaFade(Color.black, true, 0.4f);

        StartCoroutine(InitializeSteeds());
    }

    #region Spawn steeds to cycle through

    /// <summary>
    /// Rebuilds all three candidates, so it first destroys any earlier clones and hides the
    /// buttons; regeneration is blocked and the info panel shows a spinner until every spawn
    /// coroutine has finished in order.
    /// </summary>
    IEnumerator InitializeSteeds()
    {
        DestroySpawnedHorses();
        InfoPanelBacking.color = new Color(0.5f, 0.4f, 0f, 1f);

        _canRegenerate = false;
        
        SelectHorseTypeContainer.gameObject.SetActive(true);
        InfoPanelLabel.text = iLoc.T("lblGeneratingHorses");
        SpinnerObject.SetActive(true);
        HorseshoeObject.SetActive(false);

        StandardHorseButton.HideButton();
        PremiumHorseButton.HideButton();
        HybridHorseButton.HideButton();

        // Each spawn is awaited so the tick-sound reels play one after another rather than at
        // once.
        yield return StartCoroutine(SpawnStandardHorse());
        yield return StartCoroutine(SpawnPremiumHorse());
        yield return StartCoroutine(SpawnHybridHorse());

        yield return new WaitForEndOfFrame();
        InfoPanelBacking.color = new Color(0.1f, 0.5f, 0f, 1f);
        InfoPanelLabel.text = iLoc.T("lblTapToRegenerateHorses");
        SpinnerObject.SetActive(false);
        HorseshoeObject.SetActive(true);

        StandardHorseButton.ShowButton();
        PremiumHorseButton.ShowButton();
        HybridHorseButton.ShowButton();

        _canRegenerate = true;
    }

    /// <summary>
    /// Clones front-end horse 0, idles it and flicks through every known texture as a slot-machine
    /// reel. The wait grows by 0.011 seconds a step (0.01, 0.021, 0.032 …) so the reel slows down
    /// before a random texture is set and the stats are varied.
    /// </summary>
    IEnumerator SpawnStandardHorse()
    {
        _spawnedStandard = Instantiate(BarnHelpers.Instance.FrontEndHorses[0]);
        _spawnedStandard.name = "_spawnedStandard";
        _spawnedStandard.transform.SetParent(BarnHelpers.Instance.StandardHorseBreedingPos);

        _spawnedStandard.transform.localPosition = Vector3.zero;
        _spawnedStandard.transform.localRotation = Quaternion.identity;
        _spawnedStandard.transform.localScale = new Vector3(1.45f, 1.45f, 1.45f);

        // The addition runs left to right before the string join, so an active horse of tier 2
        // looks up "3Standard": candidates are always one tier above the active horse.
        Horse standardHorse = HorseTypeManager.Instance.GetHorseFromKey(UserHorseManager.GetActiveHorse().tier + 1 + "Standard");
        standardHorse.breed = "standard";

        // Waits a frame so the freshly instantiated clone is set up before its Animation and
        // texture helper are used.
        yield return new WaitForEndOfFrame();

        Animation standardAnimation = _spawnedStandard.GetComponent<Animation>();
        standardAnimation.CrossFade("Idle_02", 0.2f);

        float tickTimer = 0.01f;

        HorseTextureHelper standardHorseHelper = _spawnedStandard.GetComponent<HorseTextureHelper>();
        foreach (string horseTexture in HorseTextureManager.Instance.horseTextures)
        {
            standardHorseHelper.PreviewHorseTexture(horseTexture, false);
            AudioManager.instance.PlayTickSound();
            yield return new WaitForSeconds(tickTimer);
            tickTimer += 0.011f;
        }

        // The first argument -1 lets the texture helper choose the colour, and its returned name
        // becomes the candidate's horsecolor.
        standardHorse.horsecolor = standardHorseHelper.SetTextures(-1, false, "Shirt_BlueYellow", false, false, false);
        standardHorse = VaryHorse(standardHorse);
        AudioManager.instance.PlayDingNeigh();
        StandardHorseButton.InitializeWithHorse(standardHorse);
    }

    /// <summary>
    /// Same reel as the standard spawn but unscaled, idling with "Idle_04", and slowing faster,
    /// with waits of 0.01, 0.025, 0.04 … seconds.
    /// </summary>
    IEnumerator SpawnPremiumHorse()
    {
        _spawnedPremium = Instantiate(BarnHelpers.Instance.FrontEndHorses[0]);
        _spawnedPremium.name = "_spawnedPremium";
        _spawnedPremium.transform.SetParent(BarnHelpers.Instance.PremiumHorseBreedingPos);

        _spawnedPremium.transform.localPosition = Vector3.zero;
        _spawnedPremium.transform.localRotation = Quaternion.identity;

        Horse premiumHorse = HorseTypeManager.Instance.GetHorseFromKey(UserHorseManager.GetActiveHorse().tier + 1 + "Premium");
        premiumHorse.breed = "premium";

        yield return new WaitForEndOfFrame();

        Animation premiumAnimation = _spawnedPremium.GetComponent<Animation>();
        premiumAnimation.CrossFade("Idle_04", 0.2f);

        float tickTimer = 0.01f;

        HorseTextureHelper premiumHorseHelper = _spawnedPremium.GetComponent<HorseTextureHelper>();
        foreach (string horseTexture in HorseTextureManager.Instance.horseTextures)
        {
            premiumHorseHelper.PreviewHorseTexture(horseTexture, false);
            AudioManager.instance.PlayTickSound();
            yield return new WaitForSeconds(tickTimer);
            tickTimer += 0.015f;
        }

        premiumHorse.horsecolor = premiumHorseHelper.SetTextures(-1, false, "Shirt_BlueYellow", false, false, false);
        premiumHorse = VaryHorse(premiumHorse);
        AudioManager.instance.PlayDingNeigh();
        PremiumHorseButton.InitializeWithHorse(premiumHorse);
    }

    /// <summary>
    /// Reuses the shared hybrid model instead of cloning, so DestroySpawnedHorses only hides it.
    /// The reel blends the active horse's texture with each unlocked premium texture; waits start
    /// at 0.03 and rise by 0.02 but are clamped to 0.1, giving 0.03, 0.05, 0.07, 0.09, 0.1, 0.1 ….
    /// </summary>
    IEnumerator SpawnHybridHorse()
    {
        _spawnedHybrid = BarnHelpers.Instance.HybridHorse.gameObject;
        _spawnedHybrid.transform.SetParent(BarnHelpers.Instance.HybridHorseBreedingPos);

        _spawnedHybrid.transform.localPosition = Vector3.zero;
        _spawnedHybrid.transform.localRotation = Quaternion.identity;
        _spawnedHybrid.transform.localScale = new Vector3(1.65f, 1.65f, 1.65f);
        _spawnedHybrid.gameObject.SetActive(true);

        Horse hybridHorse = HorseTypeManager.Instance.GetHorseFromKey(UserHorseManager.GetActiveHorse().tier + 1 + "Hybrid");
        hybridHorse.breed = "hybrid";

        yield return new WaitForEndOfFrame();

        Animation hybridAnimation = _spawnedHybrid.GetComponent<Animation>();
        hybridAnimation.CrossFade("Idle_01", 0.1f);

        float tickTimer = 0.03f;

        HybridHorseHelper hybridHelper = BarnHelpers.Instance.HybridHorse;

        hybridHelper.SetColor(Color.white);
        hybridHelper.SetBlendAmount(1.0f);


        Texture activeHorseTex;

        // An active hybrid horse keeps its texture under the "Horse_Hybrid" set, any other breed
        // under "Horse", so the base texture is fetched from the matching set.
        if (UserHorseManager.GetActiveHorse().breed == "hybrid")
        {
            activeHorseTex = Helpers.instance.GetTexture("Horse_Hybrid", UserHorseManager.GetActiveHorse().horsecolor);
        }
        else
        {
            activeHorseTex = Helpers.instance.GetTexture("Horse", UserHorseManager.GetActiveHorse().horsecolor);
        }

        foreach (string horseTexture in PremiumHorseManager.Instance.GetListOfUnlockedHorseTextureNames())
        {
            hybridHelper.SetTextures(activeHorseTex as Texture2D, Helpers.instance.GetTexture("Horse_Hybrid", horseTexture) as Texture2D, UserHorseManager.GetActiveHorse().horsecolor, horseTexture);
            AudioManager.instance.PlayTickSound();
            yield return new WaitForSeconds(tickTimer);
            tickTimer += 0.02f;
            tickTimer = Mathf.Clamp(tickTimer, 0, 0.1f);
        }

        // Random.Range with ints excludes the upper bound, so the index always falls inside the
        // unlocked list; an empty list would leave no valid index.
        int rand = UnityEngine.Random.Range(0, PremiumHorseManager.Instance.GetListOfUnlockedHorseTextureNames().Count);
        hybridHorse.horsecolor = PremiumHorseManager.Instance.GetListOfUnlockedHorseTextureNames()[rand].ToString();
        hybridHelper.SetTextures(activeHorseTex as Texture2D, Helpers.instance.GetTexture("Horse_Hybrid", hybridHorse.horsecolor) as Texture2D, UserHorseManager.GetActiveHorse().horsecolor, hybridHorse.horsecolor);
        // Records the blend inputs (white tint, full blend, active texture as one and chosen
        // texture as two) on the candidate so the button and customization panel start from what
        // the reel showed.
        hybridHorse.hybridColorMod = Color.white;
        hybridHorse.hybridblendamount = 1.0f;
        hybridHorse.hybridtextureone = UserHorseManager.GetActiveHorse().horsecolor;
        hybridHorse.hybridtexturetwo = hybridHorse.horsecolor;

        hybridHorse = VaryHorse(hybridHorse);
        AudioManager.instance.PlayDingNeigh();
        HybridHorseButton.InitializeWithHorse(hybridHorse);

        HybridContainer.SetSelectedHorse(hybridHorse.horsecolor);
        HybridContainer.CostLabel.text = hybridHorse.cost.ToString("#,0");
    }

    /// <summary>
    /// Randomises the four stats and makes each varied value the horse's minimum as well, then
    /// stamps the next tier. For example attr1 40 becomes 40 to 45, and minAttr1 gets that same
    /// value.
    /// </summary>
    private Horse VaryHorse(Horse horse)
    {
        horse.attr1 = Vary(horse.attr1);
        horse.attr2 = Vary(horse.attr2);
        horse.attr3 = Vary(horse.attr3);
        horse.attr4 = Vary(horse.attr4);

        horse.minAttr1 = horse.attr1;
        horse.minAttr2 = horse.attr2;
        horse.minAttr3 = horse.attr3;
        horse.minAttr4 = horse.attr4;

        horse.tier = UserHorseManager.GetActiveHorse().tier + 1;
        return horse;
    }

    #endregion

    #region Input buttons

    /// <summary>
    /// Only asks for confirmation; the popup's YES button names AttemptRegenerate, which charges
    /// and regenerates.
    /// </summary>
    public void OnRegenerateHorses()
    {
        if (_canRegenerate)
        {
            PopupButton buttonOne = new PopupButton("YES", gameObject, "AttemptRegenerate");
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("lblConfirmBreedingRegenerate"), buttonOne);
        }
    }

    /// <summary>
    /// The popup's YES button names AttemptPurchase as a string, so renaming that method also needs
    /// this string changed.
    /// </summary>
    public void OnConfirmSelect()
    {
        PopupButton buttonOne = new PopupButton("YES", gameObject, "AttemptPurchase");
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupHorseSelectConfirm"), buttonOne);
    }

    /// <summary>
    /// Deducts the selected horse's price from the matching balance only if it covers the cost,
    /// e.g. cost 500 cash with 450 cash shows the shop popup and changes nothing. The deduction is
    /// tagged with breed, colour and tier, such as "premium_Bay_tier3"; an unknown currency logs an
    /// error and nothing is bought.
    /// </summary>
    public void AttemptPurchase()
    {
        int purchaseCost = _selectedHorseToBreed.cost;
        string purchaseCurrency = _selectedHorseToBreed.costcurrency;

        bool purchaseSuccessful = false;

        if (purchaseCurrency == "cash")
        {
            if (UserDataManager.Instance.userData.cash >= purchaseCost)
            {
                ResourceManager.Instance.DeductCash(purchaseCost, ResourceManager.Category.Breeding, _selectedHorseToBreed.breed + "_" + _selectedHorseToBreed.horsecolor + "_tier" + _selectedHorseToBreed.tier);
                purchaseSuccessful = true;
            }
            else
            {
                CreateInsufficientCashPopup();
            }
        }
        else if (purchaseCurrency == "premium")
        {
            if (UserDataManager.Instance.userData.premium >= purchaseCost)
            {
                ResourceManager.Instance.DeductPremium(purchaseCost, ResourceManager.Category.Breeding, _selectedHorseToBreed.breed + "_" + _selectedHorseToBreed.horsecolor + "_tier" + _selectedHorseToBreed.tier);
                purchaseSuccessful = true;
            }
            else
            {
               CreateInsufficientPremiumPopup();
            }
        }
        else
        {
            Logger.Error("Error, no purchase type (cash or premium)");
        }

        if (purchaseSuccessful)
        {
            HUDScript.Instance.DoHUDUpdate();
            OnSuccessfulPurchase();
        }

        Logger.Debug("ATTEMPT PURCHASE");
    }

    /// <summary>
    /// Regeneration has a fixed price of 2 premium, checked before the deduction; on success the
    /// whole candidate set is rebuilt by InitializeSteeds.
    /// </summary>
    public void AttemptRegenerate()
    {
        if (UserDataManager.Instance.userData.premium >= 2)
        {
            ResourceManager.Instance.DeductPremium(2, ResourceManager.Category.Breeding, "regenerate");
            HUDScript.Instance.DoHUDUpdate();
            StartCoroutine(InitializeSteeds());
        }
        else
        {
            CreateInsufficientPremiumPopup();
        }
    }

    #endregion

    #region Notifications

    /// <summary>
    /// The button names GoToCashShop, so the player can top up and retry the purchase.
    /// </summary>
    void CreateInsufficientCashPopup()
    {
        PopupButton purchaseButton = new PopupButton("GO TO SHOP", gameObject, "GoToCashShop");
        ScreenManager.Instance.CreatePopup(iLoc.T("upgradeNotEnoughCash"), iLoc.T("breedingNotEnoughBucks"), true, purchaseButton);
    }

    void CreateInsufficientPremiumPopup()
    {
        PopupButton purchaseButton = new PopupButton("GO TO SHOP", gameObject, "GoToPremiumShop");
        ScreenManager.Instance.CreatePopup(iLoc.T("upgradeNeedHorseshoes"), iLoc.T("breedingNotEnoughShoes"), true, purchaseButton);
    }

    #endregion

    #region Final screen/transition stuff

    /// <summary>
    /// Builds the bred horse from the chosen candidate and the active horse. For a hybrid, the
    /// current customization state is copied onto it and the blended texture is saved under a
    /// per-tier key, e.g. tier 2 gives "customhybrid_2", which then replaces horsecolor so the
    /// saved texture is the one looked up.
    /// </summary>
    public void OnSuccessfulPurchase()
    {
        _finalHorse = HorseTypeManager.Instance.GetNewBredHorse(_selectedHorseToBreed, UserHorseManager.GetActiveHorse());

        if (_finalHorse.breed == "hybrid")
        {
            HybridHorseHelper hybridHelper = BarnHelpers.Instance.HybridHorse;

            _finalHorse.hybridColorMod = hybridHelper.GetColor();
            _finalHorse.hybridblendamount = hybridHelper.GetBlendAmount();
            _finalHorse.hybridtextureone = hybridHelper.GetTextureOneName();
            _finalHorse.hybridtexturetwo = hybridHelper.GetTextureTwoName();

            string hybridKey = "customhybrid_" + UserHorseManager.GetActiveHorseTier().ToString();

            HybridTextureManager.Instance.SaveHybridTexture(hybridHelper.GetTextureOne(), hybridHelper.GetTextureTwo(), hybridHelper.GetColor(), hybridHelper.GetBlendAmount(), hybridKey);

            _finalHorse.horsecolor = hybridKey;
        }

        // Swap mode only writes the new colour onto the active horse and jumps to the appearance
        // screen; no foal is registered and no montage plays.
        if (_swapWithCurrentHorse)
        {
            UserHorseManager.GetActiveHorse().horsecolor = _finalHorse.horsecolor;
            ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
            ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSEAPPEARANCE);
            BarnHelpers.Instance.IsBreedingActive = false;

            if ((BarnHelpers.Instance != null) && (BarnHelpers.Instance.FrontEndHorses[3] != null) && UserHorseManager.GetHorseByTier(3).lifeStage == Horse.LifeStage.ADULT)
            { 
                BarnHelpers.Instance.FrontEndHorses[3].SetActive(true);
            }
        }
        else
        {
            DoFoalPresentation();
        }
    }

    //This one deals with the foal presentation to trigger end of horse breeding screen
    private void DoFoalPresentation()
    {
        DoHorseLocomotion(_selectedHorseTransform);
        _selectedHorseTransform.DOLocalMoveZ(TARGET_Z_WALK_OUT, 5F, false).OnComplete(() => AudioManager.instance.StopTrot());
        SelectHorseTypeContainer.SetActive(false);

        StandardHorseButton.HideButton();
        PremiumHorseButton.HideButton();
        HybridHorseButton.HideButton();

        MyHorseRatingsContainer.SetActive(false);

        UserHorseManager.SetNextTierHorse(_finalHorse);

        GameObject sunsetMontagePrefab = Instantiate(Resources.Load("Prefabs/SunsetMontage") as GameObject);

        if (sunsetMontagePrefab != null)
        {
            // The subscription is static and is removed in OnCameraFadeComplete so the handler
            // runs once per montage.
            MontageSunset.OnComplete += OnCameraFadeComplete;
        }
        else
        {
            Logger.Error("Failed to load sunset montage");
            OnCameraFadeComplete();
        }
    }

    /// <summary>
    /// Shows the final foal panel: stats are masked as "??", the level line reads like "TIER 3
    /// PREMIUM FOAL", and the panel slides in over 3 seconds. It also loads the foal model and
    /// schedules two training notifications.
    /// </summary>
    public void OnCameraFadeComplete()
    {
        HybridContainer.gameObject.SetActive(false);
        MontageSunset.OnComplete -= OnCameraFadeComplete;
        CleanupObjects();

        AudioManager.instance.PlayBackgroundMusic();

        CameraFade.StartAlphaFade(Color.black, true, 0.4F);

        FinalTopSpeedValueLabel.text = "??";
        FinalAccelerationValueLabel.text = "??";
        FinalStaminaValueLabel.text = "??";
        FinalFinishValueLabel.text = "??";

        FinalNameLabel.text = _finalHorse.name;
        FinalLevelLabel.text = iLoc.T("TIER") + " "+_finalHorse.tier+ " " +iLoc.T(_finalHorse.breed).ToUpper()+" FOAL";
        FinalScreenContainer.SetActive(false);

        StartCoroutine(ScreenManager.Instance.CustomTransitionLeftFromRight(FinalScreenContainer, 3f));

        HorseAnimationHelper foalHelper = BarnHelpers.Instance.FrontEndHorses[0].GetComponent<HorseAnimationHelper>();

        if(foalHelper != null)
        {
            foalHelper.GoToIdle();
        }

        BarnHelpers.Instance.EnableFinalBreedingCamera();

        FoalManager.Instance.LoadFoalPrefab(_finalHorse, true);

        // The two notifications fall at half the time to adulthood and 620 seconds before it; for
        // a span of 3600 seconds that is 1800 and 2980 seconds.
        TimeSpan timeSpan = _finalHorse.adultDate - _finalHorse.bornDate;

        double halfTimeSeconds = timeSpan.TotalSeconds / 2;
        double lastTimeSeconds = timeSpan.TotalSeconds - 620;

        NotificationManager.Instance.ScheduleLocalNotif((int)halfTimeSeconds, iLoc.T("foalSecretNotifOne"), NotificationManager.NotifType.FOAL_TRAINING, true);
        NotificationManager.Instance.ScheduleLocalNotif((int)lastTimeSeconds, iLoc.T("foalSecretNotifTwo"), NotificationManager.NotifType.FOAL_TRAINING, true);


    }

    /// <summary>
    /// Named by string in the insufficient-cash popup button; the audio null check lets this run
    /// when no AudioManager exists.
    /// </summary>
    public void GoToCashShop()
    {
        ScreenManager.Instance.ShowBuyCashScreen();

        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
    }

    public void GoToPremiumShop()
    {
        ScreenManager.Instance.ShowBuyPremiumScreen();

        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
    }



    #endregion

    #region Helpers

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the added bonus is 0 to 5 inclusive.
    /// </summary>
    private float Vary(float number)
    {
        int randomNumber = UnityEngine.Random.Range(0, 6);

        number = number + randomNumber;

        return number;
    }

    /// <summary>
    /// Switches a horse to idle and replaces the trot sound with a snort; a transform without a
    /// HorseAnimationHelper is left untouched.
    /// </summary>
    void DoHorseIdle(Transform horseTransform)
    {
        if (this != null)
        {
            HorseAnimationHelper helper = horseTransform.GetComponent<HorseAnimationHelper>();

            if (helper != null)
            {
                helper.GoToIdle();
                AudioManager.instance.StopTrot();
                AudioManager.instance.PlayHorseSnort();
            }
        }
    }


    /// <summary>
    /// Only proceeds once SaveData accepts the name; it then grants the first-breed achievement,
    /// sets the main menu as the back target and opens foal training.
    /// </summary>
    public void OnFinalizeSelect()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }

        if (SaveData())
        {
            AchievementManager.Instance.SetAchievementComplete("ach_firstbreed");
            ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
            ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_FOALTRAINING);
            BarnHelpers.Instance.IsBreedingActive = false;

            if ((BarnHelpers.Instance != null) && (BarnHelpers.Instance.FrontEndHorses[3] != null) && UserHorseManager.GetHorseByTier(3).lifeStage == Horse.LifeStage.ADULT)
            {
                BarnHelpers.Instance.FrontEndHorses[3].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Puts the horse into a trot with its trot sound; the sound is stopped by the walk-out tween's
    /// OnComplete or by CleanupObjects.
    /// </summary>
    void DoHorseLocomotion(Transform horseTransform)
    {
        HorseAnimationHelper helper = horseTransform.GetComponent<HorseAnimationHelper>();

        if (helper != null)
        {
            helper.GoToTrot();
            AudioManager.instance.PlayTrot();
        }
    }

    /// <summary>
    /// Copies the typed name from the final name label onto the bred horse and stores it again as
    /// the next-tier horse; an empty label shows a popup and returns false so the screen stays
    /// open.
    /// </summary>
    bool SaveData()
    {
        if (FinalNameLabel.text != string.Empty)
        {
            _finalHorse.name = FinalNameLabel.text;

            UserHorseManager.SetNextTierHorse(_finalHorse);

            return true;
        }
        else
        {
            PopupButton buttonOne = new PopupButton("OKAY", gameObject, null);
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoHorseName"), buttonOne);
            return false;
        }
    }

    /// <summary>
    /// Undoes Start: removes the static event handlers, returns the back target to the main menu,
    /// ends breeding mode, restores the jockey and removes spawned horses.
    /// </summary>
    void OnDestroy()
    {
        HorseBreedingButton.OnHorseSelected -= OnHorseChosen;
        ScreenManager.OnBackPressed -= OnBackPressed;
        SelectPremiumBreedComponent.OnHorseSelected -= OnHorseSelected;
        ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
        BarnHelpers.Instance.IsBreedingActive = false;
        BarnHelpers.Instance.ReenableJockey();

        CleanupObjects();
    }

    /// <summary>
    /// Shared teardown for back, final fade and destroy; besides stopping the trot sound and
    /// removing candidates, it shows front-end horse 3 again only if the tier-3 horse is an adult,
    /// matching Start hiding it.
    /// </summary>
    void CleanupObjects()
    {
        AudioManager.instance.StopTrot();
        DestroySpawnedHorses();
        if ((BarnHelpers.Instance != null) && (BarnHelpers.Instance.FrontEndHorses[3] != null) && UserHorseManager.GetHorseByTier(3).lifeStage == Horse.LifeStage.ADULT)
        {
            BarnHelpers.Instance.FrontEndHorses[3].SetActive(true);
        }
    }

    /// <summary>
    /// Safe to call repeatedly because each object is null-checked; clones are destroyed, while the
    /// shared hybrid model is only hidden so it can be reused.
    /// </summary>
    void DestroySpawnedHorses()
    {

        if (BarnHelpers.Instance.HybridHorse != null)
        {
            BarnHelpers.Instance.HybridHorse.gameObject.SetActive(false);
        }

        if (_spawnedPremium != null)
        {
            Destroy(_spawnedPremium);
        }

        if (_spawnedStandard != null)
        {
            Destroy(_spawnedStandard);
        }
    }

    #endregion

    #region Native Share
    /// <summary>
    /// The final panel is hidden while the screenshot is taken; OnShareReady shows it again through
    /// ReEnableControls after sharing.
    /// </summary>
    public void OnShareButtonPressed()
    {
        FinalScreenContainer.SetActive(false);
        
        TTScreenshotMaker.Instance.GetScreenshot(OnShareReady);

        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
    }

    /// <summary>
    /// The screenshot texture is destroyed right after being handed to the share call, so this
    /// method is the last use of it.
    /// </summary>
    void OnShareReady(Texture2D screenGrab)
    {
       
        string shareMessage = "Check out my new thoroughbred foal in #photofinish! http://share.example/racing";
        TTNativeUtils.Instance.ShareMedia(shareMessage, screenGrab);
        Destroy(screenGrab);

        ReEnableControls();
    }

    void ReEnableControls()
    {
        FinalScreenContainer.SetActive(true);
    }

    #endregion
}
