/*
 * Holds the reply to a battle start, made up of its id, the soldier losses and the used item
 * numbers, and maps them to and from a dictionary. Both lists are read through GetList with a
 * converter for each element. Each soldier entry is built from its nested dictionary, and each
 * item goes through ParseInt.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AsyncStartResponse : IDLiteBase
	{
		public long battle_id;
		public List<BattleDecreaseSoldier> decrease_soldiers;
		public List<int> used_items;

		public AsyncStartResponse(long battle_id, List<BattleDecreaseSoldier> decrease_soldiers, List<int> used_items)
		{
			this.battle_id = battle_id;
			this.decrease_soldiers = decrease_soldiers;
			this.used_items = used_items;
		}

		public AsyncStartResponse(Dictionary<string, object> dict)
		{
			this.battle_id = base.ParseLong(IDLiteBase.GetItem(dict, "battle_id"));
			this.decrease_soldiers = IDLiteBase.GetList<BattleDecreaseSoldier>(dict, "decrease_soldiers", new Func<object, BattleDecreaseSoldier>((object o) => new BattleDecreaseSoldier((Dictionary<string, object>)o)));
			// The lambda calls the base ParseInt, so it captures the object that is being
			// constructed.
			this.used_items = IDLiteBase.GetList<int>(dict, "used_items", new Func<object, int>((object o) => base.ParseInt(o)));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"AsyncStartResponse(battle_id=",
				this.battle_id,
				", decrease_soldiers=",
				this.decrease_soldiers,
				", used_items=",
				this.used_items,
				")"
			});
		}

		/// <summary>
		/// used_items goes out as the same List instance and not through SerializeList, so later
		/// changes to the field show up in the returned dictionary.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"battle_id",
					this.battle_id
				},
				{
					"decrease_soldiers",
					IDLiteBase.SerializeList<BattleDecreaseSoldier>(this.decrease_soldiers)
				},
				{
					"used_items",
					this.used_items
				}
			};
		}
	}
}
