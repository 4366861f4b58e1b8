/*
 * Drives the region map screen, where the player picks an event type for the region being viewed,
 * reads its requirements and either starts the race or is sent to breeding, foal training,
 * upgrades or an energy refill. ScreenInit rebuilds the four event buttons from RegionDataManager
 * and either animates them in, then auto-selects an event after a delay, or selects instantly.
 * Selecting an event stores it in UserDataManager._activeMission, which UpdateEventInfoPane, the
 * requirement icons and TryActiveMission all read. The shared _allowInput flag gates input while
 * tweens and screen changes run. Swiping or the arrows change page, which changes the viewing
 * region and rebuilds everything.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

/// <summary>
/// Many handlers here are reached by name (Invoke strings and popup buttons that name a method as a
/// string), so renaming one of them must also update every string that names it.
/// </summary>
public class MapScreenScript : MonoBehaviour
{
    public UISprite EventIcon;
    public UILabel EventHeaderLabel;
    public UILabel EventDescriptionLabel;
    public UILabel EventRewardAmountLabel;
    public GameObject TrackBG;
    public GameObject AmateurEventButton;
    public GameObject MajorEventButton;
    public GameObject TrainingButton;
    public GameObject ChampionsButton;
    public GameObject BarnButton;
    public GameObject BouncyArrow;
    public GameObject ReqIcon01;
    public GameObject ReqIcon02;
    public GameObject ReqIcon03;
    public GameObject ReqIcon04;
    public UILabel HorseNameLabel;
    public GameObject MyHorseReqIcon;
    public GameObject RequirementReqIcon;
    public UISprite Compare;
    public UISprite Check;
    public GameObject RequirementsPopup;
    public GameObject EventInfoPane;
    public GameObject EventLockPanel;
    public GameObject LevelContainer;
    public GameObject BottomBacking;
    public Texture2D DefaultHeader;
    public Texture2D Major1Header;
    public Texture2D Major2Header;
    public Texture2D Major3Header;
    /// <summary>
    /// Selection ring that DoButtonHighlight reparents under whichever event button the user
    /// picked, so it follows that button.
    /// </summary>
    public SelectionRing Ring;
    /// <summary>
    /// Container moved by the swipe code in Update; its anchor is dropped on press and restored in
    /// HandleOnPageChanged.
    /// </summary>
    public UIWidget SlidingContainer;
    /// <summary>
    /// Page control whose page index is the region index; IncrementPage and DecrementPage lead to
    /// HandleOnPageChanged through the static OnPageChanged event.
    /// </summary>
    public PageDotComponent PageChanger;

    /// <summary>
    /// Input gate. Handlers set it false before starting a tween, delay or screen change, and it is
    /// set back to true once the info pane finishes updating, after the delayed auto-selection, or
    /// when TryActiveMission runs. It starts false and is first opened by the screen transition
    /// callback.
    /// </summary>
    bool _allowInput = false;
    /// <summary>
    /// True only while a drag that began with input allowed is in progress; Update moves
    /// SlidingContainer only while it is set.
    /// </summary>
    bool _isDragging = false;
    /// <summary>
    /// Pointer position recorded on press; Update measures the horizontal swipe distance from it.
    /// </summary>
    Vector3 _origTouchPos;

    /// <summary>
    /// Set the first time the level container slides in, so later rebuilds neither hide it again
    /// nor animate it again.
    /// </summary>
    bool _hasLevelContainerAnimatedOnce = false;

    public UISprite LeftPagingArrow;
    public UISprite RightPagingArrow;

    /// <summary>
    /// Shifted horizontally in Start so the event buttons sit centred in the space left beside the
    /// info pane.
    /// </summary>
    public Transform MapButtonCenteringTransform;
    public HorseAppearanceIcon HorseIcon;
    public UILabel TierHorseDescriptor;
    public MapHeaderImage MapHeader;

    public UISprite ChampionButtonFlag;
    public UISprite EventPanelFlag;

    public UISprite WeatherSprite;
    public UISprite ChampionsCrown1;
    public UISprite ChampionsCrown2;
    public UISprite ChampionsCrown3;
    public UISprite ChampionsCrown4;

    public GameObject SilkUnlock;
    public UISprite SilkUnlockFlag;

    void Awake()
    {
        // One-shot subscription: the handler unsubscribes itself on its first call, so input opens
        // only once, on the first transition into any screen after Awake.
        ScreenManager.OnScreenTransitionIn += HandleOnScreenTransitionIn;
        BouncyArrow.SetActive(false);
    }

    void HandleOnScreenTransitionIn(string screenName)
    {
        // Removed immediately because ScreenManager's event is static and would otherwise keep
        // calling into this screen on every later transition.
        ScreenManager.OnScreenTransitionIn -= HandleOnScreenTransitionIn;
        _allowInput = true;

        BarnHelpers.Instance.Disable3dCameras();
    }

    void Start ()
    {
        // Starts by viewing the region the player is currently in, so ScreenInit reads that
        // region's data.
        RegionDataManager.Instance.ChangeCurViewingRegion(RegionDataManager.Instance.CUR_REGION);
        ScreenInit();
        // Static event; OnDestroy removes this handler, which must stay paired with this
        // subscription or a destroyed screen would keep being called.
        PageDotComponent.OnPageChanged += HandleOnPageChanged;

        BottomBacking.SetActive(false);

        // Hides the bottom backing first so the transition coroutine can slide it up from below.
        StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(BottomBacking, 0.35f));

        // Half of the width left over beside the pane; for example a 1136-wide screen with a
        // 500-wide pane gives (1136 - 500) / 2 = 318.
        float newAnchor = (ScreenManager.Instance.GetNGUIScreenSize().x - EventInfoPane.GetComponent<UIWidget>().width) / 2;
        MapButtonCenteringTransform.localPosition = new Vector3(newAnchor, MapButtonCenteringTransform.localPosition.y, MapButtonCenteringTransform.localPosition.z);
    }

    /// <summary>
    /// Arrow handler; the page change itself triggers HandleOnPageChanged, and input stays closed
    /// until DelayedClickSimulation reopens it.
    /// </summary>
    void OnNextPageClicked()
    {
        if (_allowInput)
        {
            PageChanger.IncrementPage();
            _allowInput = false;
        }
    }

    void OnPrevPageClicked()
    {
        if (_allowInput)
        {
            PageChanger.DecrementPage();
            _allowInput = false;
        }
    }

    /// <summary>
    /// Runs for every page change, whether from the arrows or a swipe; idx becomes the viewing
    /// region before the screen is rebuilt.
    /// </summary>
    void HandleOnPageChanged(int idx)
    {
        RegionDataManager.Instance.ChangeCurViewingRegion(idx);
        // Resets both the container and its first child, which a swipe may have left offset,
        // before anchoring the container back to this screen.
        SlidingContainer.transform.localPosition = Vector3.zero;
        SlidingContainer.transform.GetChild(0).localPosition = Vector3.zero;
        SlidingContainer.SetAnchor(this.transform);

        // Arrows are dimmed while the rebuild animates and restored at the end of
        // DelayedClickSimulation.
        SetPagingArrowsVisiblyEnabled(false);

        ScreenInit();
    }

    /// <summary>
    /// Only changes transparency, not interaction: 1 when usable, 0.33 while a page change is under
    /// way.
    /// </summary>
    void SetPagingArrowsVisiblyEnabled(bool VisiblyEnabled)
    {
        if( VisiblyEnabled )
        {
            LeftPagingArrow.alpha = 1f;
            RightPagingArrow.alpha = 1f;
        }
        else
        {
            LeftPagingArrow.alpha = .33f;
            RightPagingArrow.alpha = .33f;
        }
    }

    /// <summary>
    /// First resets the button to its active look (full icon, no check, scale tween on), because
    /// the same buttons are reused for every region, then switches to the completed look if that
    /// event type is finished in the viewing region.
    /// </summary>
    void SetIsButtonComplete(GameObject myButton, string myRaceType, UISprite icon)
    {
        // Needs a child named "Check" with a UISprite on every button passed in.
        UISprite check = myButton.transform.FindChild("Check").GetComponent<UISprite>();
        
        icon.alpha = 1;
        check.enabled = false;
        UIButtonScale buttonTween = myButton.GetComponent<UIButtonScale>();
        buttonTween.enabled = true;

        // Completed look: scale feedback off, check shown and icon dimmed to a third.
        if (RegionDataManager.Instance.IsEventTypeComplete(myRaceType, RegionDataManager.Instance.CUR_VIEWING_REGION))
        {
            buttonTween.enabled = false;
            check.enabled = true;
            icon.alpha = .33f;
        }
    }

    /// <summary>
    /// Refreshes the event buttons for the viewing region and then either selects immediately
    /// (skipAnimation) or runs the full animated entrance. Each button block needs child objects
    /// named "CountLabel" and "EventTypeIcon"; a button whose "CountLabel" is missing is left
    /// untouched.
    /// </summary>
    void ScreenInit(bool skipAnimation = false)
    {
        // Read once and reused: in a locked region every button icon becomes the small lock sprite
        // and the barn button is not brought in.
        bool isRegionLocked = RegionDataManager.Instance.GetIsRegionLocked(RegionDataManager.Instance.CUR_VIEWING_REGION);

        if (AmateurEventButton != null && AmateurEventButton.transform.FindChild("CountLabel") != null)
        {
            UILabel amateurCountLabel = AmateurEventButton.transform.FindChild("CountLabel").GetComponent<UILabel>();
            amateurCountLabel.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.circuit, RegionDataManager.Instance.CUR_VIEWING_REGION);
            UISprite icon = AmateurEventButton.transform.FindChild("EventTypeIcon").GetComponent<UISprite>();
            icon.spriteName = (isRegionLocked) ? "lockSmall" : "runningHorse";
            SetIsButtonComplete(AmateurEventButton, TTMissionTypes.circuit, icon);
        }

        if (MajorEventButton != null && MajorEventButton.transform.FindChild("CountLabel") != null)
        {
            UILabel majorCountLabel = MajorEventButton.transform.FindChild("CountLabel").GetComponent<UILabel>();
            majorCountLabel.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.major, RegionDataManager.Instance.CUR_VIEWING_REGION);
            var icon = MajorEventButton.transform.FindChild("EventTypeIcon").GetComponent<UISprite>();
            icon.spriteName = (isRegionLocked) ? "lockSmall" : "crown";
            SetIsButtonComplete(MajorEventButton, TTMissionTypes.major, icon);
        }

        if (TrainingButton != null && TrainingButton.transform.FindChild("CountLabel") != null)
        {
            UILabel trainingCountLabel = TrainingButton.transform.FindChild("CountLabel").GetComponent<UILabel>();
            trainingCountLabel.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.onlinestakes, RegionDataManager.Instance.CUR_VIEWING_REGION);
            UISprite icon = TrainingButton.transform.FindChild("EventTypeIcon").GetComponent<UISprite>();
            icon.spriteName = (isRegionLocked) ? "lockSmall" : "stopWatch";
            SetIsButtonComplete(TrainingButton, TTMissionTypes.onlinestakes, icon);
        }

        if (ChampionsButton != null && ChampionsButton.transform.FindChild("CountLabel") != null)
        {
            UILabel champCountLabel = ChampionsButton.transform.FindChild("CountLabel").GetComponent<UILabel>();
            UILabel championshipLabel = ChampionsButton.transform.FindChild("ButtonLabel").GetComponent<UILabel>();
            // Title is the localized country name for the region, a line break, then the localized
            // word for championship, both upper-cased.
            championshipLabel.text = TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_VIEWING_REGION).ToString().T().ToUpper() + "\n" + "Championship".T().ToUpper();
            champCountLabel.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.championship, RegionDataManager.Instance.CUR_VIEWING_REGION);
            UISprite icon = ChampionsButton.transform.FindChild("EventTypeIcon").GetComponent<UISprite>();
            // The icon is shown only while the championship is still locked, and the crown row is
            // set up only then.
            icon.gameObject.SetActive(!RegionDataManager.Instance.IsChampionshipUnlockedInRegion(RegionDataManager.Instance.CUR_VIEWING_REGION));
            if (icon.gameObject.activeSelf)
            {
                // Passes the region's current major mission index as the number of premier races
                // done; SetChampionshipModeLockedStatus subtracts one before choosing crowns.
                SetChampionshipModeLockedStatus(RegionDataManager.Instance.GetCurrentMajorMissionIndex(RegionDataManager.Instance.CUR_VIEWING_REGION), champCountLabel, isRegionLocked);
            }
            ChampionButtonFlag.spriteName = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_VIEWING_REGION));
            SetIsButtonComplete(ChampionsButton, TTMissionTypes.championship, icon);
        }

        // Instant path: used after a race is recorded without playing. Selecting the amateur event
        // still needs _allowInput, so it only takes effect if input is open at this point.
        if (skipAnimation)
        {
            OnAmateurEventClicked();
            DoPopupChecks(true);
        }
        else
        {
            // Recomputes the pane's anchors before it is hidden and later animated.
            if (EventInfoPane != null && EventInfoPane.GetComponent<UIWidget>() != null)
            {
                EventInfoPane.GetComponent<UIWidget>().UpdateAnchors();
            }
            
            ScreenManager.Instance.SetBackgroundVisibility(true);
            // Makes the main menu the screen that back navigation returns to from here.
            ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
            // Every piece is hidden first so the coroutines below can bring each one in from its
            // hidden state.
            if (AmateurEventButton != null)
            {
                AmateurEventButton.SetActive(false);
                ChampionsButton.SetActive(false);
                MajorEventButton.SetActive(false);
                TrainingButton.SetActive(false);

                EventInfoPane.SetActive(false);
                BarnButton.SetActive(false);
                RequirementsPopup.SetActive(false);
                TrackBG.SetActive(false);
                EventLockPanel.SetActive(false);

                if (LevelContainer != null && LevelContainer.GetComponent<PageDotComponent>() != null)
                {
                    // The second argument is passed as true when setting the page index to the
                    // viewing region.
                    LevelContainer.GetComponent<PageDotComponent>().SetPageIndex(RegionDataManager.Instance.CUR_VIEWING_REGION, true);

                    // The level container is hidden until its first slide in
                    // DelayedClickSimulation; afterwards it stays visible across rebuilds.
                    if (!_hasLevelContainerAnimatedOnce) { 
                        LevelContainer.SetActive(false);
                    }
                }
                if (HUDScript.Instance != null)
                {
                    HUDScript.Instance.ShowHUD();
                    HUDScript.Instance.DoHUDUpdate();
                }

                // Moves the ring and highlight to the amateur button as the default selection
                // before anything animates in.
                DoButtonHighlight(AmateurEventButton);

                // Delays stagger the entrance: track at 0.15, major 0.25, training 0.35, amateur
                // 0.45, championship 0.55, barn 0.75.
                StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(TrackBG, 0.15f));

                // When the major event button is not yet enabled by the tutorial state, it stays
                // hidden and a bouncing arrow is shown instead.
                if (FTUEManager.Instance.IsMajorEventButtonActive())
                {
                    StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(MajorEventButton, 0.25f));
                }
                else
                {
                    BouncyArrow.SetActive(true);
                    // Loops forever, easing back and forth between its start and x = -470 over
                    // 0.75 each way.
                    BouncyArrow.gameObject.transform.DOLocalMoveX(-470.0f, 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine);
                }

                if (FTUEManager.Instance.IsTrainingButtonActive())
                {
                    StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(TrainingButton, 0.35f));
                }
                if (FTUEManager.Instance.IsTrainingButtonActive())
                {
                    StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(ChampionsButton, 0.55f));
                }

                // The barn button appears only when the tutorial allows it and the viewing region
                // is unlocked.
                if (FTUEManager.Instance.IsBarnButtonActive() && !isRegionLocked)
                {
                    StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(BarnButton, 0.75f));
                }
                StartCoroutine(ScreenManager.Instance.CustomTransitionRightFromLeft(AmateurEventButton, 0.45f));


                // Waits out the entrance before choosing an event and showing any popup.
                StartCoroutine(DelayedClickSimulation());
            }
        }
    }

    /// <summary>
    /// Runs one second after the animated ScreenInit: auto-selects an event, shows at most one
    /// queued popup, slides in the level container the first time, then reopens input and the
    /// paging arrows.
    /// </summary>
    IEnumerator DelayedClickSimulation()
    {
        yield return new WaitForSeconds(1.0f);

        // Unity's overloaded null check is true once this component is destroyed, so nothing runs
        // if the screen was left during the wait.
        if (this != null)
        {
            SelectButtonOnScreenInit();
            // Passes false, so the popup checks run as on a normal visit.
            DoPopupChecks(false);

            if (FTUEManager.Instance.IsRegionSelectorActive() && !_hasLevelContainerAnimatedOnce)
            {
                _hasLevelContainerAnimatedOnce = true;
                StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(LevelContainer, 0.35f));
            }
            _allowInput = true;
            SetPagingArrowsVisiblyEnabled(true);
        }
    }

    /// <summary>
    /// Sets four crown sprites from a count of premier races. In a locked region all four are
    /// hidden. Otherwise all start dimmed to 0.2 and the first N are made fully visible after one
    /// is subtracted from the count.
    /// </summary>
    void SetChampionshipModeLockedStatus(int premierRacesComplete, UILabel CountLabel, bool RegionLocked)
    {
        if (RegionLocked)
        {
            ChampionsCrown1.alpha = 0;
            ChampionsCrown2.alpha = 0;
            ChampionsCrown3.alpha = 0;
            ChampionsCrown4.alpha = 0;
        }
        else
        {
            // Worked example: an index of 3 becomes 2, lighting crowns 1 and 2. Results outside 1
            // to 3 leave all four dimmed, and the fourth crown is never lit by this method.
            premierRacesComplete -= 1;
            ChampionsCrown1.alpha = .2f;
            ChampionsCrown2.alpha = .2f;
            ChampionsCrown3.alpha = .2f;
            ChampionsCrown4.alpha = .2f;

            if (premierRacesComplete == 3)
            {
                ChampionsCrown1.alpha = 1.0f;
                ChampionsCrown2.alpha = 1.0f;
                ChampionsCrown3.alpha = 1.0f;
            }
            else if (premierRacesComplete == 2)
            {
                ChampionsCrown1.alpha = 1.0f;
                ChampionsCrown2.alpha = 1.0f;
            }
            else if (premierRacesComplete == 1)
            {
                ChampionsCrown1.alpha = 1.0f;
            }
        }
    }

    /// <summary>
    /// Picks the amateur event while it is unfinished in the viewing region, otherwise the training
    /// event, without sound or a ring move.
    /// </summary>
    void SelectButtonOnScreenInit()
    {
        // Input stays closed until UpdateEventInfoPane reopens it.
        _allowInput = false;
        if (!RegionDataManager.Instance.IsEventTypeComplete(TTMissionTypes.circuit, RegionDataManager.Instance.CUR_VIEWING_REGION))
        {
            DoButtonHighlight(AmateurEventButton, false);
            UserDataManager.Instance._activeMission = RegionDataManager.Instance.GetCurAmateurMission(RegionDataManager.Instance.CUR_VIEWING_REGION);
            // The pane slides in only once the level container has animated; before that it is
            // shown without animation.
            UpdateEventInfoPane(_hasLevelContainerAnimatedOnce);
        }
        else
        {
            DoButtonHighlight(TrainingButton);
            UserDataManager.Instance._activeMission = RegionDataManager.Instance.GetCurTrainingMission(RegionDataManager.Instance.CUR_VIEWING_REGION);
            UpdateEventInfoPane(_hasLevelContainerAnimatedOnce);
        }
    }

    #region button actions
    /// <summary>
    /// Selects the amateur event for the viewing region unless that event type is already complete,
    /// in which case the click is ignored and input stays open.
    /// </summary>
    void OnAmateurEventClicked()
    {
        if (_allowInput)
        {
            // Also the target of the instant ScreenInit path, where it is called directly.
            if (!RegionDataManager.Instance.IsEventTypeComplete(TTMissionTypes.circuit, RegionDataManager.Instance.CUR_VIEWING_REGION))
            {
                if (AudioManager.instance != null) AudioManager.instance.PlayButtonSound();
                _allowInput = false;
                DoButtonHighlight(AmateurEventButton);

                UserDataManager.Instance._activeMission = RegionDataManager.Instance.GetCurAmateurMission(RegionDataManager.Instance.CUR_VIEWING_REGION);
                UpdateEventInfoPane();
            }
        }
    }

    /// <summary>
    /// Same flow as the amateur handler but for the major event type and the region's current major
    /// mission.
    /// </summary>
    void OnMajorEventClicked()
    {
        if (_allowInput)
        {
            if (!RegionDataManager.Instance.IsEventTypeComplete(TTMissionTypes.major, RegionDataManager.Instance.CUR_VIEWING_REGION))
            {
                if (AudioManager.instance != null) AudioManager.instance.PlayButtonSound();
                _allowInput = false;
                DoButtonHighlight(MajorEventButton);

                UserDataManager.Instance._activeMission = RegionDataManager.Instance.GetCurMajorMission(RegionDataManager.Instance.CUR_VIEWING_REGION);
                UpdateEventInfoPane();
            }
        }
    }

    /// <summary>
    /// Unlike the other event buttons, training is selectable whether or not it is complete.
    /// </summary>
    void OnTrainingClicked()
    {
        if (_allowInput)
        {
            if (AudioManager.instance != null) AudioManager.instance.PlayButtonSound();
            _allowInput = false;
            DoButtonHighlight(TrainingButton);

            UserDataManager.Instance._activeMission = RegionDataManager.Instance.GetCurTrainingMission(RegionDataManager.Instance.CUR_VIEWING_REGION);
            UpdateEventInfoPane();
        }
    }

    /// <summary>
    /// Same flow for the championship; a completed championship ignores the click.
    /// </summary>
    void OnChampionsButtonClicked()
    {
        if (_allowInput)
        {
            if (!RegionDataManager.Instance.IsEventTypeComplete(TTMissionTypes.championship, RegionDataManager.Instance.CUR_VIEWING_REGION))
            {
                if (AudioManager.instance != null) AudioManager.instance.PlayButtonSound();
                _allowInput = false;
                DoButtonHighlight(ChampionsButton);

                UserDataManager.Instance._activeMission = RegionDataManager.Instance.GetCurChampionshipMission(RegionDataManager.Instance.CUR_VIEWING_REGION);
                UpdateEventInfoPane();
            }
        }
    }

    /// <summary>
    /// The popup's button calls OnBreedPreviousTierClicked by name.
    /// </summary>
    void PromptToShowBreedingForUnbornFoal()
    {
		PopupButton newButton = new PopupButton("OKAY",gameObject,"OnBreedPreviousTierClicked");
        LocalizedString body = iLoc.T("lblBreedingPromptForUnbornFoal");
        ScreenManager.Instance.CreateFTUEPopup(iLoc.T("lblBreeding"),body,newButton);
    }

    /// <summary>
    /// The popup's button calls OnTrainingNeededClicked by name.
    /// </summary>
    void PromptToShowTrainingForFoal()
    {
		PopupButton newButton = new PopupButton("OKAY",gameObject,"OnTrainingNeededClicked");
        LocalizedString body = iLoc.T("lblTrainingPromptForFoal");
        ScreenManager.Instance.CreateFTUEPopup(iLoc.T("TRAINING"),body,newButton);
    }

    /// <summary>
    /// Opens the stable only with an adult horse, or when no horse is found for the viewing
    /// region's tier. An unborn horse leads to the breeding prompt and any other life stage to the
    /// training prompt, and in both cases input stays open.
    /// </summary>
    void OnBarnClicked()
    {
        if (_allowInput)
        {
            if (AudioManager.instance != null) AudioManager.instance.PlayButtonSound();
            UIUtils.PunchScale(BarnButton);

            Horse curHorse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_VIEWING_REGION);

            if (curHorse != null && curHorse.lifeStage == Horse.LifeStage.UNBORN)
            {
                PromptToShowBreedingForUnbornFoal();
            }
            else if (curHorse != null && curHorse.lifeStage != Horse.LifeStage.ADULT)
            {
                PromptToShowTrainingForFoal();
            }
            else
            {
                _allowInput = false;
                // Delayed so the punch animation is visible; the string must match
                // DelayedBarnScreenLoad.
                Invoke("DelayedBarnScreenLoad", 0.25f);
            }
        }
    }
    
    /// <summary>
    /// Punches the pressed button, closes input and runs TryActiveMission by name after 0.25.
    /// </summary>
    void OnPlayButtonClicked(GameObject btn)
    {
        if (_allowInput)
        {
            if (AudioManager.instance != null) AudioManager.instance.PlayButtonSound();
            UIUtils.PunchScale(btn);
            _allowInput = false;
            Invoke("TryActiveMission", 0.25f);
        }
    }

    /// <summary>
    /// The lock panel leads to TryActiveMission as well, so the player gets the popup explaining
    /// why the event cannot be raced.
    /// </summary>
    void OnLockPanelClicked()
    {
        if( _allowInput )
        {
            if (AudioManager.instance != null) AudioManager.instance.PlayButtonSound();
            _allowInput = false;
            Invoke("TryActiveMission", 0.25f);
        }
    }

    /// <summary>
    /// Each icon handler records the attribute name and opens the requirements popup anchored to
    /// its icon; the ReqIcon objects must be named "1_Speed" through "4_Finish" for the popup text
    /// and boxes to fill in.
    /// </summary>
    void OnSpeedIconClicked()
    {
        Helpers.instance._lastRequirement = "Speed";
        ShowRequirementsPopup( ReqIcon01 );
    }
    void OnAccelIconClicked()
    {
        Helpers.instance._lastRequirement = "Acceleration";
        ShowRequirementsPopup( ReqIcon02 );
    }
    void OnStaminaIconClicked()
    {
        Helpers.instance._lastRequirement = "Stamina";
        ShowRequirementsPopup( ReqIcon03 );
    }
    void OnFinishIconClicked()
    {
        Helpers.instance._lastRequirement = "Finish";
        ShowRequirementsPopup( ReqIcon04 );
    }
    /// <summary>
    /// Background taps close the requirements popup.
    /// </summary>
    void OnBackgroundClicked()
    {
        Logger.Debug("BACKGROUND CLICKED");
        HideRequirementsPopup();
    }

    void DelayedBarnScreenLoad()
    {
        ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MYSTABLE,ScreenTweens.TWEEN_UP);
    }


    /// <summary>
    /// Validates the selected mission and either starts it or shows exactly one explanatory popup.
    /// Checks run in a fixed order and the first one that fails wins: energy, locked championship,
    /// locked region, unborn horse, non-adult horse, hard requirements not met, then recommended
    /// requirements not met.
    /// </summary>
    void TryActiveMission()
    {
        // Skipped entirely if the screen was destroyed or deactivated during the 0.25 delay.
        if (this != null && this.gameObject != null && this.gameObject.activeSelf)
        {
            // Reopened first so the player can act on any popup raised below.
            _allowInput = true;

            #region developer functions
            // Developer switch in PlayerPrefs: copies the mission's first four required attributes
            // onto the active horse so it meets them.
            if( PlayerPrefs.GetInt(PlayerPrefKeys.SetHorseToMission,0) == 1)
            {
                UserHorseManager.GetActiveHorse().attr1 = UserDataManager.Instance._activeMission.req_attr1;
                UserHorseManager.GetActiveHorse().attr2 = UserDataManager.Instance._activeMission.req_attr2;
                UserHorseManager.GetActiveHorse().attr3 = UserDataManager.Instance._activeMission.req_attr3;
                UserHorseManager.GetActiveHorse().attr4 = UserDataManager.Instance._activeMission.req_attr4;
            }

            // Developer switch in PlayerPrefs: takes one energy, records the mission as complete
            // and rebuilds the screen on the instant path instead of playing.
            if( PlayerPrefs.GetInt(PlayerPrefKeys.SkipGameplay,0) == 1)
            {
                ResourceManager.Instance.DeductEnergy(1);
                UserDataManager.Instance.CompleteActiveMission();
                ScreenInit(true);
                HUDScript.Instance.DoHUDUpdate();
                return;
            }
            #endregion

			bool canRace = true;
            Horse curHorse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_VIEWING_REGION);

            // The cost is compared with current energy only here; DoActiveMission deducts it.
            if (UserDataManager.Instance.userData.energy < UserDataManager.Instance._activeMission.energycost)
            {
                canRace = false;
                
				// The refill button calls OnRefillEnergy by name; cancel names no handler.
				PopupButton refillButton = new PopupButton("RefillNow",gameObject,"OnRefillEnergy");
                PopupButton cancelButton = new PopupButton("CANCEL",gameObject);
                ScreenManager.Instance.CreatePopup(iLoc.T("popupNotEnoughEnergyTitle"),iLoc.T("popupNotEnoughEnergyBody"),true,refillButton,cancelButton);
            }
            else if (UserDataManager.Instance._activeMission.type == TTMissionTypes.championship && !RegionDataManager.Instance.IsChampionshipUnlockedInRegion(-1))
            {
                canRace = false;
                PopupButton okayButton = new PopupButton("OKAY",gameObject);
                ScreenManager.Instance.CreateMiniPopup(iLoc.T("Unlock the Championship Series by winning the first 4 Major Races!"), okayButton);
            }
            else if (RegionDataManager.Instance.CUR_VIEWING_REGION > 1 && 
	                 RegionDataManager.Instance.GetIsRegionLocked(RegionDataManager.Instance.CUR_VIEWING_REGION) && 
	                 !RegionDataManager.Instance.IsRegionDefeated(RegionDataManager.Instance.CUR_VIEWING_REGION - 1))
            {
				canRace = false;
			    PopupButton okayButton = new PopupButton("OKAY",gameObject);
			    ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupRegionLocked"),okayButton);
            }
            else if (curHorse != null && curHorse.lifeStage == Horse.LifeStage.UNBORN)
            {
                canRace = false;
                PromptToShowBreedingForUnbornFoal();
            }
            else if (curHorse != null && curHorse.lifeStage != Horse.LifeStage.ADULT)
            {
                canRace = false;
                PromptToShowTrainingForFoal();
            }
            else if (UserDataManager.Instance._activeMission.lockedreqs && !CanDoMission(UserDataManager.Instance._activeMission))
            {
                canRace = false;

                PopupButton upgradeButton = new PopupButton("UPGRADE NOW", gameObject, "OnUpgradeButtonClicked");
                PopupButton cancelButton = new PopupButton("CANCEL", gameObject);

                ScreenManager.Instance.CreatePopup("popupCantRaceTitle".T(), "popupCantRaceBody".T(), true, upgradeButton, cancelButton);
            }
            else if (!CanDoMission(UserDataManager.Instance._activeMission))
            {
                canRace = false;
                PopupButton playButton = new PopupButton("PLAY ANYWAY",gameObject,"DoActiveMission");
                PopupButton upgradeButton = new PopupButton("UPGRADE",gameObject,"OnUpgradeButtonClicked");
                ScreenManager.Instance.CreatePopup(iLoc.T("popupNotPreparedTitle"),iLoc.T("popupNotPreparedBody"),true,playButton,upgradeButton);
            }

			if (canRace) {
				DoActiveMission ();
			}
        }
    }

    void OnTrainingNeededClicked()
    {
        BarnHelpers.Instance.EnableMainCamera();
        ScreenManager.Instance.SetBackgroundVisibility(false);
        ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_FOALTRAINING,ScreenTweens.TWEEN_LEFT);
    }

    /// <summary>
    /// Opens breeding for the viewing tier. When the current horse is unborn and the previous
    /// tier's horse is adult, it first switches the current region to the previous tier. The
    /// previous tier is clamped to at least 1, so from region 1 both lookups read tier 1.
    /// </summary>
    void OnBreedPreviousTierClicked()
    {
        int curRegion = RegionDataManager.Instance.CUR_VIEWING_REGION;
        int prevRegion = Mathf.Clamp(RegionDataManager.Instance.CUR_VIEWING_REGION - 1, 1, RegionDataManager.Instance.MAX_REGIONS);

        Horse horseOne = UserHorseManager.GetHorseByTier(curRegion);
        Horse horseTwo = UserHorseManager.GetHorseByTier(prevRegion);

        // Both horses are dereferenced without a null check, so both tiers must have a horse here.
        if (horseOne.lifeStage == Horse.LifeStage.UNBORN && horseTwo.lifeStage == Horse.LifeStage.ADULT)
        {
            RegionDataManager.Instance.ChangeCurRegion(prevRegion);
            ScreenManager.Instance.ShowHorseBreedingScreen(false);
        }
        else if (horseOne.lifeStage == Horse.LifeStage.ADULT)
        {
            ScreenManager.Instance.ShowHorseBreedingScreen(false);
        }
        else
        {
            // Any other combination only logs both life stages; no screen opens.
            Logger.Error("OnBreedPreviousTierClicked() error. Cur horse (tier " + curRegion + ") is " + horseOne.lifeStage + ", prev horse (tier " + prevRegion + ") is " + horseTwo.lifeStage);
        }
    }
    
	/// <summary>
	/// Buys the first store item tagged for energy; the outcome arrives through one of the two
	/// callbacks below.
	/// </summary>
	void OnRefillEnergy()
	{
		TTStoreItem storeItem = TTStoreItemManager.Instance.GetFirstStoreItemByTag(TTStoreItemTag.energy);
	    TTIAPManager.Instance.AttemptPurchase(storeItem, OnEnergyRefillSuccess, OnEnergyRefillFailure);
	}

	void OnEnergyRefillSuccess(TTStoreItem storeItem)
	{
		PopupButton okayButton = new PopupButton("OK",gameObject);
		ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupEnergyRefilled"),okayButton);
		// Energy is refilled only after the purchase success callback, then the HUD is updated to
		// show it.
		ResourceManager.Instance.RefillEnergy(ResourceManager.Category.IAP, "energyRefill");
		HUDScript.Instance.DoHUDUpdate();
	}

	void OnEnergyRefillFailure(string reason)
	{
		PopupButton okayButton = new PopupButton("OK",gameObject);
		// The failure reason is appended directly after the localized message.
		ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupEnergyRefillFail")+reason,okayButton);
	}

    /// <summary>
    /// Mirrors OnBarnClicked: an unborn horse gets the breeding prompt, another non-adult gets the
    /// training prompt, and otherwise the upgrades screen opens after 0.3.
    /// </summary>
    void OnUpgradeButtonClicked(GameObject btn)
    {
        AudioManager.instance.PlayButtonSound();
        UIUtils.PunchScale(btn);

        Horse curHorse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_VIEWING_REGION);
        if (curHorse != null && curHorse.lifeStage == Horse.LifeStage.UNBORN)
        {
            PromptToShowBreedingForUnbornFoal();
        }
        else if (curHorse != null && curHorse.lifeStage != Horse.LifeStage.ADULT)
        {
            PromptToShowTrainingForFoal();
        }
        else
        {
            _allowInput = false;
            Invoke("GoToUpgradeScreen", 0.3f);
        }
    }

    void GoToUpgradeScreen()
    {
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_UPGRADES,ScreenTweens.TWEEN_UP);
    }
    #endregion

    /// <summary>
    /// True only when the active horse meets or exceeds all five required attributes; a tie passes.
    /// For example a requirement of 60 against a horse at 60 passes, but against 59 it fails.
    /// </summary>
    bool CanDoMission(Mission m)
    {
        bool returnstatement = true;
        if (m.req_attr1 > UserHorseManager.GetActiveHorse().attr1 ||
            m.req_attr2 > UserHorseManager.GetActiveHorse().attr2 ||
            m.req_attr3 > UserHorseManager.GetActiveHorse().attr3 ||
            m.req_attr4 > UserHorseManager.GetActiveHorse().attr4 ||
            m.req_attr5 > UserHorseManager.GetActiveHorse().attr5 )
        {
            returnstatement = false;
        }
        return returnstatement;
    }

    /// <summary>
    /// Starts the race: deducts the mission's energy cost, schedules a recharge notification if
    /// energy is low, refreshes the HUD, blocks input and loads gameplay after 1.5.
    /// </summary>
    void DoActiveMission()
    {
        _allowInput = false;
        // The last argument tags the cost with region and mission index; region 2, index 5 gives
        // "R2L5".
        ResourceManager.Instance.DeductEnergy(UserDataManager.Instance._activeMission.energycost, ResourceManager.Category.RaceCost, "R" + UserDataManager.Instance._activeMission.region + "L" + UserDataManager.Instance._activeMission.idx);

        // Below 10 energy, a notification is scheduled with a delay of 600 per missing point;
        // energy 7 gives 60 * (10 - 7) * 10 = 1800.
        if (UserDataManager.Instance.userData.energy < 10)
        {
            int lastLocalNotifId = PlayerPrefs.GetInt(PlayerPrefKeys.CurLocalEnergyNotifIndex, 0);

            NotificationManager.Notification notif = NotificationManager.Instance.ScheduleLocalNotif(
                60 * (10 - UserDataManager.Instance.userData.energy) * 10,
                iLoc.T("notifRested").ToString(),
                NotificationManager.NotifType.ENERGY_RECHARGE,
                true
                );

            // Only one recharge notification is kept: when the new one has a higher id, the
            // previously stored one is cancelled and the new id is saved.
            if (notif != null && notif.id > lastLocalNotifId)
            {
                NotificationManager.Instance.KillNotificationById(lastLocalNotifId);
                PlayerPrefs.SetInt(PlayerPrefKeys.CurLocalEnergyNotifIndex, notif.id);
            }

            if (notif != null)
            {
                Logger.Info("Energy is less than 10, scheduling local notif for " + notif.scheduleTime + ", id=" + notif.id, "cyan");
            }
        }

        HUDScript.Instance.DoHUDUpdate();

        // Keeps input blocked while the 1.5 delay runs before TransitionToGame.
        InputThief.Instance.ActivateHidden();
        Invoke("TransitionToGame", 1.5f);
    }

    /// <summary>
    /// Hides the HUD, names "Gameplay" as the scene for the loading screen to load, records
    /// race-start analytics, then releases the input block.
    /// </summary>
    void TransitionToGame()
    {
        HUDScript.Instance.HideHUD();
        Helpers.instance.SCENE_TO_LOAD = "Gameplay";
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_LOADING, ScreenTweens.NONE);
		TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Race,"start",UserDataManager.Instance.GetAnalyticsCodeForActiveMission());
        TTAnalyticsManager.Instance.TrackRaceEvent(TTEventNames.RaceAction.Start);
        InputThief.Instance.Deactivate();
    }

    #region new ui
    /// <summary>
    /// Clears both highlight children on all five buttons, then pops in the picked button's
    /// highlights from zero scale over 0.2. The ring is moved only when userClicked is true, so
    /// auto-selection leaves it where it was.
    /// </summary>
    void DoButtonHighlight(GameObject button, bool userClicked = true)
    {
        if (userClicked)
        {
            Ring.ShowRing();
            // Reparenting then zeroing the local position centres the ring on the button and makes
            // it move with it.
            Ring.gameObject.transform.parent = button.transform;
            Ring.transform.localPosition = Vector3.zero;
        }

        HideHighlights(AmateurEventButton);
        HideHighlights(MajorEventButton);
        HideHighlights(TrainingButton);
        HideHighlights(ChampionsButton);
        HideHighlights(BarnButton);

        // Either highlight child may be missing; each is handled only if found.
        Transform child = button.transform.FindChild("HighlightOne");
        Transform childTwo = button.transform.FindChild("HighlightTwo");

        if(child != null)
        { 
            child.localScale = Vector3.zero;
            child.gameObject.SetActive(true);
            child.transform.DOScale(1, 0.2f);
        }

        if(childTwo != null)
        { 
            childTwo.transform.localScale = Vector3.zero;
            childTwo.gameObject.SetActive(true);
            childTwo.transform.DOScale(1, 0.2f);
        }
    }

    /// <summary>
    /// Deactivates the "HighlightOne" and "HighlightTwo" children where present.
    /// </summary>
    void HideHighlights(GameObject btn)
    {
        Transform child = btn.transform.FindChild("HighlightOne");
        Transform childTwo = btn.transform.FindChild("HighlightTwo");
        
        if(child != null)
        {
            child.gameObject.SetActive(false);
        }

        if(childTwo != null)
        {
            childTwo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the info pane from _activeMission for the viewing region and shows it, sliding in when
    /// animateIn is true. This is where input reopens after a selection: in the lambda when the
    /// pane finishes sliding, right away without animation, or right away when no mission is set.
    /// </summary>
    void UpdateEventInfoPane(bool animateIn = true)
    {
        // The lock panel is reset each time and turned on below when the region or championship is
        // locked.
        EventLockPanel.SetActive(false);

        bool isRegionLocked = RegionDataManager.Instance.GetIsRegionLocked(RegionDataManager.Instance.CUR_VIEWING_REGION);

        if (isRegionLocked)
        {
            EventLockPanel.SetActive(true);
        }

        SilkUnlock.SetActive(false);

        #region silk unlock check
        // The silk unlock badge appears only on the last championship event of the region, flagged
        // with the region's country.
        if (UserDataManager.Instance._activeMission != null && UserDataManager.Instance._activeMission.type == TTMissionTypes.championship)
        {
            // header image
            MapHeader.SetFlag(RegionDataManager.Instance.CUR_VIEWING_REGION);

            if (RegionDataManager.Instance.IsLastEvent(TTMissionTypes.championship, RegionDataManager.Instance.CUR_VIEWING_REGION))
            {
                SilkUnlock.SetActive(true);
                SilkUnlockFlag.spriteName = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_VIEWING_REGION));
            }
        }
            
        #endregion

        HideRequirementsPopup();
        // Hidden first so either path below can show it again.
        EventInfoPane.SetActive(false);

        EventIcon.gameObject.SetActive(true);
        EventPanelFlag.gameObject.SetActive(false);

        if (UserDataManager.Instance._activeMission != null)
        {
            MapHeader.SetImage(UserDataManager.Instance._activeMission.type);

            // In a locked region only the lock icon is set; the description and weather keep
            // whatever they last showed.
            if (isRegionLocked)
            {
                EventIcon.spriteName = "lockSmall";
            }
            else
            {
                switch (UserDataManager.Instance._activeMission.type)
                {
                    case TTMissionTypes.circuit:
                        EventIcon.spriteName = "runningHorse";
                        EventDescriptionLabel.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.circuit, RegionDataManager.Instance.CUR_VIEWING_REGION);
                        break;
                    case TTMissionTypes.major:
                        EventIcon.spriteName = "crown";
                        EventDescriptionLabel.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.major, RegionDataManager.Instance.CUR_VIEWING_REGION);
                        break;
                    // A locked championship shows the lock icon and lock panel; an unlocked one
                    // swaps the icon for the region's country flag.
                    case TTMissionTypes.championship:
                        if (!RegionDataManager.Instance.IsChampionshipUnlockedInRegion(-1))
                        {
                            EventIcon.spriteName = "lockSmall";
                            EventLockPanel.SetActive(true);
                        }
                        else
                        {
                            EventIcon.gameObject.SetActive(false);
                            EventPanelFlag.gameObject.SetActive(true);
                            EventPanelFlag.spriteName = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_VIEWING_REGION));
                        }
                        EventDescriptionLabel.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.championship, RegionDataManager.Instance.CUR_VIEWING_REGION);
                        break;
                    case TTMissionTypes.onlinestakes:
                        EventIcon.spriteName = "stopWatch";
                        EventDescriptionLabel.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.onlinestakes, RegionDataManager.Instance.CUR_VIEWING_REGION);
                        break;
                    default:
                        EventIcon.spriteName = "runningHorse";
                        break;
                }

                RaceType.RaceWeather missionWeather = UserDataManager.Instance._activeMission.weather;
                string SpriteToShow = "weatherSunny";
                // Clear, sunset and rainy map to their sprites; any other weather falls back to
                // the sunny sprite.
                switch (missionWeather)
                {
                    case RaceType.RaceWeather.CLEAR:
                        SpriteToShow = "weatherSunny";
                        break;
                    case RaceType.RaceWeather.SUNSET:
                        SpriteToShow = "weatherSunSet";
                        break;
                    case RaceType.RaceWeather.RAINY:
                        SpriteToShow = "weatherRainy";
                        break;
                }
                WeatherSprite.spriteName = SpriteToShow;
            }
            // Resizes the icon to its sprite's native size, since the sprite may have changed.
            EventIcon.MakePixelPerfect();

            if (UserDataManager.Instance._activeMission.type == TTMissionTypes.major)
            {
                // Builds a localization key from "t", the region number, the major mission type,
                // the current major mission index and "_name", and appends its upper-cased text to
                // the description.
                string trackNameKey = "t" + RegionDataManager.Instance.CUR_VIEWING_REGION + TTMissionTypes.major + RegionDataManager.Instance.GetCurMajorMission(-1).idx + "_name";
                EventDescriptionLabel.text += " - " + trackNameKey.T().ToUpper();
            }

            EventHeaderLabel.text = UserDataManager.Instance._activeMission.type.T().ToUpper();

            // "???" contains no numeric placeholders, so the reward prints as literal question
            // marks in a locked region or locked championship.
            if (isRegionLocked)
            {
                EventRewardAmountLabel.text = UserDataManager.Instance._activeMission.reward.ToString("???");
            }
            else
            {
                // Group separators, so 12500 shows as "12,500".
                EventRewardAmountLabel.text = UserDataManager.Instance._activeMission.reward.ToString("#,###");

                if (UserDataManager.Instance._activeMission.type == TTMissionTypes.championship && !RegionDataManager.Instance.IsChampionshipUnlockedInRegion(-1))
                {
                    EventRewardAmountLabel.text = UserDataManager.Instance._activeMission.reward.ToString("???");
                }
            }

            UpdateReqIcons();

            if (animateIn)
            {
                // Before the first level container animation, it is detached from its anchor.
                if (!_hasLevelContainerAnimatedOnce)
                {
                    LevelContainer.GetComponent<UIWidget>().SetAnchor(null);
                }

                UIWidget eventInfoWidget = EventInfoPane.GetComponent<UIWidget>();
                // The pane's top anchor is saved and cleared during the slide so the anchor does
                // not reposition it, then restored in the completion action.
                Transform origAnchorTarget = eventInfoWidget.topAnchor.target;

                Action onCompleteAction = () =>
                {
                    // The requirements popup is offered only in unlocked regions, once the pane
                    // has arrived.
                    if (!isRegionLocked)
                    {
                        CheckForRequirementsPopup();
                    }

                    _allowInput = true;

                    if (origAnchorTarget != null)
                    {
                        eventInfoWidget.SetAnchor(origAnchorTarget);
                    }
                };

                if (origAnchorTarget != null)
                {
                    eventInfoWidget.SetAnchor(null);
                }

                StartCoroutine(ScreenManager.Instance.CustomTransitionLeftFromRight(EventInfoPane, 0.0f, onCompleteAction));
            }
            else
            {
                EventInfoPane.SetActive(true);

                // Icons are refreshed again after 0.1 so they update once the pane is active.
                StartCoroutine(DelayedIconUpdate());

                _allowInput = true;
            }
        }
        else
        {
            _allowInput = true;
        }
    }

    /// <summary>
    /// Refreshes the requirement icons after 0.1 if the screen is still alive and active.
    /// </summary>
    IEnumerator DelayedIconUpdate()
    {
        yield return new WaitForSeconds(0.1f);

        if (this.gameObject != null && this != null && this.gameObject.activeSelf)
        {
            UpdateReqIcons();
        }
    }

    /// <summary>
    /// Fills the four requirement icons and the horse name, descriptor and portrait for the viewing
    /// tier. All icons show as locked with "???" when the region is locked, the horse is not adult,
    /// or the championship is locked. Otherwise each compares a horse attribute with the mission's
    /// requirement.
    /// </summary>
    void UpdateReqIcons()
    {
        int currentRegion = RegionDataManager.Instance.CUR_VIEWING_REGION;
        Horse currentHorse = UserHorseManager.GetHorseByTier(currentRegion);
        Mission activeMission = UserDataManager.Instance._activeMission;
        // When the tier's horse reports tier 1 with attr1 exactly 100 in a region above 1, the
        // loop searches from the highest region down to 2 for the first horse whose tier equals
        // that index, and uses it instead.
        if (currentHorse.tier == 1 && currentHorse.attr1 == 100f && currentRegion > 1)
        {
            for (int i = RegionDataManager.Instance.MAX_REGIONS; i > 1; i--)
            {
                Horse temphorse = UserHorseManager.GetHorseByTier(i);
                if (temphorse.tier == i)
                {
                    currentHorse = temphorse;
                    break;
                }
            }
        }

		if (RegionDataManager.Instance.GetIsRegionLocked( RegionDataManager.Instance.CUR_VIEWING_REGION ) || currentHorse.lifeStage != Horse.LifeStage.ADULT)
        {
            SetReqIconLocked(ReqIcon01);
            SetReqIconLocked(ReqIcon02);
            SetReqIconLocked(ReqIcon03);
            SetReqIconLocked(ReqIcon04);
        }
        else if (UserDataManager.Instance._activeMission.type == TTMissionTypes.championship && !RegionDataManager.Instance.IsChampionshipUnlockedInRegion(-1))
        {
            SetReqIconLocked(ReqIcon01);
            SetReqIconLocked(ReqIcon02);
            SetReqIconLocked(ReqIcon03);
            SetReqIconLocked(ReqIcon04);
        }
        else
        {
            SetIconStatus(ReqIcon01, currentHorse.attr1, activeMission.req_attr1);
            SetIconStatus(ReqIcon02, currentHorse.attr2, activeMission.req_attr2);
            SetIconStatus(ReqIcon03, currentHorse.attr3, activeMission.req_attr3);
            SetIconStatus(ReqIcon04, currentHorse.attr4, activeMission.req_attr4);
        }

		// Name line: a locked region shows the localized tier-locked text, a non-adult shows
		// "???", and an adult shows its name plus tier and breed.
		if ( RegionDataManager.Instance.GetIsRegionLocked( RegionDataManager.Instance.CUR_VIEWING_REGION ) ) {
			HorseNameLabel.text = "TIERLOCKED".T();
            TierHorseDescriptor.text = string.Empty;
            HorseIcon.SetLockedHorse();
		} else if ( currentHorse.lifeStage != Horse.LifeStage.ADULT) {
			HorseNameLabel.text = "???";
            TierHorseDescriptor.text = string.Empty;
            HorseIcon.SetLockedHorse();
		} else {
			HorseNameLabel.text = currentHorse.name.ToUpper();
            TierHorseDescriptor.text = "TIER " + currentHorse.tier + " " + currentHorse.breed.ToUpper();
            HorseIcon.SetHorseIcon( currentHorse );

			// A horse from a lower tier than the region has its tier appended to its name, and the
			// descriptor line is cleared.
			if( currentHorse.tier < currentRegion ) {
				HorseNameLabel.text += " ** TIER " + currentHorse.tier + " **";
                TierHorseDescriptor.text = string.Empty;
			}
		}
    }

    /// <summary>
    /// Shows the requirements popup for the first attribute the active horse falls short on,
    /// checking Finish, Stamina, Acceleration and then Speed, and stores an upgrade name as the
    /// deep link for the upgrades screen. An affordable upgrade is preferred over any available
    /// one; if neither exists the deep link is left unchanged.
    /// </summary>
    void CheckForRequirementsPopup()
    {
        HideRequirementsPopup();
        GameObject theParent = null;
        Mission activeMission = UserDataManager.Instance._activeMission;
        Horse currentHorse = UserHorseManager.GetActiveHorse();
        Upgrade affordableUpgrade = null;
        Upgrade anyUpgrade = null;

        if (activeMission != null && currentHorse != null)
        {
            //EVENT LOCKED
            if (activeMission.type == TTMissionTypes.championship && !RegionDataManager.Instance.IsChampionshipUnlockedInRegion(-1))
            {
                //championship is locked, do not show pop up
                return;
            }

            //FINISH
            if (activeMission.req_attr4 > 0 && activeMission.req_attr4 > currentHorse.attr4)
            {
                theParent = ReqIcon04;
                //default to finish upgrade
                affordableUpgrade = UpgradeManager.Instance.GetBestAffordableUpgradeForAttribute("Finish");
                anyUpgrade = UpgradeManager.Instance.GetAnyAvailableUpgradeForAttribute("Finish");
            }
            //STAMINA
            else if (activeMission.req_attr3 > 0 && activeMission.req_attr3 > currentHorse.attr3)
            {
                theParent = ReqIcon03;
                //default to stamina upgrade
                affordableUpgrade = UpgradeManager.Instance.GetBestAffordableUpgradeForAttribute("Stamina");
                anyUpgrade = UpgradeManager.Instance.GetAnyAvailableUpgradeForAttribute("Stamina");
            }
            //ACCELERATION
            else if (activeMission.req_attr2 > 0 && activeMission.req_attr2 > currentHorse.attr2)
            {
                theParent = ReqIcon02;
                //default to acceleration upgrade
                affordableUpgrade = UpgradeManager.Instance.GetBestAffordableUpgradeForAttribute("Acceleration");
                anyUpgrade = UpgradeManager.Instance.GetAnyAvailableUpgradeForAttribute("Acceleration");
            }
            //SPEED
            else if (activeMission.req_attr1 > 0 && activeMission.req_attr1 > currentHorse.attr1)
            {
                theParent = ReqIcon01;
                //default to speed upgrade
                affordableUpgrade = UpgradeManager.Instance.GetBestAffordableUpgradeForAttribute("Speed");
                anyUpgrade = UpgradeManager.Instance.GetAnyAvailableUpgradeForAttribute("Speed");
            }

            if (theParent != null)
            {
                ShowRequirementsPopup(theParent);
            }
        }

        if(affordableUpgrade != null)
        {
            //if an affordable option was found, use that one
            Helpers.instance._upgradeDeepLink = affordableUpgrade.name;
        }
        else if(anyUpgrade != null)
        {
            //otherwise if any upgrade option is valid, give them that one
            Helpers.instance._upgradeDeepLink = anyUpgrade.name;
        }
    }

    /// <summary>
    /// Fills the popup text and comparison boxes for the given icon, then scales it from zero to
    /// full size over 0.25 with an overshoot ease.
    /// </summary>
    void ShowRequirementsPopup(GameObject parentButton)
    {
        AudioManager.instance.PlayPopupOpen();
        RequirementsPopup.SetActive(true);
        RequirementsPopup.transform.localScale = Vector3.zero;
        UILabel bodyLabel = RequirementsPopup.transform.FindChild("Body").GetComponent<UILabel>();
        bodyLabel.text = GetRequirementText(parentButton);
        SetUpBoxes(parentButton);

		RequirementsPopup.transform.DOScale(1f, 0.25f).OnComplete(AfterReqPopShow).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Shows the horse's value and the mission's value for the icon's attribute, picked by the
    /// icon's object name, and shows the check when the horse meets it. For an unrecognised name
    /// both amounts stay 0, so the check is shown.
    /// </summary>
    void SetUpBoxes(GameObject btnName)
    {
        Horse currentHorse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_VIEWING_REGION);
        Mission mission = UserDataManager.Instance._activeMission;
        Check.gameObject.SetActive(false);
        float userReqAmount = 0;
        float missionReqAmount = 0;

        switch (btnName.name)
        {
            case "1_Speed":
                SetIconStatus(MyHorseReqIcon, currentHorse.attr1, mission.req_attr1, "SPEED".T());
                // The requirement box is compared with itself, so it always gets the normal state.
                SetIconStatus(RequirementReqIcon, mission.req_attr1, mission.req_attr1, "SPEED".T());
                userReqAmount = currentHorse.attr1;
                missionReqAmount = mission.req_attr1;
                break;
            case "2_Acceleration":
                SetIconStatus(MyHorseReqIcon, currentHorse.attr2, mission.req_attr2, "ACCEL".T());
                SetIconStatus(RequirementReqIcon, mission.req_attr2, mission.req_attr2, "ACCEL".T());
                userReqAmount = currentHorse.attr2;
                missionReqAmount = mission.req_attr2;
                break;
            case "3_Stamina":
                SetIconStatus(MyHorseReqIcon, currentHorse.attr3, mission.req_attr3, "STAMINA".T());
                SetIconStatus(RequirementReqIcon, mission.req_attr3, mission.req_attr3, "STAMINA".T());
                userReqAmount = currentHorse.attr3;
                missionReqAmount = mission.req_attr3;
                break;
            case "4_Finish":
                SetIconStatus(MyHorseReqIcon, currentHorse.attr4, mission.req_attr4, "FINISH".T());
                SetIconStatus(RequirementReqIcon, mission.req_attr4, mission.req_attr4, "FINISH".T());
                userReqAmount = currentHorse.attr4;
                missionReqAmount = mission.req_attr4;
                break;
            default:
                break;
        }

        if (userReqAmount >= missionReqAmount)
        {
            Check.gameObject.SetActive(true);
        }
    }

    void AfterReqPopShow()
    {

    }

    /// <summary>
    /// Hides the popup only while this screen is active, and plays the whoosh sound even if the
    /// popup was already hidden.
    /// </summary>
    void HideRequirementsPopup()
    {
        if (this != null && this.gameObject != null && this.gameObject.activeSelf)
        {
            if (RequirementsPopup != null)
            {
                RequirementsPopup.SetActive(false);
                AudioManager.instance.PlayWhooshSound();
            }
        }
    }

    /// <summary>
    /// Builds the popup sentence from the attribute prompt key, the required number and a localized
    /// "is required." or "is recommended.", chosen by the mission's lockedreqs flag. An
    /// unrecognised icon name returns an empty string.
    /// </summary>
    string GetRequirementText(GameObject btnName)
    {
        string reqText = string.Empty;
        string reqName = "recommended.";
        if (UserDataManager.Instance._activeMission.lockedreqs == true)
        {
            reqName = "required.";
        }

        switch (btnName.name)
        {
            case "1_Speed":
                reqText = "promptSpeed".T() + " " + UserDataManager.Instance._activeMission.req_attr1 + " " + ("is " + reqName).T();
                break;
            case "2_Acceleration":
                reqText = "promptAccel".T() + " " + UserDataManager.Instance._activeMission.req_attr2 + " " + ("is " + reqName).T();
                break;
            case "3_Stamina":
                reqText = "promptStamina".T() + " " + UserDataManager.Instance._activeMission.req_attr3 + " " + ("is " + reqName).T();
                break;
            case "4_Finish":
                reqText = "promptFinish".T() + " " + UserDataManager.Instance._activeMission.req_attr4 + " " + ("is " + reqName).T();
                break;
            default:
                break;
        }

        return reqText;
    }

    /// <summary>
    /// Shows the icon with "???" and no name, styled as required.
    /// </summary>
    void SetReqIconLocked(GameObject icon)
    {
        ReqIconScript iconScript = icon.GetComponent<ReqIconScript>();
        icon.SetActive(true);
        if (iconScript != null)
        {
            iconScript.SetData("???", string.Empty, string.Empty);
            iconScript.SetRequired();
        }
    }

    /// <summary>
    /// Writes the rounded attribute value to the icon ("#" turns 57.6 into "58"), with "0" for zero
    /// or below. Below the requirement it is styled as required for lockedreqs missions and as
    /// recommended otherwise; meeting or exceeding it gives the normal style.
    /// </summary>
    void SetIconStatus(GameObject icon, float userAttr, float reqAttr, string attrName = "")
    {
        string attrValue = "0";
        if (userAttr > 0)
        {
            attrValue = userAttr.ToString("#");
        }
        ReqIconScript iconScript = icon.GetComponent<ReqIconScript>();
        icon.SetActive(true);
        if (iconScript != null)
        {
            //don't show "0" in the bonus percentage value
			iconScript.SetData(attrValue,attrName, string.Empty);
            if (userAttr < reqAttr)
            {
                if (UserDataManager.Instance._activeMission.lockedreqs == true)
                {
                    iconScript.SetRequired();
                }
                else
                {
                    iconScript.SetRecommended();
                }
            }
            else
            {
                iconScript.SetNormal();
            }
        }
    }
    #endregion

    #region breeding
    void OnBreedingAvailable()
    {
        ScreenManager.Instance.ShowHorseBreedingScreen(false);
    }
    #endregion

    #region upgrades
    /// <summary>
    /// Offers one upgrade prompt when the region's amateur mission has an unmet attribute, no timed
    /// upgrade is running, and an affordable upgrade exists for it. Attributes are checked in the
    /// order Speed, Acceleration, Stamina, Finish, against the active horse.
    /// </summary>
    void CheckForAvailableUpgrades()
    {
        Upgrade availableUpgrade = null;
        UserDataManager userDataInst = UserDataManager.Instance;
        UpgradeManager upgradeManagerInst = UpgradeManager.Instance;
        Horse curHorse = UserHorseManager.GetActiveHorse();

        if (userDataInst != null && upgradeManagerInst != null && this.gameObject != null && this != null) //user profile hasn't been cleared
        {
            Mission activeMission = RegionDataManager.Instance.GetCurAmateurMission(RegionDataManager.Instance.CUR_VIEWING_REGION);
            if (activeMission != null && !TimedUpgradeManager.Instance.AreAnyUpgradesInProgress())
            {
                Upgrade upgradeToConsider = null;
                if (activeMission.req_attr1 > curHorse.attr1)
                {
                    upgradeToConsider = UpgradeManager.Instance.GetBestAffordableUpgradeForAttribute("Speed");
                }
                else if (activeMission.req_attr2 > curHorse.attr2)
                {
                    upgradeToConsider = UpgradeManager.Instance.GetBestAffordableUpgradeForAttribute("Acceleration");
                }
                else if (activeMission.req_attr3 > curHorse.attr3)
                {
                    upgradeToConsider = UpgradeManager.Instance.GetBestAffordableUpgradeForAttribute("Stamina");
                }
                else if (activeMission.req_attr4 > curHorse.attr4)
                {
                    upgradeToConsider = UpgradeManager.Instance.GetBestAffordableUpgradeForAttribute("Finish");
                }

                if (upgradeToConsider != null)
                {
                    availableUpgrade = upgradeToConsider;
                }
            }

            Horse selectedHorse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_VIEWING_REGION);

            //make sure entry requirements are met
            if (availableUpgrade != null &&
                Helpers.instance.ALLOW_UPGRADE_PROMPTS &&
                selectedHorse.lifeStage == Horse.LifeStage.ADULT
                )
            {
                //check if this is the first time you are opening screen since login/open the map
                Helpers.instance.ALLOW_UPGRADE_PROMPTS = false;
                PromptToBuyUpgrade(availableUpgrade);
            }
        }
    }

    /// <summary>
    /// Stores the upgrade as the deep link, then shows a popup whose button calls OnGoToUpgrade by
    /// name.
    /// </summary>
    void PromptToBuyUpgrade(Upgrade upgrade)
    {
        if (this.gameObject != null && this != null && upgrade != null && upgrade.name != string.Empty && Helpers.instance != null)
        {
            Helpers.instance._upgradeDeepLink = upgrade.name;

            PopupButton goButton = new PopupButton("GO NOW",gameObject,"OnGoToUpgrade");
            if(ScreenManager.Instance != null)
            {
                string upgradeName = upgrade.name;
                // The comparison is case-insensitive; "whip" in any case is shown to the player as
                // "crop".
                if (upgradeName.ToLower() == "whip")
                {
                    upgradeName = "crop";
                }
                LocalizedString body = "upgradeAvailable_part1".T() + " " + upgradeName + "upgradeAvailable_part2".T();
                ScreenManager.Instance.CreateFTUEPopup("UPGRADE NOW",body,goButton);
            }
        }
    }

    void OnGoToUpgrade()
    {
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_UPGRADES,ScreenTweens.TWEEN_UP);
    }
    #endregion

    /// <summary>
    /// Shows at most one popup per visit, chosen by priority: region or game defeated (once per
    /// region), then life-stage, breeding and championship notices, energy offers, friend invites,
    /// rating and finally an upgrade prompt. The isDebug argument is not read in this body.
    /// </summary>
    void DoPopupChecks( bool isDebug = false )
    {
		Horse curHorse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_VIEWING_REGION);
        #region end of region popup
        if (RegionDataManager.Instance.IsRegionDefeated(RegionDataManager.Instance.CUR_VIEWING_REGION) && !RegionDataManager.Instance.HasSeenRegionDefeatedPopup(RegionDataManager.Instance.CUR_VIEWING_REGION))
        {
            // The final region gets a game-complete message with no follow-up; other regions get a
            // button that calls OnNewRegionUnlocked.
            if(RegionDataManager.Instance.CUR_VIEWING_REGION != RegionDataManager.Instance.MAX_REGIONS){
                PopupButton closeButton = new PopupButton("LET'S GO!",this.gameObject,"OnNewRegionUnlocked");
                LocalizedString title = iLoc.T("tutRegionDefeatedTitle");
                LocalizedString body = iLoc.T("tutRegionDefeatedBody");
                ScreenManager.Instance.CreateFTUEPopup(title,body,closeButton,false);
            }
            else{
                PopupButton closeButton = new PopupButton("OKAY!",this.gameObject);
                LocalizedString title = iLoc.T("tutGameDefeatedTitle");
                LocalizedString body = iLoc.T("tutGameDefeatedBody");
                ScreenManager.Instance.CreateFTUEPopup(title,body,closeButton,false);
            }

            // Marked as seen right away so the popup is not repeated on the next rebuild.
            RegionDataManager.Instance.SetHasSeenRegionDefeatedPopup(RegionDataManager.Instance.CUR_VIEWING_REGION);
        }
        #endregion
        #region proof/breeding
        else if (!FTUEManager.Instance.CheckToShowBreeding() && FTUEManager.Instance.IsFtueDone())
        {
            if (!RegionDataManager.Instance.GetIsRegionLocked(RegionDataManager.Instance.CUR_VIEWING_REGION))
            {
                // Foals get a training prompt and unborn horses a breeding prompt; both name their
                // handlers as strings.
                if (curHorse.lifeStage == Horse.LifeStage.FOAL)
                {
                    LocalizedString title = iLoc.T("lblFoalNotReady");
                    LocalizedString body = iLoc.T("lblFoalNotReadyYet");

                    PopupButton button = new PopupButton("OKAY!",this.gameObject,"OnGoToFoalTraining");
                    ScreenManager.Instance.CreateFTUEPopup(title,body,button,true);
                }
                else if (curHorse.lifeStage == Horse.LifeStage.UNBORN)
                {
                    LocalizedString title = iLoc.T("lblFoalNewHorseNeeded");
                    LocalizedString body = iLoc.T("lblNoHorseInTier", new iLocHash(new string[]{"tier",RegionDataManager.Instance.CUR_VIEWING_REGION.ToString()}));

                    PopupButton button = new PopupButton("OKAY!",this.gameObject,"OnBreedPreviousTierClicked");
                    ScreenManager.Instance.CreateFTUEPopup(title, body, button, true);
                }
                else if (curHorse.lifeStage == Horse.LifeStage.ADULT)
                {
                    // Region 1 never shows the new-tier notice; later regions show it once each.
                    if (RegionDataManager.Instance.CUR_VIEWING_REGION > 1 && !RegionDataManager.Instance.HasSeenBreedingPopupInRegion(RegionDataManager.Instance.CUR_VIEWING_REGION))
                    {
                        LocalizedString title = iLoc.T("lblFoalNewTier");
                        LocalizedString body = iLoc.T("lblHorseReadyNewTier",new iLocHash(new string[]{"horse",curHorse.name}));

                        PopupButton button = new PopupButton("OKAY!",this.gameObject);
                        ScreenManager.Instance.CreateFTUEPopup(title,body,button,true);
                        RegionDataManager.Instance.SetHasSeenRegionBreedingPopup(RegionDataManager.Instance.CUR_VIEWING_REGION);
                    }
                    else if (RegionDataManager.Instance.IsChampionshipUnlockedInRegion(RegionDataManager.Instance.CUR_VIEWING_REGION) && 
                             !RegionDataManager.Instance.HasSeenChampionshipUnlockedPopup(RegionDataManager.Instance.CUR_VIEWING_REGION))
                    {
                        LocalizedString title = "CHAMPIONSHIP SERIES".T();
                        LocalizedString body = "championshipUnlocked".T();

                        PopupButton button = new PopupButton("OKAY!",this.gameObject);
                        ScreenManager.Instance.CreateFTUEPopup(title,body,button,true);
                        RegionDataManager.Instance.SetHasSeenChampionshipUnlockedPopup(RegionDataManager.Instance.CUR_VIEWING_REGION);
                    }
                    #region developer tutorial invites
                    else if (UserDataManager.Instance != null && UserDataManager.Instance.userData.energy == 0)
                    {
                        if (UserDataManager.Instance.userData.firstTimeEnergyGrant == false)
                        {
                            HUDScript.Instance.ShowFirstTimeEnergyRefill();
                        }
                        else if (UserDataManager.Instance.userData.isFirstTimeEnergyBundleAvailable)
                        {
                            ScreenManager.Instance.ShowTargetedEnergyOfferScreen();
                        }
                        else
                        {
                            HUDScript.Instance.ShowEnergyPoppit();
                        }
                    }
                    else if (Helpers.instance.QUEUE_INVITE_FRIENDS && FacebookManager.Instance.IsLoggedIn())
                    {
                        Helpers.instance.QUEUE_INVITE_FRIENDS = false;
                        FTUEManager.Instance.ShowInviteFriendsPopup();
                    }
                    else if (Helpers.instance.QUEUE_RATE_POPUP)
                    {
                        Helpers.instance.QUEUE_RATE_POPUP = false;
                        FTUEManager.Instance.ShowRateUsPopup();
                    }
                    #endregion

                    else{ CheckForAvailableUpgrades(); }
                }
            }
        }
        #endregion
        #region upgrade logic
        else
        {
            // When neither branch above applied, only the upgrade check runs, and only in an
            // unlocked region.
            if (!RegionDataManager.Instance.GetIsRegionLocked(RegionDataManager.Instance.CUR_VIEWING_REGION))
                CheckForAvailableUpgrades();
        }
        #endregion
    }

    /// <summary>
    /// After the region-defeated popup, checks for region unlocks, moves to the next region if the
    /// viewing one is defeated, then rebuilds the screen and refreshes the page lock icons.
    /// </summary>
    void OnNewRegionUnlocked()
    {
        //show off new region
        Helpers.CheckForRegionUnlock();
        if (RegionDataManager.Instance.IsRegionDefeated(RegionDataManager.Instance.CUR_VIEWING_REGION))
        {
            RegionDataManager.Instance.NextRegion();
        }
        ScreenInit();
        PageChanger.UpdateLockIcons();
    }

    public void OnGoToFoalTraining()
    {
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_FOALTRAINING,ScreenTweens.TWEEN_LEFT);
    }

    public void OnGoToBreeding()
    {
        ScreenManager.Instance.ShowHorseBreedingScreen(false);
    }

    void OnDestroy()
    {
        // Pairs with the subscription in Start; without it the static event would keep calling
        // into a destroyed screen.
        PageDotComponent.OnPageChanged -= this.HandleOnPageChanged;
    }

    #region swipe shit
    /// <summary>
    /// Drops the container's anchor so Update can move it freely, and records the start point
    /// unless a drag is already running.
    /// </summary>
    public void OnPress()
    {
        SlidingContainer.SetAnchor(null);

        if(_isDragging == false)
        {
            _origTouchPos = Input.mousePosition;
        }
        
    }

    /// <summary>
    /// A drag starts only while input is open, so swipes are ignored during animations.
    /// </summary>
    public void OnDrag()
    {
        if(_allowInput)
        { 
            _isDragging = true;
        }
    }

    /// <summary>
    /// Eases the container back to x = 0 over 0.1 if a drag was active; HandleOnPageChanged snaps
    /// it to zero anyway when the page changes.
    /// </summary>
    public void OnRelease()
    {
        if (_isDragging)
        {
            SlidingContainer.transform.DOLocalMoveX(0, 0.1f);
        }

        _isDragging = false;
        
    }

    /// <summary>
    /// While dragging, the container follows the pointer horizontally. Past 280 units to the right
    /// it goes back one page, past 280 to the left it goes forward one page. Either way dragging
    /// stops and input closes until the rebuild reopens it.
    /// </summary>
    public void Update()
    {
        if (_isDragging)
        {
            float touchPosAdjustedX = (Input.mousePosition.x - _origTouchPos.x);

            SlidingContainer.transform.localPosition = new Vector3(touchPosAdjustedX, 0, 0);

            if(touchPosAdjustedX > 280)
            {
                PageChanger.DecrementPage();
                _isDragging = false;
                _allowInput = false;
            }
            else if(touchPosAdjustedX < -280)
            {
                PageChanger.IncrementPage();
                _isDragging = false;
                _allowInput = false;
            }
        }
    }
    #endregion
}
