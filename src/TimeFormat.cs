/*
 * Turns second counts into localized relative-time, production, battle and condition strings. Each
 * public overload converts its input to a TimeSpan. A private overload then picks a unit by
 * threshold (under a minute, under an hour, under a day, otherwise days) and fills a format looked
 * up through DMUtility.GetDicMappedString. ConvertDateTimeToTimestamp separately turns a DateTime
 * into whole seconds from the epoch.
 */
using UnityEngine;

public static class TimeFormat
{
    private static readonly System.DateTime Epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    public static long ConvertDateTimeToTimestamp(System.DateTime value)
    {
        // DateTime subtraction ignores Kind and compares ticks, so the span is measured from the
        // epoch expressed in the device's local time. A local DateTime therefore yields Unix
        // seconds, which the cast truncates toward zero.
        System.TimeSpan elapsedTime = value - Epoch.ToLocalTime();
        return (long)elapsedTime.TotalSeconds;
    }

    public static string BeforeTime(long sec)
    {
        return BeforeTime(System.TimeSpan.FromSeconds(sec));
    }
    private static string BeforeTime(System.TimeSpan ts)
    {
        string format;
        int time;
        // Only the largest unit's component is shown: 3725 seconds is 1h 2m 5s, which lands in the
        // hour branch and formats 1. A negative span also falls into this first branch and gives a
        // negative seconds value.
        if (ts < new System.TimeSpan(0, 1, 0))
        {
            time   = ts.Seconds;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_BEFORE_S");
        }
        else if (ts < new System.TimeSpan(1, 0, 0))
        {
            time   = ts.Minutes;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_BEFORE_M");
        }
        else if (ts < new System.TimeSpan(1, 0, 0, 0))
        {
            time   = ts.Hours;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_BEFORE_H");
        }
        else
        {
            // TotalDays is truncated, so 47 hours shows as 1 day.
            time   = (int)ts.TotalDays; // 2ヶ月後とかだとDays表示しない
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_BEFORE_D");
            // From 99 days up, a fixed string replaces the formatted count.
            if (time >= 99)
            {
                return DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_99D_AGO");
            }
        }

        return string.Format(format, time);
    }


    public static string AfterTime(long sec)
    {
        return AfterTime(System.TimeSpan.FromSeconds(sec));
    }
    private static string AfterTime(System.TimeSpan ts)
    {
        string format;
        int time;
        // Uses the same thresholds and 99-day cutoff as BeforeTime, with future-tense strings.
        if (ts < new System.TimeSpan(0, 1, 0))
        {
            time   = ts.Seconds;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_AFTER_S");
        }
        else if (ts < new System.TimeSpan(1, 0, 0))
        {
            time   = ts.Minutes;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_AFTER_M");
        }
        else if (ts < new System.TimeSpan(1, 0, 0, 0))
        {
            time   = ts.Hours;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_AFTER_H");
        }
        else
        {
            time = (int)ts.TotalDays;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_AFTER_D");
            if (time >= 99)
            {
                return DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_99D_LATER");
            }
        }

        return string.Format(format, time);
    }
    public static string RemainTime(long sec)
    {
        return RemainTime(System.TimeSpan.FromSeconds(sec));
    }
    private static string RemainTime(System.TimeSpan ts)
    {
        string format;
        int time;
        if (ts < new System.TimeSpan(0, 1, 0))
        {
            time = ts.Seconds;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_REMAINING_S");
        }
        else if (ts < new System.TimeSpan(1, 0, 0))
        {
            time = ts.Minutes;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_REMAINING_M");
        }
        else if (ts < new System.TimeSpan(1, 0, 0, 0))
        {
            time = ts.Hours;
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_REMAINING_H");
        }
        else
        {
            time = (int)ts.TotalDays;
            // Unlike the other two methods, this one clamps days rather than replacing the string:
            // 150 days formats 99 with the days string.
            time = Mathf.Min(time, 99);
            format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_REMAINING_D");
        }

        return string.Format(format, time);
    }
    public static string BuildingTime(long sec)
    {
        return BuildingTime(System.TimeSpan.FromSeconds(sec));
    }
    private static string BuildingTime(System.TimeSpan ts)
    {
        // Shows the two largest components: 3725 seconds formats hours 1 and minutes 2, and 90000
        // seconds formats days 1 and hours 1, dropping minutes.
        if (ts < new System.TimeSpan(0, 1, 0))
        {
            var format = DMUtility.GetDicMappedString("TIME_PRODUCE_DISPLAY_S");
            return string.Format(format, ts.Seconds);
        }
        else if (ts < new System.TimeSpan(1, 0, 0))
        {
            var format = DMUtility.GetDicMappedString("TIME_PRODUCE_DISPLAY_M_S");
            return string.Format(format, ts.Minutes, ts.Seconds);
        }
        else if (ts < new System.TimeSpan(1, 0, 0, 0))
        {
            var format = DMUtility.GetDicMappedString("TIME_PRODUCE_DISPLAY_H_M");
            return string.Format(format, ts.Hours, ts.Minutes);
        }
        else
        {
            var format = DMUtility.GetDicMappedString("TIME_PRODUCE_DISPLAY_D_H");
            return string.Format(format, ts.Days, ts.Hours);
        }
    }

