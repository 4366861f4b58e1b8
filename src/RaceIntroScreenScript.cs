using System.Collections;
using UnityEngine;

// The race intro: the race's name and reward, the wagers on offer, and the way on to the countdown.
public class RaceIntroScreenScript : MonoBehaviour
{
	public UILabel RaceNameLabel;
	public UILabel RaceRewardLabel;
	public Transform WagerContainer;

	// The small and big bets stake the reward once and five times, and win as much again.
	const uint SMALL_BET_REWARDS = 1;
	const uint BIG_BET_REWARDS = 5;

	// A frame late, so that the buttons' own Start has cleared their labels.
	IEnumerator Start()
	{
		yield return null;
		ScreenManager.Instance.SetBackgroundVisibility(false);

		Mission mission = UserDataManager.Instance._activeMission;
		RaceNameLabel.text = mission.objective;
		RaceRewardLabel.text = mission.reward.ToString("#,##0");

		BettingButtonComponent[] buttons = WagerContainer.GetComponentsInChildren<BettingButtonComponent>(true);
		buttons[0].SetData(new Wager(mission.reward * SMALL_BET_REWARDS, mission.reward * SMALL_BET_REWARDS));
		buttons[1].SetData(new Wager(mission.reward * BIG_BET_REWARDS, mission.reward * BIG_BET_REWARDS));
		SetUpAllIn(buttons[2]);
	}

	// All in: the player's cash up to the cap, for horseshoes, once per cooldown; the lock covers it meanwhile.
	void SetUpAllIn(BettingButtonComponent button)
	{
		TTRuntimeVars vars = TTRuntime.Instance.Variables;
		if (!vars.allInBetsAllowed)
		{
			button.gameObject.SetActive(false);
			return;
		}

		uint cash = UserDataManager.Instance.userData.cash;
		bool isBetCapped = cash > vars.allInBetCap;
		uint bet = isBetCapped ? vars.allInBetCap : cash;
		button.SetData(new Wager(bet, bet, vars.allInBetPremiumCost), isBetCapped);

		button.CooldownComponent.Init();
		button.GetComponent<UIButtonMessage>().enabled = !button.CooldownComponent.gameObject.activeSelf;
	}

	public void OnContinueClicked()
	{
		AudioManager.instance.PlayButtonSound();
		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.Countdown);
	}
}
