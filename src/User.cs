using System;
using System.Collections.Generic;
using PhotoFinish.Storage;
using UnityEngine;
using PhotoFinish;

/// <summary>
/// Each setter calls HandleUpdate before it stores the value, even when the value is unchanged,
/// which marks the persistent data dirty. ftuePhaseIndex, latestTargetedOfferTier and wagerAttempts
/// force a sync. State goes out through WriteRecord and comes back through ReadRecord.
/// </summary>
public class User : RecordWriter
{
	//////////////////////////////////////////
	// Members:
	//
	private string				_deviceId;				// The device identifier for this user.
	private string				_facebookId;			// The facebook id for this user.
	private int					_age;					// How old is the user?
	private string				_firstName;				// The first name (if provided) for social or marketting purposes
	private string				_lastName;				// The last name (if provided) for social or marketting purposes
	private string				_nickName;				// The name other users see in app.
	private string				_email;					// Email (if provided) for social or marketting purposes
	private string				_gender;				// Gender string from Facebook login.
	private uint				_cash;					// How much cash does the user have?
	private int					_premium;				// How much premium currency does the user have?
	private int					_energy;				// How much energy does the user have?
	private int					_xp;					// How much experience does the user have?
	private int					_totalCashPurchased;	// How much cash has the user purchased in total?
	private int					_totalPremiumPurchased;	// How much premium has the user purchased in total?
	private int					_highestIAPSpend;		// What is the highest purchase they made (in cents)?
	private int					_totalIAPSpend;			// How much total in app purchasing have they spent (in cents)?
	private TTDateTime			_installDate;			// First run date.
	private TTDateTime			_lastBonusDate;			// What is the date they last claimed from the free coin bank?
	private int					_totalMissions;			// Total missions the player has played.
	private string				_parseObjectId;			// Parse's unique object ID.
	private string				_ownedJockeyParts;		// The jockey parts owned, separated by space
	private string				_equippedJockeyParts;	// The jockey parts currently equipped, separated by space.
	private int					_ftuePhaseIndex;		// What FTUE does the player currently need to unlock?
	private bool				_gotFreeFacebookStuff; // Have they clicked the post to Facebook link?
	private bool				_learnedStartMechanic;	// Have the learned the tap-to-start mechanic during the FTUE?
	private bool				_learnedWhipMechanic;	// Have the learned the whip mechanic during the FTUE?
	private string				_rateVersion;			// The version the player was on when they clicked "Rate".
	private TTDateTime			_lastEnergyFill;		// When was the last time we awarded free energy?
	private float				_elapsedGameTime;		// What is the current game time elapsed for free energy? (this is reset once enough time has passed that energy is awarded)
	private bool				_firstTimeEnergyGrant;	// Have they been awarded their first energy top-off yet?
	private bool				_isFirstTimeEnergyBundleAvailable;	// have they purchased any energy bundles yet?
	private bool				_isFirstTimeOfferAvailable;	// Has the player signed in with Facebook for the first time? This gives them a special offer.
	private int					_latestTargetedOfferTier;	// This is the last targeted offer the player has seen.
	private TTDateTime			_cachedRaceEndTime;		// race deal end time
	private TTDateTime			_cachedRaceStartTime;	// race deal start time
	private float				_lastElapsedGameTimeSave;	// What is the current game time elapsed for free energy? (this is reset every 30 seconds is saved).
	private bool				_isNewUser;					// is this a brand new user?
	private float				_dynamicDifficultyFudge;	// modifies difficulty for the current user, based on performance.
	private int					_dailyBonusNotifIndex;		// keeps track of which notification message to show.
	private int					_raceCrowns;					// For the Championship
	private TTDateTime			_lastCrownBoxClaimDate;			// For the Championship
	private bool				_hasDeniedAndroidPermissions;	// If this user has previously declined android permissions
	private List<string>		_unlockedHorseTextures;
	private List<string>		_purchasedHorseTextures;
	private bool				_hasSeenChampionshipModeBootPopup;
	private int					_consecutiveDaysPlayed;
	private int					_adsWatchedToday;
	private string				_profilePicUrl;	// this is the profile pic url from Facebook. Profile pics may change so we need to check
	private int					_wagerAttempts;	// How many wager attempts has the player ever gone through?
	private int					_winStreak;	// How many wager races has the player won in a row?
	
