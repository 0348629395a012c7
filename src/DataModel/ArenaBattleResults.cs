/*
 * Builds the arena part of a battle result screen by pairing a snapshot of the player's arena
 * state with the server's sync battle result. The constructor reads the "before" values from the
 * arena service's ArenaInfo at the moment it runs, and the "after" values from after_summary. It
 * therefore has to be built before ArenaInfo is updated with the result, or each before/after pair
 * would show the same value. The master-data properties look up syncMRepos again on every access.
 * Daily reward data is filled only when a sync battle service exists.
 */
using System.Collections;
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    public class ArenaBattleResults
    {

        public ArenaBattleResults(ArenaBattleResult syncBattleResult)
        {
            // サービスを保持.
            DataModelImplements.ArenaBattleService arenaService = DataModelImplements.G.arenaBattleService;
            // Everything read from arenaInfo in this constructor is treated as the state before
            // the battle.
            IArenaPersonInfo arenaInfo = arenaService.ArenaInfo;

            // 変更の前.
            this.beforeArenaId = arenaInfo.CurrentArenaId;
            this.beforeArenaClassType = arenaInfo.ArenaClassType;
            this.beforeArenaBattleType = arenaInfo.ArenaBattleType;
            this.beforeIsGrandMaster = arenaInfo.IsGrandMaster;

            // 変更を保持
            this.syncBattleResult = syncBattleResult;

            // 変更後の取得.
            this.after = syncBattleResult.after_summary;

            // 変更差分を格納.
            this.classCahngeMatchRemainBattleCount = new Changes(arenaInfo.ClassChangeMatchRemainedBattleCount,after.class_change_match_remained_battle_count);
            // Each Changes pairs the count still held in ArenaInfo with the count from
            // after_summary, for example 3 remaining tries before and 2 after.
            this.classCahngeMatchWinCount = new Changes(arenaInfo.ClassChangeMatchWinCount,after.class_change_match_win_count);

            //報酬関連
            this.RewardCount = 0;
            this.HasOtherRewards = false;

            DataModelImplements.SyncBattleService syncBattleService = DataModelImplements.G.syncBattleService;
            // With no sync battle service, the reward lists are never fetched and callers must
            // expect them to be null.
            if (syncBattleService == null) return;

            //報酬.
            this.DailyRewards = arenaService.DailyRewards();
            this.RewardNames = arenaService.GetDailyRewardNames();
            this.RewardCount = DailyRewards.Count;
            // True as soon as there is at least one daily reward group, e.g. a Count of 2 gives
            // true and 0 gives false.
            this.HasOtherRewards = RewardCount > 0 ? true : false;

        }

        // 取得ポイント(増えた分)
        public int GainedPoint
        {
            get
            {
                return this.syncBattleResult.gained_point;
            }
        }

        // ポイント(結果)
        public Changes Point
        {
            get
            {
                return this.syncBattleResult.point;
            }
        }
        
        // ランク(順位)
        public Changes Rank
        {
            get
            {
                return this.syncBattleResult.rank;
            }
        }

        // クラスチェンジマッチが発動したか.
        public bool IsOccurClassChangeMatch
        {
            get
            {
                return this.syncBattleResult.is_occur_class_change_match;
            }
        }

        //クラスチェンジマッチか否か.
        public bool IsClassChangeMatch
        {
            get
            {
                // Uses the pre-battle type, so every type other than normal counts as a class
                // change match, and the battle type after the result does not matter.
                return BeforeBattleType == ArenaBattleType.normal ? false : true;
            }
        }

        // 残り試行回数(クラスチェンジマッチ).
        public Changes RemainBattleCount       
        { 
            get
            {
                return classCahngeMatchRemainBattleCount;
            }
        }

        // 勝利数(クラスチェンジマッチ).
        public Changes WinCount       
        { 
            get
            {
                return classCahngeMatchWinCount;
            }
        }
        
        // クラスチェンジマッチ前のモード.
        public ArenaBattleType BeforeBattleType
        {
            get
            {
                return this.beforeArenaBattleType;
            }
        }

        // クラスチェンジマッチ後のモード.
        public ArenaBattleType AfterBattleType
        {
            get
            {
                return after.arena_battle_type;
            }
        }

        // 変更前のマスターデータ.
        public ArenaClassMaster BeforeArenaMaster
        {
            get
            {
                return DataModelImplements.G.syncMRepos.GetArenaClass(this.beforeArenaId, this.beforeArenaClassType);
            }
        }

        // クラスチェンジマッチ後のマスターデータ.
        public ArenaClassMaster AfterArenaMaster
        {
            get
            {
                // The arena id always comes from the pre-battle snapshot, while the class type
                // comes from after_summary, so the lookup stays in the same arena.
                return DataModelImplements.G.syncMRepos.GetArenaClass(this.beforeArenaId, this.after.arena_class_type);
            }
        }

        // 変更前のグランドマスターか.
        public bool BeforeIsGrandMaster
        {
            get
            {
                return this.beforeIsGrandMaster;
            }
        }
        
        // 変更後のグランドマスターか.
        public bool AfterIsGrandMaster
        {
            get
            {
                return this.after.is_grand_master;
            }
        }
        
        // 昇格したか.
        public bool IsPromotion
        {
            get
            {
                return this.syncBattleResult.is_promotion;
            }
        }

        // 降格したか.
        public bool IsDemotion
        {
            get
            {
                return this.syncBattleResult.is_demotion;
            }
        }

        public string NextArenaName
        {
            get
            {
                // Makes two repository lookups on each access: it first resolves AfterArenaMaster,
                // then looks up that master's NextClassType in the same arena and returns its
                // Name.
                return DataModelImplements.G.syncMRepos.GetArenaClass(beforeArenaId,AfterArenaMaster.NextClassType).Name;
            }
        }

        public List<string> RewardNames { get; private set; }
        public int RewardCount { get; private set; }
        public bool HasOtherRewards { get; private set; }        
        /// <summary>
        /// One inner list per daily reward group; RewardCount counts the groups, not the individual
        /// rewards.
        /// </summary>
        public List<IList<ISyncReward>> DailyRewards { get; private set; }


        // 変更前のモード.
        private ArenaBattleType beforeArenaBattleType;

        // 変更前のアリーナID.
        private int beforeArenaId;

        // 変更前のグランドマスターフラグ.
        private bool beforeIsGrandMaster;

        // チャレンジ回数の変化.
        private Changes classCahngeMatchRemainBattleCount;

        // 勝利回数の変化.
        private Changes classCahngeMatchWinCount;
        
        // 昇格降格の大元のデータ.
        private ArenaBattleResult syncBattleResult;

        // 変更前のクラスタイプ.
        private ArenaClassType beforeArenaClassType;

        // 変更後の情報.
        private ArenaSummaryInfo after;
    }
}
