/*
 * Grants one energy per whole recharge interval elapsed since the player's last fill, checking
 * once per second from a coroutine started in Start. When whole intervals have passed, it adds
 * that many energy and moves lastEnergyFill forward by exactly those intervals, so leftover time
 * carries into the next grant. If the resource manager is not available yet, the grant is retried
 * every 0.2 seconds. GetTimeStringUntilNextRecharge turns the remaining time into a localized
 * hours/minutes/seconds string and may reset lastEnergyFill when the span is out of range.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimedEnergyManager : MonoBehaviour
{
    #region INSTANCE
    public static TimedEnergyManager Instance; 
    #endregion

    /// <summary>
    /// Refreshed each tick by TimedCheck and read by GetSpanUntilNextRecharge, so the countdown can
    /// lag by up to one second.
    /// </summary>
    private TimeSpan curSessionTimeSinceEnergyFill;

    private bool isCounting;

    /// <summary>
    /// Reread from runtime variables on each tick and each query, so a changed interval takes
    /// effect without a restart; the default of 10 is overwritten in Start.
    /// </summary>
    private int minutesBetweenFills=10; 

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        minutesBetweenFills = TTRuntime.Instance.Variables.minBetweenEnergyRecharge;
        StartCoroutine(TimedCheck());
    }

    IEnumerator TimedCheck()
    {
        // Unity's overloaded null comparison makes this false once the component is destroyed.
        while (this != null) //will go away if Energy Manager is deleted
        {
            curSessionTimeSinceEnergyFill = TTDateTime.Now - UserDataManager.Instance.userData.lastEnergyFill;

            minutesBetweenFills = TTRuntime.Instance.Variables.minBetweenEnergyRecharge;


            // The test is strictly greater, so when exactly one interval has elapsed the grant
            // waits for a later tick.
            if (curSessionTimeSinceEnergyFill > TimeSpan.FromMinutes(minutesBetweenFills))
            {
                // Example: with 10-minute intervals and 25 minutes elapsed, amount is 2 and
                // lastEnergyFill advances 20 minutes, leaving 5 minutes toward the next grant.
                int amount = ((int)curSessionTimeSinceEnergyFill.TotalMinutes / minutesBetweenFills);
                if (amount > 0)
                {
                    AddEnergy(amount);
                    if (HUDScript.Instance != null)
                        HUDScript.Instance.DoHUDUpdate();

                    //advance the last fill time by the minutes that were turned into energy, keeping the leftover time
                    TimeSpan toAddFromLastFill = TimeSpan.FromMinutes(minutesBetweenFills * amount);
                    // Runs even when AddEnergy deferred the grant, so the elapsed time is consumed
                    // once and not counted again on the next tick.
                    UserDataManager.Instance.userData.lastEnergyFill += toAddFromLastFill;

                    if (UserDataManager.Instance != null)
                        Logger.Info("Time Check: amountAdded= " + amount + ", userEnergy=" + UserDataManager.Instance.userData.energy + ", lastEnergyFill=" + UserDataManager.Instance.userData.lastEnergyFill, "cyan");
                }
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    private void AddEnergy(int energy)
    {
        if (ResourceManager.Instance != null)
        {
            //ALERT this uses another manager
            if (HUDScript.Instance != null)
                HUDScript.Instance.DoHUDUpdate();
            ResourceManager.Instance.AddEnergy(energy, ResourceManager.Category.EnergyTimer, "TimedEnergyManager::AddEnergy()");
        }
        else //if this is just fired off before the manager is ready, have wait until its ready
        {
            // The deferred coroutine keeps the amount, so the energy is still added once the
            // resource manager appears.
            StartCoroutine(DelayedEnergyAdd(energy));
        }
    }

    IEnumerator DelayedEnergyAdd(int amt)
    {
        bool waitingToAdd = true;

        while (waitingToAdd)
        {
            if (ResourceManager.Instance != null)
            {
                //ALERT this uses another manager
                ResourceManager.Instance.AddEnergy(amt, ResourceManager.Category.EnergyTimer, "TimedEnergyManager::DelayedEnergyAdd()");
                waitingToAdd = false;
            }

            // Also yields after adding, so the coroutine ends on its next resume, 0.2 seconds
            // later.
            yield return new WaitForSeconds(0.2f);
        }
    }

    private TimeSpan GetSpanUntilNextRecharge()
    {
        minutesBetweenFills = TTRuntime.Instance.Variables.minBetweenEnergyRecharge;
        TimeSpan time = TimeSpan.FromMinutes(minutesBetweenFills);
        TimeSpan timeToIncrement = time.Subtract(curSessionTimeSinceEnergyFill);
        Logger.Debug(timeToIncrement.TotalSeconds + " seconds in span");
        // Example: with a 10-minute interval and 12 minutes elapsed, the span is -120 seconds, so
        // the fill time resets to now and a full 10 minutes is reported; a span above the interval
        // (a fill time in the future) resets the same way.
        if (timeToIncrement > time || timeToIncrement.TotalSeconds < -1f)
        {
            UserDataManager.Instance.userData.lastEnergyFill = TTDateTime.Now; //set it to now, before it adds below
            timeToIncrement = time;
            Logger.Debug("Resetting " + minutesBetweenFills + " minutes in span");
        }

        return timeToIncrement;
    }

    public string GetTimeStringUntilNextRecharge()
    {
        minutesBetweenFills = TTRuntime.Instance.Variables.minBetweenEnergyRecharge;
        TimeSpan timeToIncrement = GetSpanUntilNextRecharge();
        string toReturn = string.Empty;

        if (timeToIncrement.Hours > 0)
        {
            toReturn += timeToIncrement.Hours.ToString() + iLoc.T("timeH") + " ";
        }
        if (timeToIncrement.Minutes > 0)
        {
            toReturn += timeToIncrement.Minutes.ToString() + iLoc.T("timeM") + " ";
        }
        if (timeToIncrement.Seconds > 0)
        {
            // Only nonzero parts are appended, so a span under one second yields an empty string.
            toReturn += timeToIncrement.Seconds.ToString("##") + iLoc.T("timeS");
        }

        return toReturn;
    }
}
