/*
 * Drives one battle through a lazily created singleton. Initialize resets every static model store
 * and builds both battalions with their heroes, then both garrison bases and the resource land. It
 * also picks where sortie heroes are recorded, starts the timer and win-lose rules, stores the
 * pause, resume and end callbacks, sets the status to Battle and points the camera at the player's
 * base. Execute, fed the elapsed time, runs queued commands, model steps and the timer according
 * to the status: Pause and None run nothing, while End keeps stepping models but stops commands
 * and the timer. Timeouts and met conditions reach BattleEnd, which records a FinishReason, moves
 * to End and hands a PreEndParam to the end callback.
 */
using System;
using UnityEngine;

namespace BattleModel
{
    /// <summary>
    /// BattleModelの中心的なクラス
    /// </summary>
    public class BattleMainModel
    {
        /// <summary>
        /// Pause skips a whole Execute call, End still steps models, and None (before Initialize or
        /// after Finalize) makes BattleEnd return unless forced.
        /// </summary>
        private enum Status
        {
            None = -1,
            Battle = 0,
            Pause = 1,
            End = 2,
        }

        /// <summary>
        /// BattleModelからBattleEndするまでに必要なデータをまとめて渡すためのクラス
        /// </summary>
        public struct PreEndParam
        {
            /// <summary>
            /// Read-only snapshot handed to the end callback; its fields are set only through the
            /// constructor.
            /// </summary>
            private BattleFinishType finishType;
            private bool isTimeup;
            private bool isGiveup;
            private bool isConnectionError;
            private BattleWinLoseCondition lastCondition;

            public PreEndParam(BattleFinishType finishType, bool isTimeup, bool isGiveup, bool isConnectionError, BattleWinLoseCondition lastCondition)
            {
                this.finishType = finishType;
                this.isTimeup = isTimeup;
                this.isGiveup = isGiveup;
                this.isConnectionError = isConnectionError;
                this.lastCondition = lastCondition;
            }

            public BattleFinishType FinishType { get { return this.finishType; } }
            public bool IsTimeup { get { return this.isTimeup; } }
            public bool IsGiveup { get { return this.isGiveup; } }
            public bool IsConnectionError { get { return this.isConnectionError; } }
            public BattleWinLoseCondition LastCondition { get { return this.lastCondition; } }
        }

        // singleton
        private static BattleMainModel instance = null;
        protected BattleMainModel()
        {
        }
        public static BattleMainModel Instance
        {
            get
            {
                // Created on first access; the constructor is protected, so other code reaches the
                // object through Instance.
                return instance ?? (instance = new BattleMainModel());
            }
            private set
            {
                BattleMainModel.instance = value;
            }
        }

        // 戦闘中のデータ
        private Status status = Status.None;
        /// <summary>
        /// While set, Execute returns at once, freezing commands, models and the timer just as
        /// Pause does, without changing the status.
        /// </summary>
        private bool nowSkillEffectProduction = false;
        private float skillEffectProductionCounter = 0F;

        // 戦闘終了理由
        public Sisters.BattleFinishReason FinishReason { get; private set; }

        // ゲーム中の処理として関連づけられる
        private Action onBattlePause = null;
        private Action onBattleResume = null;
        private Action<PreEndParam> onBattleEnd = null;

        // 味方防衛基地の選出リスト選択インデックス
        private int playerGarrisonSelectIndex = int.MinValue;

        /// <summary>
        /// [PUBLIC] 味方防衛基地の選出リスト選択インデックス取得
        /// </summary>
        public int PlayerGarrisonSelectIndex { get { return playerGarrisonSelectIndex; } }

        // 敵防衛基地の選出リスト選択インデックス
        private int enemyGarrisonSelectIndex = int.MinValue;

        /// <summary>
        /// [PUBLIC] 敵防衛基地の選出リスト選択インデックス取得
        /// </summary>
        public int EnemyGarrisonSelectIndex { get { return enemyGarrisonSelectIndex; } }

