/*
 * Holds one deck slot as three integer ids and converts it to and from a dictionary keyed by the
 * field names. BattleDeckDetails builds a list of these from nested dictionaries and serializes
 * them back through SerializeList.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class BattleDeckDetail : IDLiteBase
	{
		public int hero_id;
		public int soldier_id;
		public int order_id;

		public BattleDeckDetail(int hero_id, int soldier_id, int order_id)
		{
			this.hero_id = hero_id;
			this.soldier_id = soldier_id;
			this.order_id = order_id;
		}

		/// <summary>
		/// Each key is looked up on its own, so the order of keys in the incoming dictionary does
		/// not matter.
		/// </summary>
		public BattleDeckDetail(Dictionary<string, object> dict)
		{
			this.hero_id = base.ParseInt(IDLiteBase.GetItem(dict, "hero_id"));
			this.soldier_id = base.ParseInt(IDLiteBase.GetItem(dict, "soldier_id"));
			this.order_id = base.ParseInt(IDLiteBase.GetItem(dict, "order_id"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"BattleDeckDetail(hero_id=",
				this.hero_id,
				", soldier_id=",
				this.soldier_id,
				", order_id=",
				this.order_id,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"hero_id",
					this.hero_id
				},
				{
					"soldier_id",
					this.soldier_id
				},
				{
					"order_id",
					this.order_id
				}
			};
		}
	}
}
