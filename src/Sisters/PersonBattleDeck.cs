/*
 * Describes one saved battle deck: id, name, page, favorite flag and an ordered hero list of
 * PersonBattleDeckDetail entries. The dictionary constructor builds that list element by element
 * from nested dictionaries, and Serialize writes it back the same way, so the deck and its entries
 * share one key layout in both directions.
 */
namespace Sisters
{
	[System.Serializable]
	public class PersonBattleDeck : IDLiteBase
	{
		public long id;
		public string name;
		public int page_id;
		public bool is_favorite;
		public System.Collections.Generic.List<PersonBattleDeckDetail> hero_list;
		public PersonBattleDeck(long id, string name, int page_id, bool is_favorite, System.Collections.Generic.List<PersonBattleDeckDetail> hero_list)
		{
			this.id = id;
			this.name = name;
			this.page_id = page_id;
			this.is_favorite = is_favorite;
			this.hero_list = hero_list;
		}
		public PersonBattleDeck(System.Collections.Generic.Dictionary<string, object> dict)
		{
			this.id = this.ParseLong(IDLiteBase.GetItem(dict, "id"));
			this.name = this.ParseString(IDLiteBase.GetItem(dict, "name"));
			this.page_id = this.ParseInt(IDLiteBase.GetItem(dict, "page_id"));
			this.is_favorite = this.ParseBool(IDLiteBase.GetItem(dict, "is_favorite"));
			// Each hero_list element is cast to a dictionary and passed to
			// PersonBattleDeckDetail's dictionary constructor, keeping the source order.
			this.hero_list = IDLiteBase.GetList<PersonBattleDeckDetail>(dict, "hero_list", (object o) => new PersonBattleDeckDetail((System.Collections.Generic.Dictionary<string, object>)o));
		}
		/// <summary>
		/// hero_list is concatenated through List's own ToString, which shows the type name rather
		/// than the entries.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"PersonBattleDeck(id=",
				this.id,
				", name=",
				this.name,
				", page_id=",
				this.page_id,
				", is_favorite=",
				this.is_favorite,
				", hero_list=",
				this.hero_list,
				")"
			});
		}
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"id",
					this.id
				},
				{
					"name",
					this.name
				},
				{
					"page_id",
					this.page_id
				},
				{
					"is_favorite",
					this.is_favorite
				},
				{
					"hero_list",
					IDLiteBase.SerializeList<PersonBattleDeckDetail>(this.hero_list)
				}
			};
		}
	}
}
