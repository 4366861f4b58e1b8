/*
 * Shows a popup of store items for one category, such as cash, premium or limited bundle, laid out
 * as a horizontal row of buttons in a scroll view, with an optional offer-wall button inserted.
 * Initialize or Refresh sets the category, destroys the previous buttons, creates new ones at
 * ButtonSpacing intervals and updates the title and the switch-currency button. A short tween then
 * centers the row. _xPos and _numButtonsOnScreen are shared by BringInNewButtons and
 * AddTapjoyButton, so either kind of button takes the next slot. A successful purchase reported by
 * ResourceManager closes the popup, and a completed video ad grants one premium unit.
 */
using UnityEngine;

using System;


using System.Collections.Generic;

using PhotoFinish.Storage;

using DG.Tweening;



public class IAPScreenScript : TTPopupBase {

    [Header("Components")]

    public GameObject IAPButtonPrefab;

    public GameObject TapjoyButtonPrefab;

    public UILabel ScreenTitle;

    public Transform ButtonContainer;

    public UILabel BuyOtherCurrencyButtonLabel;

    public UISprite BuyOtherCurrencyIcon;

    public UIScrollView ButtonScrollView;

    public UICenterOnChild Centerer;



    // Public Variable

    public int ButtonSpacing = 295;



    // Private variables

    private List<GameObject> _iapButtons;

    /// <summary>
    /// Category currently shown; it also decides the offer-wall placement, the labels and which
    /// category the switch button moves to.
    /// </summary>
    private TTStoreItemTag _iapCategory = TTStoreItemTag.cash;

    /// <summary>
    /// Local x of the next button. Refresh resets it to 0 and each button adds ButtonSpacing, so
    /// with a spacing of 295 the third button sits at 590.
    /// </summary>
    private int _xPos;

    /// <summary>
    /// Count of buttons placed in the current refresh, the offer-wall button included; used to find
    /// the insertion slot and to decide whether scrolling is enabled.
    /// </summary>
    private int _numButtonsOnScreen;



    void Awake ()

    {

        PopupInit();

        HUDScript.Instance.ShowHUD();

        // Hidden while the popup is open; HideScreen makes it visible again.
        HUDScript.Instance.SetAddButtonVisibility(false);

        // Static event, so it is removed in OnDestroy.
        ResourceManager.OnPurchaseFinished += OnPurchaseFinished;

    }



    void OnDestroy()

    {

        ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;

    }



    /// <summary>
    /// A failed purchase leaves the popup open; success closes it by the same path as the exit
    /// button, sound included.
    /// </summary>
    void OnPurchaseFinished(TTStoreItem item, bool wasSuccess)

    {

        if (wasSuccess)

        {

            OnExitScreen();

        }

    }



    public void Initialize(TTStoreItemTag iapCategory)

    {

        Refresh(iapCategory);

    }



    public void Refresh(TTStoreItemTag iapCategoryFilter)

    {

        // Reset before rebuilding so the new row starts at x = 0 instead of continuing after the
        // old buttons.
        _xPos = 0;

        _iapCategory = iapCategoryFilter;



        RefreshButtons();



        UpdateScreenLabels();



    }



    /// <summary>
    /// Old buttons are destroyed before the list is replaced, so repeated refreshes do not stack
    /// rows.
    /// </summary>
    private void RefreshButtons()

    {

        if (_iapButtons != null)

        {

            // Destroy old ones

            foreach (var iapButton in _iapButtons)

            {

                Destroy(iapButton);

            }

        }

        _iapButtons = new List<GameObject>();



        // Bring in new ones

        BringInNewButtons();



    }



    private void BringInNewButtons()

    {

        List<TTStoreItem> newIAPItemList = TTStoreItemManager.Instance.GetTTStoreItemsByTag(_iapCategory);

        _numButtonsOnScreen = 0;

        // For any category not handled below, the placement defaults to the item count, which puts
        // the offer-wall button just before the last item; with 4 items it goes in once 3 buttons
        // are placed.
        int tapjoyButtonIndex = newIAPItemList.Count;

        bool tapjoyAdded = false;

        bool shouldTapjoyShow = TTOfferWallManager.TapjoyIsEnabled;



        if (_iapCategory == TTStoreItemTag.cash)

        {

            tapjoyButtonIndex = TTRuntime.Instance.Variables.tapjoyButtonPlacementCash;

        }

        else if (_iapCategory == TTStoreItemTag.premium)

        {

            tapjoyButtonIndex = TTRuntime.Instance.Variables.tapjoyButtonPlacementPremium;

        }

        else if (_iapCategory == TTStoreItemTag.limited_bundle)

        {

            // Limited offers shouldn't have tapjoy

            tapjoyButtonIndex = 0;

        }

        // A placement of zero or less can never match the 1-based slot test in the loop, and
        // clearing shouldTapjoyShow also stops the fallback after it, so no offer-wall button
        // appears.
        if (tapjoyButtonIndex <= 0)

        {

            shouldTapjoyShow = false;

        }



        foreach (var iapItem in newIAPItemList)

        {

            // Check to see if we're readying to add the tapjoy button

            if (_numButtonsOnScreen + 1 == tapjoyButtonIndex)

            {

                tapjoyAdded = AddTapjoyButton();

            }



            GameObject newButton = Instantiate(IAPButtonPrefab);

            newButton.transform.SetParent(ButtonContainer);



            // After the reset only x is set, so all buttons share y and z of 0.
            TTUtils.ResetToZero(newButton.transform);

            newButton.transform.localPosition = new Vector3(_xPos, 0, 0);

            _xPos += ButtonSpacing;



            IAPButtonComponent iapButtonComponent = newButton.GetComponent<IAPButtonComponent>();

            iapButtonComponent.Initialize(iapItem, ButtonScrollView);



            _iapButtons.Add(newButton);

            _numButtonsOnScreen++;



            if (iapItem.HasTag(TTStoreItemTag.interstitial))

            {

                iapButtonComponent.PlayIAPGlintAnimation();

                iapButtonComponent.ShowSpecialOverlay();

            }

        }



        // If we have less options than the button placement suggests, 

        //  add it to the end after the foreach

        if (!tapjoyAdded && shouldTapjoyShow)

        {

            // Reached when the placement is beyond the filled slots; for example, with placement 6
            // and 3 items, the loop never matches and the button goes at the end as slot 4.
            AddTapjoyButton();

        }

        // Tweener used to time the center to happen after you can see the arrows
        int temp = 0;
        // Tweens a throwaway int from 0 to 1 over 0.1 seconds, used only as a timer that calls
        // CenterScrollView.
        DOTween.To(() => temp, x => temp = x, 1, .1f).OnComplete(CenterScrollView);
    }



