/*
 * Reads country master rows straight from the connection on every call, either all rows or the
 * first row whose id matches.
 */
using DataStorage;
using Sisters;
using System.Collections.Generic;

namespace DataStorageImplements
{
	class CountryMasterRepositorySqlite : ICountryMasterRepository
	{
		SqliteConnection conn;

		public CountryMasterRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
		}

		public IEnumerable<CountryMaster> GetCountryMasterList()
		{
			return CountryMaster.LoadAll(conn, string.Empty);
		}

		public CountryMaster GetCountryMaster(int country_m_id)
		{
			// The loop returns on its first element, so only the first matching row is used; no
			// rows falls through to null.
			foreach (var master in CountryMaster.LoadAll(conn, "id = " + country_m_id))
			{
				return master;
			}

			return null;
		}
	}
}
