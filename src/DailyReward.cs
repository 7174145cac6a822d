/*
 * Decides whether the daily reward may be taken on this calendar day, and grants it.
 * CheckDailyReward calls CanTakeDailyReward. That method first compares the device's UTC date with
 * the last reward date and, only if they differ, confirms the day change with the server time from
 * PlayfabWrapper.GetTime. The server time is cached in lastServerTime, which later decides whether
 * the streak continues in CanGetNextReward and becomes the stored reward date in GenerateReward.
 * TakeDailyReward therefore relies on an earlier successful check.
 */
using PlayFab.ClientModels;
using Scripts.Core.Types;
using System;

public class DailyReward
{
    public const int FIRST_REWARD_DAY = 1;

    private static DateTime lastServerTime;
    private static System.DateTime currentUtcTime;

    public static void CheckDailyReward(System.Action onComplete = null)
    {
        // When a reward is available, the panel opens only if the city map is showing, and
        // onComplete is not called; otherwise onComplete runs.
        CanTakeDailyReward((bool canTakeReward) =>
        {
            if (canTakeReward)
            {
                CityMapPanel cityPanel = ScreenController.Instance.GetPanel<CityMapPanel>();
                if (cityPanel.IsShown)
                {
                    ScreenController.Instance.Show<DailyRewardPanel>(false)
                                .AddCloseActions(cityPanel.UpdateCounters);
                }
            }
            else if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Prevents overlapping checks; every path that reaches a result resets it. An early return
    /// here, or one for an unfinished tutorial, calls no callback at all.
    /// </summary>
    static bool isChecked = false;
    private static void CanTakeDailyReward(Callbacks.BoolCallback _canTakeDailyReward)
    {
        if (isChecked)
            return;
        if (!TutorialManager.IsMainTutorialCompleted())
        {
            return;
        }

        isChecked = true;

        if (!AccountManager.UserLogedIn)
        {
            if (_canTakeDailyReward != null)
                _canTakeDailyReward(false);
            isChecked = false;
            return;
        }

        currentUtcTime = DateTime.UtcNow;
        DateTime lastRewardUtcTime = Singleton<PlayerData>.Instance.DataModel.DailyRewardModel.LastRewardDate;
        if (CheckCanTakeReward(currentUtcTime, lastRewardUtcTime))
        {
            // The local date change is only a first filter; the result is true only if the server
            // date also differs from the last reward date.
            PlayfabWrapper.GetTime(0, (GetTimeResult result) =>
            {
                lastServerTime = result.Time;
                if (CheckCanTakeReward(lastServerTime, lastRewardUtcTime))
                {
                    if (_canTakeDailyReward != null)
                        _canTakeDailyReward(true);
                }
                else
                {
                    if (_canTakeDailyReward != null)
                        _canTakeDailyReward(false);
                }
                isChecked = false;
            },
            (error) =>
            {
                if (_canTakeDailyReward != null)
                    _canTakeDailyReward(false);
                isChecked = false;
            });
        }
        else
        {
            if (_canTakeDailyReward != null)
                _canTakeDailyReward(false);
            isChecked = false;
        }
        
    }

    private static bool CheckCanTakeReward(DateTime currentTime, DateTime lastRewardTime)
    {
        // Compares calendar dates only, so the hour within the day does not matter.
        if (currentTime.Date != lastRewardTime.Date)
            return true;// new day has come
        else
            return false;//also means that server time was not returned
    }

    private static bool CanGetNextReward()
    {
        DateTime lastReward = Singleton<PlayerData>.Instance.DataModel.DailyRewardModel.LastRewardDate;
        
        // Both times are cut to midnight. A gap of exactly one day is not greater than a day, so
        // the streak continues; a gap of two or more days resets it. Example: last reward on day 5
        // and server on day 6 gives 86400 seconds, which is not above 86400; day 7 gives 172800
        // and resets.
        DateTime lastServerDateTime = new DateTime(lastServerTime.Year, lastServerTime.Month, lastServerTime.Day, 0, 0, 0, DateTimeKind.Utc);
        DateTime lastRewardDateTime = new DateTime(lastReward.Year, lastReward.Month, lastReward.Day, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan timeFromLastReward = lastServerDateTime - lastRewardDateTime;
        double daySeconds = new TimeSpan(1, 0, 0, 0).TotalSeconds;

        return timeFromLastReward.TotalSeconds > daySeconds;
    }

    public static int GetDailyRewardDay()
    {
        if (CanGetNextReward())
            return FIRST_REWARD_DAY;

        DailyRewardModel model = Singleton<PlayerData>.Instance.DataModel.DailyRewardModel;

        // Moves the streak forward and wraps after the last configured day, e.g. with MaxRewardDay
        // 7, a counter of 7 becomes 8 and wraps to 1.
        int dayNumber = model.RewardDayCounter + 1;

        if (dayNumber > Singleton<SettingsProvider>.Instance.DailyRewardCollection.MaxRewardDay)
        {
            dayNumber = FIRST_REWARD_DAY;
        }

        return dayNumber;
    }

    public static void TakeDailyReward()
    {
        int dayNumber = GetDailyRewardDay();
        Singleton<PlayerData>.Instance.DataModel.DailyRewardModel.RewardDayCounter = dayNumber;
        GenerateReward();
    }

    private static void GenerateReward()
    {
        // Stored before granting, so the saved reward date is the server time, not the device
        // time.
        Singleton<PlayerData>.Instance.DataModel.DailyRewardModel.LastRewardDate = lastServerTime;
        // A day with no configured award grants nothing but still records the date and saves.
        int day = Singleton<PlayerData>.Instance.DataModel.DailyRewardModel.RewardDayCounter;
        //Generate reward model
        if (day >= FIRST_REWARD_DAY && Singleton<SettingsProvider>.Instance.DailyRewardCollection.HasDayAward(day))
        {
            AwardModel model = Singleton<SettingsProvider>.Instance.DailyRewardCollection.GetDayAward(day);
            Singleton<PlayerData>.Instance.DataModel.AddAwardModel(model, AddRewardReason.DailyReward);
        }
        // Saved on every call, whether or not an award was added.
        Singleton<PlayerData>.Instance.SaveAll();
    }
}
