/*
 * Drives the HUD widget for the crown mystery box. BoxRefresh switches between a cooldown look
 * (dimmed sprite, timer shown, claim button hidden) and an available look; when clicking is
 * allowed, the available look also shows crown progress and, once crowns reach the maximum, a
 * claim button and a pulsing sprite. While visible, Update polls the manager about once per second
 * to update the cooldown label. When the cooldown reaches zero, Update calls BoxRefresh exactly
 * once per cooldown, using _didLiveRefresh, which BoxRefresh clears while a cooldown runs. A click
 * opens the box popup when a claim is possible and the speedup popup otherwise.
 */
using UnityEngine;
using DG.Tweening;

public class MysteryBoxHudComponent : MonoBehaviour 
{
    #region EDITOR_EXPOSED_FIELDS

    [Header("Mystery Box")]
    public SegmentBar MysteryBoxBar;
    public UISprite MysteryBoxSprite;

    [Header("Misc States")]
    public GameObject ClaimButton;
    public GameObject CooldownObj;
    public WaitTimer WaitTimerClock;
    public UILabel CooldownLabel;

    //is this thing clickable to get the box?
    public bool AllowClicking = false;

    #endregion

    #region PRIVATE_MEMBER_VARIABLES

    /// <summary>
    /// True while the pulse tween is running and a claim is allowed; it keeps repeated refreshes
    /// from stacking extra looping scale tweens, and it gates the claim path in the click handler.
    /// </summary>
    private bool _isClaiming = false;
    /// <summary>
    /// Set once Update has triggered the refresh for an ended cooldown; BoxRefresh resets it when a
    /// new cooldown is seen.
    /// </summary>
    private bool _didLiveRefresh = false;

    private bool _isVisible = true;
    /// <summary>
    /// Starts at 1.0 so the first visible frame with any positive deltaTime passes the one-second
    /// check and fills the label right away.
    /// </summary>
    private float _elapsed = 1.0f;

    #endregion

    #region INTERFACE_METHODS

    /// <summary>
    /// While false, Update stops accumulating time and stops polling the manager.
    /// </summary>
    public void SetIsVisible(bool isVisible)
    {
        _isVisible = isVisible;
    }
    #endregion

    #region PRIVATE_METHODS
    /// <summary>
    /// Starts in the cooldown look with no segments lit; the real state appears only after
    /// BoxRefresh runs.
    /// </summary>
    private void Awake()
    {
        ClaimButton.SetActive(false);

        MysteryBoxBar.SetActiveSegments(0);

        CooldownObj.SetActive(true);
    }

    public void BoxRefresh()
    {
        // A missing manager falls through to the available branch, the same as a zero or negative
        // countdown.
        if(MysteryBoxManager.Instance != null && MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable() > 0)
        {
            if(WaitTimerClock != null)
            {
                WaitTimerClock.gameObject.SetActive(true);
                if (AllowClicking)
                {
                    // The static timer animation runs only on clickable instances; non-clickable
                    // ones just show the timer object.
                    WaitTimerClock.PlayStaticTimer();
                }
            }

            if (CooldownObj != null)
            {
                CooldownObj.SetActive(true);
            }

            if(ClaimButton != null)
            {
                ClaimButton.SetActive(false);
            }

            if (MysteryBoxSprite != null && MysteryBoxSprite.transform != null)
            {
                // Dims the box to 40% grey, and the kill stops any running pulse tween targeting
                // the transform.
                MysteryBoxSprite.color = new Color(0.4f, 0.4f, 0.4f);

                DOTween.Kill(MysteryBoxSprite.transform);
            }

            // Cleared so that when this cooldown ends, Update triggers one more refresh.
            _didLiveRefresh = false;
        }
        else
        {
            if (WaitTimerClock != null)
            {
                WaitTimerClock.gameObject.SetActive(false);
            }

            if (CooldownObj != null)
            {
                CooldownObj.SetActive(false);
            }

            if (MysteryBoxSprite != null && MysteryBoxSprite.transform != null)
            {
                MysteryBoxSprite.color = Color.white;
            }

            // Non-clickable instances never update the segment bar or the claim button in the
            // available state.
            if (AllowClicking)
            {
                int numCrowns = UserDataManager.Instance.userData.raceCrowns;
                if(MysteryBoxBar != null)
                {
                    MysteryBoxBar.SetActiveSegments(numCrowns);
                }

                // A crown count equal to or above the maximum makes the box claimable; below it
                // the pulse is stopped and the scale restored.
                if (numCrowns >= MysteryBoxManager.MAX_CROWNS)
                {
                    ClaimButton.SetActive(true);

                    if (!_isClaiming)
                    {
                        _isClaiming = true;

                        if (MysteryBoxSprite != null && MysteryBoxSprite.transform != null)
                        {
                            // Scales up to 1.05 over 0.5 s and back, looping without end (-1)
                            // until killed.
                            MysteryBoxSprite.transform.DOScale((Vector3.one * 1.05f), 0.5f).SetLoops(-1, LoopType.Yoyo);
                        }
                    }
                }
                else
                {
                    _isClaiming = false;

                    if(MysteryBoxSprite != null && MysteryBoxSprite.transform != null)
                    {
                        DOTween.Kill(MysteryBoxSprite.transform);

                        // Killing the tween leaves the scale wherever the pulse stopped, so the
                        // scale is reset to 1.
                        MysteryBoxSprite.transform.localScale = Vector3.one;
                    }
                }
            }
        }
    }

    private void Update()
    {
        if (_isVisible)
        {
            _elapsed += Time.deltaTime;
            if (this != null && gameObject != null && _elapsed > 1.0f)
            {
                _elapsed = 0.0f;
                int collectSecondsLeft = MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable();
                if (collectSecondsLeft > 0)
                {
                    if (AllowClicking)
                    {
                        // Clickable instances show the bare time string; others wrap it in the
                        // localized "availableIn" text with a time parameter.
                        CooldownLabel.text = UIUtils.GetTimeStringFromSecs(collectSecondsLeft);
                    }
                    else
                    {
                        CooldownLabel.text = iLoc.T("availableIn", new iLocHash("time", UIUtils.GetTimeStringFromSecs(collectSecondsLeft)));
                    }
                }
                else
                {
                    // Runs once after the countdown reaches zero, so the available state is set
                    // without waiting for an outside refresh.
                    if (!_didLiveRefresh)
                    {
                        _didLiveRefresh = true;
                        BoxRefresh();
                    }
                }
            }
        }
    }
    #endregion

    #region EVENT_HANDLERS
    public void OnMysteryBoxHudClicked()
    {
        if (AllowClicking)
        {
            // Both conditions must hold; in any other case (cooldown still running, or crowns
            // below the maximum) a click opens the speedup popup instead.
            if(_isClaiming && MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable() <= 0)
            {
                // Cleared first, so a second click before the next refresh goes to the speedup
                // popup rather than opening another box.
                _isClaiming = false;

                MysteryBox mysteryBox = MysteryBoxManager.Instance.GetBoxFromClass(MysteryBoxManager.Instance.GetHudMysteryBoxLevel());
                // The box level comes from the manager's HUD level, and the box is flagged as a
                // crown box before the popup receives it.
                mysteryBox.IsCrownBox = true;
                ScreenManager.Instance.CreateMysteryBoxPopup(mysteryBox);
            }
            else
            {
                ScreenManager.Instance.CreateMysteryBoxSpeedupPopup();
            }
        }
    }
    #endregion
}