    /// <summary>
    /// Takes the next slot the same way an item button does and always returns true, which marks
    /// the button as placed for the fallback check.
    /// </summary>
    private bool AddTapjoyButton()

    {

        GameObject newButton = Instantiate(TapjoyButtonPrefab);

        newButton.transform.SetParent(ButtonContainer);



        TTUtils.ResetToZero(newButton.transform);

        newButton.transform.localPosition = new Vector3(_xPos, 0, 0);

        TapjoyButtonComponent tapComponent = newButton.GetComponent<TapjoyButtonComponent>();

        tapComponent.Initialize(_iapCategory);

        _iapButtons.Add(newButton);



        _numButtonsOnScreen++;

        _xPos += ButtonSpacing;



        return true;

    }



    /// <summary>
    /// Picks the middle button by integer division: with 5 buttons index 2, and with 4 buttons also
    /// index 2, the right of the two middle ones.
    /// </summary>
    private void CenterScrollView()

    {

        GameObject objectToCenterOn = _iapButtons[(_iapButtons.Count / 2)];



        if (objectToCenterOn != null)

        {

            Logger.Info("Centering on " + objectToCenterOn.name, "cyan");

            Centerer.CenterOn(objectToCenterOn.transform);

            // Disable to stop jitter

            Centerer.enabled = false;

        }



        // Scrolling is enabled only with more than 3 buttons; 3 or fewer stay fixed.
        if (_numButtonsOnScreen > 3)

        {

            ButtonScrollView.enabled = true;

        }

        else

        {

            ButtonScrollView.enabled = false;

        }

    }



    /// <summary>
    /// Any category other than cash and premium, such as limited bundles, gets the specials title
    /// and a horseshoe switch button.
    /// </summary>
    private void UpdateScreenLabels()

    {

        if (_iapCategory == TTStoreItemTag.cash)

        {

            ScreenTitle.text = iLoc.T("lblBuyCash");

            BuyOtherCurrencyIcon.spriteName = Helpers.IconHorseshoesSpriteName;

            BuyOtherCurrencyButtonLabel.text = iLoc.T("lblBuyHorseshoes");

        }

        else if (_iapCategory == TTStoreItemTag.premium)

        {

            ScreenTitle.text = iLoc.T("lblBuyHorseshoes");

            BuyOtherCurrencyButtonLabel.text = iLoc.T("lblBuyCash");

            BuyOtherCurrencyIcon.spriteName = Helpers.IconCashSpriteName;

        }

        else

        {

            ScreenTitle.text = iLoc.T("lblSpecialsButton");

            BuyOtherCurrencyIcon.spriteName = Helpers.IconHorseshoesSpriteName;

            BuyOtherCurrencyButtonLabel.text = iLoc.T("lblBuyHorseshoes") ;

        }

    }



    public void OnEarnPressed()

    {

        // OnVideoComplete receives the result; the last argument tags the request with the current
        // category.
        AdManager.Instance.ShowVideoAd(OnVideoComplete, 1, "IAPScreenScript-" + _iapCategory);

    }



    public void OnVideoComplete(bool success)

    {

        if (success)

        {

            // Grants one premium unit, recorded under the ADS category with a source label naming
            // the category, then refreshes the HUD and shows a reward popup.
            ResourceManager.Instance.AddPremium(1, ResourceManager.Category.ADS, "videoAd-" + _iapCategory);

            HUDScript.Instance.DoHUDUpdate();

            ScreenManager.Instance.CreateRewardPopup(0, 1, "SUCCESS");

        }

    }



    public void OnViewOtherCurrencyPressed()

    {

        AudioManager.instance.PlayButtonSound();



        // Premium switches to cash; every other category, limited bundles included, switches to
        // premium.
        if (_iapCategory == TTStoreItemTag.premium)

        {

            Refresh(TTStoreItemTag.cash);

        }

        else

        {

            Refresh(TTStoreItemTag.premium);

        }

    }



    public void OnExitScreen()

    {

        AudioManager.instance.PlayButtonSound();

        HideScreen();

    }



    /// <summary>
    /// Null defaults to ClosePopup, so the popup closes after the 0.25 second slide-down; first,
    /// the HUD add button hidden in Awake is shown again.
    /// </summary>
    public void HideScreen(Action exitFunction = null)

    {

        if (exitFunction == null)

            exitFunction = ClosePopup;

        HUDScript.Instance.SetAddButtonVisibility(true);

        HUDScript.Instance.DoHUDUpdate();

        UIUtils.SlideDown(gameObject, .25f, exitFunction);

    }



}
