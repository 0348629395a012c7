/*
 * Holds the battle configuration that battle code reads through static properties: a list of
 * BattleSetting entries plus one current index, through which most properties and setters (mode
 * flags, map, armies, AI tables, time limit, fog, player resource values) are routed. Initialize
 * must run before anything else; it builds the list with one entry, selects it, and resets the
 * values kept outside the list: enemy resource rates, auto-mode unlock, BGM event names, battle
 * ID, enemy player AI values and boost items. When a mode setter turns its mode on, it clears the
 * other mode flags of the current setting, and some of them also change BGM events or disable auto
 * mode. GetBattleType reduces the flags to one BattleType in a fixed priority order, and
 * SwitchNextBattleSetting lets callers step through several prepared settings in order.
 */
using System;
using System.Collections.Generic;
using DataModelImplements;
using Sisters;

namespace DataModel
{
    /// <summary>
    /// バトルの各種データ
    /// </summary>
    public static class BattleCondition
    {
        /// <summary>
        /// Default BGM event names, applied by Initialize; only the dominance and sync arena
        /// setters replace them afterwards.
        /// </summary>
        private const string DefaultBattleBgmStartEvent = "Play_BGM_BATTLE_A";
        private const string DefaultBattleBgmStopEvent = "Stop_BGM_BATTLE_A";

        /// <summary>
        /// Used instead of the defaults when a sync arena battle's ArenaBattleType is anything
        /// other than normal.
        /// </summary>
        private const string ArenaClassChangeBattleBgmStartEvent = "Play_BGM_BATTLE_C";
        private const string ArenaClassChangeBattleBgmStopEvent = "Stop_BGM_BATTLE_C";

        /// <summary>
        /// バトル設定の数
        /// </summary>
        public static int BattleSettingCount => BattleSettings.Count;
        /// <summary>
        /// バトル設定
        /// </summary>
        private static IList<BattleSetting> BattleSettings { get; set; }
        /// <summary>
        /// 現在参照しているバトル設定
        /// </summary>
        private static BattleSetting CurrentBattleSetting => BattleSettings[CurrentIndex];
        /// <summary>
        /// 現在参照しているバトル設定のインデックス
        /// </summary>
        private static int CurrentIndex { get; set; }

        /// <summary>
        /// チュートリアルバトルか
        /// </summary>
        public static bool IsTutorial => CurrentBattleSetting.IsTutorial;
        
        /// <summary>
        /// キャンペーンバトルか
        /// </summary>
        public static bool IsCampaign => CurrentBattleSetting.IsCampaign;

        /// <summary>
        /// Read from the current setting; it is set through SetRobMode, which clears the other mode
        /// flags when it turns this one on.
        /// </summary>
        public static bool IsRob => CurrentBattleSetting.IsRob;
                
        /// <summary>
        /// 復讐バトルか
        /// </summary>
        public static bool IsRevenge => CurrentBattleSetting.IsRevenge;

        /// <summary>
        /// なまじっか戦記バトルか
        /// </summary>
        public static bool IsChronicle => CurrentBattleSetting.IsChronicle;

        /// <summary>
        /// 支配権バトルか
        /// </summary>
        public static bool IsDominance => CurrentBattleSetting.IsDominance;

        /// <summary>
        /// リアルタイム対戦バトルか
        /// </summary>
        public static bool IsSync => CurrentBattleSetting.IsSync;

        /// <summary>
        /// 個人戦リアルタイム対戦バトルか
        /// </summary>
        public static bool IsSyncArena => CurrentBattleSetting.IsSyncArena;

        /// <summary>
        /// Set through SetSyncFriendMode; GetBattleType does not read this flag itself, only
        /// IsSync.
        /// </summary>
        public static bool IsSyncFriend => CurrentBattleSetting.IsSyncFriend;
        /// <summary>
        /// キャンペーン・なまじっか戦記用
        /// </summary>
        public static bool IsCampaignBattleType => IsCampaign || IsChronicle;

