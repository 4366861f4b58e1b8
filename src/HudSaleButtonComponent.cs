/*
 * Drives a HUD button that advertises up to three kinds of sale, cycles between them and shows a
 * countdown for the current one. Refresh rebuilds the list of active sales from user data and
 * bundles. Update calls CheckForOtherSales every 15 seconds; it fades to the next sale and has
 * OneTimeGuiUpdate redraw the title, icon and click target. Update also calls ConstantGuiUpdate
 * about once a second to refresh the time label. Refresh must run before any sale can show,
 * because with no list the button hides itself on the first per-second tick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class HudSaleButtonComponent : MonoBehaviour 
{
    public UILabel TitleLabel;
    public UILabel TimeLabel;
    public UISprite Outline;
    public UISprite Icon;
    public UITexture DynamicTexture;
    public SpecialEventGraphic SpecialGraphic;
    public SpecialEventGraphic SpecialGraphicShadow;

    /// <summary>
    /// OneTimeGuiUpdate sets this for each sale type. It stays null until a sale has been drawn,
    /// and until then a click opens the premium purchase screen.
    /// </summary>
    private System.Action _buttonCallback;
    /// <summary>
    /// The texture assigned in the editor, kept as the fallback for a hud store item that has no
    /// texture of its own.
    /// </summary>
    private Texture2D _placeholderHudTexture;
    private List<SaleType> _availableSales;
    /// <summary>
    /// Refresh does not reset this index, so after a shorter list is built it can point past the
    /// end. The check and update methods compare Count against it before reading.
    /// </summary>
    private int _activeSaleIdx;
    /// <summary>
    /// Both counters start at their thresholds, so the very first Update runs the sale check and
    /// the timer refresh at once instead of after a wait.
    /// </summary>
    private float _cycleCounter = 15f;
    private float _secondCounter = 1f;

    private UIWidget _widget;
    private float _cachedGameTime;
    /// <summary>
    /// The hud bundle found by Refresh. Its expiration date drives the per-second countdown.
    /// </summary>
    private TTStoreItem _cachedHudItem;

    public Color NormalSaleTextColor;
    
    private enum SaleType { FirstTimeOffer, SpecialOffer, HudItem}

    // Use this for initialization
    void Awake() 
    {
        _placeholderHudTexture = DynamicTexture.mainTexture as Texture2D;
        DynamicTexture.gameObject.SetActive(false);
        _widget = this.gameObject.GetComponent<UIWidget>();
        _cachedGameTime = UserDataManager.Instance.userData.elapsedGameTime;
    }

	// Use this for initialization
	void Start ()
    {
       
	}

    public void SetData()
    {
        SpecialGraphic.UpdateGraphic(SpecialEventGraphic.EVENT_GRAPHIC.NONE);
        SpecialGraphicShadow.UpdateGraphic(SpecialEventGraphic.EVENT_GRAPHIC.NONE);
    }
	

	// Update is called once per frame
	void Update () 
    {
	    //systems that happen in seconds
        _secondCounter += Time.deltaTime;

        //systems that happen in cycle time (15 seconds by default)
        _cycleCounter += Time.deltaTime;     
        _cachedGameTime += Time.deltaTime;   

        // Once 15 seconds have piled up, the sale check runs and the counter restarts. The fade
        // callback also zeroes the counter, so the next cycle is measured from when the fade ends.
        if (_cycleCounter > 15f)
        {
            CheckForOtherSales();
            _cycleCounter = 0f;
        }

        if (_secondCounter > 1f)
        {
            _secondCounter = 0f;
            ConstantGuiUpdate();
        }    
	}  

    /// <summary>
    /// Callers keep _activeSaleIdx in range. The special graphic and the dynamic texture are hidden
    /// first, so only the branch for the current sale turns its own parts back on.
    /// </summary>
    private void OneTimeGuiUpdate()
    {
        //Always disable on 
        SpecialGraphic.gameObject.SetActive(false); 
        DynamicTexture.gameObject.SetActive(false);

        SaleType currentSaleType = _availableSales[_activeSaleIdx];     

        //update gui
        switch (currentSaleType)
        {
            case SaleType.FirstTimeOffer:
                TitleLabel.text = iLoc.T("STARTING OUT CASH PACK");
                _buttonCallback = ScreenManager.Instance.ShowFirstTimeOfferScreen;
                Icon.spriteName = "Cash03";
                break;
            case SaleType.HudItem:
                TTStoreItem hudItem = TTStoreItemManager.Instance.GetFirstStoreItemByTag(TTStoreItemTag.hud);
                // The icon is cleared first, so an item without a sprite shows none instead of the
                // previous sale's icon.
                Icon.spriteName = string.Empty;
                if (hudItem != null && !string.IsNullOrEmpty(hudItem.sprite)) {
                    Icon.spriteName = hudItem.sprite;
                }
                TitleLabel.text = hudItem.LocalizedTitle;  
                TitleLabel.color = Color.white;
                TimeLabel.color = Color.white;
                _buttonCallback = ScreenManager.Instance.ShowInterstitialPopup;
                DynamicTexture.gameObject.SetActive(true);
                // Falls back to the editor placeholder saved in Awake.
                if (hudItem.HudTexture != null)
                {
                    DynamicTexture.mainTexture = hudItem.HudTexture;
                }
                else
                {
                    DynamicTexture.mainTexture = _placeholderHudTexture;
                }
                break;
            case SaleType.SpecialOffer:
                // The race id chooses the event graphic for both the graphic and its shadow. Only
                // the main graphic is activated here.
                string raceId = TTRuntime.Instance.Variables.raceDealRaceId;
                string raceName = TTRuntime.Instance.Variables.raceDealRaceName;
                TitleLabel.text = raceName + " SALE!";  
                SpecialGraphic.gameObject.SetActive(true);             
                SpecialGraphic.UpdateGraphic(raceId);   
                SpecialGraphicShadow.UpdateGraphic(raceId);             
                _buttonCallback = ScreenManager.Instance.ShowTimedSpecialOfferScreen;
                Icon.spriteName = "Gold03";
                break;
            default:
                break;
        }
    }   

    private void CheckForOtherSales()
    {
        
        if (_availableSales != null && _availableSales.Count > _activeSaleIdx)
        {

            // With several sales, alpha fades to 0 over 0.5 seconds, the index advances and wraps
            // (with three sales: 0, 1, 2, 0), and the sale is redrawn before fading back in. With
            // a single sale it is simply redrawn in place.
            if (_availableSales.Count > 1)
            {
                //fade out the button quickly
                DOTween.To(() => _widget.alpha, x => _widget.alpha = x, 0f, 0.5f)
                    .OnComplete(() =>
                    {
                        _activeSaleIdx++;
                        if (_activeSaleIdx >= _availableSales.Count)
                        {
                            _activeSaleIdx = 0;
                        }

                        // The HudItem branch sets the text white, so the colors are put back here.
                        // Without this, the next sale would keep white text.
                        TitleLabel.color = NormalSaleTextColor;
                        TimeLabel.color = NormalSaleTextColor;

                        Logger.Info("CheckForOtherSales()--OnComplete()", "cyan");
                        // Setting the second counter to 1 makes the next Update go past the
                        // threshold and refresh the countdown right away.
                        _secondCounter = 1f; //trigger an instant gui update
                        _cycleCounter = 0f;
                        OneTimeGuiUpdate();                      

                        DOTween.To(() => _widget.alpha, x => _widget.alpha = x, 1f, 0.5f);
                    });
            }
            else
            {
                OneTimeGuiUpdate();
            }
        }
    }    

    private void ConstantGuiUpdate()
    {
        if (_availableSales != null && _availableSales.Count > _activeSaleIdx)
        {
            SaleType currentSaleType = _availableSales[_activeSaleIdx];

            //update gui
            switch (currentSaleType)
            {
                case SaleType.FirstTimeOffer:

                    // After elapsed game time passes the offer duration, the offer is switched off
                    // in user data and the list is rebuilt without it. Otherwise the label shows
                    // the time left: a duration of 3600 and an elapsed time of 3000 give 600
                    // seconds.
                    if (UserDataManager.Instance.userData.elapsedGameTime > FirstTimeOfferScreenScript.FIRSTTIME_OFFER_DURATION)
                    {
                        UserDataManager.Instance.userData.isFirstTimeOfferAvailable = false;
                        Refresh();
                    }
                    else
                    {
                        double time = FirstTimeOfferScreenScript.FIRSTTIME_OFFER_DURATION - UserDataManager.Instance.userData.elapsedGameTime;
                        string timeString = UIUtils.GetTimeStringFromSecs(time);
                        TimeLabel.text = iLoc.T("expiresInTime", new iLocHash("time", timeString));
                    }

                    break;
                case SaleType.HudItem:


                    // This countdown uses the wall-clock expiry of the bundle cached by Refresh.
                    // Once it reaches zero, the label keeps its last text.
                    TimeSpan timeRemaining = _cachedHudItem.actualExpirationDate - TTDateTime.Now;

                    if (timeRemaining.TotalSeconds > 0)
                    {
                        string timeString = UIUtils.GetTimeStringFromSecs(timeRemaining.TotalSeconds);
                        TimeLabel.text = iLoc.T("expiresInTime", new iLocHash("time", timeString));
                    }

                    break;
                case SaleType.SpecialOffer:

                    //get the time remaining in the current sale
                    int timeRemainingSecs = UserDataManager.Instance.userData.specialRaceOfferSecondsRemaining;

                    // The remaining seconds come straight from user data. At zero or below, the
                    // label is left as it was.
                    if (timeRemainingSecs > 0)
                    {
                        string timeString = UIUtils.GetTimeStringFromSecs(timeRemainingSecs);
                        TimeLabel.text = iLoc.T("expiresInTime", new iLocHash("time", timeString));
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // The button hides when there is no list or the index is past its end.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the list in a fixed order: special offer, first-time offer, then at most one hud
    /// bundle, namely the first active bundle tagged hud. Nothing is redrawn here; the next sale
    /// check draws it.
    /// </summary>
    public void Refresh()
    {
        User user = UserDataManager.Instance.userData;
        _availableSales = new List<SaleType>();

        _cachedGameTime = user.elapsedGameTime;

        if (user.specialRaceOfferSecondsRemaining > 0)
        {
            _availableSales.Add(SaleType.SpecialOffer);
        }

        if (user.isFirstTimeOfferAvailable)
        {
            _availableSales.Add(SaleType.FirstTimeOffer);
        }

        //add any hud items from bundles


        List<TTStoreItem> bundles = TTBundleManager.Instance.GetMyActiveBundles();

        foreach (TTStoreItem item in bundles) {
            if (item != null && item.HasTag(TTStoreItemTag.hud)) {
                _cachedHudItem = item;
                _availableSales.Add(SaleType.HudItem);
                break;
            }
        }

        Logger.Info("Refresh: _availableSales.Count= " + _availableSales.Count, "cyan");        
    }
    

    /// <summary>
    /// Clicks before any sale has been drawn fall through to the premium purchase screen.
    /// </summary>
    public void OnButtonClicked()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }

        if (_buttonCallback != null)
        {
            _buttonCallback();
        } 
        else 
        {
            ScreenManager.Instance.ShowBuyPremiumScreen();
        }
        
    }
}
