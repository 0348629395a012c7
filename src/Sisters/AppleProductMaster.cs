/*
 * Represents rows of apple_product_m, keyed by a string product_id, with price, amount, tier and
 * display fields. LoadAll yields immutable objects from an eight-column SELECT. The
 * ManagedVirtualMoneyMaster property follows managed_virtual_money_m_id into purchaseMRepos, and
 * AppleSaleProductMaster reaches back to this class through the same repository by product_id.
 */
using System.Collections.Generic;
using DataModel;

namespace Sisters
{
	public class AppleProductMaster
	{
		private const string SELECT_STMT =
            "SELECT product_id, price, managed_virtual_money_m_id, amount, name, tier, alternate_tier, graphic" +
			" FROM apple_product_m";

		public readonly string product_id;
		public readonly int price;
		/// <summary>
		/// Foreign id, resolved lazily by the ManagedVirtualMoneyMaster property.
		/// </summary>
		public readonly int managed_virtual_money_m_id;
		public readonly int amount;
		public readonly string name;
		public readonly int tier;
		public readonly bool alternate_tier;
		public readonly string graphic;

		public AppleProductMaster(string product_id, int price, int managed_virtual_money_m_id, int amount, string name, int tier, bool alternate_tier, string graphic)
		{
			this.product_id = product_id;
			this.price = price;
			this.managed_virtual_money_m_id = managed_virtual_money_m_id;
			this.amount = amount;
			this.name = name;
			this.tier = tier;
			this.alternate_tier = alternate_tier;
			this.graphic = graphic;
		}

		public static IEnumerable<AppleProductMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT product_id, price, managed_virtual_money_m_id, amount, name, tier, alternate_tier, graphic" +
					" FROM apple_product_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Columns are read strictly by position, so any change to the SELECT list must
					// be mirrored in these ordinals.
					yield return new AppleProductMaster(
						product_id: reader.GetString(0),
						price: reader.GetInt32(1),
						managed_virtual_money_m_id: reader.GetInt32(2),
						amount: reader.GetInt32(3),
						name: reader.GetString(4),
						tier: reader.GetInt32(5),
						alternate_tier: reader.GetBoolean(6),
						graphic: reader.GetString(7)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AppleProductMaster(product_id=" +
				product_id +
				 ", " + "price=" +
				price +
				 ", " + "managed_virtual_money_m_id=" +
				managed_virtual_money_m_id +
				 ", " + "amount=" +
				amount +
				 ", " + "name=" +
				name +
				 ", " + "tier=" +
				tier +
				 ", " + "alternate_tier=" +
				alternate_tier +
				 ", " + "graphic=" +
				graphic +
				")";
		}

		/// <summary>
		/// Performs a fresh purchaseMRepos lookup on every access; nothing is cached in this
		/// object.
		/// </summary>
		public ManagedVirtualMoneyMaster ManagedVirtualMoneyMaster
		{ 
			get { return DataModelImplements.G.purchaseMRepos.GetManagedVirtualMoneyMaster(managed_virtual_money_m_id); }
		}

		/// <summary>
		/// Translates name on each access; the name field keeps the untranslated key.
		/// </summary>
		public string Name
		{ 
			get { return Localizer.Translate(name); }
		}
	}
}
