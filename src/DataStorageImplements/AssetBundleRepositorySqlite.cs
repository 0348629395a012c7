/*
 * Lists asset bundle master rows for one platform, querying the SQLite connection on each call
 * with the platform enum written as its integer value.
 */
using DataStorage;
using Sisters;
using System.Collections.Generic;

namespace DataStorageImplements
{
	public class AssetBundleRepositorySqlite : IAssetBundleRepository
	{
		private SqliteConnection conn;

		public AssetBundleRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
		}

		public IEnumerable<AssetBundleListMaster> GetByPlatform(AssetBundlePlatformType type)
		{
			return AssetBundleListMaster.LoadAll(conn, string.Format("platform = {0}", (int)type));
		}
	}
}
