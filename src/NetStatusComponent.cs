/*
 * Shows a fading offline indicator. The network is checked once on Start and then every 5 seconds
 * while SetVisibility(true) is in effect; going offline shows the icon with a looping alpha tween,
 * and coming back online hides it and stops the tween.
 */
using UnityEngine;
using DG.Tweening;

public class NetStatusComponent : MonoBehaviour 
{
    #region EDITOR_EXPOSED_FIELDS
    public UISprite StatusIcon;
    #endregion

    #region PRIVATE_MEMBER_VARIABLES
    /// <summary>
    /// Starts as true, so the first check that finds the network offline shows the icon.
    /// </summary>
    private bool _isOnline = true;
    private bool _isVisible = false;

    private float _elapsed = 0.0f;
    #endregion

    #region MONOBEHAVIOR_METHODS
    public void Start()
    {
        CheckStatus();
    }
    #endregion

    #region INTERFACE_METHODS
    public void SetVisibility(bool vis)
    {
        _isVisible = vis;
    }
    #endregion

    #region UPDATE LOOP
    void Update()
    {
        if (_isVisible)
        {
            _elapsed += Time.deltaTime;
            if (_elapsed > 5.0f)
            {
                _elapsed = 0.0f;

                CheckStatus();
            }
        }
    }
    #endregion

    #region PRIVATE_METHODS
    private void CheckStatus()
    {
        // Only the change from online to offline starts the tween, so repeated offline checks do
        // not restart it.
        if (_isOnline && !TTNetworkTester.IsOnline())
        {
            _isOnline = false;
            StatusIcon.gameObject.SetActive(true);
            StatusIcon.DOKill();
            StatusIcon.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

            // Fades the alpha from 0.5 to 0 over 1 s and back, endlessly; SetTarget makes
            // StatusIcon.DOKill stop it.
            DOTween.ToAlpha(() => StatusIcon.color, x => StatusIcon.color = x, 0.0f, 1.0f).SetLoops(-1, LoopType.Yoyo).SetTarget(StatusIcon);
        }
        else if (TTNetworkTester.IsOnline())
        {
            _isOnline = true;
            StatusIcon.gameObject.SetActive(false);
            StatusIcon.DOKill();
        }
    }
    #endregion
}
