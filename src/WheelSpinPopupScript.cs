/*
 * Runs the prize-wheel screen. Awake loads and initializes the wheel prefab and hides the
 * background and 3D cameras. OnDestroy brings back the music and camera and destroys the wheel. A
 * tap spends the free spin if one is left. Otherwise it asks ResourceManager to buy the spin store
 * item and spins once the purchase succeeds. The wheel's reward is multiplied by a loyalty factor
 * based on consecutive days played and shown across seven day slots. On collect it is paid with
 * doober animations, and then Initialize prepares the screen for a premium spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class WheelSpinPopupScript : MonoBehaviour {

	private GameObject _wheelPrefab;
	private PrizeWheelManager _prizeWheelManager;

	public UILabel NumFreeSpinsLabel;
	public UILabel TimeRemainLabel;
	public UILabel FinalRewardLabel;
	public UISprite FinalRewardIcon;
	public UILabel OriginalRewardAmount;
	public UILabel OriginalLoyaltyAmount;

	public Transform PrizeContainer;
	public Transform TapToSpinContainer;
	public Transform GoldTapToSpinContainer;

	public GameObject CloseButton;
	public GameObject Doober;

	//Progressive components
	[Header("Progressive components")]
	public DailyBonusDayComponent DayOneComponent;
	public UILabel NextBonusLabel;
	private DailyBonusDayComponent[] _dailyBonusComponents;

	/// <summary>
	/// _inputLocked blocks OnScreenClicked during a spin, a purchase request or the reward display.
	/// A declined or failed purchase, or the end of the premium rotation, clears it.
	/// _hasDoneFreeSpin decides between the free spin and the purchase path.
	/// </summary>
	private bool _inputLocked;
	private bool _hasDoneFreeSpin;
	private TTStoreItem _spinItem;
	private CollectibleReward _reward;
	private float _actualReward;

	private List<DooberLarge> _dooberList;
	private float _elapsed;

	/// <summary>
	/// This stops the collect button from paying the same reward twice. Initialize clears it for
	/// the next spin.
	/// </summary>
	private bool _rewardCollectedInputLock;

	void Awake()
	{
		ScreenManager.Instance.SetBackgroundVisibility(false);

		AudioManager.instance.StopBackgroundMusic();
		HUDScript.Instance.ShowHUD();
		HUDScript.Instance.DisableBackButton();

		// The wheel is a separate object created here and destroyed in OnDestroy.
		_wheelPrefab = Instantiate(Resources.Load("Prefabs/PrizeWheelPrefab")) as GameObject;

		if(_wheelPrefab != null)
		{
			_prizeWheelManager = _wheelPrefab.GetComponent<PrizeWheelManager>();
			_prizeWheelManager.Initialize();
			_spinItem = TTStoreItemManager.Instance.GetFirstStoreItemByTag(TTStoreItemTag.spin);
			BarnHelpers.Instance.Disable3dCameras();
		}
		else 
		{
			Logger.Error("Error instantiating prize wheel, aborting");
		}
		
		PrizeContainer.gameObject.SetActive(false);

		TapToSpinContainer.gameObject.SetActive(true);
		GoldTapToSpinContainer.gameObject.SetActive(false);

		NumFreeSpinsLabel.text = UserDataManager.Instance.userData.freeSpins.ToString();
		// With no free spins left, taps go straight to the purchase path.
		if (UserDataManager.Instance.userData.freeSpins < 1)
 		{
			_hasDoneFreeSpin = true;
		}

		Initialize();
	}

	private void Initialize()
	{
		PrizeContainer.gameObject.SetActive(false);
		_rewardCollectedInputLock = false;

		//Start the premium spin if needed
		if(UserDataManager.Instance.userData.freeSpins == 0)
		{
			_inputLocked = true;
			CloseButton.SetActive(false);
			TapToSpinContainer.gameObject.SetActive(false);
			_prizeWheelManager.SetIsSpinPremium(true);

			_prizeWheelManager.RotateToPremium( () =>
			                                   {
				_hasDoneFreeSpin = true;
				GoldTapToSpinContainer.gameObject.SetActive(true);
				_inputLocked = false;
				CloseButton.SetActive(true);
			},
			3f);
		}
	}

	void OnDestroy()
	{
		if( AudioManager.instance != null )
		{
			AudioManager.instance.PlayBackgroundMusic();
		}

		if( BarnHelpers.Instance != null )
		{
			BarnHelpers.Instance.EnableLastCamera();
		}

		if(_wheelPrefab != null )
		{
			Destroy(_wheelPrefab);
		}
	}

	private void Update()
	{
		_elapsed += Time.deltaTime;
		// The countdown refreshes about once a second rather than every frame. Any time past 1 s
		// is dropped when _elapsed resets.
		if(_elapsed > 1f)
		{
			_elapsed = 0;
			TimeTilFreeSpinLabelUpdate();
		}
	}

	private void TimeTilFreeSpinLabelUpdate()
	{
		// The next free spin is due 23 hours after lastBonusDate. For example, a bonus 20 hours
		// ago shows 3 hours left, and a deadline in the past clears the label.
		TimeSpan diff = (UserDataManager.Instance.userData.lastBonusDate).AddHours(23d) - TTDateTime.Now;
		
		if (diff.TotalSeconds < 0) 
		{
			TimeRemainLabel.text = string.Empty;
		}
		else
		{
			TimeRemainLabel.text = UIUtils.GetLongerTimeStringFromSecs(diff.TotalSeconds);
		}
	}

	#region Start wheel spin
	public void OnScreenClicked()
	{
		// Only spin again if we already got a reward
		if(!_inputLocked)
		{
			// The free spin is used up on the tap itself by setting freeSpins to 0 before the
			// wheel even starts.
			if( !_hasDoneFreeSpin )
			{
				UIUtils.PunchScale(NumFreeSpinsLabel.gameObject);
				NumFreeSpinsLabel.text = "0";
				UserDataManager.Instance.userData.freeSpins = 0;
				StartWheelSpin();
			}
			else 
			{
				// Input stays locked until OnDeclinePurchase or OnPurchaseFinished runs. On
				// success it stays locked through the spin.
				_inputLocked = true;

				// Register the callback
				ResourceManager.OnPurchaseFinished += OnPurchaseFinished;
				// Request a purchase
				ResourceManager.Instance.ConfirmPurchase(_spinItem, OnDeclinePurchase);
			}
		}
	}

	private void OnDeclinePurchase()
	{
		_inputLocked = false;
	}

	private void OnPurchaseFinished(TTStoreItem item, bool wasSuccess)
	{
		// The handler unsubscribes first so that it runs once per request. A finished purchase of
		// a different item, or a failed one, only unlocks input.
		ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;

		if( wasSuccess && item == _spinItem )
		{
			StartWheelSpin();
		}
		else 
		{
			_inputLocked = false;
		}
	}

	public void OnCollectRewardsClicked(GameObject btn)
	{
		if( !_rewardCollectedInputLock)
		{
			_rewardCollectedInputLock = true;
			CurrencyRewardIcon.RewardType type = CurrencyRewardIcon.RewardType.HORSEBUCKS;
			// The payout rounds up, the same as the label. For example, an amount of 333 with a
			// 1.5x multiplier gives 499.5, which is paid as 500.
			if ( _reward.Item.ItemType == CollectibleType.Standard ) 
			{
				ResourceManager.Instance.AddCash( Mathf.CeilToInt(_actualReward), ResourceManager.Category.DailyBonus);
				type = CurrencyRewardIcon.RewardType.HORSEBUCKS;
			}
			else if (_reward.Item.ItemType == CollectibleType.Premium ) 
			{
				ResourceManager.Instance.AddPremium( Mathf.CeilToInt(_actualReward), ResourceManager.Category.DailyBonus);
				type = CurrencyRewardIcon.RewardType.HORSESHOES;
			}
			else
			{
				// Other item types pay nothing here. With no doobers created for them, the button
				// punch still leads to Initialize.
				Logger.Warning("HAVEN'T IMPLEMENTED SEASONAL CURRENCY YET!");
			}
			HUDScript.Instance.DoHUDUpdate();

			foreach(DooberLarge doob in _dooberList)
			{
				doob.Animate(type);
			}

			// WaitForDoobers is started by name once the button punch ends. It waits 1 s and then
			// calls Initialize to reset the screen.
			UIUtils.PunchScale(btn, new Vector3(0.15f, 0.15f, 0.15f), 0.3f, ()=>
				 { StartCoroutine("WaitForDoobers"); } );

		}
	}

	private IEnumerator WaitForDoobers() 
	{
		yield return new WaitForSeconds(1f);
		Initialize();
	}
	#endregion

	public void OnCloseClicked()
	{
		AudioManager.instance.PlayButtonSound();

		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU, "TWEEN_NONE", true);
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		CameraFade.StartAlphaFade(Color.black, false, 1f);
	}

	private void StartWheelSpin()
	{
		GoldTapToSpinContainer.gameObject.SetActive(false);
		TapToSpinContainer.gameObject.SetActive(false);
		PrizeContainer.gameObject.SetActive(false);
		CloseButton.SetActive(false);
		
		_inputLocked = true;

		// The wheel calls OnWheelSpinDone with the reward when it stops.
		_prizeWheelManager.SpinTheWheel(OnWheelSpinDone);
	}

	private void OnWheelSpinDone(CollectibleReward reward)
	{
		// Save the reward
		_reward = reward;
		_dooberList = new List<DooberLarge>();
		// Input stays locked while the prize panel is up, so only the collect button moves things
		// on.
		_inputLocked = true;
		ShowWheelSpinCompleteContainer();
	}

	#region Reward container
	private void ShowWheelSpinCompleteContainer()
	{
		PrizeContainer.gameObject.SetActive(true);
		UIUtils.PunchScale( PrizeContainer.gameObject );

		if(_dailyBonusComponents == null)
		{
			// The seven day slots are built only once, by cloning DayOneComponent six times under
			// the same parent, and are then reused on later spins.
			_dailyBonusComponents = new DailyBonusDayComponent[7];
			
			_dailyBonusComponents[0] = DayOneComponent;
			for(int i = 1; i <= 6; i++)
			{
				GameObject dayObject = Instantiate(DayOneComponent.gameObject);
				dayObject.transform.SetParent(DayOneComponent.transform.parent);
				dayObject.transform.ResetToZero();
				dayObject.SetActive(false);
				_dailyBonusComponents[i] = dayObject.GetComponent<DailyBonusDayComponent>();
			}
		}
		
		int numDaysPlayedConsecutive = UserDataManager.Instance.userData.consecutiveDaysPlayed;
		// numLoops counts the 7-day cycles completed before today: days 1 to 7 give 0, day 8 gives
		// 1 and day 15 gives 2.
		int numLoops = (numDaysPlayedConsecutive - 1) / 7;
		
		//Setup each slot
		if(_dailyBonusComponents != null)
		{
			float START_POS = -380f;
			// OFFSET is 90, which is -380 minus -470. Slot i therefore slides to -380 + 90·(i-1),
			// so slot 1 lands at -380 and slot 7 at 160.
			float OFFSET = START_POS - -470f;
			
			for( int i = 1; i <= 7; i++)
			{
				DailyBonusDayComponent dayC = _dailyBonusComponents[i-1];
				
				dayC.transform.ResetToZero();
				dayC.transform.SetLocalPosX(START_POS);
				// Each slot is activated so Initialize can run on it, then hidden again until its
				// slide starts i/25 s later (0.28 s for slot 7).
				dayC.gameObject.SetActive(true);
				dayC.Initialize(i, numLoops);
				dayC.gameObject.SetActive(false);
				
				dayC.transform.DOLocalMoveX(START_POS + (OFFSET * (i-1)), 0.1f, false).SetDelay(i/25f).OnStart( () => { dayC.gameObject.SetActive(true); } );
			}
		}
		
		//Set Multiplier
		float nextMultiplier = TTUtils.MapRange(numLoops + 2, 1f, 61f, 1f, 3f);
		nextMultiplier = TTUtils.Round(nextMultiplier, 2);
		
		float curMultiplier = TTUtils.MapRange(numLoops + 1f, 1f, 61f, 1f, 3f);
		curMultiplier = TTUtils.Round(curMultiplier,2);
		
		NextBonusLabel.text = nextMultiplier.ToString("N2") + "x";
		
		OriginalRewardAmount.text = _reward.Amount.ToString("#,0");
		// On a day that completes a cycle (day 7, 14 and so on), the next cycle's multiplier is
		// already applied and its label wobbles in an endless yoyo loop.
		if (numDaysPlayedConsecutive > 1 && numDaysPlayedConsecutive % 7 == 0)
		{
			NextBonusLabel.transform.DOLocalRotate(new Vector3(0f, 0f, 5f),0.3f).SetLoops(-1, LoopType.Yoyo);
			OriginalLoyaltyAmount.text = nextMultiplier.ToString("N2") + "x";
			_actualReward = _reward.Amount * nextMultiplier;
		}
		else 
		{
			OriginalLoyaltyAmount.text = curMultiplier.ToString("N2") + "x";
			_actualReward = _reward.Amount * curMultiplier;
		}

		// The displayed and paid amounts round up. CreateDoobers gets the truncated amount, which
		// only affects how many doobers appear.
		FinalRewardLabel.text = Mathf.CeilToInt(_actualReward).ToString("#,0");
		if(_reward.Item.ItemType == CollectibleType.Standard)
		{
			FinalRewardIcon.spriteName = "Cash02";
			CreateDoobers(CurrencyRewardIcon.RewardType.HORSEBUCKS, (int)_actualReward);				
		}
		else if(_reward.Item.ItemType == CollectibleType.Premium)
		{
			FinalRewardIcon.spriteName = "Gold02";
			CreateDoobers(CurrencyRewardIcon.RewardType.HORSESHOES, (int)_actualReward);
		}
		else 
		{
			FinalRewardIcon.spriteName = _reward.Item.SpriteName;
		}
	}

	private void CreateDoobers(CurrencyRewardIcon.RewardType type, int amount)
	{
		int numDoobers = 1;
		// Cash over 500,000 gives 16 doobers, over 100,000 gives 8, and anything else 4. Premium
		// over 10 gives 16, over 5 gives 8, and anything else 4. Bundles give 10 and any other
		// type gives 1.
		if (type == CurrencyRewardIcon.RewardType.HORSEBUCKS) 
		{
			if (amount > 500000) 
			{
				numDoobers = 16;
			}
			else if (amount > 100000) 
			{
				numDoobers = 8;
			}
			else
			{
				numDoobers = 4;
			}
		} 
		else if (type == CurrencyRewardIcon.RewardType.HORSESHOES) 
		{
			if (amount > 10) 
			{
				numDoobers = 16;
			}
			else if (amount > 5) 
			{
				numDoobers = 8;
			}
			else
			{
				numDoobers = 4;
			}
		} 
		else if (type == CurrencyRewardIcon.RewardType.BUNDLE) 
		{
			numDoobers = 10;
		}

		for (int i = 0; i < numDoobers; i++) 
		{
			// Each clone starts at the template's world position and is re-parented under this
			// popup with unit scale. It is kept so that OnCollectRewardsClicked can animate it.
			GameObject doob = Instantiate(this.Doober, this.Doober.transform.position, Quaternion.identity);
			if (transform != null) 
			{
				doob.transform.SetParent(this.transform);
			}
			doob.transform.localScale = Vector3.one;
			_dooberList.Add(doob.GetComponent<DooberLarge>());
		}
	}

	#endregion
}
