/*
 * Loads managed_virtual_money_m rows into immutable records of an id, a VirtualMoneyCategory and
 * an optional relational_id. LoadAll yields rows lazily, reading columns 0, 1 and 2 in the order
 * of SELECT_STMT.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ManagedVirtualMoneyMaster
	{
		private const string SELECT_STMT = "SELECT managed_virtual_money_m_id, virtual_money_category, relational_id FROM managed_virtual_money_m";

		public readonly int managed_virtual_money_m_id;
		public readonly VirtualMoneyCategory virtual_money_category;
		/// <summary>
		/// Null whenever the relational_id column is NULL, so readers must check HasValue before
		/// use. ToString prints a null value as empty text.
		/// </summary>
		public readonly int? relational_id;

		public ManagedVirtualMoneyMaster(int managed_virtual_money_m_id, VirtualMoneyCategory virtual_money_category, int? relational_id)
		{
			this.managed_virtual_money_m_id = managed_virtual_money_m_id;
			this.virtual_money_category = virtual_money_category;
			this.relational_id = relational_id;
		}

		public static IEnumerable<ManagedVirtualMoneyMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The category cast accepts any stored integer without checking that
					// VirtualMoneyCategory declares it.
					yield return new ManagedVirtualMoneyMaster(
						reader.GetInt32(0),
						(VirtualMoneyCategory)reader.GetInt32(1),
						reader.IsDBNull(2) ? (int?)null : reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "ManagedVirtualMoneyMaster(managed_virtual_money_m_id=" + managed_virtual_money_m_id + ", virtual_money_category=" + virtual_money_category + ", relational_id=" + relational_id + ")";
		}
	}
}