	// this data is write-only.  These should not be accessible via cheats or hacks.
	private int					_prenatal; 				// Encrypted premium currency value.
	/// <summary>
	/// These hold Tickled copies of premium and cash. The cash and premium setters refresh them,
	/// and so does the constructor.
	/// </summary>
	private uint				_cascading; 			// Encrypted cash value.
	private List<string>		_usedCodes;				// Codes the player has redeemed.

	private int					_freeSpins;

	// -----------------------------------------

	//////////////////////////////////////////
	// Constructor:
	//
	public User()
	{
		_deviceId = "legacyUnused";
		_age = 0;
		_cash = 0;
		// New users start with 10 premium and 10 energy.
		_premium = 10;
		_energy = 10;
		_xp = 0;
		_totalCashPurchased = 0;
		_totalPremiumPurchased = 0;
		_highestIAPSpend = 0;
		_totalIAPSpend = 0;
		_installDate = TTDateTime.Now;
		_lastBonusDate = TTDateTime.Now;
		_totalMissions = 0;
		_ownedJockeyParts = string.Empty;
		_equippedJockeyParts = string.Empty;
		_ftuePhaseIndex = 0;
		_gotFreeFacebookStuff = false;
		_learnedStartMechanic = false;
		_learnedWhipMechanic = false;
		_lastEnergyFill = TTDateTime.Now;
		_elapsedGameTime = 0;
		_firstTimeEnergyGrant = false;
		_isFirstTimeOfferAvailable = true;
		_isFirstTimeEnergyBundleAvailable = true;
		_isNewUser = true;
		_hasDeniedAndroidPermissions = false;
		_latestTargetedOfferTier = 0;
		_dynamicDifficultyFudge = 0f;
		_dailyBonusNotifIndex = 0;
		_raceCrowns = 0;
		_lastCrownBoxClaimDate = TTDateTime.Yesterday;
		_unlockedHorseTextures = new List<string>();
		_purchasedHorseTextures = new List<string>();
		_consecutiveDaysPlayed = 0;
		_adsWatchedToday = 0;
		_profilePicUrl = string.Empty;
		_wagerAttempts = 0;
		
		// These must come after _premium and _cash are set, since the copies are derived from
		// them.
		_prenatal = Tickled(_premium);
		_cascading = Tickled(_cash);
		_usedCodes = new List<string>();
		
		_freeSpins = 1;
		
		

		// Okay we see that SkipFTUE has ever been set by this user.  Move them past the FTUE.
		if (PlayerPrefs.HasKey(PlayerPrefKeys.SkipFTUE))
			_ftuePhaseIndex = 1000;
	}
	// -----------------------------------------

	
	//////////////////////////////////////////
	// Properties:
	//
	public string deviceId
	{
		get
		{
			return _deviceId;
		}
		set
		{
			HandleUpdate();
			_deviceId = value;
		}
	}
	
	public string facebookId
	{
		get
		{
			return _facebookId;
		}
		set
		{
			HandleUpdate();
			_facebookId = value;
		}
	}
	
	public int age
	{
		get
		{
			return _age;
		}
		set
		{
			HandleUpdate();
			_age = value;
		}
	}
	
	public string firstName
	{
		get
		{
			return _firstName;
		}
		set
		{
			HandleUpdate();
			_firstName = value;
		}
	}
	
	public string lastName
	{
		get
		{
			return _lastName;
		}
		set
		{
			HandleUpdate();
			_lastName = value;
		}
	}
	
