namespace DataModel
{
    /// <summary>
    /// Time units of the game clock, whose times (IClock.Now) are in seconds.
    /// </summary>
    public static class BaseGameClock
    {
        public const int SECONDS_IN_MINUTE = 60;
    }
}
