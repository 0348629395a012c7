/*
 * Carries a battle outcome as three Changes values plus two running counts, and maps them to and
 * from a dictionary. Each Changes field is read from its own nested dictionary and written back as
 * one. Parsing and Serialize therefore both recurse into Changes and rely on it keeping the same
 * key layout in both directions.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AsyncBattleResults : IDLiteBase
	{
		public Changes tire_class_m_id;
		public Changes honor_points;
		public Changes tier_promotion_counter;
		public int battle_count;
		public int battle_win_count;

		public AsyncBattleResults(Changes tire_class_m_id, Changes honor_points, Changes tier_promotion_counter, int battle_count, int battle_win_count)
		{
			this.tire_class_m_id = tire_class_m_id;
			this.honor_points = honor_points;
			this.tier_promotion_counter = tier_promotion_counter;
			this.battle_count = battle_count;
			this.battle_win_count = battle_win_count;
		}

		public AsyncBattleResults(Dictionary<string, object> dict)
		{
			// Each nested item is cast to a dictionary before it is handed to Changes. A value of
			// any other type throws InvalidCastException here and aborts the whole parse.
			this.tire_class_m_id = new Changes((Dictionary<string, object>)IDLiteBase.GetItem(dict, "tire_class_m_id"));
			this.honor_points = new Changes((Dictionary<string, object>)IDLiteBase.GetItem(dict, "honor_points"));
			this.tier_promotion_counter = new Changes((Dictionary<string, object>)IDLiteBase.GetItem(dict, "tier_promotion_counter"));
			this.battle_count = base.ParseInt(IDLiteBase.GetItem(dict, "battle_count"));
			this.battle_win_count = base.ParseInt(IDLiteBase.GetItem(dict, "battle_win_count"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"AsyncBattleResults(tire_class_m_id=",
				this.tire_class_m_id,
				", honor_points=",
				this.honor_points,
				", tier_promotion_counter=",
				this.tier_promotion_counter,
				", battle_count=",
				this.battle_count,
				", battle_win_count=",
				this.battle_win_count,
				")"
			});
		}

		/// <summary>
		/// Every Changes field must be non-null before this is called, because each one is
		/// dereferenced to call its own Serialize.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"tire_class_m_id",
					this.tire_class_m_id.Serialize()
				},
				{
					"honor_points",
					this.honor_points.Serialize()
				},
				{
					"tier_promotion_counter",
					this.tier_promotion_counter.Serialize()
				},
				{
					"battle_count",
					this.battle_count
				},
				{
					"battle_win_count",
					this.battle_win_count
				}
			};
		}
	}
}
