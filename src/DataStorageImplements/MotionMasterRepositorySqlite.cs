/*
 * Loads the motion master tables through the given SQLite connection, indexes them in
 * dictionaries, and turns lookups for heroes, soldiers, siege weapons and workers into MotionData
 * objects. Each public getter builds a uniq_name key with GetUniqName, finds the MotionMaster in
 * motionMastersDict, and passes it to GetCacheOrCreate. GetCacheOrCreate keeps one MotionData per
 * uniq_name in a static dictionary that every instance shares. GetDataFromRelation expands a
 * motion into its states, and GetDataFromEventRelation expands a state into its typed events,
 * using the two relation indexes. Cached MotionData stays until ClearCache is called, even after a
 * repository is rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using DataModel;
using DataStorage;
using DataModelImplements;

namespace DataStorageImplements
{
    public class MotionMasterRepositorySqlite : IMotionService, IMotionMasterRepository
    {
        // Database connection
        private SqliteConnection conn;

        // モーションマスターテーブルデータの保持
        private Dictionary<string, MotionMaster> motionMastersDict;

        // モーションステートマスターテーブルデータの保持
        private Dictionary<int, MotionStateMaster> motionStateMastersDict;

        // モーションイベントマスターテーブルデータの保持
        private Dictionary<int, MotionStateEventMaster> motionStateEventMastersDict;

        // モーションステートリレーションマスターテーブルデータの保持
        //  Key...モーションマスターID
        private Dictionary<int, IList<MotionStateRelationMaster>> stateRelationMastersDict;

        // モーションリレーションマスターテーブルデータの保持
        //  Key...モーションステートマスターID
        private Dictionary<int, IList<MotionStateEventRelationMaster>> eventRelationMastersDict;

        // モーションデータキャッシュ用
        private static Dictionary<string, MotionData> cachedMotionDataDict;


        // コンストラクタ
        public MotionMasterRepositorySqlite(SqliteConnection conn)
        {
            // Every table is read in full here, so the lookups below never touch the database;
            // ToDictionary throws if two motion rows share a uniq_name or two state or event rows
            // share an id.
            this.conn = conn;

            {
                // モーションマスターは取得したデータのuniq_nameをキーにもたせる
                motionMastersDict = MotionMaster.LoadAll(conn, String.Empty).ToDictionary(m => m.uniq_name, m => m);
            }

            {
                // ステートマスターは取得したデータのidをキーにもたせる
                motionStateMastersDict = MotionStateMaster.LoadAll(conn, String.Empty).ToDictionary(m => m.id, m => m);
            }

            {
                // イベントマスターは取得したデータのidをキーにもたせる
                motionStateEventMastersDict = MotionStateEventMaster.LoadAll(conn, String.Empty).ToDictionary(m => m.id, m => m);
            }

            {
                // ステートリレーションマスターは、idをキーに同じidを持つものをList<MotionStateRelationMaster>にして格納する
                stateRelationMastersDict = new Dictionary<int, IList<MotionStateRelationMaster>>();
                // Groups state relations by motion_id and appends them in the order LoadAll yields
                // them, so a motion with no relation rows gets no key at all.
                MotionStateRelationMaster.LoadAll(conn, String.Empty).ToList().ForEach(m =>
                {
                    if (stateRelationMastersDict.ContainsKey(m.motion_id)) {
                        stateRelationMastersDict[m.motion_id].Add(m);
                    }
                    else {
                        var list = new List<MotionStateRelationMaster>();
                        list.Add(m);
                        stateRelationMastersDict.Add(m.motion_id, list);
                    }
                });
            }

            {
                // イベントリレーションマスターは、idをキーに同じidを持つものをList<MotionStateEventRelationMaster>にして格納する
                eventRelationMastersDict = new Dictionary<int, IList<MotionStateEventRelationMaster>>();
                // Same grouping for event relations, keyed by motion_state_id, which
                // GetDataFromEventRelation looks up with a state's id.
                MotionStateEventRelationMaster.LoadAll(conn, String.Empty).ToList().ForEach(m =>
                {
                    if (eventRelationMastersDict.ContainsKey(m.motion_state_id)) {
                        eventRelationMastersDict[m.motion_state_id].Add(m);
                    }
                    else {
                        var list = new List<MotionStateEventRelationMaster>();
                        list.Add(m);
                        eventRelationMastersDict.Add(m.motion_state_id, list);
                    }
                });
            }
        }

        // 英雄モーションマスター情報を返す
        public IMotionData GetHeroMotionEventData(int hero_m_id)
        {
            var master = this.GetHeroMotionEvent(hero_m_id);
            // A missing master gives null rather than an empty MotionData, so callers must check
            // for null; repeated calls for the same hero return the same cached instance.
            return object.ReferenceEquals(master, null) ? null : MotionMasterRepositorySqlite.GetCacheOrCreate(master);
        }

        // 兵士モーションマスター情報を返す
        public IMotionData GetSoldierMotionEventData(int battle_soldier_m_id)
        {
            var master = this.GetSoldierMotionEvent(battle_soldier_m_id);
            return object.ReferenceEquals(master, null) ? null : MotionMasterRepositorySqlite.GetCacheOrCreate(master);
        }

        // 兵器モーションマスター情報を返す
        public IMotionData GetWeaponMotionEventData(int battle_weapon_siege_m_id, int civilization_m_id)
        {
            var master = this.GetWeaponMotionEvent(battle_weapon_siege_m_id, civilization_m_id);
            return object.ReferenceEquals(master, null) ? null : MotionMasterRepositorySqlite.GetCacheOrCreate(master);
        }

        // 工作モーションマスター情報を返す
        public IMotionData GetWorkerMotionEventData(int civilization_m_id, bool is_man, bool has_hammer)
        {
            var master = this.GetWorkerMotionEvent(civilization_m_id, is_man, has_hammer);
            return object.ReferenceEquals(master, null) ? null : MotionMasterRepositorySqlite.GetCacheOrCreate(master);
        }

        // 文明マスター情報を返す
        public IEnumerable<CivilizationMaster> GetCivilization()
        {
            // The civilization list comes from technologyMRepos, not from any table this class
            // loaded.
            return G.technologyMRepos.GetCivilizationMaster();
        }

        // モーションステートデータを返す
        public IList<IMotionStateData> GetDataFromRelation(MotionMaster master)
        {
            // Builds a fresh list on each call, so callers can change it without touching the
            // stored relations; order follows the relation rows' load order.
            IList<IMotionStateData> result = new List<IMotionStateData>();
            // A motion with no relation rows gets an empty list, not null.
            if (!stateRelationMastersDict.ContainsKey(master.id)) return result;
            foreach (var m1 in stateRelationMastersDict[master.id])
            {
                // Relation rows that point at a state id missing from the state table are skipped
                // instead of throwing.
                var sMaster = motionStateMastersDict.ContainsKey(m1.motion_state_id) ? motionStateMastersDict[m1.motion_state_id] : null;
                if (sMaster != null) result.Add(new MotionStateData(sMaster));
            }
            return result;
        }

        // モーションステートイベントデータを返す
        public IList<IMotionStateEventData> GetDataFromEventRelation(MotionStateMaster master)
        {
            // Each event is wrapped with the owning state's state_name, so one event master shared
            // by two states yields objects tagged with different names.
            IList<IMotionStateEventData> result = new List<IMotionStateEventData>();
            if (!eventRelationMastersDict.ContainsKey(master.id)) return result;
            foreach (var m1 in eventRelationMastersDict[master.id])
            {
                // Event ids missing from the event table are skipped.
                if (!motionStateEventMastersDict.ContainsKey(m1.motion_state_event_id)) continue;
                var eMaster = motionStateEventMastersDict[m1.motion_state_event_id];
                // The type string picks the concrete event class; the match is case-sensitive, and
                // any other value, including null, falls back to the base MotionStateEventData.
                switch (eMaster.type)
                {
                    case "Sound":
                        result.Add(new MotionStateSoundEventData(eMaster, master.state_name));
                        break;
                    case "Effect":
                        result.Add(new MotionStateEffectEventData(eMaster, master.state_name));
                        break;
                    case "Action":
                        result.Add(new MotionStateActionEventData(eMaster, master.state_name));
                        break;
                    case "ThrowEffect":
                        result.Add(new MotionStateThrowEffectEventData(eMaster, master.state_name));
                        break;
                    default:
                        result.Add(new MotionStateEventData(eMaster, master.state_name));
                        break;
                }
            }
            return result;
        }

        // キャッシュオア生成..
        public static MotionData GetCacheOrCreate(MotionMaster master)
        {
            // The static dictionary is created on first use, so calling ClearCache before any
            // lookup has nothing to clear.
            if(MotionMasterRepositorySqlite.cachedMotionDataDict == null) {
                MotionMasterRepositorySqlite.cachedMotionDataDict = new Dictionary<string, MotionData>();
            }
            // The key is uniq_name alone, so two masters with the same uniq_name share one
            // MotionData, for example from repositories built over different connections;
            // whichever is built first is kept.
            var result = MotionMasterRepositorySqlite.cachedMotionDataDict.ContainsKey(master.uniq_name) ? MotionMasterRepositorySqlite.cachedMotionDataDict[master.uniq_name] : null;
            if (result == null)
            {
                result = new MotionData(master);
                MotionMasterRepositorySqlite.cachedMotionDataDict.Add(master.uniq_name, result);
            }
            return result;
        }

        // クリアキャッシュ
        public static void ClearCache() {
            // Removes every cached MotionData; later GetCacheOrCreate calls rebuild them from the
            // masters passed in.
            if(MotionMasterRepositorySqlite.cachedMotionDataDict == null) return;
            MotionMasterRepositorySqlite.cachedMotionDataDict.Clear();
        }

        // 英雄モーションのマスターを取得
        private MotionMaster GetHeroMotionEvent(int hero_m_id)
        {
            // Produces hero_ plus the id, e.g. hero 12 gives hero_12; a negative id leaves plain
            // hero, which matches only a row named exactly that.
            var key_name = this.GetUniqName("hero", new int[] { hero_m_id });
            return motionMastersDict.ContainsKey(key_name) ? motionMastersDict[key_name] : null;
        }

        // 兵士モーションのマスターを取得
        private MotionMaster GetSoldierMotionEvent(int battle_soldier_m_id)
        {
            var key_name = this.GetUniqName("soldier", new int[] { battle_soldier_m_id });
            return motionMastersDict.ContainsKey(key_name) ? motionMastersDict[key_name] : null;
        }

        // 兵器モーションのマスターを取得
        private MotionMaster GetWeaponMotionEvent(int battle_weapon_siege_m_id, int civilization_m_id)
        {
            // Both ids go into the key in this order, e.g. siege 5 and civilization 2 look up
            // weapon_5_2.
            var key_name = this.GetUniqName("weapon", new int[] { battle_weapon_siege_m_id, civilization_m_id });
            return motionMastersDict.ContainsKey(key_name) ? motionMastersDict[key_name] : null;
        }

        // 工作モーションのマスターを取得
        private MotionMaster GetWorkerMotionEvent(int civilization_m_id, bool is_man, bool has_hammer)
        {
            // is_man and has_hammer become 1 or 0, so civilization 3, not a man, with a hammer
            // looks up worker_3_0_1.
            var key_name = this.GetUniqName("worker", new int[] { civilization_m_id, Convert.ToInt32(is_man), Convert.ToInt32(has_hammer) });
            return this.motionMastersDict.ContainsKey(key_name) ? this.motionMastersDict[key_name] : null;
        }

        // uniq_nameを生成して返す
        private string GetUniqName(string target, params int[] args)
        {
            // Appends each argument after an underscore, in order, and drops values of -1 or
            // below, so GetUniqName("weapon", 5, -1) gives weapon_5, and a call where every
            // argument is negative returns target unchanged.
            var max = args.Length;
            for (int i = 0; i < max; i++)
            {
                if (args[i] <= -1) continue;
                target = String.Format("{0}_{1}", target, args[i]);
            }
            return target;
        }
    }
}