        /// <summary>
        /// 選択されているマップ情報
        /// </summary>
        public static BattleMapMaster SelectedMap => CurrentBattleSetting.Map;

        /// <summary>
        /// バトルマップの配置情報
        /// </summary>
        public static Dictionary<int, List<object>> MapObjectPlacement => CurrentBattleSetting.MapObjectPlacement;

        /// <summary>
        /// 自軍のバトルに使用する情報
        /// </summary>
        public static ActiveArmy MyArmy => CurrentBattleSetting.MyArmy;

        /// <summary>
        /// 敵軍のバトルに使用するデータ
        /// </summary>
        public static ActiveArmy EnemyArmy => CurrentBattleSetting.EnemyArmy;

        /// <summary>
        /// 増援軍のバトルに使用するデータ
        /// </summary>
        public static ActiveArmy ReinforcementArmy => CurrentBattleSetting.ReinforcementArmy;

        /// <summary>
        /// 増援イベント情報
        /// </summary>
        public static List<CampaignReinforcementEvent> ReinforcementEvents => CurrentBattleSetting.ReinforcementEvents;

        /// <summary>
        /// 敵プレイヤーAI番号
        /// </summary>
        public static int EnemyPlayerAIId { get; private set; }
        /// <summary>
        /// 敵プレイヤーAIランダム時の番号
        /// </summary>
        public static int EnemyPlayerAIRandomId { get; private set; }
        /// <summary>
        /// 敵プレイヤーAIの座標記録数
        /// </summary>
        public static int EnemyPlayerAIFoundObjectRecordNum { get; private set; }
        /// <summary>
        /// 敵プレイヤーAIの座標記録時間
        /// </summary>
        public static float EnemyPlayerAIFoundObjectRecordTime { get; private set; }
        /// <summary>
        /// AI行動インデックスと、AI番号
        /// </summary>
        public static Dictionary<int, int> EnemyAI => CurrentBattleSetting.EnemyAI;
        /// <summary>
        /// 増援AI行動インデックスと、AI番号
        /// </summary>
        public static Dictionary<int, int> ReinforcementAI => CurrentBattleSetting.ReinforcementAI;

        /// <summary>
        /// 時間制限
        /// </summary>
        public static int TimeLimit => CurrentBattleSetting.TimeLimit;

        /// <summary>
        /// 霧が有るか
        /// </summary>
        public static bool ExistsFog => CurrentBattleSetting.ExistsFog;

        /// <summary>
        /// 1秒ごとにBR固定で追加される敵の量
        /// </summary>
        public static int EnemyBattleResourceGetBase { get; private set; }

        /// <summary>
        /// 初期所持BR量
        /// </summary>
        public static int InitialBattleResource => CurrentBattleSetting.InitialBattleResource;
        
        /// <summary>
        /// 初期所持BR量(敵)
        /// </summary>
        public static int EnemyInitialBattleResource { get; private set; }
        
        /// <summary>
        /// BR加算間隔
        /// </summary>
        public static float BattleResourceAddInterval => CurrentBattleSetting.BattleResourceAddInterval;
        
        /// <summary>
        /// BR加算間隔(敵)
        /// </summary>
        public static float EnemyBattleResourceAddInterval { get; private set; }

        /// <summary>
        /// キャンペーンシナリオから、AIモード(諜報キャンペーン遂行中は手動しか選択をさせない)機能を開放
        /// </summary>
        public static bool EnableAutoMode { get; private set; }

        /// <summary>
        /// マップの表示幅
        /// </summary>
        public static float MapWidth => SelectedMap.size_x;
        /// <summary>
        /// マップの表示高さ
        /// </summary>
        public static float MapHeight => SelectedMap.size_y;

        /// <summary>
        /// バトルのBGM再生開始時に再生する
        /// </summary>
        public static string BattleBgmStartEvent { get; private set; }
        /// <summary>
        /// バトルのBGM再生終了時に再生する
        /// </summary>
        public static string BattleBgmStopEvent { get; private set; }

        /// <summary>
        /// バトルID
        /// </summary>
        public static long BattleID { get; private set; }