        /// <summary>
        /// BattleModel機能を起動する。
        /// </summary>
        /// <param name="onBattlePause">戦闘中断時の処理</param>
        /// <param name="onBattleResume">戦闘再開時の処理</param>
        /// <param name="onBattleEnd">戦闘終了時の処理</param>
        public void Initialize(Action onBattlePause, Action onBattleResume, Action<PreEndParam> onBattleEnd)
        {
            // int.MinValue marks a garrison index as not yet chosen, so each battle draws fresh
            // placements in GetPositionFromDataModel.
            playerGarrisonSelectIndex = int.MinValue;
            enemyGarrisonSelectIndex = int.MinValue;

            // basic
            BattleRandom.Initialize();
            Battle.BasicCommand.Clean();

            // model
            BattleMapModel.Initialize();
            // Every model store is initialized before CreateBattalions below constructs the
            // battalion models and heroes.
            BattleGarrisonModel.Initialize();
            BattleBasicModel.Initialize();
            BattleBattalionModel.Initialize();
            BattleBuildingModel.Initialize();
            BattleWatchTowerModel.Initialize();
            BattleFrontlineBaseModel.Initialize();
            BattleHeroModel.Initialize();
            BattleResourceLandModel.Initialize();
            BattleWeaponModel.Initialize();
            BattleWorkerModel.Initialize();
            BattleHarvesterModel.Initialize();
            BattleWorkshopModel.Initialize();
            BattleLogModel.Initialize();

            // command
            Battle.ReserveAction.Initialize();


            // mobilizationTarget
            BattleMoveTargetAreaModel.InitialPlacement();


            // battle setup
            this.CreateBattalions();
            // Bases come after battalions and heroes. The garrison index drawn here is kept, so
            // the camera move at the end of Initialize looks at the same player base position.
            this.CreateBases();
            this.CreateResourceLand();


            // 出撃数の登録先決定
            if (DataModel.BattleCondition.IsCampaign)
            {
                // Exactly one AddSortieHero target is registered per battle, checked in this
                // order: campaign, rob, revenge, chronicle, dominance, sync, and otherwise the
                // normal battle service; Finalize unregisters it.
                BattleHeroModel.RegisterSortieHeroDelegate(Model.Instance.D.CampaignService.AddSortieHero);
            }
            else if (DataModel.BattleCondition.IsRob)
            {
                BattleHeroModel.RegisterSortieHeroDelegate(Model.Instance.D.BattleRobService.AddSortieHero);
            }
            else if (DataModel.BattleCondition.IsRevenge)
            {
                BattleHeroModel.RegisterSortieHeroDelegate(Model.Instance.D.AllianceService.AddSortieHero);
            }
            else if (DataModel.BattleCondition.IsChronicle)
            {
                BattleHeroModel.RegisterSortieHeroDelegate(Model.Instance.D.ChronicleService.AddSortieHero);
            }
            else if (DataModel.BattleCondition.IsDominance)
            {
                BattleHeroModel.RegisterSortieHeroDelegate(Model.Instance.D.DominanceService.DominanceData.AddSortieHero);
            }
            else if (DataModel.BattleCondition.IsSync)
            {
                BattleHeroModel.RegisterSortieHeroDelegate(Model.Instance.D.SyncBattleService.AddSortieHero);
            }
            else
            {
                BattleHeroModel.RegisterSortieHeroDelegate(Model.Instance.D.BattleService.AddSortieHero);
            }

            // runtime
            BattleTimer.Initialize(DataModel.BattleCondition.TimeLimit, this.OnTimeLimit);

            //勝利条件
            if(DataModel.BattleCondition.IsChronicle)
            {
                // Chronicle is checked first, so a chronicle battle that is also flagged as
                // campaign still uses the chronicle rules; any other non-campaign battle uses the
                // async rules.
                BattleWinLoseConditionModel.InitializeChronicleBattle(this.OnConditionAchieved, this.ConditionBattleEnd);
            }
            else if(!DataModel.BattleCondition.IsCampaign)
            {
                BattleWinLoseConditionModel.InitializeAsyncBattle(this.OnConditionAchieved, this.ConditionBattleEnd);
            }
            else
            {
                BattleWinLoseConditionModel.InitializeCampaignBattle(this.OnConditionAchieved, this.ConditionBattleEnd);
            }

            // 戦闘中コールバック登録
            this.onBattlePause = onBattlePause;
            this.onBattleResume = onBattleResume;
            this.onBattleEnd = onBattleEnd;

            // Execute drives commands and the timer only once the status is Battle.
            status = Status.Battle;

            // 各プレイヤーの本拠地を初期向きで見る
            new Battle.CameraMoveForTargetCommand(this.GetPositionFromDataModel(DataModel.BattleCondition.MyArmy.GroupID), Battle.CameraMoveForTargetCommand.MoveTime.Immediate);
        }

        /// <summary>
        /// BattleModel機能を停止する。
        /// </summary>
        public void Finalize()
        {
            // With status None, Execute does nothing and BattleEnd returns early unless forced.
            status = Status.None;
            BattleBasicModel.Finalize();
            BattleHeroModel.UnRegisterSortieHeroDelegate();
        }

