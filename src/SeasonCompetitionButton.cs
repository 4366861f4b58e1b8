/*
 * Runs a leaderboard season button that shows a live countdown to the season's end, flags
 * unclaimed leaderboard awards and claims them when pressed. Awake starts the looping sheen, asks
 * the awards service for pending leaderboard awards and loads the cached expiration from
 * PlayerPrefs. It fetches the leaderboards afresh when no value is stored or the stored one has
 * passed; the fetch result sets _expirationDate, stores it and schedules local notifications.
 * Update refreshes the label each second, and CheckCountdownStateUpdate switches the backing
 * colour and icon as the deadline nears. A press with awards pending blocks input, re-fetches the
 * awards, marks them claimed, credits cash and premium and shows a results popup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

using UnityEngine;
using DG.Tweening;
using TTWebServices.Awards;

public class SeasonCompetitionButton : MonoBehaviour
{
	public UILabel CountdownLabel;
	public UISprite CountdownNotif;
	public UISprite CountdownBacking;
	public UISprite Sheen;
	
	/// <summary>
	/// Seconds accumulated since the last label refresh in Update. It resets to zero once it passes
	/// one second.
	/// </summary>
	private float _elapsed;
	private TTDateTime _expirationDate;
	private TimeSpan _expireSpan;
	/// <summary>
	/// The current visual tier. CheckCountdownStateUpdate compares against it so tweens and colours
	/// are reset only when the tier changes. Winner is set by the awards check and is never
	/// assigned by CheckCountdownStateUpdate.
	/// </summary>
	private CountdownState _countdownState;
	
	private System.Action _onComplete;
	
	/// <summary>
	/// True when the previous global season has entries but its prizes are not yet awarded. While
	/// true, Update shows FINALIZING instead of a countdown. It is cleared when rewards are
	/// claimed.
	/// </summary>
	private bool _inAwardsPurgatory = false;
	
	Tweener _sheenAlphaTween;
	Tweener _backingTween;
	
	private enum CountdownState {Waiting,Normal,Warning,Alert,Winner};
	
	/// <summary>
	/// Set from the awards check. While true, Update leaves the countdown label alone, so the YOU
	/// WON! text stays, and a press claims awards instead of calling onComplete at once.
	/// </summary>
	public bool HasRewardsPending = false;
	
	void Awake() {
		DoSheenAnimation();
		_countdownState = CountdownState.Waiting;
		CountdownNotif.gameObject.SetActive(false);
		CountdownLabel.text = string.Empty;
		CountdownBacking.alpha = 0;
		AwardsInterface.CheckForAwards("leaderboard", UpdateUIFromPendingAwards);
		
		// A fetch is triggered only when no value is stored or the stored expiration has already
		// passed. Otherwise the cached date drives the countdown and no notifications are
		// scheduled here.
		if(PlayerPrefs.HasKey(PlayerPrefKeys.CurrentLeaderboardExpirationDateTime))
		{
			// This caches the date of the initial leaderboard expiration time (this is actually the time after all prizes are awarded, so not exact, but gets us close)
			// Also sets the notifications (or updates them if necessary)
			// I'm doing it this way so I can save this expiration date off to the PlayerPrefs - that way I can use it to grab expiration date even when offline
			_expirationDate = TTDateTime.Parse(PlayerPrefs.GetString(PlayerPrefKeys.CurrentLeaderboardExpirationDateTime));
			if(TTDateTime.Now > _expirationDate)
			{
				Logger.Info("Now > expirationDate", "cyan");
				CacheNewExpirationTime();
			}
		}
		else
		{
			// This caches the date of the initial leaderboard expiration time (this is actually the time after all prizes are awarded, so not exact, but gets us close)
			// Also sets the notifications (or updates them if necessary)
			// I'm doing it this way so I can save this expiration date off to the PlayerPrefs - that way I can use it to grab expiration date even when offline
			CacheNewExpirationTime();
		}
	}
	
	/// <summary>
	/// onComplete is stored only on the claim path, where it runs after the failure popup is
	/// confirmed. The success path in this class does not invoke it.
	/// </summary>
	public void OnButtonPressed(System.Action onComplete)
	{
		if(HasRewardsPending)
		{
			_onComplete = onComplete;
			// Input stays blocked until the claim either succeeds or fails, and both of those
			// paths call Deactivate.
			InputThief.Instance.Activate(iLoc.T("lblClaimingAwards"));
			AwardsInterface.CheckForAwards("leaderboard", ClaimRewards);
		}
		else
		{
			onComplete();
		}
	}
	
	
	private void OnClaimFail(string reason = "")
	{
		Logger.Warning("OnClaimFail: " + reason);
		InputThief.Instance.Deactivate();
		// The popup button targets this GameObject with the OnClaimFailConfirm method name, which
		// is how that method gets called.
		PopupButton button = new PopupButton("OKAY", gameObject, "OnClaimFailConfirm");
		ScreenManager.Instance.CreateFTUEPopup("ERROR", "bodyFailedClaimRewards", button);
	}
	
	private void OnClaimFailConfirm()
	{
		if(_onComplete != null)
			_onComplete();
	}
	
	/// <summary>
	/// Any non-empty list switches the button to the winner look: notification icon hidden, backing
	/// at half alpha and a YOU WON! label. A null or empty list only clears the flag and leaves the
	/// countdown visuals as they are.
	/// </summary>
	private void UpdateUIFromPendingAwards(List<TTWebServices.Awards.Award> awardList)
	{
		InputThief.Instance.Deactivate();
		if(awardList != null && awardList.Count > 0)
		{
			HasRewardsPending = true;
			_countdownState = CountdownState.Winner;
			if(CountdownNotif != null && CountdownNotif.gameObject != null)
				CountdownNotif.gameObject.SetActive(false);
			
			if(CountdownBacking != null)
				CountdownBacking.alpha = .5f;
			
			if(CountdownLabel != null)
				CountdownLabel.text = iLoc.T("YOU WON!");
		}
		else
		{
			HasRewardsPending = false;
		}
	}
	
	/// <summary>
	/// The list is fetched again at press time rather than reused from Awake. An empty result at
	/// this point is reported as a claim failure.
	/// </summary>
	private void ClaimRewards(List<TTWebServices.Awards.Award> awardList)
	{	
		if(awardList != null && awardList.Count > 0)
		{
			AwardsInterface.MarkAwardsClaimed(awardList,OnRewardsMarkedClaimed,OnClaimFail);
		}
		else
		{
			OnClaimFail();
		}
	}
	
	private void OnRewardsMarkedClaimed(List<TTWebServices.Awards.Award> awardList)
	{
		_inAwardsPurgatory = false;
		HasRewardsPending = false;
		InputThief.Instance.Deactivate();
		
		// Cash and premium are each credited only when positive. The popup receives both totals
		// and the award list either way.
		Dictionary<string, int> rewards = GetPendingRewards(awardList);
		int cashToAward = rewards["cash"];
		int premiumToAward = rewards["premium"];
		
		if(cashToAward > 0)
		{
			ResourceManager.Instance.AddCash(cashToAward, ResourceManager.Category.Leaderboard, "winner");
		}
		if(premiumToAward > 0)
		{
			ResourceManager.Instance.AddPremium(premiumToAward, ResourceManager.Category.Leaderboard, "winner");
		}
		
		ScreenManager.Instance.CreateLeaderboardResultsRewardPopup(cashToAward,premiumToAward,awardList);
	}
	
	/// <summary>
	/// Sums the "cash" and "premium" entries across all awards, and an award missing a key adds
	/// nothing for it. For example, awards of {cash 100} and {cash 50, premium 5} give cash 150 and
	/// premium 5. The result always holds both keys, each zero for a null or empty list. Each
	/// award's metadata is parsed as JSON only for the debug log.
	/// </summary>
	public Dictionary<string, int> GetPendingRewards(List<TTWebServices.Awards.Award> awardList)
	{
		

		Dictionary<string, int> rewards = new Dictionary<string, int>();
		int cash = 0;
		int premium = 0;
		
		if(awardList != null && awardList.Count > 0)
		{
			foreach(TTWebServices.Awards.Award award in awardList)
			{
				LeaderboardMetaData lbMetaData = JsonConvert.DeserializeObject<LeaderboardMetaData>(award.metadata);
				Logger.Debug("Got award for season "+lbMetaData.periodId +" leaderboard type "+ lbMetaData.type);

				if(award.awards.ContainsKey("cash"))
					cash += (int) award.awards["cash"];
				if(award.awards.ContainsKey("premium"))
					premium += (int) award.awards["premium"];
			}
		}
		
		rewards.Add("cash", cash);
		rewards.Add("premium", premium);
		return rewards;
	}
	
	private void CacheNewExpirationTime()
	{
		LeaderboardInterface.GetLeaderboards(OnLeaderboardsReceived, true);
	}
	
	/// <summary>
	/// Only the Global board is read from each dictionary, so both dictionaries must contain that
	/// key.
	/// </summary>
	private void OnLeaderboardsReceived(Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> liveLeaderboards, Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> previousLeaderboards)
	{
		LeaderboardInterface.Leaderboard liveGlobal = liveLeaderboards[LeaderboardInterface.LeaderboardType.Global];
		LeaderboardInterface.Leaderboard previousGlobal = previousLeaderboards[LeaderboardInterface.LeaderboardType.Global];
		
		if(previousGlobal.entries.Count > 0 && !previousGlobal.prizesAwarded)
		{
			_inAwardsPurgatory = true;
		}
		else
		{
			_inAwardsPurgatory = false;
		}
		
		_expirationDate = liveGlobal.periodExpiration;
		PlayerPrefs.SetString(PlayerPrefKeys.CurrentLeaderboardExpirationDateTime, _expirationDate.ToString());
		Logger.Info("Caching off expiration date of leaderboard: " + _expirationDate.ToString(), "cyan");
		
		// Offsets from the live season's end: one reminder 24 HOUR before it, another 2 HOUR
		// before it, and a new-season notice 10 HOUR after it. With 30 HOUR left, the first fires
		// after 6 HOUR and the second after 28 HOUR. A reminder whose time has already passed is
		// skipped, but the new-season notice is always scheduled.
		TimeSpan timeSpan = _expirationDate - TTDateTime.Now;
		int secsToOneDayLeft = (int) timeSpan.TotalSeconds - (Helpers.SecondSpans.HOUR * 24);
		int secsToTwoHoursLeft = (int) timeSpan.TotalSeconds - (Helpers.SecondSpans.HOUR * 2);
		int secsToNewSeason = (int) timeSpan.TotalSeconds + (Helpers.SecondSpans.HOUR * 10);
		if(secsToOneDayLeft > 0)
			NotificationManager.Instance.ScheduleLocalNotif(secsToOneDayLeft,iLoc.T("localNotifStakesOneDay"),NotificationManager.NotifType.LEADERBOARD_EXPIRES_DAY,true,true,true);
		if(secsToTwoHoursLeft > 0)
			NotificationManager.Instance.ScheduleLocalNotif(secsToTwoHoursLeft,iLoc.T("localNotifStakesTwoHours"),NotificationManager.NotifType.LEADERBOARD_EXPIRES_SOON,true,true,true);
		NotificationManager.Instance.ScheduleLocalNotif(secsToNewSeason,iLoc.T("localNotifStakesNewSeason"),NotificationManager.NotifType.LEADERBOARD_NEW,true,true,true);		
	}
	
	/// <summary>
	/// Tiers by hours remaining: under 2 is Alert (error icon, dark red backing), under 8 is
	/// Warning (warning icon, dark yellow backing), and anything else is Normal (no icon, black
	/// backing, no pulse). Alert and Warning replace any running backing tween with one that, after
	/// a 3 s delay, fades alpha to 0 over 1.2 s and yo-yos forever.
	/// </summary>
	private void CheckCountdownStateUpdate()
	{
		if(_expireSpan.TotalHours < 2)
		{
			if(_countdownState != CountdownState.Alert)
			{
				_countdownState = CountdownState.Alert;
				CountdownNotif.gameObject.SetActive(true);
				CountdownNotif.spriteName = "v2_error";
				
				if(_backingTween != null)
					_backingTween.Kill();
				
				CountdownBacking.color = new Color(0.5f,0,0,0.5f);
				_backingTween = DOTween.ToAlpha(() => CountdownBacking.color, x => CountdownBacking.color = x, 0, 1.2f).SetEase(Ease.InSine).SetDelay(3).SetLoops(-1,LoopType.Yoyo);
			}
		}
		else if(_expireSpan.TotalHours < 8)
		{
			if(_countdownState != CountdownState.Warning)
			{
				_countdownState = CountdownState.Warning;
				CountdownNotif.gameObject.SetActive(true);
				CountdownNotif.spriteName = "v2_warning";
				
				if(_backingTween != null)
					_backingTween.Kill();
				
				CountdownBacking.color = new Color(0.4f,0.4f,0,0.4f);
				_backingTween = DOTween.ToAlpha(() => CountdownBacking.color, x => CountdownBacking.color = x, 0, 1.2f).SetEase(Ease.InSine).SetDelay(3).SetLoops(-1,LoopType.Yoyo);
			}
		}
		else
		{
			if(_countdownState != CountdownState.Normal)
			{
				_countdownState = CountdownState.Normal;
				CountdownNotif.gameObject.SetActive(false);
				
				if(_backingTween != null)
					_backingTween.Kill();
				
				CountdownBacking.color = new Color(0,0,0,0.5f);
			}
		}
	}
	
	/// <summary>
	/// Resets the sheen to x -82 at full alpha. After a 3 s delay it sweeps to x 130 in 1.2 s while
	/// fading out over 1.5 s. The move's OnComplete calls this method again, so the sweep repeats
	/// every 4.2 s. The old fade outlasts the move by 0.3 s, which is why it is killed on restart.
	/// </summary>
	private void DoSheenAnimation()
	{
		if(_sheenAlphaTween != null)
			_sheenAlphaTween.Kill();
		
		Sheen.transform.SetLocalPosX(-82);
		Sheen.alpha = 1;
		Sheen.transform.DOLocalMoveX(130,1.2f).SetEase(Ease.InExpo).OnComplete(DoSheenAnimation).SetDelay(3);
		_sheenAlphaTween = DOTween.ToAlpha(() => Sheen.color, x => Sheen.color = x, 0, 1.5f).SetEase(Ease.InExpo).SetDelay(3);
	}
	
	void Update()
	{
		//this Update increases the counter, and updates
		//the countdown label once per second
		if(!HasRewardsPending)
		{
			_elapsed += Time.deltaTime;
			//update time every second
			if (_elapsed > 1f)
			{
				_elapsed = 0;
				// _expirationDate is null until a cached value is parsed or the fetch returns, and
				// the label stays blank until then.
				if(_expirationDate != null)
				{
					if(_inAwardsPurgatory)
					{
						CountdownLabel.text = iLoc.T("FINALIZING");
					}
					else
					{
						_expireSpan = _expirationDate - TTDateTime.Now;
						// Once the deadline passes, the label reads FINALIZING.
						// CheckCountdownStateUpdate is not called in that case, so the visuals of
						// the last tier remain.
						if(_expireSpan.TotalSeconds > 0)
						{
							CountdownLabel.text = iLoc.T("expiresInTime", new iLocHash(new string[]{"time", UIUtils.GetLongerTimeStringFromSecs(_expireSpan.TotalSeconds) }));
							CheckCountdownStateUpdate();
						}
						else
						{
							CountdownLabel.text = iLoc.T("FINALIZING");
						}
					}
				}
				else
				{
					CountdownLabel.text = string.Empty;
				}
			}
		}
	}
	
}