        /// <summary>
        /// 出撃時に使用したアイテム一覧
        /// </summary>
        public static IMyItem[] UsingBoostItem { get; private set; }
        /// <summary>
        /// Shared zero-length array used for resets, so UsingBoostItem is never null once
        /// Initialize or SetUsingBoostItem has run.
        /// </summary>
        private static readonly IMyItem[] EmptyBoostItems = new IMyItem[0];

        /// <summary>
        /// 出撃時に使用したBR増加効果上昇アイテム
        /// </summary>
        public static IMyItem BrBoostItem
        {
            get
            {
                // During sync battles this reports no item even when one is stored, so real-time
                // matches get no boost; the stored field itself is left as it is.
                return IsSync ? null : brBoostItem;
            }
        }

        /// <summary>
        /// 出撃時に使用した味方ヒーローの能力上昇アイテム
        /// </summary>
        public static IMyItem HeroBoostItem
        {
            get
            {
                // Same rule as BrBoostItem: null whenever the current setting is a sync battle.
                return IsSync ? null : heroBoostItem;
            }
        }

        /// <summary>
        /// 出撃時に使用した味方施設の能力上昇アイテム
        /// </summary>
        public static IMyItem BuildingBoostItem
        {
            get
            {
                // Same rule as BrBoostItem: null whenever the current setting is a sync battle.
                return IsSync ? null : buildingBoostItem;
            }
        }

        /// <summary>
        /// 出撃時に使用した味方武器の能力上昇アイテム
        /// </summary>
        public static IMyItem WeaponBoostItem
        {
            get
            {
                // Same rule as BrBoostItem: null whenever the current setting is a sync battle.
                return IsSync ? null : weaponBoostItem;
            }
        }
        /// <summary>
        /// Backing fields filled by SetUsingBoostItem according to item type and cleared only by
        /// Initialize, so a later SetUsingBoostItem call that has no item of a type leaves the
        /// earlier item of that type in place.
        /// </summary>
        private static IMyItem brBoostItem;
        private static IMyItem heroBoostItem;
        private static IMyItem buildingBoostItem;
        private static IMyItem weaponBoostItem;

        /// <summary>
        /// バトル設定情報の初期化
        /// </summary>
        public static void Initialize()
        {
            // Replaces any existing list, so every setting prepared before this call is dropped.
            BattleSettings = new List<BattleSetting>();
            // One empty setting is added and selected so that CurrentBattleSetting indexes a real
            // entry; without this, every property that reads the current setting would fail on an
            // empty list.
            AddBattleSetting();
            SwitchBattleSetting(0);
            // Enemy resource defaults come from constants and live outside the settings list, so
            // they are shared by every setting until SetEnemyAddBrInfo is called again.
            SetEnemyAddBrInfo(
                G.constant.BATTLE_RESOURCE_GET_BASE,
                G.constant.BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL,
                G.constant.BATTLE_RESOURCE_START_VALUE
            );

            // Auto mode is unlocked only once the furthest campaign scenario reached is at or past
            // the unlock constant; the sync setters can force it off afterwards, and only this
            // line turns it back on.
            EnableAutoMode = (G.campaignService.FinalCampaingScenarioId >= G.constant.BATTLE_UNLOCK_AUTO_MODE_SCENARIO);
            // BGM events return to the defaults here, so mode setters that change them must be
            // called after Initialize or their choice is overwritten.
            BattleBgmStartEvent = DefaultBattleBgmStartEvent;
            BattleBgmStopEvent = DefaultBattleBgmStopEvent;

            BattleID = 0;

            // -1 marks the AI random id and record values as unset until SetEnemyPlayerAIData
            // fills them.
            EnemyPlayerAIId = 0;
            EnemyPlayerAIRandomId = -1;
            EnemyPlayerAIFoundObjectRecordNum = -1;
            EnemyPlayerAIFoundObjectRecordTime = -1;

            BattleCalculator.Initialize();
            // Boost items from the previous battle are cleared, and UsingBoostItem is reset to the
            // shared empty array.
            weaponBoostItem = null;
            buildingBoostItem = null;
            heroBoostItem = null;
            brBoostItem = null;
            UsingBoostItem = EmptyBoostItems;
        }