        /// <summary>
        /// ゲーム駆動の中心。ILogicによるゲームロジックはここから開始する。
        /// </summary>
        /// <param name="elapsedTime">前回駆動時からの経過時間</param>
        public void Execute(float elapsedTime)
        {
            // A paused battle skips the whole frame, so time passed during the pause is never
            // applied to the models or the timer.
            if (status == Status.Pause)
            {
                return;
            }

            if (nowSkillEffectProduction)
            {
                return;
            }

            if (status == Status.Battle)
            {
                // Queued commands run only in Battle, so they stop once the battle has ended,
                // while the block below keeps stepping models.
                Battle.BasicCommand.ExecuteCommands();
            }

            if (status == Status.Battle || status == Status.End)
            {
                // These updates still run in End, so the battlefield keeps advancing after the
                // result is decided.
                BattleBasicModel.StepAllModels(elapsedTime);
                BattleResourceLandModel.Update(elapsedTime);
                Battle.ReserveAction.Update();
                Battle.BattleBuildingMapInfo.Update(elapsedTime);
                BattleBuildingModel.UpdateBuildingList();

            }

            if (status == Status.Battle)
            {
                // The timer advances only in Battle, so it stops counting once BattleEnd has set
                // End.
                BattleTimer.Update(elapsedTime);
            }
        }

        /// <summary>
        /// ゲーム駆動の停止
        /// </summary>
        public void BattlePause()
        {
            // Only a running battle becomes Pause; the pause callback fires in any status, as long
            // as it is set.
            if (status == Status.Battle)
            {
                status = Status.Pause;
            }

            if (onBattlePause != null)
            {
                onBattlePause();
            }
        }

        /// <summary>
        /// ゲーム駆動の再開
        /// </summary>
        public void BattleResume(bool isResume=false)
        {
            // Passing isResume true leaves a paused battle paused but still fires the resume
            // callback; otherwise Pause returns to Battle.
            if (status == Status.Pause && !isResume)
            {
                status = Status.Battle;
            }

            if (onBattleResume != null)
            {
                onBattleResume();
            }
        }
        
        /// <summary>
        /// 指定したグループIDが自プレイヤーのものか
        /// </summary>
        /// <param name="groupId"></param>
        public bool IsPlayerGroup(int groupId)
        {
            // True only for the group id of MyArmy in the current battle conditions.
            return (groupId == DataModel.BattleCondition.MyArmy.GroupID);
        }

        /// <summary>
        /// 勝敗時処理タイプ変更（時間切れ）
        /// </summary>
        private void OnTimeLimit()
        {
            // In a sync battle the room presence check is sent first, when a Photon command object
            // exists. The timeout event then goes to the win-lose model in every case, and that
            // model holds ConditionBattleEnd as its end callback.
            if(DataModel.BattleCondition.IsSync)
            {
                Battle.SyncBattle.Core.BattlePhotonCommand photonCommand = Battle.BattleBaseCtrl.SyncInstance.PhotonCommand;
                if(photonCommand != null)
                {
                    photonCommand.SendConfirmExistInRoom();
                }
            }
            
            BattleWinLoseConditionModel.SendEvent(Sisters.CampaignTargetType.none, Sisters.CampaignActionType.timeout, 0);
        }

        /// <summary>
        /// 勝敗時処理タイプ変更（条件達成）
        /// </summary>
        private void OnConditionAchieved()
        {
        }

        /// <summary>
        /// 戦闘終了処理(条件で戦闘終了時)
        /// </summary>
        private void ConditionBattleEnd(BattleFinishType finishType, bool isTimeup, BattleWinLoseCondition lastCondition)
        {
            // Condition-driven endings are never give-ups or connection errors, and they pass no
            // force, so a battle that has already ended ignores them.
            this.BattleEnd(finishType, isTimeup, false, false,lastCondition);
        }

