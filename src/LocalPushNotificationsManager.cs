/*
 * Schedules and clears Android local notifications by calling static methods on a Java
 * notification class, as a single Unity object that persists across scenes. When the app pauses,
 * static builders read player data and turn each due reminder into a LocalPushNotificationsModel.
 * RunNotification converts each model's UTC event time into a millisecond delay, and
 * InitNotification hands it to Java. When the app resumes, notifications already showing are
 * cleared. The builders reach the manager through Instance, so Awake must have set it before the
 * first pause.
 */
using Scripts.Core.Types;
using DateTime = System.DateTime;
using Scripts.Models.Player.Jobs;
using System.Collections.Generic;

public class LocalPushNotificationsManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake, and used by the static reminder builders to reach RunNotification.
	/// </summary>
	public static LocalPushNotificationsManager Instance;

	/// <summary>
	/// When false, RunNotification still computes the delay but schedules and logs nothing; it
	/// starts true.
	/// </summary>
	private bool settingsEnabled = true;
	/// <summary>
	/// Java class name used for every AndroidJavaObject here; all of its methods are called
	/// statically.
	/// </summary>
	private readonly string MainActivity = "net.agasper.unitynotification.UnityNotificationManager";


	private void Awake()
	{
		// A later copy destroys its own GameObject, so only the first object keeps Instance and
		// survives scene loads.
		if (Instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			// Clears any notifications already showing when the manager starts.
			CancelAllNotifications();
		}
	}



	public void RunNotification(LocalPushNotificationsModel localPushNotificationsModel)
	{
		var timeNow = DateTime.UtcNow;
		var eventTime = localPushNotificationsModel.EventUTCTime;
		var delta = eventTime - timeNow;
		// Example: an event 90 seconds ahead gives a delay of 90000, while an event time already
		// in the past gives a negative delay that is passed on unchanged.
		var delay = (long)delta.TotalMilliseconds;

		if (settingsEnabled)
		{

			InitNotification(localPushNotificationsModel, delay);

			// Used only for the log line, and recomputed from a fresh UtcNow, so it can land a few
			// milliseconds after eventTime.
			var fireTimeUtc = DateTime.UtcNow.AddMilliseconds((double)delay);

			UnityEngine.Debug.Log("<color=red>Add push notification:" + localPushNotificationsModel.LocalPushNotificationType + " duration: " + delay + " in UTC: " + fireTimeUtc + "</color>");
		}
	}


	private void InitNotification(LocalPushNotificationsModel model, long delay)
	{
		var title = model.Title;
		var content = model.Content;
		var color = UnityEngine.Color.black;
		var type = (int)model.LocalPushNotificationType;
		// Packs the 0..1 float channels as r*65536 + g*256 + b, so black packs to 0.
		var packedColor = (int)(color.r * 65536f + color.g * 256f + color.b);


		// The type's int value is passed as the notification ID, the same number
		// CancelNotification sends; using releases the Java object right after the single static
		// call.
		using (var javaClass = new UnityEngine.AndroidJavaObject(MainActivity))
			javaClass.CallStatic("SetNotification", type, delay, title, content, content, 1, 1, 1, "app_icon", "notify_icon_small", packedColor, "com.zalretia.squadrivals");
	}


	public void CancelNotification(LocalPushNotificationsModel model)
	{
		// Cancels by the type's int value, the ID InitNotification scheduled under.
		using (var javaClass = new UnityEngine.AndroidJavaObject(MainActivity))
			javaClass.CallStatic("CancelPendingNotification", (int)model.LocalPushNotificationType);
	}


	public void CancelAllNotifications()
	{
		Logger.Log(LogMode.Normal, LoggerLogType.LocalPushes, "CancelAllNotifications");
		using (var javaClass = new UnityEngine.AndroidJavaObject(MainActivity))
			javaClass.CallStatic("ClearShowingNotifications");
	}


	/// <summary>
	/// Unity calls this on both pause and resume: pausing rebuilds every reminder from the current
	/// player state, and resuming clears the notifications that are showing.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			SetAllNotifications();
		}
		else
		{
			CancelAllNotifications();
		}
	}


	/// <summary>
	/// Each reminder is scheduled independently under its type's ID; hot jobs take one ID each.
	/// </summary>
	private void SetAllNotifications()
	{
		Logger.Log(LogMode.Normal, LoggerLogType.LocalPushes, "SetAllNotifications");

		SetDailyRewardLocalPushNotification();
		SetESportLocalPushNotification();
		SetRetentionLocalPushNotification();
		SetDeathTimerLocalPushNotification();
		SetHotJobStartPushNotification();
	}


	private static void SetESportLocalPushNotification()
	{
		// Each link of the chain is null-checked, so missing player data silently skips this
		// reminder.
		if (Singleton<PlayerData>.Instance == null)
		{
			return;
		}
		if (Singleton<PlayerData>.Instance.DataModel == null)
		{
			return;
		}
		if (Singleton<PlayerData>.Instance.DataModel.ESports == null)
		{
			return;
		}

		ESportsRecord esportAfter = null;
		// Keeps the record with the latest endsAt among those still running. Example: records
		// ending in 1 h and 3 h give a notification at 3 h, which is when the last running one
		// ends.
		foreach (ESportsRecord esport in Singleton<PlayerData>.Instance.DataModel.ESports.EsportsRecords)
		{
			if (TimeUtil.LongToTime(esport.endsAt) > TimeUtil.UtcNow)
			{
				if (esportAfter == null)
				{
					esportAfter = esport;
				}
				else
				{
					if (esportAfter.endsAt < esport.endsAt)
					{
						esportAfter = esport;
					}
				}
			}
		}

		if (esportAfter != null)
		{
			Instance.RunNotification(
				new LocalPushNotificationsModel()
				{
					Title = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_ESPORT_ENDED_TITLE),
					Content = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_ESPORT_ENDED_DESCRIPTION),
					EventUTCTime = TimeUtil.LongToTime(esportAfter.endsAt),
					LocalPushNotificationType = LocalPushNotificationType.ESport
				});
		}
	}


	private static void SetRetentionLocalPushNotification()
	{
		// Rescheduled on every pause at now plus RETENTION_TIME_IN_HOURS, so each pause moves this
		// reminder further out.
		Instance.RunNotification(
				new LocalPushNotificationsModel()
				{
					Title = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_RETENTION_TITLE),
					Content = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_RETENTION_DESCRIPTION),
					EventUTCTime = DateTime.UtcNow.AddHours(PublicVariables.RETENTION_TIME_IN_HOURS),
					LocalPushNotificationType = LocalPushNotificationType.Retention
				});
	}


	private static void SetDeathTimerLocalPushNotification()
	{
		// No death reminder is set while a BattlePanel is open.
		if (ScreenController.Instance.HasPanel<BattlePanel>())
		{
			return;
		}
		if (Singleton<PlayerData>.Instance == null)
		{
			return;
		}
		if (Singleton<PlayerData>.Instance.DataModel == null)
		{
			return;
		}
		if (Singleton<PlayerData>.Instance.DataModel.Characters == null)
		{
			return;
		}

		CharacterModel characterAfter = null;
		// Picks the dead character with the latest DeathEndsAtDateTime, so the notification marks
		// when the last dead character revives.
		foreach (CharacterModel c in Singleton<PlayerData>.Instance.DataModel.Characters.Characters)
		{
			if (c.IsDead())
			{
				if (characterAfter == null)
				{
					characterAfter = c;
				}
				else
				{
					if (characterAfter.DeathEndsAtDateTime < c.DeathEndsAtDateTime)
					{
						characterAfter = c;
					}
				}
			}
		}

		if (characterAfter != null)
		{
			Instance.RunNotification(
				new LocalPushNotificationsModel()
				{
					Title = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_LAST_DEAD_REVIVED_TITLE),
					Content = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_LAST_DEAD_REVIVED_DESCRIPTION),
					EventUTCTime = characterAfter.DeathEndsAtDateTime,
					LocalPushNotificationType = LocalPushNotificationType.DeathTicket
				});
		}
	}


	private static void SetDailyRewardLocalPushNotification()
	{
		var dateTime = DateTime.MinValue;
		// The reward is due one day after LastRewardDate; if that moment has already passed,
		// nothing is scheduled.
		dateTime = Singleton<PlayerData>.Instance.DataModel.DailyRewardModel.LastRewardDate.AddDays(1);

		if (dateTime > System.DateTime.UtcNow)
		{
			Instance.RunNotification(
				new LocalPushNotificationsModel()
				{
					Title = LocalizationProvider.GetString(StringKey.DAILY_REWARD_TITLE),
					Content = LocalizationProvider.GetString(StringKey.DAILY_REWARD_CONTENT),
					EventUTCTime = dateTime,
					LocalPushNotificationType = LocalPushNotificationType.DailyReward
				});
		}
	}


	private static void SetHotJobStartPushNotification()
	{
		// Server time, and the difference from job StartTime is treated as seconds by AddSeconds
		// below.
		long utcNow = Scripts.Core.Types.SingletonMonoBehaviour<Scripts.Services.ServerTime.ServerTimeService>.Instance.UtcCurrentTime;

		List<ActiveJobModel> waitingHotJobs = Singleton<PlayerData>.Instance.DataModel.Jobs.GetWaitingHotJobs(utcNow);

		for (int i = 0; i < waitingHotJobs.Count; i++)
		{
			// EventUTCTime moves the server-side wait onto the device clock: a job starting 600 s
			// after server now fires 10 minutes after device UtcNow, whatever the offset between
			// the two clocks.
			Instance.RunNotification(new LocalPushNotificationsModel()
			{
				Title = LocalizationProvider.GetString(StringKey.HOT_JOB_PUSH_TITLE),
				Content = LocalizationProvider.GetString(StringKey.HOT_JOB_PUSH_DESCRIPTION),
				EventUTCTime = DateTime.UtcNow.AddSeconds((double)(waitingHotJobs[i].StartTime - utcNow)),
				// HotJob is the last type, so each waiting job takes its own ID from it upward.
				LocalPushNotificationType = LocalPushNotificationType.HotJob + i
			});
		}
	}
}