        /// <summary>
        /// Appends to the end of the list and leaves CurrentIndex unchanged, so the new setting is
        /// reached through SwitchBattleSetting or SwitchNextBattleSetting.
        /// </summary>
        public static void AddBattleSetting()
        {
            BattleSettings.Add(new BattleSetting());
        }

        public static void InsertBattleSetting(int index)
        {
            BattleSettings.Insert(index, new BattleSetting());
            // Inserting at or before the current index shifts the current entry one place right,
            // so the index moves with it; e.g. current 1, insert at 0 gives current 2, while an
            // insert at 2 leaves it at 1.
            if (index <= CurrentIndex)
            {
                CurrentIndex++;
            }
        }

        public static void SwitchBattleSetting(int index)
        {
            // No bounds check here; an index outside the list only fails on the next property or
            // setter that reads CurrentBattleSetting.
            CurrentIndex = index;
        }

        public static bool SwitchNextBattleSetting()
        {
            var nextIndex = CurrentIndex + 1;
            // With Count 2 and current 1, nextIndex is 2 and 2 <= 2, so it returns false and the
            // current setting stays selected.
            if (BattleSettings.Count <= nextIndex)
            {
                return false;
            }
            SwitchBattleSetting(nextIndex);
            return true;
        }

        public static BattleSetting GetBattleSetting(int index)
        {
            // Returns any setting by index without changing which one is current.
            return BattleSettings[index];
        }

        public static BattleType GetBattleType()
        {
            // Flags are checked in the order campaign, rob, revenge, chronicle, dominance, sync,
            // and the first true one wins; with none set the result is async. Tutorial does not
            // affect the result.
            if (IsCampaign)
            {
                return BattleType.campaign;
            }
            if (IsRob)
            {
                return BattleType.rob;
            }
            if (IsRevenge)
            {
                return BattleType.revenge;
            }
            if (IsChronicle)
            {
                return BattleType.chronicle;
            }
            if (IsDominance)
            {
                return BattleType.dominance;
            }
            if (IsSync)
            {
                return BattleType.sync;
            }
            return BattleType.@async;
        }

        /// <summary>
        /// チュートリアルか否か
        /// </summary>
        /// <param name="isTutorial"></param>
        public static void SetTutorialMode(bool isTutorial)
        {
            // The tutorial flag is independent of the battle modes, so setting it clears nothing
            // else.
            CurrentBattleSetting.IsTutorial = isTutorial;
        }
        /// <summary>
        /// キャンペーンバトルか否か
        /// </summary>
        /// <param name="isCampaign"></param>
        public static void SetCampaignMode(bool isCampaign)
        {
            CurrentBattleSetting.IsCampaign = isCampaign;

            // Turning the mode off clears only this flag; the other flags are cleared only when a
            // mode is turned on.
            if (!isCampaign)
            {
                return;
            }

            // Each call passes false, so the called setter returns right after clearing its own
            // flag; this is what stops the setters, which call each other, from recursing.
            SetRobMode(false);
            SetRevengeMode(false);
            SetChronicleMode(false);
			SetDominanceMode(false);
			SetSyncFriendMode(false);
			SetSyncArenaMode(false);
        }

        public static void SetRobMode(bool isRob)
        {
            CurrentBattleSetting.IsRob = isRob;

            if (!isRob)
            {
                return;
            }

            // Clears the other modes but, unlike the dominance and sync setters, leaves BGM events
            // and EnableAutoMode untouched.
            SetCampaignMode(false);
            SetRevengeMode(false);
            SetChronicleMode(false);
			SetDominanceMode(false);
			SetSyncFriendMode(false);
			SetSyncArenaMode(false);
        }
        
