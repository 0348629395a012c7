/*
 * Serves the objective-related master tables. Five of them (objectives, group unlocks, guides,
 * limited objectives and limited-objective terms) are read fully into arrays when the repository
 * is built, and most getters filter those arrays in memory with LINQ. Reward packs, unlock rows by
 * required objective and guide sequences are instead queried from the connection on every call,
 * using a filter string built from the integer argument. Single-row getters return the first match
 * in load order, or the default when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using Sisters;
using DataModel;
using DataStorage;

namespace DataStorageImplements
{
	//======================================================
	// ObjectiveMaster固有の処理をおさめたクラス
	//======================================================
	class ObjectiveMasterRepositorySqlite : IObjectiveMasterRepository
	{
		private SqliteConnection conn;
		private Sisters.ObjectiveMaster[] objectiveMaster;
        private Sisters.ObjectiveGroupUnlockMaster[] objectiveGroupUnlockMaster;
        private Sisters.ObjectiveGuideMaster[] objectiveGuideMaster;
        private Sisters.LimitedObjectiveMaster[] limitedObjectiveMaster;
        private Sisters.LimitedObjectiveTermMaster[] limitedObjectiveTermMaster;

        /// <summary>
        /// Array order is whatever LoadAll returns, and the FirstOrDefault lookups below depend on
        /// it when several rows match.
        /// </summary>
        public ObjectiveMasterRepositorySqlite(SqliteConnection conn)
		{
            this.conn = conn;
			this.objectiveMaster = ObjectiveMaster.LoadAll(conn, string.Empty).ToArray();
            this.objectiveGroupUnlockMaster = ObjectiveGroupUnlockMaster.LoadAll(conn, string.Empty).ToArray();
			this.objectiveGuideMaster = ObjectiveGuideMaster.LoadAll(conn, string.Empty).ToArray();
            this.limitedObjectiveMaster = LimitedObjectiveMaster.LoadAll(conn, string.Empty).ToArray();
            this.limitedObjectiveTermMaster = LimitedObjectiveTermMaster.LoadAll(conn, string.Empty).ToArray();
        }

        // 目標マスター情報をIDから取得して返す
        public ObjectiveMaster GetObjectiveMaster(int objective_id)
        {
            return this.objectiveMaster.FirstOrDefault(t => t.id == objective_id);
        }

        // 目標マスター情報をタイトルIDから取得して返す
        public ObjectiveMaster GetObjectiveMasterByTitle(int title_id)
        {
            return this.objectiveMaster.FirstOrDefault(t => t.title_id == title_id);
        }

        // 目標マスター情報リストを返す
        public IEnumerable<ObjectiveMaster> GetObjectiveMasterList()
        {
            // Returns the stored array itself, not a copy.
            return this.objectiveMaster;
        }

        // 目標報酬パックマスター情報リストを返す
        public IEnumerable<ObjectiveRewardPackMaster> GetObjectiveRewardPackMaster(int reward_pack_id)
        {
            // Queries the database on each call, with rows ordered by sort_id.
            return ObjectiveRewardPackMaster.LoadAll(this.conn, string.Format("reward_pack_id = {0} ORDER BY sort_id", reward_pack_id));
        }

        public ObjectiveGroupUnlockMaster GetObjectiveGroupUnlockMaster(ObjectiveGroup group)
        {
            return this.objectiveGroupUnlockMaster.FirstOrDefault(t => t.id == group);
        }

        // 進行条件目標マスター情報リストを返す
        public IEnumerable<ObjectiveGroupUnlockMaster> GetObjectiveGroupUnlockMasterByRequiredId(int requiredId)
        {
            // Unlike GetObjectiveGroupUnlockMaster, this reads the table again instead of using
            // the stored array, and returns every row whose requires_objective_id matches.
            return ObjectiveGroupUnlockMaster.LoadAll(this.conn, string.Format("requires_objective_id = {0}", requiredId));
        }

        // 目標解説ダイアログの情報をIDから取得して返す
        public ObjectiveGuideMaster GetObjectiveGuideMaster(int objective_m_id)
        {
            return this.objectiveGuideMaster.FirstOrDefault(t => t.objective_m_id == objective_m_id);
        }

        public IEnumerable<ObjectiveGuideSequenceMaster> GetObjectiveGuideSequenceMaster(int objective_m_id)
        {
            // Reads the database on each call; sequence rows are not held in memory.
            return ObjectiveGuideSequenceMaster.LoadAll(this.conn, string.Format("objective_m_id = {0}", objective_m_id));
        }

        public ObjectiveGuideMaster GetObjectiveGuideMasterByRequiredId(int requiredId)
        {
            // Returns only the first guide whose requires_objective_id matches, even if more
            // exist.
            return this.objectiveGuideMaster.FirstOrDefault(t => t.requires_objective_id == requiredId);
        }

        // 目標解説ダイアログの情報リストを返す
        public IEnumerable<ObjectiveGuideMaster> GetObjectiveGuideMasterList()
        {
            return this.objectiveGuideMaster;
        }

        public LimitedObjectiveMaster GetLimitedObjectiveMaster(int objective_id)
        {
            return this.limitedObjectiveMaster.FirstOrDefault(t => t.id == objective_id);
        }

        public LimitedObjectiveTermMaster GetLimitedObjectiveTermMaster(int term_id)
        {
            return this.limitedObjectiveTermMaster.FirstOrDefault(t => t.id == term_id);
        }

        public IEnumerable<LimitedObjectiveMaster> GetLimitedObjectiveMasterList(int term_id)
        {
            // A deferred LINQ query that runs again on each enumeration; every row left shares the
            // term id, so the order is set by objective_group and then group_sort_id.
            return this.limitedObjectiveMaster.Where(t => t.limited_objective_term_m_id == term_id)
                                              .OrderBy(t => t.limited_objective_term_m_id)
                                              .ThenBy(t => t.objective_group)
                                              .ThenBy(t => t.group_sort_id);
        }
        public IEnumerable<LimitedObjectiveTermMaster> GetLimitedObjectiveTermMasterList(long now)
        {
            // The active window is half-open: with start 100 and end 200, now 100 is included and
            // now 200 is not.
            return this.limitedObjectiveTermMaster.Where(t => t.start <= now && now < t.end);
        }
        public IEnumerable<LimitedObjectiveMaster> GetLimitedObjectiveMasterList(LimitedObjectiveGroup objective_group)
        {
            return this.limitedObjectiveMaster.Where(t => t.objective_group == objective_group);
        }
    }
}
