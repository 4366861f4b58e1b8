/*
 * Drives the in-race HUD. On Start it shows the race-start result text, measures the race length
 * from the user horse's lane transforms and the finish line, and subscribes to the finish-line
 * event. Update then adds up elapsed time and distance travelled until the finish is crossed, and
 * feeds the travelled fraction to the track meter. It also runs a whip timing minigame. A press
 * expands a guide and tweens a cursor. A second press, or the tween ending, grades the cursor
 * position into a speed multiplier for the horse. Two flags share control of the whip button
 * across these tweens.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class GameplayHudScript : MonoBehaviour
{
    public UILabel TimeElapsed;
    public UILabel ProgressLabel;
    public TrackMeter Track;
    public Transform PauseButton;

    [Header("Cameras")]
    public GameObject CameraHelper;
    public GameObject CashIcon;

    [Header("Wager")]
    public GameObject WagerContainer;
    public UILabel WagerAmount;

    [Header("Boost Mechanic")]
    public GameObject WhipButton;
    public UISprite WhipButtonForeground;
    public UISprite WhipButtonBackground;
    public GameObject WhipHelper;
    public GameObject BoostGuide;
    public GameObject BoostCursor;
    public UILabel BoostStatusLabel;
    public UISprite FullScaleBarBacking;

    /// <summary>
    /// Awake sets this every time without checking, so the HUD that awoke last is the one other
    /// code reaches.
    /// </summary>
    public static GameplayHudScript Instance;
    private float elapsed = 0.0f;

    private GameObject horse;
    private HorseController horseController;
    private float distToFinish;
    private float distTraveled;
    /// <summary>
    /// Holds the previous sampled position for Update's distance sum. It is seeded from the first
    /// lane transform, so the first frame adds the gap from there to the horse.
    /// </summary>
    private Vector3 _lastPos;
    private bool isActive = true;
    private bool _outOfStamina = false;

    /// <summary>
    /// True while the cursor tween runs. The second flag is set when a whip is graded and cleared
    /// only when the guide's collapse tween ends, so presses during the roughly 0.75 s of feedback
    /// are ignored.
    /// </summary>
    private bool _isWhipMoving;
    private bool _doubleSecretCantClickProbation = false;

    void Awake()
    {
        Instance = this;
        BoostStatusLabel.text = string.Empty;
        // The backing starts fully transparent and only becomes visible when DetermineWhipOutcome
        // tints it with the grade colour.
        FullScaleBarBacking.color = new Color(1f, 1f, 1f, 0f);

        BoostGuide.SetActive(false);

        // The pause button starts at zero scale. In online stakes missions it is never scaled up,
        // so it stays invisible.
        PauseButton.localScale = Vector3.zero;
        if (UserDataManager.Instance._activeMission.type != TTMissionTypes.onlinestakes)
        {
            PauseButton.DOScale(1f, 0.4f).SetDelay(2f);
        }

        WagerContainer.SetActive(false);
    }

    private void HandleOnCameraSwiped()
    {
        Logger.Debug("Camera swipe found.");
        if (CameraHelper != null)
        {
            CameraHelper.SetActive(false);
        }
        // Unsubscribing here means only the first swipe hides the hint.
        GameplayCameraManager.OnCameraSwiped -= HandleOnCameraSwiped;
    }

    private void OnRaceStartTextAnimateIn()
    {
        // Start calls this twice: once directly and once when the slide tween ends. Each call
        // cancels and restarts the 3 s HideText timer, so the text clears 3 s after the slide
        // finishes.
        ProgressLabel.transform.localPosition = new Vector3(-493f, 89f, 0f);
        CancelInvoke("HideText");
        Invoke("HideText", 3f);
    }

    private void HideText()
    {
        ProgressLabel.text = string.Empty;

        // Logic to show Swipe bubble as a ftue hint if mission is ftue
        if (UserDataManager.Instance._activeMission.type == TTMissionTypes.ftue)
        {
            CameraHelper.SetActive(true);
            GameplayCameraManager.OnCameraSwiped += HandleOnCameraSwiped;

            Transform trans = CameraHelper.transform.FindChild("SwipeSprite");
            if (trans != null)
            {
                // The swipe sprite loops 100 times at 2 s each.
                trans.DOLocalMoveX(-250f, 2.0f).SetEase(Ease.InOutSine).SetLoops(100, LoopType.Restart);
            }
        }
        else if (FTUEManager.Instance != null && !FTUEManager.Instance.HasLearnedWhipMechanic() && FTUEManager.Instance.IsWhipButtonActive())
        {
            WhipHelper.SetActive(true);
            FTUEManager.Instance.SetHasLearnedWhipMechanic();
        }

        if (UserDataManager.Instance._activeMission.wager != null)
        {
            // The "#,0" format groups thousands and still prints zero, for example 12500 becomes
            // "12,500".
            WagerAmount.text = UserDataManager.Instance._activeMission.GetWagerWinnings().ToString("#,0");
            WagerContainer.SetActive(true);
            CashIcon.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 1.5f, 10, 1f).SetLoops(-1, LoopType.Restart).SetDelay(1f);
        }
    }

    void Start()
    {
        BoostGuide.SetActive(false);
        WhipHelper.SetActive(false);
        CameraHelper.SetActive(false);

        if(Helpers.instance != null)
        {
            ProgressLabel.text = Helpers.instance.GetRaceStartResultString(Helpers.instance._raceStartResult);
        }

        // Tint race countdown gold if pumpkin head is equipped
        if(UserDataManager.Instance != null && UserDataManager.Instance.IsPumpkinHeadEquipped())
        {
            ProgressLabel.color = new Color(0.93f, 0.8f, 0f, 1f);
        }

        ProgressLabel.gameObject.SetActive(true);

        OnRaceStartTextAnimateIn();
        ProgressLabel.transform.DOLocalMoveX(-234f, 0.25f).OnComplete(OnRaceStartTextAnimateIn);

        WhipButton.SetActive(FTUEManager.Instance.IsWhipButtonActive());

        horse = GameObject.Find("UserHorseContainer");

        horseController = horse.GetComponent<HorseController>();

        // These lane transforms serve as the route waypoints for both the distance estimate and
        // the first _lastPos.
        Transform[] allTransforms = LaneManager.Instance.GetLaneTransformsFromLaneNumber(horseController.laneNumber);
        _lastPos = allTransforms[0].position;

        Track.SetIsLongRace(false);

        float shortRaceDist = Mathf.Abs(Vector3.Distance(FinishLine.Instance.transform.position, horse.transform.position));

        if (UserDataManager.Instance._activeMission.length == RaceType.RaceLength.FULL)
        {
            Track.SetIsLongRace(true);
            // Full races sum the waypoint segments for i up to Length-3 and then add the horse's
            // straight distance to the finish line. For example, 5 transforms add segments 0-1,
            // 1-2 and 2-3. Short races use only that straight distance.
            for (int i = 0; i < allTransforms.Length - 2; ++i)
            {
                distToFinish += Mathf.Abs(Vector3.Distance(allTransforms[i + 1].position, allTransforms[i].position));
            }
            distToFinish += shortRaceDist;
        }
        else
        {
            distToFinish = shortRaceDist;
        }

        FinishLine.OnFinishLineCrossed += HandleOnFinishLineCrossed;
    }

    private void HandleOnFinishLineCrossed(Horse winner)
    {
        FinishLine.OnFinishLineCrossed -= HandleOnFinishLineCrossed;
        isActive = false;
    }

    private void StartWhipMovement()
    {
        _isWhipMoving = true;
        // If the player never presses again, the tween reaching y=110 grades the whip on its own,
        // and that position counts as very late.
        BoostCursor.transform.DOLocalMoveY(110f, FTUEManager.Instance.GetWhipTimerPerRegion()).SetEase(Ease.InOutQuad).OnComplete(DetermineWhipOutcome);
    }

    private void DetermineWhipOutcome()
    {
        // This is set before the check so every grading call blocks OnWhipButtonPressed until the
        // reset callback runs.
        _doubleSecretCantClickProbation = true;

        if (_isWhipMoving == true)
        {
            _isWhipMoving = false;
            WhipHelper.SetActive(false);

            // Hide the button or something
            WhipButtonForeground.gameObject.SetActive(false);
            BoostCursor.transform.DOKill();
            UIUtils.PunchScale(BoostCursor, new Vector3(0.15f, 0.15f, 0.15f), 0.3f);

            // Once the horse has no finish energy left, later presses only play the bad sound,
            // because OnWhipButtonPressed checks _outOfStamina.
            if (horseController._physics_cur_finish <= 0f)
            {
                _outOfStamina = true;
            }

            float whipPos = BoostCursor.transform.localPosition.y;
            // A cursor y of 58 is perfect. Late offsets are checked before early ones. Within ±3
            // gives PERFECT at 1.2, +3 to +20 gives GOOD at 1.05, and +20 to +28 gives LATE at
            // 0.7. Beyond +28 or below -28 gives 0.3, and -3 to -28 gives EARLY at 0.7, so early
            // presses never rate GOOD. For example, y=83 gives 25, which is LATE.
            float distFromPerfect = whipPos - 58f;
            string statusMessage = string.Empty;
            float power = 1f;
            Color statusColor = Color.white;
            AudioClip sound = AudioManager.instance.WHIP_BAD;

            if (distFromPerfect > 28f)
            {
                statusMessage = "VERY LATE";
                power = .3f;
                statusColor = new Color(.8f, .1f, 0f, 1f);
                sound = AudioManager.instance.WHIP_VERYBAD;
            }
            else if (distFromPerfect > 20f)
            {
                statusMessage = "LATE";
                power = .7f;
                statusColor = new Color(.8f, .8f, 0f, 1f);
                sound = AudioManager.instance.WHIP_BAD;
            }
            else if (distFromPerfect > 3f)
            {
                statusMessage = "GOOD!";
                power = 1.05f;
                statusColor = Color.green;
                sound = AudioManager.instance.WHIP_GOOD;
            }
            else if (distFromPerfect < -28f)
            {
                statusMessage = "VERY EARLY";
                power = .3f;
                statusColor = new Color(.8f, .1f, 0f, 1f);
                sound = AudioManager.instance.WHIP_VERYBAD;
            }
            else if (distFromPerfect < -3f)
            {
                statusMessage = "EARLY";
                power = .7f;
                statusColor = new Color(.8f, .8f, 0f, 1f);
                sound = AudioManager.instance.WHIP_BAD;
            }
            else
            {
                statusMessage = "PERFECT!";
                power = 1.2f;
                statusColor = Color.green;
                sound = AudioManager.instance.WHIP_PERFECT;
            }

            AudioManager.instance.PlayClip(sound);

            Logger.Debug("Active boost is " + distFromPerfect + " distfromperfect");
            horseController.UserHorseWhip(power);
            BoostStatusLabel.color = statusColor;
            // The status message is passed to iLoc.T as its lookup text.
            BoostStatusLabel.text = iLoc.T(statusMessage);
            FullScaleBarBacking.color = statusColor;

            if (this.gameObject != null)
            {
                // Both fades run in parallel, each for about one second.
                this.StartCoroutine(FadeText(BoostStatusLabel));
                this.StartCoroutine(FadeText(FullScaleBarBacking));
            }
            
            // The label drifts up for 1.5 s, then is cleared and returned to its resting position
            // for the next whip.
            BoostStatusLabel.transform.DOLocalMoveY(535f, 1.5f).OnComplete(() =>
            {
                BoostStatusLabel.text = string.Empty;
                BoostStatusLabel.transform.localPosition = new Vector3(-114f, 455f, 0f);
            });

            // The guide stays open for 0.55 s, then collapses in 0.2 s. Only then are the cursor,
            // the button foreground and both flags reset, which re-enables input.
            BoostGuide.transform.DOScaleX(0f, 0.2f).SetDelay(.55f).OnComplete(() =>
            {
                BoostCursor.transform.localPosition = new Vector3(0f, -110f, 0f);
                WhipButtonForeground.gameObject.SetActive(true);
                _isWhipMoving = false;
                _doubleSecretCantClickProbation = false;
            });
        }
    }

    public void OnWhipButtonPressed()
    {
        if (_doubleSecretCantClickProbation == true)
            return;

        // A press while the cursor moves grades it at its current position.
        if (_isWhipMoving == true)
        {
            UIUtils.PunchScale(WhipButton, new Vector3(.05f, .05f, .05f), 0.3f);
            DetermineWhipOutcome();
        }
        else
        {
            if (!_outOfStamina)
            {
                // The cursor tween starts only after the guide finishes expanding.
                BoostGuide.SetActive(true);
                AudioManager.instance.PlayButtonSound();
                BoostGuide.transform.DOScaleX(1f, 0.15f).OnComplete(StartWhipMovement);

                UIUtils.PunchScale(WhipButton, new Vector3(0.2f, 0.2f, 0.2f), 0.2f);
            }
            else
            {
                WhipButtonForeground.gameObject.SetActive(false);
                AudioManager.instance.PlayClip(AudioManager.instance.WHIP_BAD);
            }
        }
    }

    private IEnumerator FadeText(UIWidget widg)
    {
        float alpha = 1f;
        Color origColor = widg.color;

        // Alpha falls by the frame's deltaTime, so the fade lasts about one second whatever the
        // frame rate.
        while (alpha > 0f && this.gameObject != null && widg.gameObject != null)
        {
            origColor.a = alpha;
            widg.color = origColor;

            alpha -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (this.gameObject != null)
        {
            // Forces exactly zero, since the loop stops at the first alpha at or below zero
            // without applying it.
            origColor.a = 0f;
            widg.color = origColor;
        }
    }

    void Update()
    {
        if (isActive)
        {
            if (horse != null)
            {
                // The timer and distance stop once HandleOnFinishLineCrossed clears isActive.
                elapsed += Time.deltaTime;
                TimeElapsed.text = elapsed.ToString("N2");

                distTraveled += Mathf.Abs(Vector3.Distance(horse.transform.position, _lastPos));
                _lastPos = horse.transform.position;

                // Travelled distance is divided by the Start estimate, for example 150 of 600
                // gives 0.25.
                Track.UpdateTrackPosition(distTraveled / distToFinish);
            }
        }
    }

    public float GetElapsedTime()
    {
        return elapsed;
    }

    public void OnPauseClicked()
    {
        InGameFlowManager.Instance.TogglePause();
    }

    public void OnCameraToggled(GameObject btn)
    {
        UIUtils.PunchScale(btn, Vector3.zero, 0.3f);
        InGameCameraManager.Instance.ToggleCameras();

        // The view label is read after the toggle, so it names the mode just switched to.
        if (InGameCameraManager.Instance.IsBroadcastMode())
        {
            Track.SetViewLabel( iLoc.T("viewBroadcast") );    
        }
        else
        {
            Track.SetViewLabel( iLoc.T("viewStandard") );
        }
    }
}