		/// <summary>
		/// 復讐バトルか否か
		/// </summary>
		/// <param name="isRevenge"></param>
		public static void SetRevengeMode(bool isRevenge)
		{
			CurrentBattleSetting.IsRevenge = isRevenge;

			if (!isRevenge)
			{
				return;
			}

			// Same pattern as the campaign and rob setters: every other mode flag is cleared with
			// false, which returns early in each callee.
			SetRobMode(false);
			SetCampaignMode(false);
			SetChronicleMode(false);
			SetDominanceMode(false);
			SetSyncFriendMode(false);
			SetSyncArenaMode(false);
		}

        /// <summary>
        /// なまじっか戦記バトルか否か
        /// </summary>
        /// <param name="isChronicle"></param>
        public static void SetChronicleMode(bool isChronicle)
        {
            CurrentBattleSetting.IsChronicle = isChronicle;

            if (!isChronicle)
            {
                return;
            }

            // Like the campaign setter, this clears the other modes without changing BGM events or
            // auto mode.
            SetRobMode(false);
            SetCampaignMode(false);
            SetRevengeMode(false);
			SetDominanceMode(false);
			SetSyncFriendMode(false);
			SetSyncArenaMode(false);
        }

		/// <summary>
		/// 支配権バトルか否か
		/// </summary>
		/// <param name="isDominance"></param>
		public static void SetDominanceMode(bool isDominance)
		{
			CurrentBattleSetting.IsDominance = isDominance;

			if (!isDominance)
			{
				return;
			}

			// The other modes are cleared first; the BGM change below happens only when this mode
			// is turned on.
			SetRobMode(false);
			SetCampaignMode(false);
			SetRevengeMode(false);
			SetChronicleMode(false);
			SetSyncFriendMode(false);
			SetSyncArenaMode(false);

			var dominance = G.dominanceService.Dominance;
			// BGM events are taken from the dominance service's current Dominance when one exists;
			// otherwise the current events stay. Turning the mode off later does not restore the
			// defaults.
			if (dominance != null)
			{
				BattleBgmStartEvent = dominance.BattleBgmStartEvent;
				BattleBgmStopEvent = dominance.BattleBgmStopEvent;
			}
		}

		/// <summary>
		/// リアルタイム対戦(個人戦)かどうか
		/// </summary>
		/// <param name="isSyncArena"></param>
		public static void SetSyncArenaMode(bool isSyncArena)
		{
			CurrentBattleSetting.IsSyncArena = isSyncArena;

			if (!isSyncArena)
			{
				return;
			}

			SetRobMode(false);
			SetCampaignMode(false);
			SetRevengeMode(false);
			SetDominanceMode(false);
			SetChronicleMode(false);
			SetSyncFriendMode(false);

			// Arena sync battles always run with auto mode off, even when it is unlocked; turning
			// this mode off does not re-enable it.
			EnableAutoMode = false;

			var arenaBattle = G.arenaBattleService;
			// The class-change BGM is used for arena battle types other than normal; a normal
			// arena battle keeps whatever events are already set.
			if (arenaBattle != null && arenaBattle.ArenaInfo.ArenaBattleType != ArenaBattleType.normal)
			{
				BattleBgmStartEvent = ArenaClassChangeBattleBgmStartEvent;
				BattleBgmStopEvent = ArenaClassChangeBattleBgmStopEvent;
			}
		}

		/// <summary>
		/// リアルタイム対戦(フレンド戦)かどうか
		/// </summary>
		/// <param name="isSyncFriend"></param>
		public static void SetSyncFriendMode(bool isSyncFriend)
        {
            CurrentBattleSetting.IsSyncFriend = isSyncFriend;

            if (!isSyncFriend)
            {
                return;
            }

            SetRobMode(false);
            SetCampaignMode(false);
            SetRevengeMode(false);
			SetDominanceMode(false);
			SetChronicleMode(false);
			SetSyncArenaMode(false);

			// Friend sync battles also force auto mode off, but BGM events are not changed here.
			EnableAutoMode = false;
        }

        /// <summary>
        /// マップ情報の設定
        /// </summary>
        /// <param name="map"></param>
        public static void SetSelectMap(BattleMapMaster map)
        {
            // MapWidth and MapHeight read their size from the map set here for the current
            // setting.
            CurrentBattleSetting.Map = map;
        }

