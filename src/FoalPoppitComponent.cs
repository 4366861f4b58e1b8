/*
 * Drives the foal status badge. ShowIfFoalExists anchors it near FoalManager and sets _isVisible,
 * and Update then refreshes it about once a second. During training it shows the time left and
 * training progress; otherwise it shows time until the foal reaches adulthood, or a ready state.
 * Hide stops the updates, and Punch detaches the anchor before replaying the pop.
 */
using System;

using DG.Tweening;

using UnityEngine;

using Random = UnityEngine.Random;

public class FoalPoppitComponent : MonoBehaviour {
    [Header("Foal Poppit")]
    public UIWidget FoalPoppitContainer;
    public UISprite FoalTimerFill;
    public UILabel FoalTimerLabel;
    public UISprite FoalPoppitCheck;
    public WaitTimer WaitTimerClock;
    public UILabel HintLabel;
    public GameObject TrainingCompleteContainer;

    private bool _isVisible;
    /// <summary>
    /// Starts at 1 so that the first visible frame refreshes immediately.
    /// </summary>
    private float _elapsed = 1f;

    private void Awake() {
        TrainingCompleteContainer.SetActive(false);
        FoalPoppitContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false and leaves the badge hidden when there is no foal.
    /// </summary>
    public bool ShowIfFoalExists() {
        bool result = false;
        Horse foal = UserHorseManager.GetFoalIfExists();
        if (foal != null) {
            result = true;
            FoalPoppitContainer.SetAnchor(FoalManager.Instance.transform);
            FoalPoppitContainer.bottomAnchor.Set(0, 490);
            FoalPoppitContainer.leftAnchor.Set(0, 83);
            FoalPoppitContainer.gameObject.SetActive(true);
            // The punch callback tweens the container back to scale one after the pop.
            UIUtils.PunchScale(FoalPoppitContainer.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.1f, ForceContainerToOneScale);
            _isVisible = true;
            TrainingCompleteContainer.SetActive(FoalTrainingManager.HasCompleteActivity());
        }
        return result;
    }

    private void ForceContainerToOneScale() {
        FoalPoppitContainer.transform.DOScale(Vector3.one, 0.1f);
    }

    private void Update() {
        _elapsed += Time.deltaTime;
        // The timer keeps counting while the badge is hidden, so a refresh follows soon after it
        // is shown again.
        if (_isVisible && _elapsed >= 1)
        {
            _elapsed = 0;

            // update clock here....
            TrainingActivity inProgress = FoalTrainingManager.GetInProgressTrainingActivity();
            if (inProgress != null && inProgress.TrainingState == TrainingActivity.State.InProgress) {
                HintLabel.text = iLoc.T("Training") + ":";
                double maxSecs = inProgress.TrainingTimeSecs;
                TimeSpan left = inProgress.TimeUntilCompletion;
                FoalTimerLabel.text = UIUtils.GetTimeStringFromSecs(left.TotalSeconds);
                // Example: 100 s of training with 40 s left gives 0.6, which MapRange then remaps
                // into 0.15..1 for the fill.
                double pctCompleted = 1.0 - (left.TotalSeconds/maxSecs);
                float pctFilled = TTUtils.MapRange((float)pctCompleted, 0f,1f,0.15f,1f);
                FoalTimerFill.fillAmount = pctFilled; 
                WaitTimerClock.UpdateFill(pctFilled);
            }
            else {
                TimeSpan left;
                double pctGrown = FoalManager.Instance.GetPercentageTilAdulthood(out left);
                // Clears the display every tick before the growth state fills it in again.
                FoalTimerFill.fillAmount = 0f; 
                WaitTimerClock.UpdateFill(0f);
                FoalTimerLabel.text = string.Empty;
                FoalPoppitCheck.gameObject.SetActive(false);
                HintLabel.text = iLoc.T("lblReadyToRace");

                if(pctGrown < 1)
                {
                    FoalTimerLabel.text = UIUtils.GetTimeStringFromSecs(left.TotalSeconds);
                    float pctFilled = TTUtils.MapRange((float)pctGrown, 0f,1f,0.15f,1f);
                    FoalTimerFill.fillAmount = pctFilled;
                    WaitTimerClock.UpdateFill(pctFilled);

                    // doublecheck
                    pctGrown = FoalManager.Instance.GetPercentageTilAdulthood(out left);
                }

                if(pctGrown >= 1)
                {
                    FoalTimerLabel.text = iLoc.T("READY") +"!";
                    HintLabel.text = iLoc.T("lblReadyToRaceHint");
                    FoalTimerFill.fillAmount = 1f;
                    WaitTimerClock.PlayCompleteAnimation();
                    FoalPoppitCheck.gameObject.SetActive(true);
                }
            }

        }
    }

    public void Hide() {
        FoalPoppitContainer.gameObject.SetActive(false);
        _isVisible = false;
    }

    public void OnFoalTapped() {
        FoalManager.Instance.DoFoalTap();
    }

    public void Punch() {
        // Clears the anchor so the container stops following FoalManager before it pops.
        FoalPoppitContainer.SetAnchor(null);
        UIUtils.PunchScale(FoalPoppitContainer.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.1f, ForceContainerToOneScale);
    }

    void OnDestroy() {
    }
}
