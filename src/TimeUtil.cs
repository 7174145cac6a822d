using System;

/// <summary>
/// Times as Unix seconds (UTC), the timer texts the UI shows, and the cash price of skipping a
/// wait.
/// </summary>
public static class TimeUtil
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// A skip costs one mask unit for each started 10 minutes left.
    /// </summary>
    private const int SECONDS_PER_PRICE_UNIT = 600;

    public static DateTime UtcNow
    {
        get { return DateTime.UtcNow; }
    }

    /// <summary>
    /// Seconds since 1970-01-01. The date is read as UTC whatever its Kind.
    /// </summary>
    public static long GetTimeFromDateInSeconds(DateTime _date)
    {
        return (_date.Ticks - Epoch.Ticks) / TimeSpan.TicksPerSecond;
    }

    public static DateTime LongToTime(long _seconds)
    {
        return Epoch.AddSeconds(_seconds);
    }

    /// <summary>
    /// "02:03:04". Negative values show as zero.
    /// </summary>
    public static string StringTimeFromHourMinSeconds(int _seconds)
    {
        _seconds = Math.Max(0, _seconds);
        return string.Format("{0:00}:{1:00}:{2:00}", _seconds / 3600, _seconds / 60 % 60, _seconds % 60);
    }

    /// <summary>
    /// "03:04" under an hour, "02:03:04" from an hour on.
    /// </summary>
    public static string StringTimeFromSeconds(int _seconds)
    {
        _seconds = Math.Max(0, _seconds);
        return _seconds >= 3600 ? StringTimeFromHourMinSeconds(_seconds) : string.Format("{0:00}:{1:00}", _seconds / 60, _seconds % 60);
    }

    /// <summary>
    /// Whole minutes and seconds, "1:05".
    /// </summary>
    public static string StringTimeFromSecondsShort(float _seconds)
    {
        int seconds = Math.Max(0, (int)_seconds);
        return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// "1d 2h", or "2h" under a day.
    /// </summary>
    public static string StringTimeFromSpanDayHour(TimeSpan _span)
    {
        return _span.Days > 0 ? string.Format("{0}d {1}h", _span.Days, _span.Hours) : string.Format("{0}h", _span.Hours);
    }

    /// <summary>
    /// The two largest units: "1d 2h", "2h 05m", "5m 03s" or "3s".
    /// </summary>
    public static string StringTimeFromTimeSpanShort(TimeSpan _span)
    {
        if (_span.Days > 0)
        {
            return string.Format("{0}d {1}h", _span.Days, _span.Hours);
        }
        if (_span.Hours > 0)
        {
            return string.Format("{0}h {1:00}m", _span.Hours, _span.Minutes);
        }
        if (_span.Minutes > 0)
        {
            return string.Format("{0}m {1:00}s", _span.Minutes, _span.Seconds);
        }
        return string.Format("{0}s", Math.Max(0, _span.Seconds));
    }

    /// <summary>
    /// Price of skipping the time left: the mask times one unit per started 10 minutes, at most
    /// _limit units when _limit is above 0. No time left costs nothing.
    /// </summary>
    public static Cash TimeToCash(TimeSpan _time, Cash _mask, int _limit = 0)
    {
        int units = _time.Ticks > 0 ? (int)Math.Ceiling(_time.TotalSeconds / SECONDS_PER_PRICE_UNIT) : 0;
        if (_limit > 0)
        {
            units = Math.Min(units, _limit);
        }
        return new Cash(_mask.Coins * units, _mask.Gems * units);
    }
}
