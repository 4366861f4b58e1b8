/*
 * Animates opening a mystery box and shows its rewards one at a time. SetRewards must be called
 * before Start, because Reset indexes the reward list right away. The first reward moves from INIT
 * through a click-triggered drop to IDLE, then through a click-triggered opening to
 * READY_TO_CLAIM; the IDLE and READY_TO_CLAIM steps are entered through animation-event methods.
 * ClosePopup advances to the next reward or closes the parent popup, and each later reward
 * re-enters at OPENING with the next-item animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class MysteryBoxPresentation : MonoBehaviour {

    #region Private Members
    public UILabel      PrizeTitle;
    public UILabel      PrizeAmount;
    public UISprite      PrizeImage;
    public UISprite      CurrencyTypeIcon;
    public UISprite      SkinTextureSprite;
    
	public AudioSource	BoxAudioSrc;
	
	
	#endregion

    #region State Machine
    public enum BOX_STATES
    {
        INIT,
        INTRO,
        IDLE,
        OPENING,
        READY_TO_CLAIM,
        CLAIMED
    }
    /// <summary>
    /// Clicks act only in INIT, IDLE and READY_TO_CLAIM; clicks in OPENING or CLAIMED do nothing.
    /// </summary>
    private BOX_STATES _boxState;

    public PopupMysteryBoxScript ParentPopup;

    private List<CollectibleReward> _collectiblesToAward;
    /// <summary>
    /// Index of the reward currently shown; it also separates the first reward's full intro from
    /// the shortened path used by later rewards.
    /// </summary>
    private int rewardsShown = 0;
    #endregion

    #region Animation
    Animator _animator;
    string _OpenAnimation = "OpenBox";
    string _OpenBoxNextItem = "OpenBoxNextItem";
    string _DropAnimation = "BoxDrop";
    string _PrizeIdleAnimation = "PrizeIdle";
    string _PrizeCollectedAnimation = "PrizeCollected";
    string _PrizeCollectedStep = "PrizeCollectedStep";
    #endregion

	#region Public Methods
	public void SetRewards(List<CollectibleReward> rewards) {
		_collectiblesToAward = rewards;
	}
    #endregion

    #region Monobehavior Methods
    void Start () {
        rewardsShown = 0;
        Reset();
	}
    #endregion

    #region Private Methods
    public void Reset()
    {
        // For the first reward, the drop clip is started at speed 0, so the box is held still
        // until the first click.
        if (rewardsShown == 0){
            _boxState = BOX_STATES.INIT;
            _animator = gameObject.GetComponent<Animator>();
            _animator.Play(_DropAnimation);
            _animator.speed = 0.0f;
        } else {
            // Later rewards skip the drop and go straight to the next-item opening animation at
            // normal speed, with the open sound.
            _boxState = BOX_STATES.OPENING;
            _animator = gameObject.GetComponent<Animator>();
            _animator.Play(_OpenBoxNextItem);
            _animator.speed = 1.0f;
            AudioManager.instance.PlayMysteryBoxOpen();
			BoxAudioSrc.Stop();
        }

        PrizeAmount.gameObject.SetActive(true);
        PrizeImage.gameObject.SetActive(true);
        SkinTextureSprite.gameObject.SetActive(false);

        // Requires rewardsShown to be below the list count; an empty or missing list fails here.
        Collectible item = _collectiblesToAward[rewardsShown].Item;
        if (item.ItemType == CollectibleType.HorseSkin)
        {
            PrizeTitle.text = iLoc.T(item.HorseSkin.id).ToUpper();
            SkinTextureSprite.spriteName = item.HorseSkin.id;
            
            PrizeAmount.gameObject.SetActive(false);
            PrizeImage.gameObject.SetActive(false);
            SkinTextureSprite.gameObject.SetActive(true);
        }
        else
        {
            // For item types other than Gold or Premium, PrizeTitle and CurrencyTypeIcon keep
            // whatever the previous reward set.
            if (item.ItemType == CollectibleType.Gold)
            {
                PrizeTitle.text = iLoc.T("FREE HORSE BUCKS");
                CurrencyTypeIcon.spriteName = "HorseBucksIcon";
            }
            
            if (item.ItemType == CollectibleType.Premium)
            {
                PrizeTitle.text = iLoc.T("FREE HORSESHOES");
                CurrencyTypeIcon.spriteName = "HorseShoeIcon";
            }

            // "N0" adds group separators and drops decimals; for example, 12500 shows as "12,500"
            // under an English culture.
            PrizeAmount.text = _collectiblesToAward[rewardsShown].Amount.ToString("N0");
            PrizeImage.spriteName = item.SpriteName;
        }

        //Something else already clicked this, so skip right thru!
        if (rewardsShown > 0 && _boxState == BOX_STATES.INIT)
        {
            OnBoxClicked();
        }
    }
    public void ClosePopup()
    {
        // With 3 rewards, the third call makes rewardsShown 3, which is not below 3, so the parent
        // popup closes; earlier calls show the next reward.
        rewardsShown++;
        if(rewardsShown >= _collectiblesToAward.Count) {
            if(ParentPopup != null) {
                ParentPopup.OnCloseClicked();
            }
        } else {
            Reset();
        }
    }
    #endregion

    #region Animation Events
    public void EvtPlayIdleSound()
    {
        // The idle sound plays only when the SFX setting, which defaults to 1, is still 1.
        if (PlayerPrefs.GetInt(PlayerPrefKeys.SettingSFX, 1) == 1) {
			BoxAudioSrc.Play();
		}
    }
    /// <summary>
    /// Called from an animation event at the end of the drop; only after this does a click open the
    /// box.
    /// </summary>
    public void EnterIdleState()
    {
        _boxState = BOX_STATES.IDLE;
    }
    /// <summary>
    /// Called from an animation event after the opening, and it starts the looping prize idle clip.
    /// </summary>
    public void EnterReadyToClaimState()
    {
        _boxState = BOX_STATES.READY_TO_CLAIM;
        _animator.Play(_PrizeIdleAnimation);
        _animator.speed = 1.0f;
    }
    #endregion

    #region "BUTTON CALLBACKS"
    public void OnBoxClicked()
    {
        switch(_boxState)
        {
            // The state is not changed here; it moves to IDLE only through the EnterIdleState
            // animation event.
            case BOX_STATES.INIT:
                _animator.Play(_DropAnimation);
                _animator.speed = 1.0f;

                AudioManager.instance.PlayMysteryBoxDrop();
				BoxAudioSrc.Stop();
                break;
            case BOX_STATES.IDLE:
                _boxState = BOX_STATES.OPENING;
                _animator.Play(_OpenAnimation);
                _animator.speed = 1.0f;
                // The box is consumed on the parent popup only for the first reward, so several
                // rewards from one box consume it once.
                if (ParentPopup != null && rewardsShown == 0)
                {
                    ParentPopup.ConsumeMysteryBox();
                }
                AudioManager.instance.PlayMysteryBoxOpen();
				BoxAudioSrc.Stop();
                break;
            case BOX_STATES.READY_TO_CLAIM:
                _boxState = BOX_STATES.CLAIMED;
                // The last reward plays the final collected clip, and every earlier reward plays
                // the step clip.
                if (rewardsShown == _collectiblesToAward.Count-1) {
                    _animator.Play(_PrizeCollectedAnimation);
                } else {
                    _animator.Play(_PrizeCollectedStep);
                }
                _animator.speed = 1.0f;
                break;
        }
    } 
    #endregion
}
