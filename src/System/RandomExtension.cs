namespace System
{
    //-------------------------------------------------------------------------
    public static class RandomExtension
    {
#region Public methods
        /// <summary>
        /// Unsigned 64-bit 정수형 범위를 랜덤으로 반환한다.
        /// </summary>
        public static UInt64 NextUInt64(this Random random)
        {
            // Eight random bytes are read as one ulong, covering the full unsigned 64-bit range.
            Byte[] buffer = new Byte[8];
            random.NextBytes(buffer);
            return BitConverter.ToUInt64(buffer, 0);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Signed 64-bit 정수형 범위를 랜덤으로 반환한다.
        /// </summary>
        public static Int64 RangeInt64(this Random random, Int64 minValue, Int64 maxValue)
        {
            // 최소, 최대 값을 비교해서 오류를 냅니다.
            if (minValue >= maxValue)
            {
                // An empty or inverted range has no value to return.
                throw new InvalidOperationException();
            }

            // The span is computed in decimal, because maxValue minus minValue can exceed Int64.
            // Example: -5 to 5 gives a span of 10 and results from -5 to 4, with maxValue
            // excluded.
            return (Int64)(minValue + NextUInt64(random) % (maxValue - (Decimal)minValue));
        }
#endregion
    }
}