	// most of the time you will just be accessing the nickname of a user.
	// If no nickname is set, the first name and last initial are used.
	public string nickName
	{
		get 
		{
			// The order is: the stored nickname, then the first name plus last initial ("Ann Lee"
			// gives "Ann L"), then the first name alone. With no first name, a guest name is
			// generated through the setter, so it is kept, marked dirty, and returned again on
			// later reads.
			if (string.IsNullOrEmpty(_nickName))
			{
				if (!string.IsNullOrEmpty(_firstName))
				{
					if (!string.IsNullOrEmpty(_lastName))
						return string.Format ("{0} {1}", _firstName, _lastName.Substring(0, 1));
					else
						return _firstName;
				}
				else
				{
					// if we didn't do this in the UI, let's just generate a random guest name now.
					nickName = UIUtils.GenerateGuestUsername();
					return _nickName;
				}
			}
			else
			{
				return _nickName;
			}
		}
		set
		{
			HandleUpdate();
			_nickName = value;
		}
	}

	public string email
	{
		get
		{
			return _email;
		}
		set
		{
			HandleUpdate();
			_email = value;
		}
	}
	
	public string gender
	{
		get
		{
			return _gender;
		}
		set
		{
			HandleUpdate();
			_gender = value;
		}
	}
	
	public uint cash
	{
		get
		{
			return _cash;
		}
		set
		{
			HandleUpdate();
			_cash = value;
			// This goes through the cascading property, so HandleUpdate runs twice per cash
			// change.
			cascading =  Tickled(value);
		}
	}
	
	public int premium
	{
		get
		{
			return _premium;
		}
		set
		{
			HandleUpdate();
			_premium = value;
			// Same as cash: the premium change also dirties through prenatal.
			prenatal = Tickled(value);
		}
	}
	
	public int energy
	{
		get
		{
			return _energy;
		}
		set
		{
			HandleUpdate();
			_energy = value;
		}
	}
	
	public int xp
	{
		get
		{
			return _xp;
		}
		set
		{
			HandleUpdate();
			_xp = value;
		}
	}
	
	public int totalCashPurchased
	{
		get
		{
			return _totalCashPurchased;
		}
		set
		{
			HandleUpdate();
			_totalCashPurchased = value;
		}
	}
	
	public int totalPremiumPurchased
	{
		get
		{
			return _totalPremiumPurchased;
		}
		set
		{
			HandleUpdate();
			_totalPremiumPurchased = value;
		}
	}
	
	public int highestIAPSpend
	{
		get
		{
			return _highestIAPSpend;
		}
		set
		{
			HandleUpdate();
			_highestIAPSpend = value;
		}
	}
	
	public int totalIAPSpend
	{
		get
		{
			return _totalIAPSpend;
		}
		set
		{
			HandleUpdate();
			_totalIAPSpend = value;
		}
	}
	
	public TTDateTime installDate
	{
		get
		{
			return _installDate;
		}
		set
		{
			HandleUpdate();
			_installDate = value;
		}
	}
	
	public TTDateTime lastBonusDate
	{
		get
		{
			return _lastBonusDate;
		}
		set
		{
			HandleUpdate();
			_lastBonusDate = value;
		}
	}
	
	public int totalMissions
	{
		get
		{
			return _totalMissions;
		}
		set
		{
			HandleUpdate();
			_totalMissions = value;
		}
	}
	
	public string parseObjectId
	{
		get
		{
			return _parseObjectId;
		}
		set
		{
			HandleUpdate();
			_parseObjectId = value;
		}
	}
	
	public string ownedJockeyParts
	{
		get
		{
			return _ownedJockeyParts;
		}
		set
		{
			HandleUpdate();
			_ownedJockeyParts = value;
		}
	}

	public string equippedJockeyParts
	{
		get
		{
			return _equippedJockeyParts;
		}
		set
		{
			HandleUpdate();
			_equippedJockeyParts = value;
		}
	}
	
	public int ftuePhaseIndex
	{
		get
		{
			return _ftuePhaseIndex;
		}
		set
		{
			HandleUpdate(true);
			_ftuePhaseIndex = value;
		}
	}
	
	public bool gotFreeFacebookStuff
	{
		get
		{
			return _gotFreeFacebookStuff;
		}
		set
		{
			HandleUpdate();
			_gotFreeFacebookStuff = value;
		}
	}
	
