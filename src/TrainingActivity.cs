/*
 * One training activity built from a tilde-delimited config line, with the states Unlocked,
 * Locked, InProgress and Complete. Start sets a completion time from the configured duration.
 * Complete rolls a reward total and spreads it over the current foal's four attributes without
 * passing their maxima. Unlock clears the rewards and the date. Every assignment through the state
 * or completion-date property marks persistent data dirty.
 */
using System;
using UnityEngine;
using PhotoFinish.Storage;

public class TrainingActivity
{
	public enum State
	{
		Unlocked,
		Locked,
		InProgress,
		Complete
	}


	public string TrainingId;
	public string TrainingLocTitle;
	public int TrainingTimeSecs;
	public int TrainingCostCash;
	public int TrainingCostPremium;
	/// <summary>
	/// Base number of attribute points, shifted by -1, 0 or +1 at completion.
	/// </summary>
	public int TrainingRewardTotal;

	public MysteryBox Reward;
	public float[] TrainingRewards;


	
	private State _state;
	public State TrainingState
	{
		get { return _state; }
		set 
		{
			_state = value;
			PersistentData.SetDirty(false);
		}
	}
	
	private TTDateTime _completionDate;
	public TTDateTime CompletionDate
	{
		get { return _completionDate; }
		set 
		{
			_completionDate = value;
			PersistentData.SetDirty(false);
		}
	}
	
	public TimeSpan TimeUntilCompletion
	{
		// Becomes zero or negative once the completion date is reached, which is when TimeIsUp
		// turns true.
		get { return CompletionDate - TTDateTime.Now; }
	}

	public bool TimeIsUp
	{
		get { return TimeUntilCompletion.TotalSeconds <= 0; }
	}


	public TrainingActivity()
	{
	}


	public void Initialize(string config)
	{
		// Fields: 0 id, 1 title key, 2 duration in seconds, 3 reward total, 4 cash cost, 5 premium
		// cost. Fewer than six fields throws. SafeInt is given 0 or -1 as its fallback value.
		string[] details = config.Split('~');

		TrainingId = details[0];
		TrainingLocTitle = details[1];
		TrainingTimeSecs = Helpers.SafeInt(details[2], 0);
		TrainingRewardTotal = Helpers.SafeInt(details[3], 0);
		// The reward total also serves as the mystery box's class index.
		Reward = GenerateMysteryBoxFromClassIndex( Helpers.SafeInt(details[3], 0) );
		TrainingCostCash = Helpers.SafeInt(details[4], -1);
		TrainingCostPremium = Helpers.SafeInt(details[5], -1);

		// Backing fields are set directly, so initializing does not mark persistent data dirty.
		_state = State.Unlocked;
		_completionDate = null;
		TrainingRewards = null;
	}

	public void Start()
	{
		CompletionDate = TTDateTime.Now.AddSeconds( TrainingTimeSecs );
		TrainingState = State.InProgress;
	}

	public void Complete()
	{
		TrainingState = State.Complete;

		// determine our random spread modifier
		int spreadBias = UnityEngine.Random.Range(-1, 2);
		int correctedTrainingRewardTotal = Math.Max(0, TrainingRewardTotal + spreadBias);

		TrainingRewards = DistributeTrainingRewardsFromBase( correctedTrainingRewardTotal );
	}

	public void Unlock()
	{
		TrainingState = State.Unlocked;
		TrainingRewards = null;
		CompletionDate = null;
	}

	public void Lock()
	{
		if( TrainingState != State.Unlocked )
		{
			// Only Unlocked activities may be locked; UpdateLocks checks the state before calling.
			throw new InvalidOperationException("Unlocked states are the only ones that should be locked");
		}
		TrainingState = State.Locked;
	}


	
	// run this when we have finished our training so we can determine the total amount to give to UserHorseManager
	// we have to do this after we determine if we are maxing on attributes
	private float[] DistributeTrainingRewardsFromBase( int amount )
	{
		// Round-robin: each step gives one point to the current attribute if it is still below its
		// maximum. Example: amount 5 and room in every attribute → 2,1,1,1. With no foal the
		// result is all zeros.
		int numAttributes = 4;
		float[] rewards = new float[numAttributes];
		bool[] attrMaxxed = new bool[numAttributes];

		Horse foal = UserHorseManager.GetFoalIfExists();
		if( foal != null )
		{
			int idx = 0;
			while( amount > 0 )
			{
				float maxAttr = GetMaxFoalAttributeFromIndex(idx, foal);
				float curAttr = GetCurFoalAttributeFromIndex(idx, foal);

				if( curAttr + rewards[idx] < maxAttr )
				{
					rewards[idx] += 1;
					amount -= 1;
				}
				else
				{
					// Once marked, an attribute stays marked and is skipped for the rest of the
					// loop.
					attrMaxxed[idx] = true;
				}

				// are we done distributing the reward?
				bool allAreMaxxed = true;
				foreach( bool isMaxxed in attrMaxxed)
				{
					if( !isMaxxed )
					{
						allAreMaxxed = false;
					}
				}

				// Stops when all four attributes are maxed; any points left over are dropped and
				// the loop cannot spin forever.
				if( allAreMaxxed )
					break;

				// move our idx otherwise
				idx += 1;
				if( idx == numAttributes )
				{
					idx = 0;
				}
			}

			Logger.Debug("<color=yellow>Distributed: " + string.Format("{0},{1},{2},{3}",
             	rewards[0], rewards[1], rewards[2], rewards[3]) + "</color>");
		}

		return rewards;
	}

	private float GetCurFoalAttributeFromIndex(int attrIdx, Horse foal)
	{
		float ret = 0;
		switch( attrIdx )
		{
			// An index outside 0..3 returns 0.
			case 0: ret = foal.attr1; break;
			case 1: ret = foal.attr2; break;
			case 2: ret = foal.attr3; break;
			case 3: ret = foal.attr4; break;
		}
		return ret;
	}

	private float GetMaxFoalAttributeFromIndex(int attrIdx, Horse foal)
	{
		float ret = 0;
		switch( attrIdx )
		{
			case 0: ret = foal.maxAttr1; break;
			case 1: ret = foal.maxAttr2; break;
			case 2: ret = foal.maxAttr3; break;
			case 3: ret = foal.maxAttr4; break;
		}
		return ret;
	}

	private MysteryBox GenerateMysteryBoxFromClassIndex( int idx )
	{
		MysteryBox activityReward = new MysteryBox();
		activityReward.Id = "mysteryBox" + idx;
		activityReward.Class = (CollectibleClass) idx;

		return activityReward;
	}
}
