/*
 * Drives the online stakes leaderboard screen. On Start it builds a fixed pool of reusable rows
 * and asks LeaderboardInterface for the live and previous-period boards, holding a loading scrim
 * until the callback arrives. OnLeaderboardsReceived stores both dictionaries and selects the
 * League tab. Tab, arrow and view changes then go through SetSelectedToggle or
 * SetActiveLeaderboard into RefreshUI, which redraws rows, prize items, headers and the player's
 * pinned row from ldrBoard. Update ticks the countdown once a second while the live board is
 * shown. It also drains a queue of profile picture requests raised by rows, starting one download
 * coroutine at a time.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class OnlineStakesLeaderboardScreenScript : MonoBehaviour {

    private const int RowHeight = 85;

    /// <summary>
    /// Prefab cloned for each list row. Its own LeaderboardRow component is also written directly
    /// in RefreshUI as the pinned row showing the player's entry.
    /// </summary>
    public GameObject Row;
    /// <summary>
    /// Hidden in Start. Its tint is read into _regionColor, which colours the selected tab and the
    /// player's rows.
    /// </summary>
    public UISprite RegionColorDummy;

    private List<LeaderboardRow> _rows;
    /// <summary>
    /// Size of the fixed row pool. Board entries beyond this count are not displayed.
    /// </summary>
    private int _rowCount = 50;
    private int _LeaderboardListIndex = 0;
    /// <summary>
    /// True shows the live dictionary and false shows the previous period's results.
    /// OnViewButtonClicked flips it.
    /// </summary>
    private bool _isCurrentPeriod = true;
    /// <summary>
    /// Index into _leaderboardTypes, LeaderboardToggles and TypeButtonLabels. The enum's int values
    /// are used directly as indices into these three-element arrays, so the arrays line up by type.
    /// </summary>
    private int _currentLeaderboardTypeIndex = 0;

    /// <summary>
    /// Boards for the running period and for the finished one, keyed by type.
    /// OnLeaderboardsReceived replaces both as a pair.
    /// </summary>
    private Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> _liveLeaderboards;
    private Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> _previousLeaderboards;
    /// <summary>
    /// The board currently displayed. It is null until the first fetch and is set to null again
    /// when the countdown expires, which stops the timer in Update.
    /// </summary>
    private LeaderboardInterface.Leaderboard ldrBoard;
    /// <summary>
    /// Filled in Awake so that slot i holds the type whose int value is i.
    /// </summary>
    private LeaderboardInterface.LeaderboardType[] _leaderboardTypes = new LeaderboardInterface.LeaderboardType[3];

    public Transform RowMount;
    public UIScrollView ScrollView;
    public UILabel TimerLabel;
    public UILabel ViewButtonLabel;
    public UILabel PagingHeaderLabel;
    public UILabel ColumnRankHeader;
    public UILabel LeagueButtonLabel;
    public UILabel RegionNameLabel;
    public UILabel GlobalButtonLabel;

    /// <summary>
    /// Indexed like LeaderboardToggles. The Region slot holds RegionNameLabel, whose text is later
    /// replaced with the region's name.
    /// </summary>
    private UILabel[] TypeButtonLabels;

    /// <summary>
    /// Region boards lift the paging header from y -32 to y -23. RefreshUI restores this normal
    /// position before every redraw.
    /// </summary>
    private UnityEngine.Vector3 _pagingHeaderNormalPosition = new Vector3(244, -32, 0);
    private UnityEngine.Vector3 _pagingHeaderRegionPosition = new Vector3(244, -23, 0);

    private Color32 _regionColor;
    public UILabel SeasonTitle;
    private int _youIndex;
    private bool _youAreInLeaderboard = false;
    private bool _firstLoad = true;
    /// <summary>
    /// Starts at 1 so the first live-view Update writes the timer label at once, rather than after
    /// a second.
    /// </summary>
    private float _elapsed = 1f;
    /// <summary>
    /// Lets Update write the "--" placeholder only once after ldrBoard becomes null, instead of on
    /// every frame.
    /// </summary>
    private bool _doesTimerNeedUpdate = true;

    private TimeSpan _countdownSpan;

    public GameObject Scrim;
    public GameObject Spinner;
    public UILabel ScrimMessage;
    /// <summary>
    /// Covers the tab buttons while a fetch is in flight. It is lowered only in
    /// OnLeaderboardsReceived, so it stays up if the fetch fails.
    /// </summary>
    public GameObject ButtonScrim;

    public RewardLineItem FirstPlace;
    public RewardLineItem SecondPlace;
    public RewardLineItem ThirdPlace;
    /// <summary>
    /// Cover sprite sized to the screen width plus 200 in Start. On each RefreshUI it slides right
    /// by that width to uncover the prize items, and _prizeTransitionHomePosition is where it snaps
    /// back before each slide.
    /// </summary>
    public UISprite PrizeTransition;
    private Vector3 _prizeTransitionHomePosition;
    private int _PrizeTransitionWidth;


    //Selected Leaderboard Toggles
    public UISprite LeagueButton;
    public UISprite RegionButton;
    public UISprite GLobalButton;
    /// <summary>
    /// Rebuilt in Awake from the three button fields, so anything assigned to it in the inspector
    /// is replaced.
    /// </summary>
    public UISprite[] LeaderboardToggles;

    public UISprite Hand, CheckComplete;
    public WaitTimer WaitTimerClock;


    /// <summary>
    /// Builds the three type-indexed arrays and subscribes to the static row picture event.
    /// _queuedDownloads must exist before any row raises that event.
    /// </summary>
    private void Awake() {
        _leaderboardTypes[(int)LeaderboardInterface.LeaderboardType.League] = LeaderboardInterface.LeaderboardType.League;
        _leaderboardTypes[(int)LeaderboardInterface.LeaderboardType.Region] = LeaderboardInterface.LeaderboardType.Region;
        _leaderboardTypes[(int)LeaderboardInterface.LeaderboardType.Global] = LeaderboardInterface.LeaderboardType.Global;

        LeaderboardToggles = new UISprite[3];
        LeaderboardToggles[(int)LeaderboardInterface.LeaderboardType.League] = LeagueButton;
        LeaderboardToggles[(int)LeaderboardInterface.LeaderboardType.Region] = RegionButton;
        LeaderboardToggles[(int)LeaderboardInterface.LeaderboardType.Global] = GLobalButton;

        TypeButtonLabels = new UILabel[3];
        TypeButtonLabels[(int)LeaderboardInterface.LeaderboardType.League] = LeagueButtonLabel;
        TypeButtonLabels[(int)LeaderboardInterface.LeaderboardType.Region] = RegionNameLabel;
        TypeButtonLabels[(int)LeaderboardInterface.LeaderboardType.Global] = GlobalButtonLabel;
        _queuedDownloads = new List<ProfilePicQueue>();
        // The event is static, so OnDestroy must remove this handler or the event keeps calling
        // into a destroyed screen.
        LeaderboardRow.OnPictureRequested += OnPictureRequested;
    }

    void OnDestroy() {
        LeaderboardRow.OnPictureRequested -= OnPictureRequested;
    }

    /// <summary>
    /// CreateEmptyRows must run before ResetScreen, because the fetch callback writes into _rows.
    /// </summary>
    private void Start() {
        ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
        SetPanelDepth();
        PrizeTransition.gameObject.SetActive(true);
        // For example, an NGUI screen width of 1334 gives a cover width of 1534.
        _PrizeTransitionWidth = (int)ScreenManager.Instance.GetNGUIScreenSize().x + 200;
        PrizeTransition.width = _PrizeTransitionWidth;
        _prizeTransitionHomePosition = PrizeTransition.transform.localPosition;
        // The colour is read before the dummy is hidden; it is used later by SetSelectedToggle and
        // SetIsYou.
        _regionColor = RegionColorDummy.color;
        RegionColorDummy.gameObject.SetActive(false);
        CreateEmptyRows();
        ResetScreen(false);

    }

    /// <summary>
    /// Returns the screen to its loading state and starts a fetch, passing force through to
    /// GetLeaderboards; ForceResetScreen passes true after a season ends. Setting _firstLoad lets
    /// the next SetActiveLeaderboard jump to Region if League is empty. On failure the scrim shows
    /// a failure message with no spinner.
    /// </summary>
    private void ResetScreen(bool force = false) {
        _firstLoad = true;        
        ButtonScrim.SetActive(true);
        SeasonTitle.text = "-";
        PagingHeaderLabel.transform.localPosition = _pagingHeaderNormalPosition;        
        PagingHeaderLabel.text = string.Empty;
        RegionNameLabel.text = iLoc.T("REGION");
        CheckComplete.gameObject.SetActive(false);
        Hand.gameObject.SetActive(false);
        WaitTimerClock.PlayTimerImmediate();

        FirstPlace.SetBlank();
        SecondPlace.SetBlank();
        ThirdPlace.SetBlank();
        // -5 lies outside 0..2, so every toggle is greyed and lowered, none is selected and
        // SetActiveLeaderboard is not called.
        SetSelectedToggle(-5);
        ViewButtonLabel.text = iLoc.T("Show Results");
        ShowScrim(iLoc.T("retreivingLeaderboards"), showSpinner: true);
        LeaderboardInterface.GetLeaderboards(OnLeaderboardsReceived, force, () => ShowScrim(iLoc.T("lblLeaderboardsFailed")));
    }
    
    /// <summary>
    /// Picks the dictionary from _isCurrentPeriod and the board from the current type index, swaps
    /// the live and complete icons, then redraws. If the type is not in the dictionary, ldrBoard
    /// keeps the board it already held.
    /// </summary>
    private void SetActiveLeaderboard() {
        
        Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> leaderboards;

        if (_isCurrentPeriod) {
            leaderboards = _liveLeaderboards; 
            CheckComplete.gameObject.SetActive(false);
            Hand.gameObject.SetActive(true);
        } else {
            leaderboards = _previousLeaderboards;
            CheckComplete.gameObject.SetActive(true);
            Hand.gameObject.SetActive(false);
        }
        LeaderboardInterface.LeaderboardType lb = _leaderboardTypes[_currentLeaderboardTypeIndex];
        if (leaderboards.ContainsKey(lb)) {
            ldrBoard = leaderboards[lb];
        }

        // if the league is empty, show the region leaderboard.
        if (ldrBoard.entries.Count == 0 && _firstLoad) {
            // On first load the current type is League, set by OnLeaderboardsReceived. The nested
            // SetSelectedToggle(Region) re-enters this method and calls RefreshUI, and the outer
            // call then runs RefreshUI again for the same region board. Clearing the flag first
            // stops the nested call from repeating the redirect.
            _firstLoad = false;
            SetSelectedToggle((int)LeaderboardInterface.LeaderboardType.Region);
        }
        // Cleared whatever the outcome, so later tab changes never auto-redirect.
        _firstLoad = false;
        RefreshUI();
    }

    /// <summary>
    /// Instantiates _rowCount copies of Row under RowMount once; RefreshUI only rewrites their
    /// data. Scale is set back to one because assigning transform.parent keeps the world scale.
    /// </summary>
    private void CreateEmptyRows() {
        _rows = new List<LeaderboardRow>();
        for (int i = 0; i < _rowCount; i++) {
            GameObject row = GameObject.Instantiate(Row, Row.transform.position, Quaternion.identity);
            row.transform.parent = RowMount;
            row.transform.localScale = Vector3.one;
            LeaderboardRow theRow = row.GetComponent<LeaderboardRow>();
            // -1 and dashes mark an empty slot.
            theRow.SetData(-1, "--", -1, -1, "", "", "", "", "");
            _rows.Add(theRow);
        }
        // Invoke calls the method by name 0.1 s later, so renaming ResetScrollViewToTop silently
        // stops the reset.
        Invoke("ResetScrollViewToTop", 0.1f);
    }

    /// <summary>
    /// The passed list is not read. It refetches every board through OnLeaderboardsReceived,
    /// showing the loading scrim without a spinner meanwhile.
    /// </summary>
    private void PostScore(List<LeaderboardInterface.Leaderboard> scores) {
        LeaderboardInterface.GetLeaderboards(OnLeaderboardsReceived);
        ShowScrim(iLoc.T("retreivingLeaderboards"), showSpinner: false);

    }
    /// <summary>
    /// Callback from GetLeaderboards. The this != null test uses Unity's overloaded equality, so a
    /// screen destroyed before the reply arrives skips the update. Selecting League triggers the
    /// first SetActiveLeaderboard and RefreshUI. The live dictionary must contain a Region entry,
    /// since the indexer throws KeyNotFoundException otherwise.
    /// </summary>
    private void OnLeaderboardsReceived(Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> liveLeaderboards, Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> previousLeaderboards) {
        if (this != null && this.gameObject!= null) {
            this._liveLeaderboards = liveLeaderboards;
            this._previousLeaderboards = previousLeaderboards;
            HideScrim();
            ButtonScrim.SetActive(false);
            SetSelectedToggle((int)LeaderboardInterface.LeaderboardType.League);
            LeaderboardInterface.Leaderboard regionBoard = _liveLeaderboards[LeaderboardInterface.LeaderboardType.Region];
            RegionNameLabel.text = iLoc.T(regionBoard.region.ToString()).ToUpper();
        }
    }

    /// <summary>
    /// Blanks every pooled row, so rows past the end of a shorter board show placeholders instead
    /// of stale entries.
    /// </summary>
    private void ClearRows() {
        foreach (LeaderboardRow row in _rows) {
            row.SetData(-1, "-", -1, -1, "", "", "", "", "");
        }
    }

    /// <summary>
    /// Full redraw from ldrBoard, which must be non-null. It resets the header, prize slide and
    /// prize items, then fills rows in board order and marks the player's entry. It shows scrims
    /// for empty or unfinalized boards and finally writes the pinned own row.
    /// </summary>
    private void RefreshUI() {
        HideScrim();
        _youAreInLeaderboard = false;
        ClearRows();
        PagingHeaderLabel.transform.localPosition = _pagingHeaderNormalPosition;
        PagingHeaderLabel.text = string.Empty;
        PrizeTransition.gameObject.SetActive(true);
        // Stops any slide left from an earlier refresh before snapping home, so the tweens don't
        // stack.
        PrizeTransition.transform.DOKill();
        PrizeTransition.transform.localPosition = _prizeTransitionHomePosition;
        SeasonTitle.text = " - ";
        FirstPlace.SetBlank();
        SecondPlace.SetBlank();
        ThirdPlace.SetBlank();

        // Replaces the " - " placeholder set just above.
        SeasonTitle.text = iLoc.T("SEASON") + " " + ldrBoard.season.ToString();
        if (_isCurrentPeriod) {
            PagingHeaderLabel.text = iLoc.T(_leaderboardTypes[_currentLeaderboardTypeIndex].ToString()).ToUpper() + " - " + iLoc.T("LIVE");
            SeasonTitle.text += " - " + iLoc.T("Live");



        } else {
            PagingHeaderLabel.text = iLoc.T(_leaderboardTypes[_currentLeaderboardTypeIndex].ToString()).ToUpper() + " - " + iLoc.T("RESULTS");

        }

        // Slides the cover from its home x to home x plus its width over 0.33 s after a 0.2 s
        // delay. For example, from x 0 to x 1534 with the width computed in Start.
        PrizeTransition.transform.DOLocalMoveX(PrizeTransition.transform.localPosition.x + _PrizeTransitionWidth, 0.33f).SetDelay(0.2f).SetEase(Ease.InSine);

        FirstPlace.SetData((int)ldrBoard.firstPrize.cash, (int)ldrBoard.firstPrize.premium, "place1");
        SecondPlace.SetData((int)ldrBoard.secondPrize.cash, (int)ldrBoard.secondPrize.premium, "place2");
        ThirdPlace.SetData((int)ldrBoard.thirdPrize.cash, (int)ldrBoard.thirdPrize.premium, "place3");

        // Only League gets a no-entries message here. An empty Region or Global board in live view
        // shows blank rows with no scrim.
        if (ldrBoard.type == LeaderboardInterface.LeaderboardType.League && ldrBoard.entries.Count == 0) {
            string message = string.Empty;
            if (_isCurrentPeriod) {
                message = iLoc.T("lblNoOnlineStakesThisSeason");
            } else {
                message = iLoc.T("lblNoOnlineStakesLastSeason");
            }
            ShowScrim(message);
        }

        if (ldrBoard.type == LeaderboardInterface.LeaderboardType.Region) {
            PagingHeaderLabel.transform.localPosition = _pagingHeaderRegionPosition;
            RegionNameLabel.text = iLoc.T(ldrBoard.region.ToString()).ToUpper();
        }

        int rowIndex = 0;



        // Rows follow the order of the entries list, not rank. Entries beyond _rowCount are
        // skipped, though rowIndex keeps counting.
        foreach (LeaderboardInterface.LeaderboardEntry entry in ldrBoard.entries) {

            if (rowIndex < _rowCount) {
                _rows[rowIndex].SetData(entry.rank, entry.metadata.nickName, entry.metadata.tier, entry.score, entry.metadata.jockeyColor
                    , entry.metadata.horseColor, entry.countryCode, entry.metadata.profilePicUrl, entry.metadata.horseColorMod);


                // The player's entry is highlighted in the list and also copied into the pinned
                // Row. SetIsYou gets true for the list row and false for the pinned copy.
                if (entry.isOwnEntry == true) {
                    _youAreInLeaderboard = true;
                    _rows[rowIndex].SetIsYou(_regionColor, true);

                    LeaderboardRow ownRow = Row.GetComponent<LeaderboardRow>();
                    ownRow.SetData(entry.rank, entry.metadata.nickName, entry.metadata.tier, entry.score,
                        entry.metadata.jockeyColor, entry.metadata.horseColor, entry.countryCode,
                        entry.metadata.profilePicUrl, entry.metadata.horseColorMod);
                    ownRow.SetIsYou(_regionColor, false);
                }
            }
            rowIndex++;
        }

        // In results view the timer reads COMPLETED, and Update leaves it alone because it only
        // ticks in live view. A board with entries but no prizes awarded shows the finalizing
        // message.
        if (_isCurrentPeriod==false) {
            TimerLabel.text = iLoc.T("COMPLETED");
            if (!ldrBoard.prizesAwarded && ldrBoard.entries.Count > 0) {
                string message = iLoc.T("lblFinalizingCheckBack");
                ShowScrim(message);
            }
            else if (ldrBoard.entries.Count <= 0) {
                string message = iLoc.T("No scores were posted.");
                ShowScrim(message);
            }
        }

        //Leaderboard did not contain my rank, show own score in the own row.
        if (_youAreInLeaderboard == false) {
            // Rank -1 marks the player as unranked. The score comes from ldrBoard.ownScore; name,
            // tier, colours, country and picture come from local user, region and horse data.
            LeaderboardRow ownRow = Row.GetComponent<LeaderboardRow>();
            ownRow.SetData(-1,
                UserDataManager.Instance.userData.nickName,
                RegionDataManager.Instance.GetMaxRegionUnlocked(),
                ldrBoard.ownScore,
                UserHorseManager.GetActiveHorse().jockeycolor,
                UserHorseManager.GetActiveHorse().horsecolor,
                TTNativeUtils.Instance.GetLocaleInfo().Region,
                UserDataManager.Instance.userData.profilePicUrl,
                TTUtils.ColorToRGBAString(UserHorseManager.GetActiveHorse().hybridColorMod));
            ownRow.SetIsYou(_regionColor, false);
            // Both branches scroll the list back to the top after the redraw.
            Invoke("ResetScrollViewToTop", 0.1f);
        }
        else {
            Invoke("ResetScrollViewToTop", 0.1f);
            
        }
        
    }

    /// <summary>
    /// Shows the blocking overlay. The spinner is hidden unless requested, so a later message-only
    /// call also clears an earlier spinner.
    /// </summary>
    private void ShowScrim(string message = "", bool showSpinner = false) {
        Scrim.SetActive(true);
        ScrimMessage.text = message;
        Spinner.SetActive(showSpinner);
    }

    private void HideScrim() {
        Scrim.SetActive(false);
        ScrimMessage.text = string.Empty;
    }

    /// <summary>
    /// Puts the scroll view panel one depth below this screen's panel, for example 10 gives 9. It
    /// returns quietly if either panel is missing.
    /// </summary>
    void SetPanelDepth() {
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel == null) { return; }

        UIPanel scrollViewPanel = this.ScrollView.GetComponent<UIPanel>();
        if (scrollViewPanel == null) { return; }

        scrollViewPanel.depth = panel.depth - 1;
    }

    /// <summary>
    /// Wraps forward, so Global goes back to League (index 2 to 0).
    /// </summary>
    private void OnNextArrowClicked() {
        _currentLeaderboardTypeIndex++;
        if (_currentLeaderboardTypeIndex > _leaderboardTypes.Length - 1) {
            _currentLeaderboardTypeIndex = 0;
        }
        SetActiveLeaderboard();
    }

    /// <summary>
    /// Wraps backward, so index 0 goes to 2.
    /// </summary>
    private void OnPrevArrowClicked() {
        _currentLeaderboardTypeIndex--;
        if (_currentLeaderboardTypeIndex < 0) {
            _currentLeaderboardTypeIndex = _leaderboardTypes.Length - 1;
        }
        SetActiveLeaderboard();
    }

    /// <summary>
    /// Flips between live and results and relabels the button with the view it would switch to
    /// next.
    /// </summary>
    private void OnViewButtonClicked() {
        AudioManager.instance.PlayButtonSound();
        _isCurrentPeriod = (!_isCurrentPeriod);
        if (_isCurrentPeriod) {
            ViewButtonLabel.text = iLoc.T("Show Results");
        } else {
            ViewButtonLabel.text = iLoc.T("Show Live");
        }
        SetActiveLeaderboard();
    }

    /// <summary>
    /// Clicking the tab that is already active only plays the tick and skips the redraw.
    /// </summary>
    private void OnLeagueButtonClicked() {
        if (_currentLeaderboardTypeIndex != (int)LeaderboardInterface.LeaderboardType.League) {
            SetSelectedToggle((int)LeaderboardInterface.LeaderboardType.League);
        }
        AudioManager.instance.PlayTickSound();
    }

    private void OnRegionButtonClicked() {

        if (_currentLeaderboardTypeIndex != (int)LeaderboardInterface.LeaderboardType.Region) {
            SetSelectedToggle((int)LeaderboardInterface.LeaderboardType.Region);
        }
        AudioManager.instance.PlayTickSound();
    }

    private void OnGlobalButtonClicked() {
        if (_currentLeaderboardTypeIndex != (int)LeaderboardInterface.LeaderboardType.Global) {
            SetSelectedToggle((int)LeaderboardInterface.LeaderboardType.Global);
        }
        AudioManager.instance.PlayTickSound();
    }

    /// <summary>
    /// Greys all toggles and tweens them over 0.25 s: the selected one moves to y -26 with its
    /// label at -12, and the others move to -40 with labels at -20. Only an index within 0..2 with
    /// a non-null toggle gets the region colour, becomes current and triggers SetActiveLeaderboard.
    /// </summary>
    private void SetSelectedToggle(int selected = 0) {

        float toggleSelectedY = -26.0f;
        float toggleDeSelectedY = -40.0f;

        float toggleAnimTime=0.25f;

        int count = 0;
        foreach (UISprite toggle in LeaderboardToggles) {
            toggle.color = UnityEngine.Color.gray;
            if (count==selected) {
                toggle.transform.DOLocalMoveY(toggleSelectedY, toggleAnimTime);
                TypeButtonLabels[count].transform.DOLocalMoveY(-12.0f, toggleAnimTime);
            } else {
                toggle.transform.DOLocalMoveY(toggleDeSelectedY, toggleAnimTime);
                TypeButtonLabels[count].transform.DOLocalMoveY(-20.0f, toggleAnimTime);
            }
            count++;
        }
        
        if (selected >= 0 && selected <= LeaderboardToggles.Length - 1) {
            if (LeaderboardToggles[selected] != null) {
                LeaderboardToggles[selected].color = this._regionColor;
                _currentLeaderboardTypeIndex = selected;
                SetActiveLeaderboard();
            }
        }
    }

    /// <summary>
    /// Opens the online stakes screen with an upward tween and shows the shared background.
    /// </summary>
    private void OnGoRaceClicked() {
        if (AudioManager.instance != null) {
            AudioManager.instance.PlayButtonSound();
        }
        ScreenManager.Instance.SetBackgroundVisibility(true);
        ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_ONLINESTAKES, ScreenTweens.TWEEN_UP, true);
    }

    /// <summary>
    /// Scrolls to the fraction _youIndex / _rowCount; for example, 25 / 50 gives 0.5, the middle of
    /// the list.
    /// </summary>
    private void CenterOnMe() {
        float deltaAmount = ((float)_youIndex / ((float)_rowCount));
        ScrollView.SetDragAmount(0, deltaAmount, false);
    }

    /// <summary>
    /// A vertical drag amount of 0 is the top of the list.
    /// </summary>
    private void ResetScrollViewToTop() {
        ScrollView.SetDragAmount(0, 0, false);
    }

    /// <summary>
    /// In live view, recomputes the countdown each time _elapsed reaches one second. When the time
    /// left reaches zero it shows the season-ended popup and sets ldrBoard to null, so the popup
    /// fires once and the label falls back to "--".
    /// </summary>
    void Update() {

        if (ldrBoard != null) {
            // Re-armed on every frame that has a board, so the placeholder is written once after
            // the board goes away.
            _doesTimerNeedUpdate = true;
            if (_isCurrentPeriod) {
                _elapsed += Time.deltaTime;
                if (_elapsed >= 1f) {
                    _elapsed = 0f;
                    TimerLabel.text = iLoc.T("ENDS IN") + " ";
                    _countdownSpan = ldrBoard.periodExpiration - TTDateTime.Now;
                    TimerLabel.text += UIUtils.GetLongerTimeStringFromSecs(_countdownSpan.TotalSeconds);
                    if (_countdownSpan.TotalSeconds <= 0) {
                        ShowExpirationPopup();
                        ldrBoard = null;
                    }
                }
            }
        } else if (_doesTimerNeedUpdate) {
            TimerLabel.text = "--";
            _doesTimerNeedUpdate = false;
        }
        // Starts at most one download at a time. The next queued request waits until
        // DownloadProfilePic clears _downloadInProgress.
        if (_queuedDownloads != null && _queuedDownloads.Count > 0 && _downloadInProgress == false) {
            ProfilePicQueue queue = _queuedDownloads[0];
            _queuedDownloads.RemoveAt(0);
            StartCoroutine(DownloadProfilePic(queue));
        }
    }

    /// <summary>
    /// Named as the popup button's target in ShowExpirationPopup, so renaming it breaks that link.
    /// It refetches with force set.
    /// </summary>
    void ForceResetScreen() {
        ResetScreen(true);
    }

    void ShowExpirationPopup() {
        PopupButton okayButton = new PopupButton("GO TO NEXT SEASON", this.gameObject, "ForceResetScreen", new Color());
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("lblSeasonEndedOnPopup"), okayButton);
    }

    /// <summary>
    /// First-in, first-out list of pending picture requests, drained by Update.
    /// </summary>
    private List<ProfilePicQueue> _queuedDownloads;
    private bool _downloadInProgress = false;

    /// <summary>
    /// A cache hit calls back at once. A miss is queued, and since ProfilePicQueue has no Equals
    /// override, Contains compares by reference, so each new request object is added even for a
    /// repeated url.
    /// </summary>
    void OnPictureRequested(string url, Action<string, Texture2D> onRequestComplete) {
        if (Helpers.instance.ProfilePictureCache.ContainsKey(url)) {

            Texture2D foundTexture = Helpers.instance.ProfilePictureCache[url] as Texture2D;
            Logger.Info("Using cached " + url, "orange");
            onRequestComplete.Invoke(url, foundTexture);
        }
        else {
            ProfilePicQueue queuedPic = new ProfilePicQueue(url, onRequestComplete);
            if (!_queuedDownloads.Contains(queuedPic)) {
                _queuedDownloads.Add(queuedPic);
            }
        }
    }

    IEnumerator DownloadProfilePic(ProfilePicQueue queue) {
        _downloadInProgress = true;
        yield return new WaitForSeconds(1/10f);
        WWW www = new WWW(queue.url);
        yield return www;
        if (this.gameObject != null && this != null) {
            if (queue.onComplete != null) {
                // The 2x2 size is only initial; LoadImage resizes the texture to the decoded
                // image.
                Texture2D tex = new Texture2D(2, 2);
                if (string.IsNullOrEmpty(www.error) && tex.LoadImage(www.bytes)) {
                    Helpers.instance.AddTextureToPictureCache(queue.url, tex);
                    queue.onComplete(queue.url, tex);
                }
            }
        }
        Logger.Info("Downloaded and cached " + queue.url, "orange");
        www.Dispose();
        _downloadInProgress = false;
    }
}

/// <summary>
/// Pairs a picture url with the callback to run once its texture is ready.
/// </summary>
public class ProfilePicQueue {
    public string url;
    public Action<string, Texture2D> onComplete;
    public ProfilePicQueue(string theUrl, Action<string, Texture2D> theFunction) {
        url = theUrl;
        onComplete = theFunction;
    }
}
