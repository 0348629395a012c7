/*
 * Thin query wrappers over the arena, reward and sync-battle master tables. Each method builds a
 * condition string from its arguments and reads rows through the stored connection on every call,
 * with no caching.
 */
namespace DataStorageImplements
{
    using System.Collections.Generic;
    using System.Linq;
    using DataStorage;
    using Sisters;
    
    class SyncMasterRepoSqlite : ISyncMasterRepository
    {
        private SqliteConnection conn;

        public SyncMasterRepoSqlite(SqliteConnection conn)
        {
            this.conn = conn;
        }

        public IEnumerable<ArenaClassMaster> GetArenaClassList(int arenaId)
        {
            return ArenaClassMaster.LoadAll(conn, string.Format("arena_m_id = {0}", arenaId));
        }

        public ArenaClassMaster GetArenaClass(int arenaId, ArenaClassType classType)
        {
            // The enum is cast to int to compare with the stored column. FirstOrDefault returns
            // null when the arena has no class of that type, and the first row when there are
            // several.
            return ArenaClassMaster.LoadAll(this.conn, string.Format("arena_m_id = {0} AND arena_class_type = {1}", arenaId, (int)classType)).FirstOrDefault();
        }
        
        public IEnumerable<ArenaRewardPackMaster> GetArenaRewardPack(int arenaRewardPackId)
        {
            // The condition text carries its own ORDER BY sort_id after the filter, so rows come
            // back in that order.
            return ArenaRewardPackMaster.LoadAll(this.conn, string.Format("reward_pack_id = {0} ORDER BY sort_id", arenaRewardPackId));
        }

        public IEnumerable<SyncDailyRewardMaster> GetSyncDailyRewardMasterList(int syncRewardId, SyncDailyRewardType rewardType)
        {
            return SyncDailyRewardMaster.LoadAll(this.conn, string.Format("sync_reward_id = {0} AND daily_reward_type = {1}", syncRewardId, (int)rewardType));
        }
        
        public IEnumerable<SyncDailyRewardPackMaster> GetSyncDailyRewardPackMasterList(int rewardPackId)
        {
            return SyncDailyRewardPackMaster.LoadAll(this.conn, string.Format("reward_pack_id = {0} ORDER BY sort_id", rewardPackId));
        }

        public IList<SyncBattleMapMaster> GetSyncBattleMaps()
        {
            // Unlike the other methods, this one reads the whole table and materializes it into an
            // array.
            return SyncBattleMapMaster.LoadAll(this.conn, string.Empty).ToArray();
        }
        
        public IEnumerable<SyncBattleCommentMaster> GetComments(SyncBattleCommentSituation situation)
        {
            // Comments for one situation are ordered by their sort column.
            return SyncBattleCommentMaster.LoadAll(this.conn, string.Format("situation = {0} ORDER BY sort", (int)situation));
        }

        public SyncBattleCommentMaster GetComment(int id)
        {
            // Returns null when no comment has that id.
            return SyncBattleCommentMaster.LoadAll(this.conn, string.Format("id = {0}", id)).FirstOrDefault();
        }
    }
}
