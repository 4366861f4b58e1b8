/*
 * Keeps the training activities, keyed by id and loaded from a tilde-delimited text asset, and
 * keeps their lock states consistent. While any activity is in progress, every unlocked one is
 * locked; when none is, locked ones are unlocked again. Saving writes only in-progress and
 * complete activities to MainRecord, with their state, completion date and rewards, and loading
 * applies them back by id. LoadActivityData must run first, since every other method reads the
 * dictionary it creates. State changes made through StartTraining, CompleteTraining and
 * UnlockTraining run UpdateLocks afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FoalTrainer
{
	/// <summary>
	/// Keyed by TrainingId; null until LoadActivityData runs.
	/// </summary>
	private Dictionary<string, TrainingActivity> TrainingActivities;

	public FoalTrainer()
	{
	}

	public void WriteRecord(MainRecord record)
	{
    		// The record section is rebuilt on each save, so Unlocked and Locked activities leave
    		// no entry and load with their data defaults.
    		record.trainingManager = new TrainingManagerRecord();
    		record.trainingManager.inProgressTraining = new Dictionary<string, TrainingActivityRecord>();

    		foreach (TrainingActivity activity in TrainingActivities.Values)
    		{
    			if( activity.TrainingState == TrainingActivity.State.InProgress ||
    			   	activity.TrainingState == TrainingActivity.State.Complete )
    			{
    				TrainingActivityRecord activityRecord = new TrainingActivityRecord();
    				activityRecord.completionDate = RecordUtils.Serialize(activity.CompletionDate);
    				activityRecord.state = activity.TrainingState.ToString();

    				if( activity.TrainingRewards != null )
    				{
    					// The rewards are copied element by element into a new array, so later
    					// changes to the activity do not reach the record.
    					activityRecord.rewards = new float[activity.TrainingRewards.Length];
						for (int i = 0; i < activity.TrainingRewards.Length; i++)
						{
								activityRecord.rewards[i] = activity.TrainingRewards[i];
						}
    				}
    						
    				record.trainingManager.inProgressTraining.Add(activity.TrainingId, activityRecord);
    			}
    		}
	}

	public void ReadRecord(MainRecord record)
	{
    		if (record.trainingManager == null)
        		return;

    		foreach (KeyValuePair<string, TrainingActivityRecord> pair in record.trainingManager.inProgressTraining)
    		{
    			string activityId = pair.Key;
    			TrainingActivityRecord activityRecord = pair.Value;

    			// Saved ids that are missing from the loaded data are logged and skipped, but
    			// locks are still refreshed.
    			if( !TrainingActivities.ContainsKey(activityId) )
    			{
    				Logger.Error("Oh No!  We loaded in an activity that isn't in our data: " + activityId);
    				UpdateLocks();
    				continue;
    			}

    			TrainingActivity activity = TrainingActivities[activityId];

    			string defaultState = activity.TrainingState.ToString();
    			// A missing state in the record keeps the activity's current state, and a name
    			// that does not parse falls back to Unlocked.
    			string stateStr = RecordUtils.GetValueOrDefault(activityRecord.state, defaultState);
				try 	
				{
					activity.TrainingState = (TrainingActivity.State)Enum.Parse(typeof(TrainingActivity.State), stateStr);
				}
				catch (ArgumentException)
				{
					activity.TrainingState = TrainingActivity.State.Unlocked;
				}

    			activity.CompletionDate = RecordUtils.GetValueOrDefault(activityRecord.completionDate,
    			 	activity.CompletionDate);

				if( activityRecord.rewards == null )
				{
					activity.TrainingRewards = null;
				}
				else
				{
	    				// The array is sized for the four horse attributes. Saved values fill it
	    				// from index 0, and any slots they don't reach stay 0.
	    				activity.TrainingRewards = new float[4];
						for (int i = 0; i < activityRecord.rewards.Length; i++)
						{
								activity.TrainingRewards[i] = activityRecord.rewards[i];
						}
				}

    			// Runs after every loaded entry, so the final call sees all restored states.
    			UpdateLocks();
    		}
	}

	public void LoadActivityData( string testStr = "")
	{
		string dataStr = string.Empty;

		// A non-empty test string replaces the text asset. If the asset manager or asset is
		// missing, dataStr stays empty and no activities are created.
		if( testStr != string.Empty )
		{
			dataStr = testStr;
		}
		else
		{
			if( TextAssetManager.Instance != null && TextAssetManager.Instance.TRAINING_ACTIVITY_DATA != null)
				dataStr = TextAssetManager.Instance.TRAINING_ACTIVITY_DATA.text;
		}
		
		string[] configLines = dataStr.Split(new char[]{'\n'});
		if (configLines.Length == 0)
		{
			configLines = dataStr.Split(new char[]{'\r'});
		}

		TrainingActivities = new Dictionary<string, TrainingActivity>();

		foreach ( string lineStr in configLines )
		{
			// Empty lines are skipped, and a later line with the same id replaces an earlier one.
			if (lineStr.Length > 0)
			{
				TrainingActivity newActivity = new TrainingActivity();
				newActivity.Initialize( lineStr );
				TrainingActivities[newActivity.TrainingId] = newActivity;
			}
		}
	}

	/// <summary>
	/// Example: A InProgress, B Unlocked, C Complete → B becomes Locked and C is untouched. Once A
	/// leaves InProgress, B returns to Unlocked. Complete activities are never changed here.
	/// </summary>
	private void UpdateLocks()
	{
		bool anyIsInProgress = false;
		foreach (TrainingActivity activity in TrainingActivities.Values)
		{
			if( activity.TrainingState == TrainingActivity.State.InProgress )
			{
				anyIsInProgress = true;
			}
		}

		foreach (TrainingActivity activity in TrainingActivities.Values)
		{
			if( anyIsInProgress )
			{
				if( activity.TrainingState == TrainingActivity.State.Unlocked )
				{
					activity.Lock();
				}
			}
			else
			{
				if( activity.TrainingState == TrainingActivity.State.Locked )
				{
					activity.Unlock();
				}
			}
		}
	}

	/// <summary>
	/// Calls Unlock on every activity whatever its state, which also clears rewards and dates. It
	/// does not run UpdateLocks.
	/// </summary>
	public void UnlockAll()
	{
		foreach (TrainingActivity activity in TrainingActivities.Values)
		{
			activity.Unlock();
		}
	}



	private MysteryBox GenerateMysteryBoxFromClassIndex( int idx )
	{
		MysteryBox activityReward = new MysteryBox();
		activityReward.Id = "mysteryBox" + idx;
		activityReward.Class = (CollectibleClass) idx;

		return activityReward;
	}

	public void StartTraining( TrainingActivity activity )
	{
		activity.Start();
		UpdateLocks();
	}

	public void CompleteTraining( TrainingActivity activity )
	{
		activity.Complete();
		UpdateLocks();
	}

	public void UnlockTraining( TrainingActivity activity )
	{
		activity.Unlock();
		UpdateLocks();
	}

	/// <summary>
	/// Returns null for an unknown id.
	/// </summary>
	public TrainingActivity GetActivityFromId( string id )
	{
		TrainingActivity ret = null;
		if( TrainingActivities.ContainsKey( id ) )
			ret = TrainingActivities[id];
		
		return ret;
	}

	/// <summary>
	/// Returns the first InProgress activity in dictionary enumeration order, or null if there is
	/// none.
	/// </summary>
	public TrainingActivity GetInProgressTrainingActivity()
	{
		TrainingActivity ret = null;
		
		foreach (TrainingActivity activity in TrainingActivities.Values)
		{
			if( activity.TrainingState == TrainingActivity.State.InProgress )
			{
				ret = activity;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// True when at least one activity is Complete.
	/// </summary>
	public bool HasCompleteActivity()
	{
		bool ret = false;
		
		foreach (TrainingActivity activity in TrainingActivities.Values)
		{
			if( activity.TrainingState == TrainingActivity.State.Complete )
			{
				ret = true;
				break;
			}
		}

		return ret;
	}
}