	public bool learnedStartMechanic
	{
		get
		{
			return _learnedStartMechanic;
		}
		set
		{
			HandleUpdate();
			_learnedStartMechanic = value;
		}
	}

	public bool learnedWhipMechanic
	{
		get
		{
			return _learnedWhipMechanic;
		}
		set
		{
			HandleUpdate();
			_learnedWhipMechanic = value;
		}
	}
	
	public string rateVersion
	{
		get
		{
			return _rateVersion;
		}
		set
		{
			HandleUpdate();
			_rateVersion = value;
		}
	}
	
	public TTDateTime lastEnergyFill
	{
		get
		{
			return _lastEnergyFill;
		}
		set
		{
			HandleUpdate();
			_lastEnergyFill = value;
		}
	}
	
	public bool firstTimeEnergyGrant
	{
		get
		{
			return _firstTimeEnergyGrant;
		}
		set
		{
			HandleUpdate();
			_firstTimeEnergyGrant = value;
		}
	}

	public bool isFirstTimeEnergyBundleAvailable
	{
		get
		{
			return _isFirstTimeEnergyBundleAvailable;
		}
		set
		{
			HandleUpdate();
			_isFirstTimeEnergyBundleAvailable = value;
		}
	}

	public bool isFirstTimeOfferAvailable
	{
		get
		{
			return _isFirstTimeOfferAvailable;
		}
		set
		{
			HandleUpdate();
			_isFirstTimeOfferAvailable = value;
		}
	}

	public int latestTargetedOfferTier
	{
		get
		{
			return _latestTargetedOfferTier;
		}
		set
		{
			HandleUpdate(true);
			_latestTargetedOfferTier = value;
		}
	}

	public void RefreshSpecialRaceTime()
	{
		// Clearing both makes the next read of specialRaceOfferSecondsRemaining fetch the dates
		// again.
		_cachedRaceEndTime = null;
		_cachedRaceStartTime = null;
	}

	/// <summary>
	/// Returns -1 when the runtime is missing or not ready, before the start time, or once the end
	/// has passed. Otherwise it returns the seconds left, rounded to the nearest whole number by
	/// Convert.ToInt32, so 90.6 gives 91. The dates are cached on first use, and later runtime
	/// changes are ignored until RefreshSpecialRaceTime is called.
	/// </summary>
	public int specialRaceOfferSecondsRemaining
	{
		get
		{
			int val = -1;
			if (TTRuntime.Instance != null && TTRuntime.Instance.IsReady)
			{
				if (_cachedRaceStartTime == null)
				{
					TTDateTime startDate = new TTDateTime(2016, 12, 18);
					_cachedRaceStartTime = TTRuntime.Instance.GetRuntimeDateTime(TTRuntime.Instance.Variables.raceDealStartDate, startDate);
				}

				if (_cachedRaceEndTime == null)
				{
					TTDateTime defaultEndDate = new TTDateTime(2016, 12, 26);
					_cachedRaceEndTime = TTRuntime.Instance.GetRuntimeDateTime(TTRuntime.Instance.Variables.raceDealEndDate, defaultEndDate);
				}

				// Both checks are strict, so at the exact start instant the offer has not begun.
				bool raceOfferHasStarted = TTDateTime.Now > _cachedRaceStartTime;
				TimeSpan ts = _cachedRaceEndTime - TTDateTime.Now;

				if (ts.TotalSeconds > 0 && raceOfferHasStarted)
				{
					val = Convert.ToInt32(ts.TotalSeconds);
				}
			}
			
			return val;
		}
	}