        /// <summary>
        /// 戦闘終了時に呼ばれる
        /// </summary>
        /// <param name="finishType">勝敗・リザルト情報</param>
        /// <param name="isTimeup">時間切れによる戦闘終了か</param>
        /// <param name="isGiveup">降服による戦闘終了か</param>
        /// <param name="force">強制建物・部隊消滅による戦闘終了か</param>
        public void BattleEnd(BattleFinishType finishType, bool isTimeup, bool isGiveup, bool isConnectionError, BattleWinLoseCondition lastCondition, bool force=false)
        {            
            // Without force, a call before Initialize, after Finalize or after an earlier end
            // returns at once, so only the first unforced end is handled; force skips this guard.
            if(!force)
            {
                if (status == Status.None || status == Status.End)
                {
                    return;
                }
            }

            // FinishType
            if (DMUtility.IsWin(finishType))
            {
                // Give-up outranks timeout, which outranks connection error: a win with both
                // isGiveup and isTimeup true is recorded as WIN_GIVE_UP, and with none set it is
                // WIN_SOLDIER.
                if (isGiveup)
                {
                    this.FinishReason = Sisters.BattleFinishReason.WIN_GIVE_UP;
                }
                else if (isTimeup)
                {
                    this.FinishReason = Sisters.BattleFinishReason.WIN_TIME;
                }
                else if(isConnectionError)
                {
                    this.FinishReason = Sisters.BattleFinishReason.WIN_CONNECTION_ERROR;
                }
                else
                {
                    this.FinishReason = Sisters.BattleFinishReason.WIN_SOLDIER;
                }
            }
            else if (DMUtility.IsLose(finishType))
            {
                // Losses follow the same order of precedence as wins.
                if (isGiveup)
                {
                    this.FinishReason = Sisters.BattleFinishReason.LOSE_GIVE_UP;
                }
                else if (isTimeup)
                {
                    this.FinishReason = Sisters.BattleFinishReason.LOSE_TIME;
                }
                else if(isConnectionError)
                {
                    this.FinishReason = Sisters.BattleFinishReason.LOSE_CONNECTION_ERROR;
                }
                else
                {
                    this.FinishReason = Sisters.BattleFinishReason.LOSE_SOLDIER;
                }
            }
            else if (DMUtility.IsDraw(finishType))
            {
                // A finish type that is none of win, lose or draw leaves FinishReason at its
                // previous value.
                this.FinishReason = Sisters.BattleFinishReason.DRAW;
            }

            // End is set before the callback check, so later unforced calls return early even when
            // there is no end callback.
            status = Status.End;

            if (this.onBattleEnd == null)
            {
                return;
            }

            //シンクロナイズバトルで無くタイプが降伏だったら負け
            if(!DataModel.BattleCondition.IsSync && isGiveup)
            {
                // Outside sync battles a give-up forces the shared win-lose result to Lose, while
                // the PreEndParam below still carries the finishType passed in.
                BattleWinLoseConditionModel.FinishType = BattleFinishType.Lose;
            }

            this.onBattleEnd(new PreEndParam(finishType, isTimeup, isGiveup, isConnectionError, lastCondition));
        }
        
        /// <summary>
        /// 防衛基地の位置を、設定に応じて、ランダムに計算する
        /// </summary>
        /// <param name="aGroupId"></param>
        /// <returns></returns>
        private UnityEngine.Vector3 GetPositionFromDataModel(int aGroupId)
        {
            // Group id 0 reads the PlayerBase placement list, and every other id reads the
            // EnemyBase list.
            System.Collections.Generic.List<Battle.BattleMapObjectPlacement> mapObjectPlacementDataList;

            int selectedIndex = int.MinValue;

            //リストから取得する
            if (aGroupId == 0)
            {
                mapObjectPlacementDataList = Battle.BattleMapObjectPlacement.GetList(Battle.BattleMapObjectPlacement.MapObjectType.PlayerBase);
                selectedIndex = this.playerGarrisonSelectIndex;
            }
            else
            {
                mapObjectPlacementDataList = Battle.BattleMapObjectPlacement.GetList(Battle.BattleMapObjectPlacement.MapObjectType.EnemyBase);
                selectedIndex = this.enemyGarrisonSelectIndex;
            }

            if (mapObjectPlacementDataList != null)
            {
                //インデックスがなければ選ぶ
                if (aGroupId == 0)
                {
                    // An index below zero means none was drawn yet; once drawn it is kept, so
                    // later calls for the same side, such as the camera move in Initialize, return
                    // the same position.
                    if (this.playerGarrisonSelectIndex < 0)
                    {
                        this.playerGarrisonSelectIndex = BattleRandom.Range(0, mapObjectPlacementDataList.Count);
                        selectedIndex = this.playerGarrisonSelectIndex;
                    }
                }
                else
                {
                    if (this.enemyGarrisonSelectIndex < 0)
                    {
                        this.enemyGarrisonSelectIndex = BattleRandom.Range(0, mapObjectPlacementDataList.Count);
                        selectedIndex = this.enemyGarrisonSelectIndex;
                    }
                }

                //選ばれたインデックスのデータを取り出して
                Battle.BattleMapObjectPlacement moplacement = mapObjectPlacementDataList[selectedIndex];

                //位置を返す。
                return moplacement.Position;
            }

            // A missing placement list yields the world origin and leaves the stored index
            // unchanged.
            return UnityEngine.Vector3.zero;
        }

