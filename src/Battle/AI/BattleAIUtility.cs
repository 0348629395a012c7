/*
 * Evaluates a configurable comparison between two values for battle AI conditions, turning the
 * sign of IComparable.CompareTo into a bool according to the chosen CompareType.
 */
using System;

using UnityEngine;

namespace Battle.AI
{
	public static class BattleAIUtility
	{
		/// <summary>
		/// xとyを比較する(数値型のみ可)
		/// </summary>
		public static bool Compare<T>(T x, T y, BattleAIDefine.CompareType compareType) where T : IComparable
		{
			// Only the sign of result matters; for example, Compare(3, 5, lessThan) gets a
			// negative result and returns true.
			int result = x.CompareTo(y);

			switch (compareType)
			{
				case BattleAIDefine.CompareType.equal:
					return (result == 0);
				case BattleAIDefine.CompareType.notEqual:
					return result != 0;
				case BattleAIDefine.CompareType.greaterEqual:
					return (result > 0 || result == 0);
				case BattleAIDefine.CompareType.greaterThan:
					return result > 0;
				case BattleAIDefine.CompareType.lessEqual:
					return (result < 0 || result == 0);
				case BattleAIDefine.CompareType.lessThan:
					return result < 0;
				default:
					return false;//default値はfalseに
			}
		}
	}
}