	// for the special race offer, we want elapsed game time to stop counting if we know the special race offer is available. We don't want to take away play time from the user if the special offer preempts them from doing that.
	public float elapsedGameTime
	{
		get
		{
			return _elapsedGameTime;
		}
		set
		{
			// While the offer is running, every write is dropped, so elapsed time freezes.
			// Otherwise a save is flagged at most once per 30 seconds of stored time. The check
			// compares the value already held, not the incoming one. For example, with the last
			// save at 0 and 30.2 stored, the next set marks it dirty.
			if (specialRaceOfferSecondsRemaining < 0)
			{
				if (_elapsedGameTime - _lastElapsedGameTimeSave >= 30.0f)
				{
					_lastElapsedGameTimeSave = _elapsedGameTime;
					HandleUpdate();
				}

				_elapsedGameTime = value;
			}
		}
	}



	public bool isNewUser
	{
		get
		{
			return _isNewUser;
		}
		set
		{
			HandleUpdate();
			_isNewUser = value;
		}
	}

	public float dynamicDifficultyFudge
	{
		get
		{
			return _dynamicDifficultyFudge;
		}
		set
		{
			HandleUpdate();
			_dynamicDifficultyFudge = value;
		}
	}
	
	public int dailyBonusNotifIndex
	{
		get
		{
			return _dailyBonusNotifIndex;
		}
		set
		{
			HandleUpdate();
			_dailyBonusNotifIndex = value;
		}
	}

	public int raceCrowns
	{
		get
		{
			return _raceCrowns;
		}
		set
		{
			HandleUpdate();
			_raceCrowns = value;
		}
	}
	
	public TTDateTime lastCrownBoxClaimDate
	{
		get
		{
			return _lastCrownBoxClaimDate;
		}
		set
		{
			HandleUpdate();
			_lastCrownBoxClaimDate = value;
		}
	}

	public bool hasDeniedAndroidPermissions
	{
		get
		{
			return _hasDeniedAndroidPermissions;
		}
		set
		{
			HandleUpdate();
			_hasDeniedAndroidPermissions = value;
		}
	}

	public void AddUnlockedHorseTexture(string texName)
	{
		// Duplicates are ignored and don't mark the data dirty.
		if (!_unlockedHorseTextures.Contains(texName))
		{
			_unlockedHorseTextures.Add(texName);
			HandleUpdate();
		}
	}

	/// <summary>
	/// This returns the live list. Adding to it directly skips the duplicate check and
	/// HandleUpdate.
	/// </summary>
	public List<string> unlockedHorseTextures
	{
		get
		{
			return _unlockedHorseTextures;
		}
	}

	public void AddPurchasedHorseTexture(string texName)
	{
		if (!_purchasedHorseTextures.Contains(texName))
		{
			_purchasedHorseTextures.Add(texName);
			HandleUpdate();
		}
	}

	public List<string> purchasedHorseTextures
	{
		get
		{
			return _purchasedHorseTextures;
		}
	}

	public bool hasSeenChampionshipModeBootPopup
	{
		get
		{
			return _hasSeenChampionshipModeBootPopup;
		}
		set
		{
			HandleUpdate();
			_hasSeenChampionshipModeBootPopup = value;
		}
	}

	public int consecutiveDaysPlayed
	{
		get
		{
			return _consecutiveDaysPlayed;
		}
		set
		{
			HandleUpdate();
			_consecutiveDaysPlayed = value;
		}
	}

	public int adsWatchedToday
	{
		get
		{
			return _adsWatchedToday;
		}
		set
		{
			HandleUpdate();
			_adsWatchedToday = value;
		}
	}

	public string profilePicUrl
	{
		get
		{
			return _profilePicUrl;
		}
		set
		{
			HandleUpdate();
			_profilePicUrl = value;
		}
	}

	public int wagerAttempts
	{
		get
		{
			return _wagerAttempts;
		}
		set
		{
			HandleUpdate(true);
			_wagerAttempts = value;
		}
	}

	public int winStreak
	{
		get
		{
			return _winStreak;
		}
		set
		{
			HandleUpdate();
			_winStreak = value;
		}
	}

	//////////////////////////////////////
	/// ANTI-CHEAT / WRITE-ONLY DATA : ///
	//////////////////////////////////////
	public int prenatal
	{
		get
		{
			return _prenatal;
		}
		set
		{
			HandleUpdate();
			_prenatal = value;
		}
	}
	