        /// <summary>
        /// 防衛基地を建設する。
        /// </summary>
        /// <param name="aGroupId"></param>
        private void CreateBase(int aGroupId)
        {
            // In a sync battle inside a Photon room, only the local player's base is built here,
            // and its new model key and position are also sent through the Photon command; no
            // command is issued for the other group.
            if (DataModel.BattleCondition.IsSync && PhotonNetwork.inRoom)
            {
                //自身の防衛基地配置リストの位置に建てる
                if (aGroupId == DataModel.BattleCondition.MyArmy.GroupID)
                {
                    string unitKey = BattleBasicModel.CreateModelKey(aGroupId);
                    UnityEngine.Vector3 position = this.GetPositionFromDataModel(aGroupId);

                    new Battle.BeginBuildCommand(aGroupId, Sisters.BattleBuildingType.garrison, position, true, unitKey);
                    Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateFirstBuilding(unitKey, Sisters.BattleBuildingType.garrison, position);
                }
            }
            else
            {
                // Outside a sync room, each group's base is built locally at its drawn position.
                new Battle.BeginBuildCommand(aGroupId, Sisters.BattleBuildingType.garrison, this.GetPositionFromDataModel(aGroupId), true);
            }

        }

        /// <summary>
        /// 部隊を作成する。
        /// </summary>
        private void CreateBattalions()
        {
            new BattleBattalionModel(DataModel.BattleCondition.MyArmy.GroupID, DataModel.BattleCondition.MyArmy);

            if (DataModel.BattleCondition.IsCampaignBattleType)
            {
                // Campaign-type battles also give the enemy battalion the reinforcement army.
                new BattleBattalionModel(DataModel.BattleCondition.EnemyArmy.GroupID, DataModel.BattleCondition.EnemyArmy, DataModel.BattleCondition.ReinforcementArmy);
            }
            else
            {
                new BattleBattalionModel(DataModel.BattleCondition.EnemyArmy.GroupID, DataModel.BattleCondition.EnemyArmy);
            }

            // Heroes are added only after both battalion models exist, since CreateHeros looks
            // each one up with BattleBattalionModel.Get.
            this.CreateHeros(DataModel.BattleCondition.MyArmy.GroupID);
            this.CreateHeros(DataModel.BattleCondition.EnemyArmy.GroupID);
        }

        /// <summary>
        /// 防衛基地を作成する。
        /// </summary>
        private void CreateBases()
        {
            this.CreateBase(DataModel.BattleCondition.MyArmy.GroupID);
            this.CreateBase(DataModel.BattleCondition.EnemyArmy.GroupID);
        }


        /// <summary>
        /// 解放されてしまったリソース基地（油田・水源）を作成する。
        /// </summary>
        private void CreateResourceLand()
        {
            BattleResourceLandModel.DeployRandom(true);
        }

        /// <summary>
        /// ヒーローを作成する。
        /// </summary>
        /// <param name="aGroupId"></param>
        private void CreateHeros(int aGroupId)
        {
            BattleBattalionModel battalion = BattleBattalionModel.Get(aGroupId);
            DataModel.ActiveArmy activeArmy = battalion.activeArmy;

            // Invalid slots are skipped, and AddHero receives the army slot index i, not a running
            // count of valid heroes.
            for (int i = 0; i < activeArmy.Length; ++i)
            {
                if (activeArmy[i].isValid == false)
                {
                    continue;
                }

                battalion.AddHero(i, aGroupId);
            }

            //援軍
            if (DataModel.BattleCondition.IsCampaignBattleType == true && this.IsPlayerGroup(aGroupId) == false)
            {
                // Reinforcements are added only for the non-player group of a campaign-type
                // battle, taken from the separate ReinforcementArmy list.
                activeArmy = DataModel.BattleCondition.ReinforcementArmy;
                for (int i = 0; i < activeArmy.Length; ++i)
                {
                    if (activeArmy[i].isValid == false)
                    {
                        continue;
                    }

                    battalion.AddReinforcementHero(i, aGroupId);
                }
            }
        }
    }
}
