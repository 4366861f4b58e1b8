/*
 * Shows the all-in bet cooldown. Init reads the expiry time from PlayerPrefs and keeps the object
 * active only while that time is in the future. Update then refreshes the countdown label once a
 * second and hides the object when time runs out.
 */
using System;
using UnityEngine;

public class BettingButtonLockComponent : MonoBehaviour{
    public UILabel TimerLabel;
    bool _isActive;

    TTDateTime _cooldownExpiration;

    TimeSpan _expireSpan;

    /// <summary>
    /// Starting at 1 makes the first active Update refresh the label at once instead of after a
    /// second.
    /// </summary>
    float _elapsed = 1f;

    void Awake() {
    }

    void Update() {
        if(_isActive){
            _elapsed += Time.deltaTime;
            if(_elapsed >= 1f){
                _elapsed = 0f;
                _expireSpan = _cooldownExpiration - TTDateTime.Now;

                if(_expireSpan.TotalSeconds > 0) {
                    TimerLabel.text = UIUtils.GetTimeStringFromSecs(_expireSpan.TotalSeconds);
                }
                else {
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    public void Init() {
        TTDateTime now = TTDateTime.Now.AddMinutes(-1);
        // The default is one minute ago, so with no saved key the parsed time is in the past and
        // the lock stays hidden.
        TTDateTime.TryParse(PlayerPrefs.GetString(PlayerPrefKeys.AllInCooldownTime, now.ToString()), out now);
        _cooldownExpiration = now;

        if(_cooldownExpiration > TTDateTime.Now) {
            _isActive = true;
            gameObject.SetActive(true);
        }
        else {
            _isActive = false;
            gameObject.SetActive(false);
        }
    }
}
