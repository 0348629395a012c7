/*
 * Shared random source for battle logic. Calls made before Initialize return false or 0 instead of
 * throwing.
 */
using System;

using DataModel;

namespace BattleModel
{
	public static class BattleRandom
	{
		static Random random;

		/// <summary>初期化</summary>
		public static void Initialize()
		{
			if (random == null) { random = new Random(); }
		}

		/// <summary>確率チェック</summary>
		public static bool ProbabilityCheck(int value)
		{
			if (random == null) { return false; }
			if (value <= 0) { return false; }
			if (value >= Permillion.MILLION) { return true; }

			// The value is a fraction of Permillion.MILLION. A value of half of it returns true
			// when NextDouble falls below 0.5.
			double borderValue = (double)value / Permillion.MILLION;
			double currentValue= random.NextDouble();

			return borderValue > currentValue;
		}

		/// <summary>乱数を生成して返却</summary>
		public static int Range(int min, int max)
		{
			if (random == null) { return 0; }
			// 同値だったら抜ける
			if (min == max) { return min; }
			// The max is exclusive, so Range(0, 3) yields 0, 1 or 2.
			return random.Next(min, max);
		}
	}
}
