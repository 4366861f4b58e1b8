/*
 * Unity component that exposes one FoalTrainer through a static Instance. It drives each activity
 * through start, finish and claim, and announces each step through static events. Awake sets
 * Instance and loads the activity data, so the static accessors fail before it runs. Starting or
 * loading an activity restarts a coroutine that polls the in-progress activity until its time is
 * up and then marks it complete. Claiming adds the rolled rewards to the foal, capped at each
 * maximum, and unlocks the activity. Starting also schedules a local notification and keeps the
 * newest notification id in player prefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FoalTrainingManager : MonoBehaviour, RecordWriter 
{

	public delegate void FoalTrainingStartedHandler(TrainingActivity activity);
	public static event FoalTrainingStartedHandler OnFoalTrainingStarted;


	public delegate void FoalTrainingFinishedHandler(TrainingActivity activity);
	public static event FoalTrainingFinishedHandler OnFoalTrainingFinished;


	public delegate void FoalTrainingClaimedHandler(TrainingActivity activity);
	public static event FoalTrainingClaimedHandler OnFoalTrainingClaimed;


	/// <summary>
	/// Assigned in Awake; if more than one component wakes, the last one wins.
	/// </summary>
	public static FoalTrainingManager Instance;
	

	private FoalTrainer _foalTrainer;
	/// <summary>
	/// Handle of the running poll coroutine, kept so it can be stopped before a new one starts.
	/// </summary>
	private IEnumerator _activityWatcher;



	private void Log(string log)
	{
		Logger.Info("[FoalTrainingManager] " + log, "cyan");
	}



	private void Awake()
	{
		Instance = this;
		_foalTrainer = new FoalTrainer();
		_foalTrainer.LoadActivityData();
	}

    public void WriteRecord(MainRecord record)
    {
    	_foalTrainer.WriteRecord(record);
    }

	// this is called if we want to immediately finish the activity instead of waiting it out
	public void InstantFinish(TrainingActivity activity)
	{
		// let's force this foal to be at max attributes
		Horse foal = UserHorseManager.GetFoalIfExists();
		// Sets every attribute to its maximum and flags the foal. With no foal only an error is
		// logged, but the events and the unlock still happen.
		if( foal != null )
		{
			foal.attr1 = foal.maxAttr1;
			foal.attr2 = foal.maxAttr2;
			foal.attr3 = foal.maxAttr3;
			foal.attr4 = foal.maxAttr4;

			foal.didInstantFinishFoal = true;
		}
		else
		{
			Logger.Error("Completing a speed up activity with no foal!!!");
		}

		// Finished and claimed are both raised without the activity ever reaching Complete. The
		// unlock takes it out of InProgress, so a watcher on it exits at its next check.
		RaiseActivityFinished(activity);
		RaiseActivityClaimed(activity);
        _foalTrainer.UnlockTraining(activity);
	}

	public void BeginTrainingActivity( TrainingActivity activity)
	{
		_foalTrainer.StartTraining(activity);
		RaiseActivityStarted(activity); 

		// Must follow StartTraining so the activity is already InProgress when the watcher looks
		// it up.
		MonitorInProgressActivity();

		// Buildup notifications
        int curIndex = PlayerPrefs.GetInt(PlayerPrefKeys.CurTrainingActivityNotifIndex, 0);
        string alertText = iLoc.T(LocalizationKey.FoalTrainCompleteNotif, 
        	new iLocHash(new string[2] {"training", iLoc.T( activity.TrainingLocTitle ) }));
        NotificationManager.Notification notification = NotificationManager.Instance.ScheduleLocalNotif(
        	activity.TrainingTimeSecs, alertText, NotificationManager.NotifType.FOAL_TRAINING);

		// A newer notification replaces the stored one. For example, stored id 4 and new id 7 →
		// cancel 4 and store 7. If the new id is not greater, the stored id and its notification
		// are kept.
		if (notification != null && notification.id > curIndex)
			{
            	NotificationManager.Instance.KillNotificationById(curIndex);
            	PlayerPrefs.SetInt(PlayerPrefKeys.CurTrainingActivityNotifIndex, notification.id);
        }

        if (notification != null)
            Logger.Info("Scheduling training notif for " + notification.scheduleTime + ", id=" + notification.id, "cyan");
	}

	public void ReadRecord(MainRecord record)
	{
		_foalTrainer.ReadRecord( record );

		// After a load, resumes polling for any activity that was saved as InProgress.
		MonitorInProgressActivity();
	}

	private void MonitorInProgressActivity()
	{
		// Stopping the previous watcher keeps at most one poll running.
		if (_activityWatcher != null)
		{
		    StopCoroutine(_activityWatcher);
		}

		TrainingActivity curInProgress = _foalTrainer.GetInProgressTrainingActivity();

		if( curInProgress != null )
		{
			_activityWatcher = OptimizedActivityCompletionCheck( curInProgress );
			StartCoroutine( _activityWatcher );
		}
	}

	private IEnumerator OptimizedActivityCompletionCheck( TrainingActivity activity )
	{
		// Each pass either completes the activity, which changes its state and ends the loop, or
		// waits 0.75 s. An activity already past its time completes on the first step without
		// yielding.
		while( activity.TrainingState == TrainingActivity.State.InProgress )
		{
			if( activity.TimeIsUp )
			{
				MarkActivityCompleted( activity );			
			}
			else
			{
				yield return new WaitForSeconds( 0.75f );
			}
		}
	}

	public void MarkActivityCompleted( TrainingActivity activity )
	{
		// CompleteTraining rolls the rewards and refreshes locks before listeners hear of the
		// finish.
		_foalTrainer.CompleteTraining( activity );
		RaiseActivityFinished( activity );		
	}

	public void UnlockAll()
	{
		_foalTrainer.UnlockAll();
	}

	public void ClaimRewards( TrainingActivity activity )
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		if( foal != null )
		{
			// The current value is the lower clamp bound and the maximum is the upper one.
			// Example: attr 10, reward 3, max 12 → 12. TrainingRewards must hold four values,
			// which Complete provides.
			foal.attr1 = Mathf.Clamp(foal.attr1 + activity.TrainingRewards[0], foal.attr1, foal.maxAttr1);
			foal.attr2 = Mathf.Clamp(foal.attr2 + activity.TrainingRewards[1], foal.attr2, foal.maxAttr2);
			foal.attr3 = Mathf.Clamp(foal.attr3 + activity.TrainingRewards[2], foal.attr3, foal.maxAttr3);
			foal.attr4 = Mathf.Clamp(foal.attr4 + activity.TrainingRewards[3], foal.attr4, foal.maxAttr4);
		}
		else
		{
			Logger.Error("Completing a training activity with no foal!!!");
		}

        // Unlocking clears TrainingRewards, so it must come after the rewards are applied.
        _foalTrainer.UnlockTraining(activity);
		RaiseActivityClaimed( activity );
	}

	public static TrainingActivity GetActivityFromId( string id )
	{
		// Static accessors go through Instance, which Awake sets.
		return Instance._foalTrainer.GetActivityFromId( id );
	}

	private void RaiseActivityStarted(TrainingActivity activity)
	{
	    if (OnFoalTrainingStarted != null)
	    {
	        OnFoalTrainingStarted(activity);
	    }
	}

	private void RaiseActivityFinished(TrainingActivity activity)
	{
	    if (OnFoalTrainingFinished != null)
	    {
	        OnFoalTrainingFinished(activity);
	    }
	}

	private void RaiseActivityClaimed(TrainingActivity activity)
	{
	    if (OnFoalTrainingClaimed != null)
	    {
	        OnFoalTrainingClaimed(activity);
	    }
	}

	public static TrainingActivity GetInProgressTrainingActivity()
	{
		return Instance._foalTrainer.GetInProgressTrainingActivity();
	}

	public static bool HasCompleteActivity()
	{
		return Instance._foalTrainer.HasCompleteActivity();
	}

	public void ReduceAdultTime( Horse foal, int secs )
	{
		// Moves the adult date earlier by secs; a negative secs moves it later.
		foal.adultDate = foal.adultDate.AddSeconds( -secs );
	}
}
