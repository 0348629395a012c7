/*
 * Converts integer game values stored in millionths or ten-thousandths into doubles, and rounds
 * results away from zero; every member is static.
 */
using System;

namespace DataModel
{
    public class Permillion
    {
        public Permillion()
        {
        }

        public static readonly int MILLION = 1000000;
        public static readonly int TENTHOUSAND = 10000;
        readonly static double PERMILLION = 1d / MILLION;
        public static double ToRate(int i)
        {
            // Divides by a million, so 1,050,000 gives 1.05.
            return i * PERMILLION;
        }
        public static double ToAdditionalRate(int i)
        {
            // Keeps only the part above 1.0, so 1,050,000 gives 0.05 and values below a million
            // give negatives.
            return ToRate(i) -1;
        }

        public static double ToPercenRate(int i)
        {
            // The value is converted to double before the division, so 15500 gives 1.55.
            return (double)i / TENTHOUSAND;
        }

        public static double ToRoundUp(double dValue, int iDigits)
        {
            double dCoef = Math.Pow(10, iDigits);
            // Rounds away from zero at iDigits decimals: 1.231 with 2 gives 1.24, and -1.231 gives
            // -1.24.
            return dValue > 0 ? Math.Ceiling(dValue * dCoef) / dCoef :
                Math.Floor(dValue * dCoef) / dCoef;
        }
        public static double ToEffectPercenRateRelativeMillion(int i)
        {
            // Subtracts the million baseline before scaling to a percentage, then rounds up:
            // 1,055,500 gives 5.55, then 6.
            return Math.Ceiling(((double)i  - Permillion.MILLION )/ TENTHOUSAND);
        }
        public static double ToEffectPercenRate(int i)
        {
            return Math.Ceiling((double)i / TENTHOUSAND);
        }
    }
}