        /// <summary>
        /// マップ設定情報の追加
        /// </summary>
        /// <param name="type">配置タイプ</param>
        /// <param name="placement">配置情報</param>
        public static void AddMapObjectPlacement(int type, object placement)
        {
            List<object> placementList = null;
            // Placements are grouped by type, and a list is created on first use; e.g. two calls
            // with type 3 leave one list under key 3 holding both objects.
            CurrentBattleSetting.MapObjectPlacement.TryGetValue(type, out placementList);
            if (placementList == null)
            {
                placementList = new List<object>();
                // If the key already exists with a null list, Dictionary.Add throws because of the
                // duplicate key.
                CurrentBattleSetting.MapObjectPlacement.Add(type, placementList);
            }

            placementList.Add(placement);
        }

        /// <summary>
        /// 自軍に出撃する部隊データの設定
        /// </summary>
        /// <param name="army"></param>
        public static void SetUpMyArmyData(ActiveArmy army)
        {
            CurrentBattleSetting.MyArmy = army;
        }
        
        /// <summary>
        /// 敵軍に出撃する部隊データの設定
        /// </summary>
        /// <param name="army"></param>
        public static void SetUpEnemyArmyData(ActiveArmy army)
        {
            CurrentBattleSetting.EnemyArmy = army;
        }
        
        /// <summary>
        /// 増援軍に出撃する部隊データの設定
        /// </summary>
        /// <param name="army"></param>
        public static void SetUpReinforcementArmyData(ActiveArmy army)
        {
            CurrentBattleSetting.ReinforcementArmy = army;
        }
        
        /// <summary>
        /// 増援イベント情報の設定
        /// </summary>
        /// <param name="reinforcementEvent">増援イベント情報</param>
        public static void AddReinforcementEvent(CampaignReinforcementEvent reinforcementEvent)
        {
            // If the current setting has no event list, the event is dropped silently.
            if (CurrentBattleSetting.ReinforcementEvents == null)
            {
                return;
            }
            CurrentBattleSetting.ReinforcementEvents.Add(reinforcementEvent);
        }

        public static void SetEnemyPlayerAIData(int aiNumber, bool isRandom = false, int aiSettingMasterId = -1)
        {
            EnemyPlayerAIId = aiNumber;
            // Record count and time start from constants each call; the time is converted with
            // Permillion.ToRate to a float.
            EnemyPlayerAIFoundObjectRecordNum = G.constant.BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_NUM;
            EnemyPlayerAIFoundObjectRecordTime = (float)Permillion.ToRate(G.constant.BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_TIME);

            // A negative id (the default -1) skips the master lookup; an id with no master also
            // keeps the constant defaults.
            if (0 <= aiSettingMasterId)
            {
                var aiSettingMaster = G.battleAISettingMRepos.GetBattleAISettingMaster(aiSettingMasterId);
                if (aiSettingMaster != null)
                {
                    EnemyPlayerAIFoundObjectRecordNum = aiSettingMaster.found_object_record_num;
                    EnemyPlayerAIFoundObjectRecordTime = (float)Permillion.ToRate(aiSettingMaster.found_object_record_time);
                }
            }

            // For a non-random AI the random id is left unchanged, keeping -1 from Initialize or
            // the value from an earlier random call.
            if (!isRandom)
            {
                return;
            }

            // The difficulty count for this AI number bounds the random pick; a count of 0 marks
            // the random id as unset.
            var level = G.constant.BATTLE_AI_DIFFICULTY_COUNT(aiNumber);
            if (level == 0)
            {
                EnemyPlayerAIRandomId = -1;
                return;
            }
            var random = new System.Random();
            // Random.Next returns a value from 0 up to level minus one; e.g. level 3 gives 0, 1 or
            // 2.
            EnemyPlayerAIRandomId = random.Next(0, level);
        }

