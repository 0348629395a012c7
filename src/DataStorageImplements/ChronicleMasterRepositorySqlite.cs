/*
 * Answers chronicle master queries by passing formatted SQL conditions, with the stored
 * connection, to the matching LoadAll, fetching fresh data on every call. The term lookups compare
 * the caller's now value against the display window columns, and single-row lookups return null
 * when nothing matches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sisters;

namespace DataStorageImplements
{
    public class ChronicleMasterRepositorySqlite
        : DataStorage.IChronicleMasterRepository
    {
        private SqliteConnection conn;

        public ChronicleMasterRepositorySqlite(SqliteConnection conn)
        {
            this.conn = conn;
        }

        public ChronicleMaster GetChronicleMaster(int chronicleId)
        {
            return Sisters.ChronicleMaster.LoadAll(conn, String.Format("chronicle_id = {0}", chronicleId)).FirstOrDefault();
        }

        public ChronicleMaster GetMostRecentTermChronicleMaster(Int64 now)
        {
            // The start is inclusive and the end exclusive, and when windows overlap the one
            // ending last wins. For example, now 100 with windows [50,150) and [90,200) gives the
            // second.
            return Sisters.ChronicleMaster.LoadAll(conn, String.Format("term_display_start <= {0} AND term_display_end > {0} ORDER BY term_display_end desc", now)).FirstOrDefault();
        }

        public ChronicleMaster GetNextTermChronicleMaster(Int64 now)
        {
            // Returns the chronicle whose display starts soonest strictly after now, or null when
            // no later start exists.
            return Sisters.ChronicleMaster.LoadAll(conn, String.Format("term_display_start > {0} ORDER BY term_display_start", now)).FirstOrDefault();
        }

        public IEnumerable<ChronicleScenarioMaster> GetChronicleScenarioMasterList(int chronicleId)
        {
            // Scenarios for one chronicle, in ascending chronicle_scenario_id order.
            return Sisters.ChronicleScenarioMaster.LoadAll(conn, String.Format("chronicle_id = {0} ORDER BY chronicle_scenario_id", chronicleId));
        }

        public ChronicleScenarioMaster GetChronicleScenarioMaster(int chronicleId, int chronicleScenarioId)
        {
            return Sisters.ChronicleScenarioMaster.LoadAll(conn, String.Format("chronicle_id = {0} AND chronicle_scenario_id = {1}", chronicleId, chronicleScenarioId)).FirstOrDefault();
        }

        public IEnumerable<ChronicleRewardMaster> GetRewardMasterList(int chronicleId, int chronicleScenarioId, bool isFirst)
        {
            // Convert.ToInt32 turns isFirst into 1 or 0 for the is_first column, and leaves the
            // int ids unchanged.
            return Sisters.ChronicleRewardMaster.LoadAll(conn, String.Format("chronicle_id = {0} AND chronicle_scenario_id = {1} AND is_first={2}", Convert.ToInt32(chronicleId), Convert.ToInt32(chronicleScenarioId), Convert.ToInt32(isFirst)));
        }

        public Sisters.ChronicleRewardMaster GetRewardMaster(int id)
        {
            return Sisters.ChronicleRewardMaster.LoadAll(conn, String.Format("id = {0}", id)).FirstOrDefault();
        }
    }

}
