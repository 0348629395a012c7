/*
 * Loads all hero trimming rows once into an array and finds a row by its key on request, returning
 * the first match or null.
 */
using DataStorage;
using Sisters;
using System.Linq;

namespace DataStorageImplements
{
	class HeroTrimmingMasterRepositorySqlite : IHeroTrimmingMasterRepository
	{
		SqliteConnection conn;

		HeroTrimmingMaster[] heroTrimmingMaster;

		public HeroTrimmingMasterRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
			// ToArray reads every row now, so later lookups never touch the connection.
			this.heroTrimmingMaster = HeroTrimmingMaster.LoadAll(conn, string.Empty).ToArray();
		}

		/// <summary>
		/// キーよりトリミングの情報を取得する
		/// </summary>
		public HeroTrimmingMaster GetHeroTrimmingMaster(string key)
		{
			return this.heroTrimmingMaster.FirstOrDefault(t => t.key == key);
		}
	}
}
