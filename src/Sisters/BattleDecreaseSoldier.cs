/*
 * Records a soldier loss as a soldier id plus an amount, and maps it to and from a dictionary. It
 * is the element type of the lists in AsyncStartResponse and BattleDecreaseSoldiers, and both of
 * them rebuild each element from its own nested dictionary.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class BattleDecreaseSoldier : IDLiteBase
	{
		public int battle_soldier_m_id;
		public int amount;

		public BattleDecreaseSoldier(int battle_soldier_m_id, int amount)
		{
			this.battle_soldier_m_id = battle_soldier_m_id;
			this.amount = amount;
		}

		public BattleDecreaseSoldier(Dictionary<string, object> dict)
		{
			this.battle_soldier_m_id = base.ParseInt(IDLiteBase.GetItem(dict, "battle_soldier_m_id"));
			this.amount = base.ParseInt(IDLiteBase.GetItem(dict, "amount"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"BattleDecreaseSoldier(battle_soldier_m_id=",
				this.battle_soldier_m_id,
				", amount=",
				this.amount,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"battle_soldier_m_id",
					this.battle_soldier_m_id
				},
				{
					"amount",
					this.amount
				}
			};
		}
	}
}