    public static string BattleLog(long sec)
    {
        return BattleLog(System.TimeSpan.FromSeconds(sec));
    }
    /// <summary>
    /// バトルログの時間表示を行う。フーマットは"{0:00}:{1:00}"
    /// </summary>
    private static string BattleLog(System.TimeSpan ts)
    {
        // Only the Minutes and Seconds components are used, so hours drop out: 3725 seconds gives
        // "02:05".
        return string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
    }

    public static string BattleElapsedTime(double milliSec)
    {
        return BattleElapsedTime(System.TimeSpan.FromMilliseconds(milliSec));
    }
    /// <summary>
    /// バトルの経過時間表示を行う。フーマットは"{0:00}:{1:00}.{2:000}"
    /// </summary>
    private static string BattleElapsedTime(System.TimeSpan ts)
    {
        // 65432 ms becomes "01:05.432"; D2 and D3 pad with zeros, and hours are dropped as in
        // BattleLog.
        return string.Format("{0:D2}:{1:D2}.{2:D3}", ts.Minutes, ts.Seconds, ts.Milliseconds);
    }

    public static string ConditionTime(long sec)
    {
        return ConditionTime(System.TimeSpan.FromSeconds(sec));
    }
    private static string ConditionTime(System.TimeSpan ts)
    {
        if (ts < new System.TimeSpan(0, 1, 0))
        {
            var format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_CONDITION_S");
            return string.Format(format, ts.Seconds);
        }
        else if (ts < new System.TimeSpan(1, 0, 0))
        {
            var format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_CONDITION_M");
            return string.Format(format, ts.Minutes);
        }
        else if (ts < new System.TimeSpan(1, 0, 0, 0))
        {
            // The secondary unit is omitted when it is zero: 7200 seconds formats hours 2 alone,
            // while 7260 formats hours 2 and minutes 1.
            if (ts.Minutes == 0)
            {
                var format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_CONDITION_H");
                return string.Format(format, ts.Hours);
            }
            else
            {
                var format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_CONDITION_H_M");
                return string.Format(format, ts.Hours, ts.Minutes);
            }
        }
        else
        {
            // Days follow the same rule: 86400 seconds gives days 1 alone, while 90000 gives days
            // 1 and hours 1.
            if (ts.Hours == 0)
            {   
                var format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_CONDITION_D");
                return string.Format(format, ts.Days);
            }
            else
            {
                var format = DMUtility.GetDicMappedString("TIME_RELATIVE_DISPLAY_CONDITION_D_H");
                return string.Format(format, ts.Days, ts.Hours);
            }
        }
    }
}
