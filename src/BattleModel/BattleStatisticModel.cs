/*
 * Accumulates per-group battle statistics, namely damage totals and battle resource totals keyed
 * by enum. It turns them, along with eyesight, garrison HP and hero respawn counts read from other
 * models, into truncated percentage figures. The constructor calls ClearAllStatisticData, which
 * seeds both dictionaries with a zero for every enum value, so the Incr methods and the getters
 * can index them without missing keys.
 */
using UnityEngine;
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace BattleModel
{
	public class BattleStatisticModel
	{
		/// <summary> ダメージ種別 </summary>
		public enum DamageType
		{
			ArmyAntiDamageDealt,		//味方与えたダメージ（拠点ダメも含む）
			ArmyDamageDealt,			//味方受けたダメージ（拠点ダメを除いた）
			DamageDealt,				//与えたダメージ（兵士と英雄ダメージ）
			DamageReceived,				//受けたダメージ
		}

		/// <summary> BR種別 </summary>
		public enum BRType
		{
			BRCollected,				//貯めたBR値
			BRConsumed,					//消費したBR値
		}

		private int groupId = 0;
		private Dictionary<BattleStatisticModel.DamageType, int> damageStatList = new Dictionary<BattleStatisticModel.DamageType, int>();
		private Dictionary<BattleStatisticModel.BRType, int> brStatList = new Dictionary<BattleStatisticModel.BRType, int>();

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public BattleStatisticModel( int groupId )
		{
			this.groupId = groupId;
			// Seeding must happen here, because the Incr methods use += on the indexer and would
			// throw on an absent key.
			ClearAllStatisticData();
		}

		/// <summary>
		/// 戦闘経過時間
		/// </summary>
		public int ElapsedTime
		{
			get
			{
				// Seconds are scaled by MILLION and clamped to [0, TimeLimit×MILLION], so a timer
				// that runs past the limit still reports the limit.
				int time = (int)(BattleTimer.elapsedTime * Permillion.MILLION);
				time = Clamp( time, 0, BattleCondition.TimeLimit * Permillion.MILLION);
				return time;
			}
		}
		
		public double OpenEyesightPercentage
		{
			get
			{
				return GetEvaluationPercentage(BattleEyeSightModel.Instance.GetEyesightOpenRatio(groupId), 2);
			}
		}
		
		public double GarrisonHpPercentage
		{
			get
			{
				var garrisonModel = BattleGarrisonModel.Get (groupId);
				// Returns 0 when the group has no garrison model.
				return (garrisonModel != null) ? GetEvaluationPercentage(garrisonModel.HPPercent, 2) : 0;
			}
		}
		
		public double ArmyAntiDamageDealtPercentage
		{
			get
			{
				// Guards the division: a zero or negative denominator reports 0.
				if( this.damageStatList[BattleStatisticModel.DamageType.ArmyDamageDealt] <= 0 ) { return 0; }
				
				return GetEvaluationPercentage(
					(double)this.damageStatList[BattleStatisticModel.DamageType.ArmyAntiDamageDealt]
					/ (double)this.damageStatList[BattleStatisticModel.DamageType.ArmyDamageDealt], 2);
			}
		}
		
		public int ArmyAntiDamageDealt
		{
			get
			{
				return this.damageStatList[BattleStatisticModel.DamageType.ArmyAntiDamageDealt];
			}
		}

		public int ArmyDamageDealt
		{
			get
			{
				return this.damageStatList[BattleStatisticModel.DamageType.ArmyDamageDealt];
			}
		}

		public double BRConsumePercentage
		{
			get
			{
				// Nothing collected means nothing to compare against, so the result is 0 rather
				// than a division by zero.
				if( this.BRCollected <= 0 ) { return 0; }
				
				return GetEvaluationPercentage((double)this.BRConsumed / (double)this.BRCollected , 2);
			}
		}
		
		public int DamageDealt
		{
			get
			{
				return this.damageStatList[BattleStatisticModel.DamageType.DamageDealt];
			}
		}
		
		public int DamageReceived
		{
			get
			{
				return this.damageStatList[BattleStatisticModel.DamageType.DamageReceived];
			}
		}
		
		public int BRCollected
		{
			get
			{
				return this.brStatList[BattleStatisticModel.BRType.BRCollected];
			}
		}
		
		public int BRConsumed
		{
			get
			{
				return this.brStatList[BattleStatisticModel.BRType.BRConsumed];
			}
		}
		
		public int HeroDiedCount
		{
			get
			{
				int count = 0;
				var battalion = BattleBattalionModel.Get (this.groupId);
				for( int i=0; i<battalion.activeArmy.Length; ++i ) {
					// A unit's first spawn is not a death: spawnCount 3 counts 2, and spawnCount 0
					// or 1 counts 0.
					count += System.Math.Max( battalion.activeArmy[i].spawnCount - 1, 0 );
				}
				return count;
			}
		}

		/// <summary>
		/// 戦闘統計値を全てクリア.
		/// </summary>
		public void ClearAllStatisticData()
		{
			this.damageStatList.Clear ();
			// Enumerates every DamageType value, so a new enum member gets its zero entry here
			// automatically.
			foreach( var t in System.Enum.GetValues(typeof(BattleStatisticModel.DamageType)) )
			{
				this.damageStatList.Add( (BattleStatisticModel.DamageType)t, 0 );
			}

			this.brStatList.Clear ();
			foreach( var t in System.Enum.GetValues(typeof(BattleStatisticModel.BRType)) )
			{
				this.brStatList.Add( (BattleStatisticModel.BRType)t, 0 );
			}
		}
		
		/// <summary>
		/// ダメージ系統計値の増加.
		/// </summary>
		/// <param name="type">加算するダメージ種別.</param>
		/// <param name="damage">加算するダメージ.</param>
		public void IncrDamageStatistic( BattleStatisticModel.DamageType type, int damage )
		{
			this.damageStatList[type] += damage;
		}

		/// <summary>
		/// BR系統計値の増加.
		/// </summary>
		/// <param name="type">加算するBR種別.</param>
		/// <param name="br">加算するBR.</param>
		public void IncrBRStatistic( BattleStatisticModel.BRType type, int br )
		{
			this.brStatList[type] += br;
		}

		/// <summary>
		/// 評価を算出する処理.
		/// </summary>
		/// <returns>評価数値.</returns>
		private double GetEvaluationPercentage( double raw, int digital )
		{
			// Turns a ratio into a percentage truncated to 'digital' decimals and capped at 100.
			// For raw 0.123456 and digital 2, floor(1234.56)/100 gives 12.34. The tiny epsilon
			// keeps a ratio whose double value sits just below a digit boundary from losing that
			// last digit.
			return System.Math.Min (System.Math.Floor((raw + 0.000000001) * System.Math.Pow (10, digital + 2)) / System.Math.Pow (10, digital), 100);
		}

		/// <summary>
		/// clamp処理.
		/// </summary>
		/// <param name="val">検査する値.</param>
		/// <param name="min">最小値の引数.</param>
		/// <param name="max">最大値の引数.</param>
		private T Clamp<T> (T val, T min, T max) where T: System.IComparable<T>
		{
			if (val.CompareTo (min) < 0) {
				return min;
			}
			if (val.CompareTo (max) > 0) {
				return max;
			}
			return val;
		}
	}
}
