/*
 * Converts between dates and Unix seconds and computes day boundaries for a game day that starts
 * at midnight UTC-5, which is 05:00 UTC.
 */
using System;

/// <summary>
/// unix時間変換のutilityクラス
/// </summary>
public class TimeUtil
{
    private static readonly DateTimeOffset UnixEpoch = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
    public static readonly int DAY_SECS = 24 * 3600;

    /// <summary>
    /// AoE用の時間オフセット
    /// </summary>
    public static readonly TimeSpan AOE_TIME_OFFSET = new TimeSpan(-5, 0, 0);
    /// <summary>
    /// 現在のUnix時間
    /// </summary>
    public static long UTUtcNow { get { return ToUnixTimeStamp(DateTime.UtcNow); } }

    /// <summary>
    /// 指定した日時のUnix時間を取得する
    /// </summary>
    /// <param name="targetTime">日時</param>
    /// <returns>Unix時間(秒)</returns>
    public static long ToUnixTimeStamp(DateTimeOffset targetTime)
    {
        targetTime = targetTime.ToUniversalTime();
        // The cast truncates toward zero, dropping fractional seconds.
        return (long)(targetTime - UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// Unix時間からDateTimeを取得する
    /// </summary>
    /// <param name="unixTimeStamp">Unix時間(秒)</param>
    /// <returns>UTCのDateTime</returns>
    public static DateTimeOffset ToDateTimeOffset(long unixTimeStamp)
    {
        return UnixEpoch.AddSeconds(unixTimeStamp);
    }

    /// <summary>
    /// AOEの日で日数を計算した値を返す
    /// </summary>
    /// <param name="unixTimeStamp">Unix時間(秒)</param>
    /// <returns>現在の日数(UTC時間)</returns>
    public static int TotalDaysInAoeTime(long unixTimeStamp)
    {
        // Shifting by minus five hours before taking whole days makes the count roll over at 05:00
        // UTC: 86400 becomes 19 hours, day 0, while 104400 becomes 24 hours, day 1.
        TimeSpan uinxTime = ToDateTimeOffset(unixTimeStamp).ToUniversalTime() - UnixEpoch;
        TimeSpan resultValue = uinxTime + AOE_TIME_OFFSET;
        return resultValue.Days;
    }

    /// <summary>
    /// 時間を秒に変換
    /// </summary>
    /// <param name="hours">変換する時間</param>
    /// <returns>時間を秒に変換した値を返します</returns>
    public static int HoursToSeconds(int hours)
    {
        return hours * 60 * 60;
    }

    /// <summary>
    /// AoEの日付で日付が変わる時間までの残りの時間(秒)を取得する
    /// </summary>
    /// <param name="nowTime">現在時間(Unix時間の秒)</param>
    /// <param name="endRemainTime">終了する残り時間</param>
    /// <returns>日付が変わる時間までの残りの時間(秒)</returns>
    public static long RemainingSecondsChangeDay(long nowTime, long endRemainTime = long.MinValue)
    {
        DateTimeOffset now = ToDateTimeOffset(nowTime).ToUniversalTime();
        // This is midnight at UTC-5 on the current UTC calendar date, which is 05:00 UTC that day;
        // the difference below is negative once now has passed it.
        var offsetDate = new DateTimeOffset(now.Year, now.Month, now.Day, 0, 0, 0, TimeUtil.AOE_TIME_OFFSET).ToUniversalTime();
        var dt = offsetDate - now;

        long retSec = (long)dt.TotalSeconds;
        // endRemainTime caps the result; long.MinValue means no cap.
        if (endRemainTime != long.MinValue && retSec > endRemainTime)
        {
            retSec = endRemainTime;
        }

        if (retSec >= 0)
        {
            return retSec;
        }

        // 日付は変わっているので翌日の日付が変わる時間で計算する
        var addDate = offsetDate.Add(new TimeSpan(24, 0, 0));
        // Past today's boundary, the next one is 24 hours later: now at 06:00 UTC first gives
        // -3600, then 82800.
        var addDt = addDate - now;

        long addRetSec = (long)addDt.TotalSeconds;
        if (endRemainTime != long.MinValue && addRetSec > endRemainTime)
        {
            addRetSec = endRemainTime;
        }

        return addRetSec;
    }

    /// <summary>
    /// Get 0 O'clock With AOE Server Time
    /// </summary>
    /// <param name="time">time(Unix時間の秒)</param>
    /// <returns>Date of the year unix time</returns>
    public static long Get0OClockAtAoeTime(long time)
    {
        // The moment is read at UTC-5 and truncated to that local midnight. For example, 100000 is
        // 03:46:40 UTC on day 1, which is 22:46:40 of day 0 at UTC-5, so the result is 18000,
        // which is day 0's 05:00 UTC.
        var now = UnixEpoch.AddSeconds(time).ToOffset(AOE_TIME_OFFSET);
        var offsetDate = new DateTimeOffset(now.Year, now.Month, now.Day, 0, 0, 0, TimeUtil.AOE_TIME_OFFSET);

        return (long)(offsetDate - UnixEpoch).TotalSeconds;
    }
}
