/*
 * One deck slot: a long hero id, an int soldier id and an int order id, converted to and from a
 * three-key dictionary.
 */
namespace Sisters
{
	[System.Serializable]
	public class PersonBattleDeckDetail : IDLiteBase
	{
		public long hero_id;
		public int soldier_id;
		public int order_id;
		public PersonBattleDeckDetail(long hero_id, int soldier_id, int order_id)
		{
			this.hero_id = hero_id;
			this.soldier_id = soldier_id;
			this.order_id = order_id;
		}
		public PersonBattleDeckDetail(System.Collections.Generic.Dictionary<string, object> dict)
		{
			// hero_id is the only long; soldier_id and order_id are parsed as int, matching the
			// types Serialize writes.
			this.hero_id = this.ParseLong(IDLiteBase.GetItem(dict, "hero_id"));
			this.soldier_id = this.ParseInt(IDLiteBase.GetItem(dict, "soldier_id"));
			this.order_id = this.ParseInt(IDLiteBase.GetItem(dict, "order_id"));
		}
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"PersonBattleDeckDetail(hero_id=",
				this.hero_id,
				", soldier_id=",
				this.soldier_id,
				", order_id=",
				this.order_id,
				")"
			});
		}
		/// <summary>
		/// Emits exactly the three keys the dictionary constructor reads, with the same types.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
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
