/*
 * Shows a race result's crown award on a results row and flies the earned crowns into the mystery
 * box bar. SetData grants 3, 2 or 1 crowns for places 1, 2 or 3, but only when
 * GetSecondsUntilCrownBoxAvailable is negative. It then slides the result in after 3 s. After
 * that, OnAnimatedIn punches each lit crown in turn, and DoCrownMoveAnimation tweens each crown to
 * the bar's next inactive segment. _numSegments starts at the saved crown count read in Awake and
 * grows by one for each crown that lands, capped at MAX_CROWNS.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UserResultRowHighlight : MonoBehaviour 
{
    public Transform Container;
    public GameObject OutlineGroup;

    public GameObject ResultContainer;
    public UISprite CrownOne;
    public UISprite CrownTwo;
    public UISprite CrownThree;
    public UILabel ResultLabel;

    /// <summary>
    /// SetData sets the bar and the place. The pulse and move coroutines read both, so SetData must
    /// run before OnAnimatedIn fires.
    /// </summary>
    SegmentBar _targetSegmentBar;
    int _userPlace;
    private int _numSegments;

	public UISprite PlaceBG;
	public UISprite PlaceBevel;
	public UISprite CrownBG;
    

    private void Awake() 
    {
        // Unearned crowns stay faint at 0.1 alpha, and SetData raises earned ones to 1. The result
        // panel stays hidden unless a crown is awarded.
        CrownOne.alpha = 0.1f;
        CrownTwo.alpha = 0.1f;
        CrownThree.alpha = 0.1f;
        ResultLabel.text = string.Empty;
        ResultContainer.SetActive(false);

        // The count is read here, before SetData credits this race's crowns, so the bar starts
        // from the earlier count and grows as each crown lands.
        _numSegments = UserDataManager.Instance.userData.raceCrowns;
    }

    public void SetData(int userPlace, Transform toAttach, MysteryBoxHudComponent mysteryBox)
    {
        mysteryBox.BoxRefresh();

        _targetSegmentBar = mysteryBox.MysteryBoxBar;
        _targetSegmentBar.SetActiveSegments(_numSegments, true);

        _userPlace = userPlace;
        transform.parent = toAttach;
        transform.localPosition = Vector3.zero;

        int numCrowns = 0;

        // A place above 3, or a crown box with zero or more seconds remaining, awards nothing and
        // leaves the result panel hidden.
        if (MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable() < 0 && userPlace <= 3)
        {
	        // Crowns light from CrownThree upward. For example, place 2 lights CrownThree and
	        // CrownTwo, awards 2 crowns and shows "PLACE!".
	        if (userPlace == 3)
	        {
	            numCrowns = 1;
	            CrownThree.alpha = 1f;
	            ResultLabel.text = iLoc.T("SHOW") + "!";
	        }
	
	        if (userPlace == 2)
	        {
	            numCrowns = 2;
	            CrownThree.alpha = 1f;
	            CrownTwo.alpha = 1f;
	            ResultLabel.text = iLoc.T("PLACE") + "!";
	        }

	        if (userPlace == 1)
	        {
	            numCrowns = 3;
	            CrownThree.alpha = 1f;
	            CrownTwo.alpha = 1f;
	            CrownOne.alpha = 1f;
	            ResultLabel.text = iLoc.T("WIN") + "!";
	        }

            // The award is credited here, before any crown animation runs.
            ResourceManager.Instance.AddCrowns(numCrowns, ResourceManager.Category.RaceCrowns);

	        Container.gameObject.SetActive(true);
	        ResultContainer.SetActive(true);

            // The tween waits 3 s, plays the whoosh as it starts, slides to local x 0 over 0.2 s,
            // and then starts the crown pulses.
            ResultContainer.transform.DOLocalMoveX(0, 0.2f, false)
                .SetEase(Ease.Linear).
                OnComplete(OnAnimatedIn).
                SetDelay(3f).
                OnStart(OnSequenceBegin);
        }
    }

	/// <summary>
	/// Sprites are layered relative to BaseDepth. For example, BaseDepth 20 puts PlaceBG at 36,
	/// PlaceBevel at 37, CrownBG at 14, and the crowns and label at 15, so they sit under the place
	/// sprites.
	/// </summary>
	public void SetDepth(int BaseDepth)
	{
		if (PlaceBG) 
		{
			PlaceBG.depth = BaseDepth + 16;
		}
		if (PlaceBevel) 
		{
			PlaceBevel.depth = BaseDepth + 17;
		}
		if (CrownBG) 
		{
			CrownBG.depth = BaseDepth - 6;
		}

		CrownOne.depth = BaseDepth - 5;
		CrownTwo.depth = BaseDepth - 5;
		CrownThree.depth = BaseDepth - 5;
		ResultLabel.depth = BaseDepth - 5;
	}

	private void OnSequenceBegin()
	{
		AudioManager.instance.PlayWhooshSound();
	}

    private void OnAnimatedIn()
    {
		AudioManager.instance.PlayPopupOpen();
        StartCoroutine(DoCrownPulseAnimation());
    }

    private IEnumerator DoCrownPulseAnimation()
    {
        Vector3 punch = new Vector3(0.3f, 0.3f, 0.3f);

        if (_userPlace == 3)
        {
            UIUtils.PunchScale(CrownThree.gameObject, punch, 0.3f);
            yield return new WaitForSeconds(0.3f);
        }
        else if (_userPlace == 2)
        {
            // Unity's overloaded == reports a destroyed object as null. These checks stop the
            // pulses and the follow-up move if the row is destroyed during a wait.
            if (this != null && gameObject != null)
            {
                UIUtils.PunchScale(CrownThree.gameObject, punch, 0.3f);
                yield return new WaitForSeconds(0.3f);
            }

            if (this != null && gameObject != null)
            {
                UIUtils.PunchScale(CrownTwo.gameObject, punch, 0.3f);
                yield return new WaitForSeconds(0.3f);
            }
        }
        else if (_userPlace == 1)
        {
            if (this != null && gameObject != null)
            {
                UIUtils.PunchScale(CrownThree.gameObject, punch, 0.3f);
                yield return new WaitForSeconds(0.3f);
            }

            if (this != null && gameObject != null)
            {
                UIUtils.PunchScale(CrownTwo.gameObject, punch, 0.3f);
                yield return new WaitForSeconds(0.3f);
            }

            if (this != null && gameObject != null)
            {
                UIUtils.PunchScale(CrownOne.gameObject, punch, 0.3f);
                yield return new WaitForSeconds(0.3f);
            }
        }

        if(this != null && gameObject != null) 
        {
            StartCoroutine(DoCrownMoveAnimation());
        }
    }

    private void PlayCrownSounds() 
    {
        // Place 1 passes 3, place 2 passes 2 and place 3 passes 1, matching the number of crowns
        // earned.
        AudioManager.instance.PlayCrownSound(4 - _userPlace);
    }

    private IEnumerator DoCrownMoveAnimation()
    {
        if( this != null && gameObject != null )
        {
            if (_userPlace <= 3) {
                // The start delays are staggered in reverse: CrownOne leaves at 0.15 s, CrownTwo
                // at 0.6 s and CrownThree at 1.3 s. They land at 0.6 s, 1.15 s and 1.95 s.
                CrownThree.transform.DOMove(_targetSegmentBar.GetNextInactiveSegment().position, 0.65f)
                .SetEase(Ease.InSine)
                .SetDelay(1.3f)
                .OnComplete(() =>
                            {
                                OnCrownMoveFinish(CrownThree);
                            });
                // A scale to the current size changes nothing and acts as a 0.65 s timer that
                // plays the crown sound.
                transform.DOScale(transform.localScale.x, 0.65f).OnComplete(PlayCrownSounds);
            }

            if (_userPlace <= 2 && this != null && gameObject != null) 
            {
                CrownTwo.transform.DOMove(_targetSegmentBar.GetNextInactiveSegment().position, 0.55f)
                .SetEase(Ease.InSine)
                .SetDelay(0.6f)
                .OnComplete(() =>
                            {
                                OnCrownMoveFinish(CrownTwo);
                            });
            }

            if (_userPlace == 1 && this != null && gameObject != null)
            {
                CrownOne.transform.DOMove(_targetSegmentBar.GetNextInactiveSegment().position, 0.45f)
                .SetEase(Ease.InSine)
                .SetDelay(0.15f)
                .OnComplete(() =>
                            {
                                OnCrownMoveFinish(CrownOne);
                            });            
            }
        }
        yield return null;
    }

    private void OnCrownMoveFinish(UISprite crown)
    {
        crown.gameObject.SetActive(false);
        // The clamp keeps the count between 0 and MAX_CROWNS. Crowns that land on a full bar do
        // not raise it further.
        _numSegments = Mathf.Clamp(_numSegments + 1, 0, MysteryBoxManager.MAX_CROWNS);
        _targetSegmentBar.SetActiveSegments(_numSegments, true);
    }

    public void HideCrowns() 
    {
        // Alpha 0, unlike Awake's 0.1, also hides the faint unearned crowns.
        CrownOne.alpha = 0f;
        CrownTwo.alpha = 0f;
        CrownThree.alpha = 0f;
    }
}