	public uint cascading
	{
		get
		{
			return _cascading;
		}
		set
		{
			HandleUpdate();
			_cascading = value;
		}
	}
	
	public void AddCode(string code)
	{
		// Each code is recorded once. Repeats don't mark the data dirty.
		if (!_usedCodes.Contains(code))
		{
			_usedCodes.Add(code);
			HandleUpdate();
		}
	}

	public List<string> usedCodes
	{
		get
		{
			return _usedCodes;
		}
	}

	public int freeSpins
	{
		get
		{
			return _freeSpins;
		}
		set
		{
			HandleUpdate();
			_freeSpins = value;
		}
	}
	//////////////////////////////////////
	//////////////////////////////////////
	//////////////////////////////////////

	// -----------------------------------------

	
	public void WriteRecord(MainRecord mainRecord)
	{
		UserRecord userRecord = new UserRecord();
		userRecord.deviceId = _deviceId;
		userRecord.facebookId = _facebookId;
		userRecord.age = _age;
		userRecord.firstName = _firstName;
		userRecord.lastName = _lastName;
		userRecord.nickName = _nickName;
		userRecord.email = _email;
		userRecord.gender = _gender;
		userRecord.cash = _cash;
		userRecord.premium = _premium;
		userRecord.energy = _energy;
		userRecord.xp = _xp;
		userRecord.totalCashPurchased = _totalCashPurchased;
		userRecord.totalPremiumPurchased = _totalPremiumPurchased;
		userRecord.highestIAPSpend = _highestIAPSpend;
		userRecord.totalIAPSpend = _totalIAPSpend;
		userRecord.installDate = RecordUtils.Serialize(_installDate);
		userRecord.lastBonusDate = RecordUtils.Serialize(_lastBonusDate);
		userRecord.totalMissions = _totalMissions;
		userRecord.parseObjectId = _parseObjectId;
		userRecord.ownedJockeyParts = _ownedJockeyParts;
		userRecord.equippedJockeyParts = _equippedJockeyParts;
		userRecord.ftuePhaseIndex = _ftuePhaseIndex;
		userRecord.gotFreeFacebookStuff = _gotFreeFacebookStuff;
		userRecord.learnedStartMechanic = _learnedStartMechanic;
		userRecord.learnedWhipMechanic = _learnedWhipMechanic;
		userRecord.rateVersion = _rateVersion;
		userRecord.lastEnergyFill = RecordUtils.Serialize(_lastEnergyFill);
		userRecord.elapsedGameTime = _elapsedGameTime;
		userRecord.firstTimeEnergyGrant = _firstTimeEnergyGrant;
		userRecord.isFirstTimeOfferAvailable = _isFirstTimeOfferAvailable;
		userRecord.isFirstTimeEnergyBundleAvailable = _isFirstTimeEnergyBundleAvailable;
		userRecord.isNewUser = _isNewUser;
		userRecord.hasDeniedAndroidPermissions = _hasDeniedAndroidPermissions;
		userRecord.latestTargetedOfferTier = _latestTargetedOfferTier;
		userRecord.dynamicDifficultyFudge = _dynamicDifficultyFudge;
		userRecord.dailyBonusNotifIndex = _dailyBonusNotifIndex;
		userRecord.raceCrowns = _raceCrowns;
		userRecord.lastCrownBoxClaimDate = RecordUtils.Serialize(_lastCrownBoxClaimDate);
		userRecord.purchasedHorseTextures = _purchasedHorseTextures;
		userRecord.unlockedHorseTextures = _unlockedHorseTextures;
		userRecord.hasSeenChampionshipModeBootPopup = _hasSeenChampionshipModeBootPopup;
		userRecord.consecutiveDaysPlayed = _consecutiveDaysPlayed;
		userRecord.adsWatchedToday = _adsWatchedToday;
		userRecord.wagerAttempts = _wagerAttempts;
		userRecord.winStreak = _winStreak;
		userRecord.profilePicUrl = _profilePicUrl;
		
		userRecord.prenatal = _prenatal;
		userRecord.cascading = _cascading;
		userRecord.usedCodes = _usedCodes;
		
		userRecord.freeSpins = _freeSpins;
		
		// This replaces any user record already on mainRecord.
		mainRecord.user = userRecord;
	}
	
	
	/// <summary>
	/// A null user record leaves every field as it is. The string fields assigned directly take
	/// whatever the record holds, null included. The other fields keep their current value when
	/// GetValueOrDefault finds none.
	/// </summary>
	public void ReadRecord(MainRecord mainRecord)
	{
		var userRecord = mainRecord.user;
		if (userRecord == null)
			return;
		
		_deviceId = RecordUtils.GetValueOrDefault(userRecord.deviceId, _deviceId);
		_facebookId = userRecord.facebookId;
		_age = RecordUtils.GetValueOrDefault(userRecord.age, _age);
		_firstName = userRecord.firstName;
		_lastName = userRecord.lastName;
		_nickName = userRecord.nickName;
		_email = userRecord.email;
		_gender = userRecord.gender;
		_cash = RecordUtils.GetValueOrDefault(userRecord.cash, _cash);
		_premium = RecordUtils.GetValueOrDefault(userRecord.premium, _premium);
		_energy = RecordUtils.GetValueOrDefault(userRecord.energy, _energy);
		_xp = RecordUtils.GetValueOrDefault(userRecord.xp, _xp);
		_totalCashPurchased = RecordUtils.GetValueOrDefault(userRecord.totalCashPurchased, _totalCashPurchased);
		_totalPremiumPurchased = RecordUtils.GetValueOrDefault(userRecord.totalPremiumPurchased, _totalPremiumPurchased);
		_highestIAPSpend = RecordUtils.GetValueOrDefault(userRecord.highestIAPSpend, _highestIAPSpend);
		_totalIAPSpend = RecordUtils.GetValueOrDefault(userRecord.totalIAPSpend, _totalIAPSpend);
		_installDate = RecordUtils.GetValueOrDefault(userRecord.installDate, _installDate);
		_lastBonusDate = RecordUtils.GetValueOrDefault(userRecord.lastBonusDate, _lastBonusDate);
		_totalMissions = RecordUtils.GetValueOrDefault(userRecord.totalMissions, _totalMissions);
		_parseObjectId = userRecord.parseObjectId;
		_ownedJockeyParts = RecordUtils.GetValueOrDefault(userRecord.ownedJockeyParts, _ownedJockeyParts);
		_equippedJockeyParts = RecordUtils.GetValueOrDefault(userRecord.equippedJockeyParts, _equippedJockeyParts);
		_ftuePhaseIndex = RecordUtils.GetValueOrDefault(userRecord.ftuePhaseIndex, _ftuePhaseIndex);
		_gotFreeFacebookStuff = RecordUtils.GetValueOrDefault(userRecord.gotFreeFacebookStuff, _gotFreeFacebookStuff);
		_learnedStartMechanic = RecordUtils.GetValueOrDefault(userRecord.learnedStartMechanic, _learnedStartMechanic);
		_learnedWhipMechanic = RecordUtils.GetValueOrDefault(userRecord.learnedWhipMechanic, _learnedWhipMechanic);
		_rateVersion = userRecord.rateVersion;
		_lastEnergyFill = RecordUtils.GetValueOrDefault(userRecord.lastEnergyFill, _lastEnergyFill);
		// _lastElapsedGameTimeSave is not restored, so the first elapsedGameTime set after loading
		// 30 or more flags a save.
		_elapsedGameTime = RecordUtils.GetValueOrDefault(userRecord.elapsedGameTime, _elapsedGameTime);
		_firstTimeEnergyGrant = RecordUtils.GetValueOrDefault(userRecord.firstTimeEnergyGrant, _firstTimeEnergyGrant);
		_isFirstTimeOfferAvailable = RecordUtils.GetValueOrDefault(userRecord.isFirstTimeOfferAvailable, _isFirstTimeOfferAvailable);
		_isFirstTimeEnergyBundleAvailable = RecordUtils.GetValueOrDefault(userRecord.isFirstTimeEnergyBundleAvailable, _isFirstTimeEnergyBundleAvailable);
		_latestTargetedOfferTier = RecordUtils.GetValueOrDefault(userRecord.latestTargetedOfferTier, _latestTargetedOfferTier);
		_isNewUser = RecordUtils.GetValueOrDefault(userRecord.isNewUser, _isNewUser);
		_hasDeniedAndroidPermissions = RecordUtils.GetValueOrDefault(userRecord.hasDeniedAndroidPermissions, _hasDeniedAndroidPermissions);
		_dynamicDifficultyFudge = RecordUtils.GetValueOrDefault(userRecord.dynamicDifficultyFudge, _dynamicDifficultyFudge);
		_dailyBonusNotifIndex = RecordUtils.GetValueOrDefault(userRecord.dailyBonusNotifIndex, _dailyBonusNotifIndex);
		_raceCrowns = RecordUtils.GetValueOrDefault(userRecord.raceCrowns, _raceCrowns);
		_lastCrownBoxClaimDate = RecordUtils.GetValueOrDefault(userRecord.lastCrownBoxClaimDate, _lastCrownBoxClaimDate);
		_hasSeenChampionshipModeBootPopup = RecordUtils.GetValueOrDefault(userRecord.hasSeenChampionshipModeBootPopup, _hasSeenChampionshipModeBootPopup);
		_consecutiveDaysPlayed = RecordUtils.GetValueOrDefault(userRecord.consecutiveDaysPlayed, _consecutiveDaysPlayed);
		_adsWatchedToday = RecordUtils.GetValueOrDefault(userRecord.adsWatchedToday, _adsWatchedToday);
		_wagerAttempts = RecordUtils.GetValueOrDefault(userRecord.wagerAttempts, _wagerAttempts);
		_winStreak = RecordUtils.GetValueOrDefault(userRecord.winStreak, _winStreak);
		_profilePicUrl = userRecord.profilePicUrl;
		
		// Loaded as stored, not recomputed from cash or premium.
		_prenatal = RecordUtils.GetValueOrDefault(userRecord.prenatal, _prenatal);
		_cascading = RecordUtils.GetValueOrDefault(userRecord.cascading, _cascading);
		
		_freeSpins = RecordUtils.GetValueOrDefault(userRecord.freeSpins, _freeSpins);
		
		// The lists are rebuilt from scratch, so in-memory entries are dropped. Saved duplicates
		// collapse to their first occurrence, and order is kept.
		_purchasedHorseTextures = new List<string>();
		_unlockedHorseTextures = new List<string>();
		_usedCodes = new List<string>();
		
		if (userRecord.unlockedHorseTextures != null)
		{
			foreach (var tex in userRecord.unlockedHorseTextures)
			{
				if (!_unlockedHorseTextures.Contains(tex))
				{
					_unlockedHorseTextures.Add(tex);
				}
			}
		}
		
		if (userRecord.purchasedHorseTextures != null)
		{
			foreach (var tex in userRecord.purchasedHorseTextures)
			{
				if (!_purchasedHorseTextures.Contains(tex))
				{
					_purchasedHorseTextures.Add(tex);
				}
			}
		}
		
		if (userRecord.usedCodes != null)
		{
			foreach (string code in userRecord.usedCodes)
			{
				if (!_usedCodes.Contains(code))
				{
					_usedCodes.Add(code);
				}
			}
		}
	}
	
	
	// We want to sync, to make sure we get everything save, if asked.
	void HandleUpdate(bool forceSync = false)
	{
		// forceSync is passed straight through. Setters call this before the field changes.
		PersistentData.SetDirty(forceSync);
	}
	
	int Tickled(int a)
	{
		return Tickle.TickleIt(a);
	}
	
	uint Tickled(uint a)
	{
		// In an unchecked context the cast keeps the bits, so cash above int.MaxValue goes through
		// TickleIt as a negative int and comes back as uint.
		return (uint)Tickled((int)a);
	}
}
