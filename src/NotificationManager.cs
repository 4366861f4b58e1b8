/*
 * Schedules local notifications through TTNativeUtils and keeps the id for each type in
 * PlayerPrefs so a newer one can replace it. A settings toggle either cancels all notifications or
 * recreates the seven come-back reminders.
 */
using UnityEngine;
using System;

public class NotificationManager : MonoBehaviour {

    public static NotificationManager Instance;

    public class Notification {
        public NotifType type;
        public int id;
        public string message;
        /// <summary>
        /// Delay in seconds, as passed to the native scheduler.
        /// </summary>
        public int scheduleTime;
        public bool playSound;
    }

    public enum NotifType {
        COME_BACK_D1,
        COME_BACK_D2,
        COME_BACK_D3,
        COME_BACK_D7,
        COME_BACK_D14,
        COME_BACK_D21,
        COME_BACK_D30,

        UPGRADE_COMPLETE,
        ENERGY_RECHARGE,
        FOAL_TRAINING,
        DAILY_BONUS,
        LEADERBOARD_NEW,
        LEADERBOARD_EXPIRES_SOON,
    	LEADERBOARD_EXPIRES_DAY

    }


	void Awake () {
        Instance = this;
	}

    void Start() {
        OnOffSwitch.OnSettingChanged += HandleOnSettingChanged;
    }

    void HandleOnSettingChanged (string settingName, bool settingValue) {

        if(settingName == "setting.notifications") {
            // Turning the setting off cancels every local notification, not only the ones
            // scheduled here.
            if(settingValue == false) {
                TTNativeUtils.Instance.CancelAllLocalNotifications();
            }
            else {
                CreateRetentionNotifications();
            }
        }
    }

    void OnDestroy() {
        OnOffSwitch.OnSettingChanged -= HandleOnSettingChanged;
    }

    /// <summary>
    /// The id returned by the scheduler goes into the returned Notification and, when saveToPrefs
    /// is set, under the type's key.
    /// </summary>
    public Notification ScheduleLocalNotif(int timeInSecs, string message, NotifType type, bool playSound = true, bool killExisting = false, bool saveToPrefs = false){
        Notification notif = new Notification();
        notif.type = type;
        notif.scheduleTime = timeInSecs;
        notif.playSound = playSound;
        notif.message = message;

        notif.id = TTNativeUtils.Instance.ScheduleLocalNotification("Photo Finish", message, timeInSecs);

        // Each type has its own key; for example, COME_BACK_D1 uses "jalvenex.come_back_d1".
        string prefsKey = "jalvenex." + type.ToString().ToLower();

        // The old id is read before saveToPrefs overwrites it. This way the earlier notification
        // is killed and the one just scheduled survives.
        if(killExisting && PlayerPrefs.HasKey(prefsKey)) {
            int oldId = PlayerPrefs.GetInt(prefsKey);
            KillNotificationById(oldId);
        }

        if(saveToPrefs) {
            PlayerPrefs.SetInt(prefsKey, notif.id);
        }

        return notif;
    }

    public void CreateRetentionNotifications() {
        Logger.Info("CreateRetentionNotifications", "cyan");

        PlayerPrefs.SetInt("jalvenex.rollingretentionnotifs", 1);

        // Each reminder replaces the previous one of its type and saves its new id, so calling
        // this again reschedules the reminders rather than duplicating them.
        ScheduleLocalNotif(Helpers.SecondSpans.ONE_DAY, iLoc.T("LocalRetentionNotif_DayOne"), NotifType.COME_BACK_D1, true, true, true);
        ScheduleLocalNotif(Helpers.SecondSpans.TWO_DAYS, iLoc.T("LocalRetentionNotif_DayTwo"), NotifType.COME_BACK_D2, true, true, true);
        ScheduleLocalNotif(Helpers.SecondSpans.THREE_DAYS, iLoc.T("LocalRetentionNotif_DayThree"), NotifType.COME_BACK_D3, true, true, true);
        ScheduleLocalNotif(Helpers.SecondSpans.SEVEN_DAYS, iLoc.T("LocalRetentionNotif_DaySeven"), NotifType.COME_BACK_D7, true, true, true);
        ScheduleLocalNotif(Helpers.SecondSpans.FOURTEEN_DAYS, iLoc.T("LocalRetentionNotif_DayFourteen"), NotifType.COME_BACK_D14, true, true, true);
        ScheduleLocalNotif(Helpers.SecondSpans.TWENTYONE_DAYS, iLoc.T("LocalRetentionNotif_DayTwentyOne"), NotifType.COME_BACK_D21, true, true, true);
        ScheduleLocalNotif(Helpers.SecondSpans.THIRTY_DAYS, iLoc.T("LocalRetentionNotif_DayThirty"), NotifType.COME_BACK_D30, true, true, true);
    }

    public void KillNotificationById(int id) {
        TTNativeUtils.Instance.KillNotificationById(id);
    }

}
