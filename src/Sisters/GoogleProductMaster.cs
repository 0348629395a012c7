/*
 * Reads google_product_m rows into immutable objects keyed by a string product_id, each naming a
 * managed virtual money id, an amount, a name and a graphic. LoadAll streams them with an optional
 * filter. ManagedVirtualMoneyMaster resolves the money id through purchaseMRepos, and Name
 * translates the stored name.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class GoogleProductMaster
	{
		private const string SELECT_STMT = "SELECT product_id, managed_virtual_money_m_id, amount, name, graphic FROM google_product_m";

		public readonly string product_id;
		public readonly int managed_virtual_money_m_id;
		public readonly int amount;
		public readonly string name;
		public readonly string graphic;

		public GoogleProductMaster(string product_id, int managed_virtual_money_m_id, int amount, string name, string graphic)
		{
			this.product_id = product_id;
			this.managed_virtual_money_m_id = managed_virtual_money_m_id;
			this.amount = amount;
			this.name = name;
			this.graphic = graphic;
		}

		public static IEnumerable<GoogleProductMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause selects every product. Since product_id is text, a condition on
			// it needs SQL quoting, for example "product_id = 'x'".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 0 is read as a string, unlike the integer keys of the other tables.
					// The rest follow SELECT_STMT order.
					yield return new GoogleProductMaster(
						reader.GetString(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetString(3),
						reader.GetString(4));
				}
			}
		}

		public override string ToString()
		{
			return "GoogleProductMaster(product_id=" + product_id + ", managed_virtual_money_m_id=" + managed_virtual_money_m_id + ", amount=" + amount + ", name=" + name + ", graphic=" + graphic + ")";
		}

		/// <summary>
		/// The lookup by managed_virtual_money_m_id runs on each access. Its result, including when
		/// no row matches, depends on GetManagedVirtualMoneyMaster.
		/// </summary>
		public ManagedVirtualMoneyMaster ManagedVirtualMoneyMaster { get { return DataModelImplements.G.purchaseMRepos.GetManagedVirtualMoneyMaster(managed_virtual_money_m_id); } }
		/// <summary>
		/// Translates the stored name through Localizer.Translate each time the property is read.
		/// </summary>
		public string Name { get { return Localizer.Translate(name); } }
	}
}
