/*
 * Reads the tier class rows once at construction and serves id lookups from that array, so later
 * table changes are not seen.
 */
using Sisters;
using System.Linq;

namespace DataStorageImplements
{
    /// <summary>
    /// SQLiteクラスを使うTireMasterRepository実装
    /// </summary>
    public class TireMasterRepositorySqlite : DataStorage.ITireMasterRepository
    {
        private TierClassesMaster[] tireClassesMasters;
        public TireMasterRepositorySqlite(SqliteConnection conn)
        {
            tireClassesMasters = TierClassesMaster.LoadAll(conn, string.Empty).ToArray();
        }

        /// <summary>
        /// Tier クラス取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TierClassesMaster GetTireClassesMaster(int id)
        {
            // Linear scan returning the first row with a matching id, or null when none matches.
            return tireClassesMasters.FirstOrDefault(tier => tier.id == id);
        }
    }

}
