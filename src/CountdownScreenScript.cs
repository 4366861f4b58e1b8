/*
 * Start hides the screen background and runs CountDown, one number and sound per second, then GO
 * stamps its time and opens the tap window. Whichever comes first, a tap or the window's end,
 * calls StartRace, which closes the window so the other does nothing, stores the result in Helpers
 * and moves the flow to Race.
 */
using System.Collections;
using UnityEngine;

// Counts down 3, 2, 1, GO!; the quicker the tap after GO, the better the start. No tap starts the race OKAY.
public class CountdownScreenScript : MonoBehaviour
{
	public UILabel CountLabel;

	const int COUNT_FROM = 3;
	const float TAP_WINDOW = 1f;

	bool _isWaitingForTap;
	float _goTime;

	void Start()
	{
		ScreenManager.Instance.SetBackgroundVisibility(false);
		StartCoroutine(CountDown());
	}

	IEnumerator CountDown()
	{
		for (int i = COUNT_FROM; i > 0; i--)
		{
			CountLabel.text = i.ToString();
			AudioManager.instance.PlayCountdownSound();
			yield return new WaitForSeconds(1f);
		}

		CountLabel.text = iLoc.T("GO!");
		AudioManager.instance.PlayCountdownFinishSound();
		_goTime = Time.time;
		_isWaitingForTap = true;

		yield return new WaitForSeconds(TAP_WINDOW);
		if (_isWaitingForTap)
		{
			StartRace(Helpers.RaceStartResult.OKAY);
		}
	}

	public void OnTapToStart()
	{
		if (!_isWaitingForTap)
		{
			return;
		}
		// Example: a tap 0.3 s after GO is not under 0.2 but is under 0.4, so GREAT; at 0.7 s it
		// stays OKAY.
		float reaction = Time.time - _goTime;
		Helpers.RaceStartResult result = Helpers.RaceStartResult.OKAY;
		if (reaction < 0.2f)
		{
			result = Helpers.RaceStartResult.PERFECT;
		}
		else if (reaction < 0.4f)
		{
			result = Helpers.RaceStartResult.GREAT;
		}
		else if (reaction < 0.6f)
		{
			result = Helpers.RaceStartResult.GOOD;
		}
		StartRace(result);
	}

	void StartRace(Helpers.RaceStartResult result)
	{
		_isWaitingForTap = false;
		Helpers.instance._raceStartResult = result;
		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.Race);
	}
}
