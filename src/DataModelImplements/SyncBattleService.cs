/*
 * Keeps the client state for real-time sync battles: the server config, the current battle id, the
 * chosen sortie heroes, the local army and the rival's data. Setup runs in order. BattleHostStart
 * or BattleGuestStart saves the interior, asks the server to start, resets BattleCondition for the
 * map and records the group numbers. GetRivalInfo then stores the rival and builds both armies
 * from the deck, soldier stock and rival response. AddSortieHero picks heroes, and SortieSoldiers
 * turns them into the list sent with the arena finish report. Other services read Config and
 * CurrentBattleId from here.
 */
using DataModel;
using DataModel.TroopsClasses;
using Sisters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DataModelImplements
{
    public class SyncBattleService : IBattleSortiedSoldiersData, ISyncBattleService
    {
        /// <summary>
        /// 同期戦の設定情報。
        /// </summary>
        private SyncBattleConfig config;

        /// <summary>
        /// 自分の本陣データ。
        /// </summary>
        private ActiveArmy myArmy;

        /// <summary>
        /// マイプレイヤーのグループ番号。
        /// </summary>
        private int playerGroupID;
        /// <summary>
        /// 敵プレイヤーのグループ番号。
        /// </summary>
        private int enemyGroupID;

        /// <summary>
        /// 相手の情報。
        /// </summary>
        public OtherPerson RivalPerson { get; private set; }
        /// <summary>
        /// 相手のアリーナ情報。
        /// </summary>
        public IArenaPersonInfo RivalArenaInfo { get; private set; }

        /// <summary>
        /// 選択中の出陣できる兵士。
        /// </summary>
        public IList<SortieSoldier> SortieSoldiers
        {
            // Needs myArmy, which only GetRivalInfo builds; each valid slot whose hero was added
            // through AddSortieHero gives one entry, in slot order.
            get
            {
                var ret = new List<SortieSoldier>();
                for (int i = 0; i < myArmy.Length; i++)
                {
                    if (myArmy[i].isValid && sortieHeroes.Contains(myArmy[i].hero_m_id))
                    {
                        ret.Add(new SortieSoldier(myArmy[i].hero_m_id, myArmy[i].s_battle_soldier_m_id, myArmy[i].s_num));
                    }
                }
                return ret;
            }
        }

        public long CurrentBattleId
        {
            get { return currentBattleId; }
        }


        /// <summary>
        /// 同期戦の設定情報を返します。
        /// </summary>
        public SyncBattleConfig Config
        {
            get { return config; }
        }

        /// <summary>
        /// 同期戦が選択可能かどうかを返します。
        /// </summary>
        public bool IsOpenSyncBattle
        {
            // A null config counts as closed.
            get { return config != null && config.is_event_active; }
        }

        /// <summary>
        /// 今現在の時刻が同期戦イベント期間中かどうかを返します。
        /// </summary>
        public bool IsBetweenSyncBattleActiveTime
        {
            get
            {
                // Zero start and end mean no limit; otherwise the window is half-open, so with
                // start 1000 and end 2000 a clock of 2000 is already outside.
                if (config.event_start_at == 0 && config.event_end_at == 0) return true;
                return config.event_start_at <= G.Clock.Now && G.Clock.Now < config.event_end_at;
            }
        }

        /// <summary>
        /// 同期戦メンテナンスが近づいているかどうかを返します。
        /// </summary>
        public bool IsNearMaintenance
        {
            get { return config != null && config.is_near_maintenance; }
        }

        /// <summary>
        /// 同期戦メンテナンスまでの残り時間を返します。
        /// </summary>
        public long RemainingTimeMaintenance
        {
            get { return config == null ? 0 : config.remaining_time_maintenance; }
        }

        /// <summary>
        /// 編隊。
        /// </summary>
        private List<int> sortieHeroes = new List<int>();

        /// <summary>
        /// -1 means no battle; the start methods reset it and set it from the start response, and
        /// finish reports refuse any id below 1.
        /// </summary>
        private long currentBattleId = -1;

        // ctor ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public SyncBattleService()
        {
        }

        // ServerData.SyncBattleService +++++++++++++++++++++++++++++++++++

        /// <summary>
        /// 同期戦の設定情報をサーバから再取得して反映する。
        /// </summary>
        /// <param name="callback">サーバへのデータ取得通信に成功した際に実行されるコールバックデリゲート。</param>
        public void Refresh(System.Action callback)
        {
            // The new config replaces the old one before the optional callback runs.
            G.syncBattleServiceRemote.CallGetSyncInfo(
                res =>
                {
                    InitSyncBattleConfig(res.config);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// SyncBattleのコンフィグ情報を初期化する。
        /// </summary>
        /// <param name="config"></param>
        public void InitSyncBattleConfig(SyncBattleConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// 指定されたキーを使用して AppID を復号化して返す。
        /// </summary>
        /// <returns></returns>
        public string GetAppID(string key)
        {
            // Reads pid, and iv inside DecryptAppID, from the current config, so a config must
            // have been set first.
            return DecryptAppID(config.pid, key);
        }

        /// <summary>
        /// 同期戦略を開始する。
        /// </summary>
        /// <param name="battleType">同期戦略の種類。</param>
        /// <param name="rivalPersonId">対戦相手のプレイヤーID。</param>
        /// <param name="mapId">戦略マップID。</param>
        /// <param name="arenaClassType"></param>
        /// <param name="playerGroupId">マイプレイヤーのグループ番号</param>
        /// <param name="enemyGroupId">敵プレイヤーのグループ番号</param>
        /// <param name="onResponse">通信終了後に呼ばれるコールバック</param>
        /// <param name="onRestrictedBattleError">戦略中のため戦略ができない場合に呼ばれるコールバック</param>
        /// <param name="onSoldierNotEnough">兵士が不足しているため戦略ができない場合に呼ばれるコールバック</param>
        /// <param name="onBattleEventFinished">イベント終了済みのため戦略が開始ができない場合に呼ばれるコールバック</param>
        public void BattleHostStart(BattleType battleType, int rivalPersonId, int mapId, ArenaClassType arenaClassType,
            int playerGroupId, int enemyGroupId, Action<long> onResponse, Action onBattleEventFinished, Action onSoldierNotEnough, Action onRestrictedBattleError)
        {
            // Clearing the id and the sortie list first means no earlier battle's id can be
            // reported while the start request is pending.
            currentBattleId = -1;
            sortieHeroes = new List<int>();
            // The start request is sent only from the save's callback, so the interior is saved
            // before the battle starts.
            G.interiorServiceRemote.Save(()=>
            {
                // Three server error codes are routed to their matching callbacks.
                G.syncBattleServiceRemote.CallHostStart(battleType, rivalPersonId, mapId, arenaClassType,
                    res =>
                    {
                        // A null response leaves the id at -1, and onResponse then receives -1.
                        if (res != null)
                        {
                            currentBattleId = res.sync_battle_id;
                        }
                        // BattleCondition is reset before the map, time limit, fog and mode flag
                        // are applied, so no setting from an earlier battle carries over.
                        DataModel.BattleCondition.Initialize();
                        Sisters.BattleMapMaster map = G.battleMRepos.GetMap(mapId);
                        DataModel.BattleCondition.SetSelectMap(map);
                        DataModel.BattleCondition.SetTimeLimit(map.time_limit_sec);
                        DataModel.BattleCondition.SetExistsFog(true);

                        // The group numbers are stored only here, and GetRivalInfo reads them, so
                        // it must follow a start.
                        playerGroupID = playerGroupId;
                        enemyGroupID = enemyGroupId;

                        // Only the arena and friend types set a mode flag; other types leave both
                        // off.
                        if (battleType == Sisters.BattleType.sync_arena)
                        {
                            DataModel.BattleCondition.SetSyncArenaMode(true);
                        }
                        else if (battleType == Sisters.BattleType.sync_friend)
                        {
                            DataModel.BattleCondition.SetSyncFriendMode(true);
                        }

                        DataModel.BattleCondition.SetBattleID(res.sync_battle_id);

                        onResponse(currentBattleId);
                        return;
                    },
                    new Dictionary<ErrorCode, Action>{
                        {ErrorCode.BATTLE_EVENT_FINISHED, onBattleEventFinished},
                        {ErrorCode.SOLDIER_NOT_ENOUGH, onSoldierNotEnough},
                        {ErrorCode.RESTRICTED_BATTLE, onRestrictedBattleError}
                    });
            }, false);
        }

        /// <summary>
        /// 同期戦リクエストを受けて戦略に参加する。
        /// </summary>
        /// <param name="battleType">戦略タイプ。</param>
        /// <param name="syncBattleId">同期戦略ID。</param>
        /// <param name="rivalPersonId">対戦相手のプレイヤーID。</param>
        /// <param name="mapId">戦略マップID。</param>
        /// <param name="arenaClassType">アリーナクラスタイプ</param>
        /// <param name="playerGroupId">マイプレイヤーのグループ番号</param>
        /// <param name="enemyGroupId">敵プレイヤーのグループ番号</param>
        /// <param name="onResponse">通信終了後に呼ばれるコールバック</param>
        /// <param name="onRestrictedBattleError">戦略中のため戦略ができない場合に呼ばれるコールバック</param>
        /// <param name="onSoldierNotEnough">兵士が不足しているため戦略ができない場合に呼ばれるコールバック</param>
        /// <param name="onBattleEventFinished">イベント終了済みのため戦略が開始ができない場合に呼ばれるコールバック</param>
        public void BattleGuestStart(BattleType battleType, long syncBattleId, int rivalPersonId, int mapId, ArenaClassType arenaClassType,
            int playerGroupId, int enemyGroupId, Action<bool> onResponse, Action onBattleEventFinished, Action onSoldierNotEnough, Action onRestrictedBattleError)
        {
            // Mirrors BattleHostStart but joins an existing battle id, and reports whether a
            // response arrived instead of passing the id.
            currentBattleId = -1;
            sortieHeroes = new List<int>();
            G.interiorServiceRemote.Save( ()=>{
                G.syncBattleServiceRemote.CallGuestStart(battleType, syncBattleId, rivalPersonId, mapId, arenaClassType,
                    res =>
                    {
                        if (res != null)
                        {
                            currentBattleId = res.sync_battle_id;
                        }
                        DataModel.BattleCondition.Initialize();
                        Sisters.BattleMapMaster map = G.battleMRepos.GetMap(mapId);
                        DataModel.BattleCondition.SetSelectMap(map);
                        DataModel.BattleCondition.SetTimeLimit(map.time_limit_sec);
                        DataModel.BattleCondition.SetExistsFog(true);

                        playerGroupID = playerGroupId;
                        enemyGroupID = enemyGroupId;

                        if (battleType == Sisters.BattleType.sync_arena)
                        {
                            DataModel.BattleCondition.SetSyncArenaMode(true);
                        }
                        else if (battleType == Sisters.BattleType.sync_friend)
                        {
                            DataModel.BattleCondition.SetSyncFriendMode(true);
                        }

                        DataModel.BattleCondition.SetBattleID(res.sync_battle_id);

                        onResponse(res != null ? true : false);
                        return;
                    }
                    ,new Dictionary<ErrorCode, Action>{
                        {ErrorCode.BATTLE_EVENT_FINISHED, onBattleEventFinished},
                        {ErrorCode.SOLDIER_NOT_ENOUGH, onSoldierNotEnough},
                        {ErrorCode.RESTRICTED_BATTLE, onRestrictedBattleError}
                    }
                );
            },false);
        }

        /// <summary>
        /// 対戦相手としての戦闘情報を取得する (ホスト側によって呼ばれるリクエストレスポンス)。
        /// </summary>
        /// <param name="battleType">戦略タイプ。</param>
        /// <param name="syncBattleId">本同期戦の戦略ID。</param>
        /// <param name="rivalPersonId">対戦相手のユーザID。</param>
        /// <param name="onResponse">応答時に実行されるコールバックデリゲート。</param>
        /// <param name="onError">エラー時に実行されるコールバックデリゲート。</param>
        public void GetRivalInfo(BattleType battleType, long syncBattleId, int rivalPersonId, Action<bool> onResponse, Action onError)
        {
            // Stores the rival and wraps the rival's arena payload, then builds the local army and
            // the enemy army with the group numbers saved by the start call before reporting back.
            Action<Sisters.SyncGetRivalInfoResponse> onResponseAction = (Sisters.SyncGetRivalInfoResponse res) =>
            {
                this.RivalPerson = res.rival_person;
                this.RivalArenaInfo = new ArenaPersonInfo(res.rival_person_arena_info);

                // The local army is built here, and SortieSoldiers reads it afterwards.
                SetUpMyArmyData(this.playerGroupID);
                SetUpEnemyArmyData(this.enemyGroupID, res);

                onResponse(res != null ? true : false);
                return;
            };
            // Only BAD_REQUEST is routed to onError.
            Dictionary<ErrorCode, Action> onError2Action = new Dictionary<ErrorCode, Action>() 
            {
                { ErrorCode.BAD_REQUEST, onError }
            };

            G.syncBattleServiceRemote.CallGetRivalInfo(battleType, syncBattleId, rivalPersonId,
                onResponseAction,
                onError2Action);
        }

        /// <summary>
        /// 同期戦略用のマップをランダムで返します。
        /// </summary>
        public int GetRandomMapID()
        {
            IList<SyncBattleMapMaster> mapList = G.syncMRepos.GetSyncBattleMaps();
            Random rnd = new Random();
            // Picks uniformly, since Next(Count) returns an index from 0 to Count minus 1.
            return mapList[rnd.Next(mapList.Count)].battle_map_id;
        }

        /// <summary>
        /// 選択中の出陣できる兵士を追加する。
        /// </summary>
        public void AddSortieHero(int heroMId)
        {
            // Repeated ids are ignored, so each hero is listed once.
            if (!sortieHeroes.Contains(heroMId))
            {
                sortieHeroes.Add(heroMId);
            }
        }

        /// <summary>
        /// SyncBattleのメッセージ情報を取得する。
        /// </summary>
        /// <param name="situation"></param>
        /// <returns></returns>
        public IList<ISyncCommentInfo> GetEnableCommentList(SyncBattleCommentSituation situation)
        {
            // Wraps each master for the situation in a new list, in repository order.
            List<ISyncCommentInfo> syncCommentInfoList = new List<ISyncCommentInfo>();
            IEnumerable<SyncBattleCommentMaster> commentMasters = G.syncMRepos.GetComments(situation);
            foreach (var commentMaster in commentMasters)
            {
                syncCommentInfoList.Add(new SyncCommentInfo(commentMaster));
            }
            return syncCommentInfoList;
        }

        /// <summary>
        /// SyncBattleのメッセージ情報を取得する。
        /// </summary>
        /// <param name="commentId"></param>
        /// <returns></returns>
        public ISyncCommentInfo GetEnableComment(int commentId)
        {
            SyncBattleCommentMaster commentMaster = G.syncMRepos.GetComment(commentId);
            // Null when the id has no master.
            if (commentMaster == null)
            {
                return null;
            }
            return new SyncCommentInfo(commentMaster);
        }

        /// <summary>
        /// 同期戦結果情報を取得する。
        /// </summary>
        /// <param name="battleType"></param>
        /// <param name="callback"></param>
        public void GetSyncBattleResults(BattleType battleType, Action<IList<ISyncBattleResult>> callback)
        {
            G.syncBattleServiceRemote.CallGetResultInfo(battleType, obj =>
            {
                IList<ISyncBattleResult> syncBattleResults = new List<ISyncBattleResult>();
                // Wraps each result in server order; the callback may be null.
                for (int i = 0; i < obj.result_list.Count; i++)
                {
                    syncBattleResults.Add(new SyncBattleResult(obj.result_list[i]));
                }

                if (callback != null)
                {
                    callback(syncBattleResults);
                }
            });
        }

        /// <summary>
        /// 自分陣営の出陣する軍隊の設定。
        /// </summary>
        /// <param name="groupId"></param>
        private void SetUpMyArmyData(int groupId)
        {
            //==== 兵科 ここから
            // 勢力情報
            ICivilization myCivilization = G.playerCivilization.CurrentCivilization;
            int civilizationID = myCivilization.CivilizationID;
            int age = myCivilization.Age;

            // 研究済み科学技術
            List<int> myUnlockedTechnologiesID = G.city.TechnologyTree.UnlockedTechnologies;

            // 編成情報 
            IDeck myDeck = G.deckService.ActiveDeck;
            // The loop below indexes heroes and soldierTypeIDs up to DECK_MEMBER_COUNT, so both
            // must hold at least that many entries.
            IHero[] heroes = myDeck.GetHeroes();
            int[] soldierTypeIDs = myDeck.GetTroops().Select(t => t.SoldierTypeId).ToArray();
            int[] usingSoldierCounts = new int[Constants.DECK_MEMBER_COUNT];
            // 所持数を出陣可能な数へ加工
            Dictionary<int, int> soldierCounts = G.city.GetSoldierCounts();
            // Each slot takes the smaller of its hero's soldier capacity and the stock left for
            // its soldier type, and the stock is reduced for later slots of the same type: with
            // 500 in stock and two slots of capacity 300, the first gets 300 and the second 200.
            for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
            {
                var heroMaxSortie = 0;
                // An empty slot has capacity 0 and sends no soldiers.
                if (heroes[i] != null)
                {
                    heroMaxSortie = heroes[i].NumberOfSoldier;
                }
                var sortie = 0;
                var soldierId = soldierTypeIDs[i];
                // A soldier type with no stock entry sends 0 and leaves the dictionary unchanged.
                if (soldierCounts.ContainsKey(soldierId))
                {
                    int canUse = soldierCounts[soldierId];
                    sortie = Math.Min(heroMaxSortie, canUse);
                    soldierCounts[soldierId] = canUse - sortie;
                }
                usingSoldierCounts[i] = sortie;
            }

            // 出陣部隊情報
            myArmy = new ActiveArmy(G.playerService.ID
                                    , myDeck.ID
                                    , civilizationID
                                    , age
                                    , myUnlockedTechnologiesID
                                    , heroes
                                    , soldierTypeIDs
                                    , usingSoldierCounts
                                    , G.playerService.Name
                                    , G.playerService.Level
                                    , G.playerService.IconGraphic);
            // The group number from the start call is set before the army goes to BattleCondition.
            myArmy.GroupID = groupId;
            DataModel.BattleCondition.SetUpMyArmyData(myArmy);
        }

        /// <summary>
        /// 敵陣営の出陣する軍隊の設定。
        /// </summary>
        /// <param name="groupId">グループ番号</param>
        /// <param name="response">情報が含まれたレスポンス</param>
        private void SetUpEnemyArmyData(int groupId, Sisters.SyncGetRivalInfoResponse response)
        {
            // 研究済み科学技術
            List<int> unlockedTechnologiesId = response.rival_technologies.technologies;

            // 編成情報
            IHero[] heroes = new IHero[Constants.DECK_MEMBER_COUNT];
            int[] soldierTypeIDs = new int[Constants.DECK_MEMBER_COUNT];
            int[] usingSoldierCounts = new int[Constants.DECK_MEMBER_COUNT];

            // Holds, per soldier type, the amount the rival can field; each battle_soldier_m_id
            // must appear once, since Dictionary.Add throws on a repeated key.
            Dictionary<int, int> decreaseList = new Dictionary<int, int>();
            foreach (var detail in response.rival_sortie_soldiers.decrease_soldier_list)
            {
                decreaseList.Add(detail.battle_soldier_m_id, detail.amount);
            }
            // Only slots named in deck_details are filled; the rest keep a null hero, 0 soldiers
            // and soldier type 0.
            foreach (var detail in response.rival_deck_details.deck_details)
            {
                var orderId = detail.order_id;
                // The rival's hero is matched by master id and rebuilt at its level with the
                // rival's main civilization and age.
                var rivalHero = response.rival_heroes.heroes.FirstOrDefault(t => t.hero_m_id == detail.hero_id);
                var defaultPersonHero = new PersonHero(rivalHero.hero_m_id, 0, 0, rivalHero.level, rivalHero.hero_m_id, 0);
                if (defaultPersonHero == null)
                {
                    heroes[orderId] = null;
                    usingSoldierCounts[orderId] = 0;
                }
                else
                {
                    var hero = new Hero(defaultPersonHero, response.rival_person.main_civilization_id, response.rival_person.main_age);
                    var sortie = 0;
                    var soldierId = detail.soldier_id;
                    // Uses the same capping as the local army, drawn from the rival's per-type
                    // amounts.
                    if (decreaseList.ContainsKey(soldierId))
                    {
                        int canUse = decreaseList[soldierId];
                        sortie = Math.Min(hero.NumberOfSoldier, canUse);
                        decreaseList[soldierId] = canUse - sortie;
                    }

                    heroes[orderId] = hero;
                    usingSoldierCounts[orderId] = sortie;

                    soldierTypeIDs[orderId] = detail.soldier_id;
                }
            }

            // The enemy's AI data and resource gain are set next, the gain from shared constants,
            // and no reinforcement army is used.
            DataModel.BattleCondition.SetEnemyPlayerAIData(0, false, -1);

            DataModel.BattleCondition.SetEnemyAddBrInfo(
                G.constant.BATTLE_RESOURCE_GET_BASE,
                G.constant.BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL,
                G.constant.BATTLE_RESOURCE_START_VALUE);

            // The rival army gets int.MaxValue as its deck id and the group number from the start
            // call.
            DataModel.BattleCondition.SetUpEnemyArmyData(
                new ActiveArmy(
                        response.rival_person.id, int.MaxValue,
                        response.rival_person.MainCivilizationID, response.rival_person.Age,
                        unlockedTechnologiesId,
                        heroes, soldierTypeIDs, usingSoldierCounts,
                        response.rival_person.Name, response.rival_person.Level, response.rival_person.IconGraphic)
                {
                    GroupID = groupId
                });
            DataModel.BattleCondition.SetUpReinforcementArmyData(null);
        }

        #region PRIVATE METHODS

        private string DecryptAppID(string encryptedAppID, string key) {
            // Rijndael with a 128-bit block, CBC mode and PKCS7 padding is AES; the key is the
            // UTF-8 bytes of the given string and the IV comes base64-encoded from config.iv.
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.BlockSize = 128;
            rijndael.KeySize = 256;
            rijndael.Mode = CipherMode.CBC;

            // Any failure, such as a key of the wrong length, bad base64 or a padding mismatch,
            // returns an empty string instead of throwing.
            try {
                byte[] bKey = Encoding.UTF8.GetBytes(key);
                byte[] bIV = Convert.FromBase64String(config.iv);
                byte[] encrypted = Convert.FromBase64String(encryptedAppID);
                byte[] decrypted;
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor(bKey, bIV)) {
                    decrypted = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
                }
                return Encoding.UTF8.GetString(decrypted);
            } catch (Exception) {
                return string.Empty;
            }
        }
        #endregion
    }
}
