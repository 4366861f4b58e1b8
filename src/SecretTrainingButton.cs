/*
 * Shows the locked, open, expired or completed state of one secret foal training, chosen by
 * ActivityId. Init works out the availability window from the current foal's birth and adult
 * dates. A coroutine started in OnEnable repaints the containers and labels once a second. The
 * training-claimed event marks the activity done and reruns Init. The handlers are subscribed in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;

public class SecretTrainingButton : MonoBehaviour
{
	public string ActivityId;
	
	[Header("Locked State")]
	public GameObject LockedContainer;	
	public UILabel LockedInfoLabel;
	public UILabel LockedTimeLeftTitle;
	public GameObject LockIcon;
	
	[Header("Active State")]
	public GameObject ActiveContainer;
	public UILabel ExpiringTitle;
	public GameObject CompleteIcon;
	
	
	/// <summary>
	/// The window bounds. They stay unset when there is no foal or when ActivityId matches neither
	/// training id.
	/// </summary>
	private TTDateTime _secretActivityAvailable;
	private TTDateTime _secretActivityExpires;
	
	private bool _hasCompletedSecretActivity = false;
	
	void Awake()
	{
		FoalTrainingManager.OnFoalTrainingClaimed += OnFoalTrainingClaimed;
		FoalTrainingManager.OnFoalTrainingStarted += OnFoalTrainingStarted;
		FoalTrainingManager.OnFoalTrainingFinished += OnFoalTrainingFinished;
		Init();
	}
	
	void OnEnable()
	{
		StartCoroutine(OptimizedUpdate());
	}
	
	private void Init()
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		if(foal != null)
		{
			TimeSpan foalAdultSpan = foal.adultDate - foal.bornDate;
			// training06 opens halfway between birth and adulthood, so a foal born at 0 h that
			// becomes adult at 48 h opens it at 24 h. training07 opens 600 seconds before
			// adulthood. Both close at the adult date.
			if(ActivityId == "training06")
			{
				double halfFoalAdultSpan = foalAdultSpan.TotalSeconds / 2;
				_secretActivityAvailable = foal.bornDate.AddSeconds(halfFoalAdultSpan);
				_secretActivityExpires = foal.adultDate;
				
				if(foal.completedSecretTrainingOne)
					_hasCompletedSecretActivity = true;
			}
			if(ActivityId == "training07")
			{
				_secretActivityAvailable = foal.adultDate.AddSeconds(-600);
				_secretActivityExpires = foal.adultDate;
				
				if(foal.completedSecretTrainingTwo)
					_hasCompletedSecretActivity = true;
			}
		}
	}
	
	/// <summary>
	/// Completion overrides timing. Otherwise the button shows a countdown to opening before the
	/// window, EXPIRED after it, and the active container with the time left inside it. Unity stops
	/// this loop when the GameObject is deactivated, and OnEnable starts a fresh one.
	/// </summary>
	private IEnumerator OptimizedUpdate()
	{
		while(gameObject != null && this != null)
		{
			if(_hasCompletedSecretActivity)
			{
				LockedContainer.SetActive(true);
				ActiveContainer.SetActive(false);
				LockedInfoLabel.text = string.Empty;
				LockIcon.SetActive(false);
				CompleteIcon.SetActive(true);
				LockedTimeLeftTitle.text = iLoc.T("COMPLETE");
			}
			else
			{
				LockIcon.SetActive(true);
				CompleteIcon.SetActive(false);
				if(TTDateTime.Now < _secretActivityAvailable)
				{
					LockedContainer.SetActive(true);
					ActiveContainer.SetActive(false);
					TimeSpan availableSpan = _secretActivityAvailable - TTDateTime.Now;
					LockedTimeLeftTitle.text = UIUtils.GetTimeStringFromSecs(availableSpan.TotalSeconds);
				}
				else if(TTDateTime.Now > _secretActivityExpires)
				{
					LockedContainer.SetActive(true);
					ActiveContainer.SetActive(false);
					LockedTimeLeftTitle.text = iLoc.T("EXPIRED");
				}
				else
				{
					LockedContainer.SetActive(false);
					ActiveContainer.SetActive(true);
					TimeSpan expireSpan = _secretActivityExpires - TTDateTime.Now;
					ExpiringTitle.text = iLoc.T("expiresInTime", new iLocHash(new string[]{"time", UIUtils.GetTimeStringFromSecs(expireSpan.TotalSeconds) }));
				}
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Sets the foal's completion flag for the claimed training and reruns Init, so
	/// _hasCompletedSecretActivity is true on the next tick. Every instance receives the event, but
	/// each Init reads only its own ActivityId.
	/// </summary>
	private void OnFoalTrainingClaimed(TrainingActivity activity)
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		if(foal != null)
		{
			if(activity.TrainingId == "training06")
			{
				foal.completedSecretTrainingOne = true;
				Init();
			}
			if(activity.TrainingId == "training07")
			{
				foal.completedSecretTrainingTwo = true;
				Init();
			}
		}
	}
	
	private void OnFoalTrainingStarted(TrainingActivity activity)
	{

	}
	
	private void OnFoalTrainingFinished(TrainingActivity activity)
	{

	}
	
	void OnDestroy()
	{
		FoalTrainingManager.OnFoalTrainingClaimed -= OnFoalTrainingClaimed;
		FoalTrainingManager.OnFoalTrainingStarted -= OnFoalTrainingStarted;
		FoalTrainingManager.OnFoalTrainingFinished -= OnFoalTrainingFinished;
	}
}
