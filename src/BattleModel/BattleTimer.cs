/*
 * A static countdown clock for the battle. Initialize sets the limit and the callback. Update
 * subtracts frame time, keeps elapsed time in step, and fires the callback when time runs out.
 * Update does nothing in tutorial battles.
 */
using System;

namespace BattleModel
{
	/// <summary>バトルの時間</summary>
	public class BattleTimer
	{
		/// <summary>タイムリミット時のイベント</summary>
		private static Action OnTimeLimit;

		protected BattleTimer()
		{
		}

		/// <summary>残り時間</summary>
		public static float remainingTime { get; private set; }

		/// <summary>経過時間</summary>
		public static float elapsedTime { get; private set; }

		/// <summary>制限時間</summary>
		public static float timeLimit { get; private set; }

		/// <summary>初期化</summary>
		public static void Initialize(float time, Action onTimeLimit)
		{
			remainingTime = time;
			elapsedTime = 0f;
			timeLimit = time;
			OnTimeLimit = onTimeLimit;
		}

		/// <summary>更新</summary>
		public static void Update(float elapsed)
		{
			if(DataModel.BattleCondition.IsTutorial) { return; }
			if (remainingTime > 0)
			{
				remainingTime -= elapsed;
				elapsedTime = timeLimit - remainingTime;

				// The callback fires once, because the outer check stops updates after zero.
				// Remaining time can overshoot by part of a frame: 0.01 left minus a 0.02 frame
				// gives -0.01.
				if(remainingTime <= 0 && OnTimeLimit != null)
				{
					OnTimeLimit();
				}
			}
		}
	}
}