        public static void AddEnemyAIData(int index, int aiNumber)
        {
            if (CurrentBattleSetting.EnemyAI == null)
            {
                return;
            }
            // Dictionary.Add throws if the index is already present; a setting without an AI table
            // ignores the call.
            CurrentBattleSetting.EnemyAI.Add(index, aiNumber);
        }

        public static void AddReinforcementAIData(int index, int aiNumber)
        {
            if (CurrentBattleSetting.ReinforcementAI == null)
            {
                return;
            }
            // Same rule as AddEnemyAIData: duplicate index throws, a missing table ignores the
            // call.
            CurrentBattleSetting.ReinforcementAI.Add(index, aiNumber);
        }

        /// <summary>
        /// 敵ヒーローのBR増加に関する情報設定
        /// </summary>
        /// <param name="getBaseValue">1秒ごとに追加される固定値</param>
        /// <param name="interval">BR初期加算間隔</param>
        /// <param name="startValue">初期所持所持量</param>
        public static void SetEnemyAddBrInfo(int getBaseValue, int interval, int startValue)
        {
            // These enemy values are stored outside the settings list, so they apply to every
            // setting; only the interval goes through Permillion.ToRate.
            EnemyBattleResourceGetBase = getBaseValue;
            EnemyBattleResourceAddInterval = (float)Permillion.ToRate(interval);
            EnemyInitialBattleResource = startValue;
        }

        /// <summary>
        /// 時間制限
        /// </summary>
        /// <param name="timeLimit">制限時間（秒）</param>
        public static void SetTimeLimit(int timeLimit)
        {
            // Stored on the current setting only; other settings in the list keep their own limit.
            CurrentBattleSetting.TimeLimit = timeLimit;
        }

        public static void SetExistsFog(bool existsFog)
        {
            CurrentBattleSetting.ExistsFog = existsFog;
        }

        /// <summary>
        /// 初期所持BR
        /// </summary>
        /// <param name="initialBattleResource"></param>
        public static void SetInitialBattleResource(int initialBattleResource)
        {
            CurrentBattleSetting.InitialBattleResource = initialBattleResource;
        }

        /// <summary>
        /// BR加算間隔
        /// </summary>
        /// <param name="battleResourceAddInterval"></param>
        public static void SetBattleResourceAddInterval(float battleResourceAddInterval)
        {
            // Unlike the enemy interval, this value is stored as given, with no Permillion
            // conversion.
            CurrentBattleSetting.BattleResourceAddInterval = battleResourceAddInterval;
        }

        public static void SetBattleID(long battleId)
        {
            // Kept outside the settings list and reset to 0 only by Initialize.
            BattleID = battleId;
        }

        /// <summary>
        /// 出撃時に選択したアイテムのIDを指定する
        /// </summary>
        public static void SetUsingBoostItem(IList<int> boostItemMIds)
        {
            if (boostItemMIds == null)
            {
                // A null list empties UsingBoostItem but leaves the per-type boost fields as they
                // were.
                UsingBoostItem = EmptyBoostItems;
                return;
            }

            var boostItemCount = boostItemMIds.Count;
            // The loop reads boostItems by the same index as the ids, so the returned list must
            // hold at least as many entries as there are ids, and each must be non-null for its
            // Type to be read.
            var boostItems = G.itemService.GetBoostItemsById(boostItemMIds);

            UsingBoostItem = new IMyItem[boostItemCount];

            for (int i = 0; i < boostItemCount; ++i)
            {
                var item = boostItems[i];
                UsingBoostItem[i] = item;

                // Items of other types appear only in UsingBoostItem; if two items share a listed
                // type, the later one in the list replaces the earlier.
                switch (item.Type)
                {
                case ItemEffectType.battle_start_br_up:
                    brBoostItem = item;
                    break;
                case ItemEffectType.battle_hero_ability_up:
                    heroBoostItem = item;
                    break;
                case ItemEffectType.battle_building_ability_up:
                    buildingBoostItem = item;
                    break;
                case ItemEffectType.battle_weapon_ability_up:
                    weaponBoostItem = item;
                    break;
                }
            }
        }

    }
}
