/*
 * Wraps a Unix timestamp in seconds as a UTC DateTime and formats it either in the device's local
 * time zone or in UTC, by default as month/day/year with a 24-hour clock.
 */
using System;

public class LocalDateTime
{
    private DateTime utc;

    // Unix Epoc
    private readonly DateTime UnixEpoc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public LocalDateTime(long timestamp)
    {
        // A timestamp of 86400 gives 01/02/1970 00:00 from ToStringUTC.
        utc = UnixEpoc.AddSeconds(timestamp);
    }

    private DateTime localDateTime { get { return utc.ToLocalTime(); } }

    public override string ToString()
    {
        return localDateTime.ToString("MM/dd/yyyy HH:mm");
    }

    public string ToStringSpecifyFormat(string format = "MM/dd/yyyy HH:mm")
    {
        return localDateTime.ToString(format);
    }

    public string ToStringUTC()
    {
        return utc.ToString("MM/dd/yyyy HH:mm");
    }
}
