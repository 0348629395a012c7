namespace DataModel
{
    /// <summary>
    /// Digits after the decimal point kept by Permillion.ToRoundUp; Rank1 keeps one (12.34 gives
    /// 12.4).
    /// </summary>
    public static class RoundNumber
    {
        public const int Rank1 = 1;
    }
}
