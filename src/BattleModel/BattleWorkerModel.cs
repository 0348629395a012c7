/*
 * Runs a worker that walks from a home building to a construction site, starts construction, waits
 * for it to finish and walks back. The worker removes itself once it is home or dead. Step drives
 * a state machine over WorkerStatus, and after each state step it sends the worker home if the
 * site is missing or broken. SearchSpawnBuilding chooses home as the nearest completed frontline
 * base or the garrison, and the garrison's cached center is the fallback position. All workers
 * share a static list, and in sync battles SyncWorker applies a peer's state while SendBuild
 * reports construction starts.
 */
namespace BattleModel
{
    using System;
    using System.Collections.Generic;
    using DataModel;
    using UnityEngine;
    using UnityEngine.Profiling;

    /// <summary>
    /// 労働者クラス.
    /// </summary>
    /// 
    /// 労働者挙動：
    /// 兵営から移動 - 建設物へ移動 - 建設開始 - 建設物完成 - 兵営(拠点)に帰還 - 兵営(拠点)に帰還時点で消去.
    /// 建設物ダメージ時は建設物から兵営(拠点)へ帰還 - 兵営(拠点)に帰還時点で消去.
    public class BattleWorkerModel : BattleBasicModel
    {
        /// <summary>
        /// 目的地到着時点の距離.
        /// </summary>
        private const float moveEndDistance = 9f;

        /// <summary>
        /// 目的地到着時点の距離の二乗値.
        /// </summary>
        private const float moveEndDistanceSqrt = 81f;

        /// <summary>
        /// 部隊インスタンスリスト.
        /// </summary>
        private static List<BattleWorkerModel> workerModels = new List<BattleWorkerModel>();

        /// <summary>
        /// ユニット状態.
        /// </summary>
        private WorkerStatus status;
        
        /// <summary>
        /// バトルモデルのパラメータ.
        /// </summary>
        private BattleWorkerParameterModel workerParameterModel;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="aGroupId">部隊ID.</param>
        /// <param name="aBuildingModel">建築物.</param>
        /// <param name="modelKey">オブジェクトキー.</param>
        public BattleWorkerModel(int aGroupId, BattleBuildingModel aBuildingModel, string modelKey = null) : base(aGroupId, modelKey)
        {
            // BuildingModel must be set before SearchSpawnBuilding runs, because that search
            // measures distances from the site's center.
            this.BuildingModel = aBuildingModel;
            this.SpawnBuilding = this.SearchSpawnBuilding();
            // CalcWorkerSpawnPosition derives the start from the home's center and the site's
            // center. Without a home building, the worker starts at the garrison's cached center.
            this.Position = this.SpawnBuilding != null
                            ? this.CalcWorkerSpawnPosition(this.SpawnBuilding.CenterPosition, aBuildingModel.CenterPosition)
                            : BattleBattalionModel.Get(this.GroupId).CachedGarrisonCenterPosition;
            // The walk target is derived from the site's center and the start position, so it is
            // not the site's center itself.
            this.TargetPosition = this.CalcWorkerSpawnPosition(aBuildingModel.CenterPosition, this.Position);
            workerModels.Add(this);
            this.ParameterModel = new BattleWorkerParameterModel(aGroupId);
            this.workerParameterModel = this.ParameterModel as BattleWorkerParameterModel;
            // Move is the enum's default value, so this assignment changes nothing and raises no
            // event.
            this.Status = WorkerStatus.Move;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="aGroupId">部隊ID.</param>
        /// <param name="modelKey">オブジェクトキー.</param>
        public BattleWorkerModel(int aGroupId, string modelKey = null) : base(aGroupId, modelKey)
        {
            // This overload leaves BuildingModel and SpawnBuilding unset. Unless SyncWorker fills
            // them first, MoveTo turns the worker toward home on its first Step.
            workerModels.Add(this);
            this.ParameterModel = new BattleWorkerParameterModel(aGroupId);
            this.workerParameterModel = this.ParameterModel as BattleWorkerParameterModel;
            this.Status = WorkerStatus.Move;
        }

        /// <summary>
        /// ユニット状態更新通知.
        /// </summary>
        public event Action<BattleWorkerModel> OnWorkerStatusChanged;

        /// <summary>
        /// Gets 部隊インスタンスリスト.
        /// </summary>
        public static List<BattleWorkerModel> WorkerModels
        {
            get { return workerModels; }
        }
        
        /// <summary>
        /// Gets ユニット状態.
        /// </summary>
        public WorkerStatus Status
        {
            get
            {
                return this.status;
            }
            private set
            {
                // 差がない場合は通知処理しない.
                if (this.status == value) { return; }
                // The new value is stored before the event fires, so listeners read the updated
                // Status.
                this.status = value;

                if (this.OnWorkerStatusChanged != null)
                {
                    this.OnWorkerStatusChanged(this);
                }
            }
        }

        /// <summary>
        /// Gets バトルモデルのパラメータ名称(外見）.
        /// </summary>
        public override string ModelName
        {
            get
            {
                return this.workerParameterModel.ModelName;
            }
        }

        /// <summary>
        /// Gets or sets 帰還先の建設物.
        /// </summary>
        public BattleBuildingModel SpawnBuilding { get; set; }

        /// <summary>
        /// Gets 帰還先の座標.
        /// </summary>
        public UnityEngine.Vector3 SpawnBuildingPos { get; private set; }

        /// <summary>
        /// Gets 建築物.
        /// </summary>
        public BattleBuildingModel BuildingModel { get; private set; }

        /// <summary>
        /// データ初期化.
        /// </summary>
        public static void Initialize()
        {
            workerModels.Clear();
        }

        /// <summary>
        /// 移動ユニット判定.
        /// </summary>
        /// <returns>可否.</returns>
        public override bool IsMovableUnit() { return false; }

        /// <summary>
        /// 兵士ユニット判定.
        /// </summary>
        /// <returns>可否.</returns>
        public override bool IsMilitaryUnit() { return false; }

        /// <summary>
        /// 移動可能判定.
        /// 継続移動判定用なので攻撃範囲判定もここでする.
        /// </summary>
        /// <returns>可否.</returns>
        public override bool CanMove() { return true; }

        /// <summary>
        /// ダメージ.
        /// </summary>
        /// <param name="attacker">攻撃者.</param>
        /// <param name="damage">ダメージ値.</param>
        public override void Damaged(BattleBasicModel attacker, int damage)
        {
            // A dead worker ignores further damage, so its site is reported broken only once.
            if (this.ParameterModel.IsDead) { return; }
            this.workerParameterModel.Damaged(damage);
            base.Damaged(attacker, damage);
            if (this.ParameterModel.IsDead)
            {
                if (this.BuildingModel != null)
                {
                    // A killed worker reports its site broken through SendBreakage and then drops
                    // the reference.
                    this.BuildingModel.SendBreakage();
                    this.BuildingModel = null;
                }

                // Step removes the worker on its next update.
                this.Status = WorkerStatus.Dead;
            }
        }

        /// <summary>
        /// 建築完了判定.
        /// </summary>
        /// <returns>判定結果.</returns>
        public bool IsBuildCompelete()
        {
            return this.Status == WorkerStatus.Complete;
        }

        /// <summary>
        /// 即座に建設物に帰還させる.
        /// </summary>
        public bool ForceReturnHome()
        {
            // A worker that is already home cannot be redirected.
            if (this.Status == WorkerStatus.End) { return false; }

            this.SpawnBuilding = this.SearchSpawnBuilding();
            if (this.SpawnBuilding == null)
            {
                // With no home left, the worker ends where it stands and Step removes it.
                this.Status = WorkerStatus.End;
                return false;
            }

            // Only the target changes here; Status is left as it was.
            this.TargetPosition = this.CalcWorkerSpawnPosition(this.SpawnBuilding.CenterPosition, this.Position);
            return true;
        }

        /// <summary>
        /// スポーン可能な建築物検索.
        /// </summary>
        /// <returns>スポーン可能な建築物.</returns>
        public BattleBuildingModel SearchSpawnBuilding()
        {
            // The garrison is the first candidate, and a frontline base replaces it only if it is
            // strictly closer.
            BattleBuildingModel spawnBuilding = BattleGarrisonModel.Get(this.GroupId);

            List<BattleFrontlineBaseModel> frontLines = BattleFrontlineBaseModel.Frontlines;
            // With no garrison and no frontline bases, there is no home to return to.
            if (spawnBuilding == null && frontLines.Count == 0) { return null; }

            // Distances are measured from the site when there is one, otherwise from the worker
            // itself.
            Vector3 position = this.BuildingModel != null ? this.BuildingModel.CenterPosition : this.Position;
            // Starting at infinity lets any qualifying frontline win when there is no garrison. If
            // none qualifies, the result stays null.
            float distance = float.PositiveInfinity;
            if (spawnBuilding != null)
            {
                distance = (position - spawnBuilding.CenterPosition).sqrMagnitude;
            }

            for (int i = 0, iLen = frontLines.Count; i < iLen; i++)
            {
                BattleFrontlineBaseModel frontLine = frontLines[i];
                // Unfinished bases and bases of other groups are skipped.
                if (frontLine.Status != BattleBuildingModel.BuildingStatus.Completion) { continue; }
                if (!frontLine.IsSameGroup(this.GroupId)) { continue; }

                float tempDist = (position - frontLine.CenterPosition).sqrMagnitude;
                // Squared distances order the candidates the same way as real distances. Garrison
                // 400 against frontline 225 picks the frontline, and a tie keeps the earlier
                // choice.
                if (distance > tempDist)
                {
                    spawnBuilding = frontLine;
                    distance = tempDist;
                }
            }

            return spawnBuilding;
        }

        /// <summary>
        /// モデルデータ削除.
        /// </summary>
        protected override void RemoveModels()
        {
            base.RemoveModels();
            workerModels.Remove(this);
        }

        /// <summary>
        /// 常時更新処理.
        /// </summary>
        /// <param name="elapsedTime">経過秒数.</param>
        protected override void Step(float elapsedTime)
        {
            // BeginBuild, Complete and SyncBeginBuild each last a single update before moving on.
            switch (this.Status)
            {
                case WorkerStatus.Move:
                    this.MoveTo(elapsedTime, this.BuildingModel, WorkerStatus.BeginBuild);
                    break;
                case WorkerStatus.BeginBuild:
                    this.CreateBuilding();
                    this.Status = WorkerStatus.Build;
                    break;

                case WorkerStatus.SyncBeginBuild:
                    // Reached after SyncWorker found the site still at zero progress. The worker
                    // reports the construction start and goes straight to Build.
                    Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendBuild(this.BuildingModel.ModelKey);
                    this.Status = WorkerStatus.Build;
                    break;

                case WorkerStatus.Build:
                    // The worker stays in Build until the site reports completion.
                    if (this.BuildingModel != null && this.BuildingModel.IsCompletion())
                    {
                        this.Status = WorkerStatus.Complete;
                    }

                    break;
                case WorkerStatus.Complete:
                    this.ChangeStateReturn();
                    break;
                case WorkerStatus.Return:
                    this.MoveTo(elapsedTime, this.SpawnBuilding, WorkerStatus.End);
                    break;
                case WorkerStatus.End:
                    // Both end states remove the worker, so no return trip follows a death.
                    this.RemoveModels();
                    break;
                case WorkerStatus.Dead:
                    this.RemoveModels();
                    break;
            }

            // In any state except returning or finished, losing the site sends the worker home.
            // Dead is excluded, so a killed worker is only removed.
            if (this.Status != WorkerStatus.End && this.Status != WorkerStatus.Return && this.Status != WorkerStatus.Dead)
            {
                if (this.BuildingModel == null || this.BuildingModel.IsBreakeage())
                {
                    this.ChangeStateReturn();
                }
            }
        }

        /// <summary>
        /// 帰還状態への変更.
        /// </summary>
        private void ChangeStateReturn()
        {
            // 撤却後の再設定で撤却済みを設定することがあった為ガード.
            if (this.SpawnBuilding == null || this.SpawnBuilding.IsBreakeage())
            {
                this.SpawnBuilding = this.SearchSpawnBuilding();
            }

            // If no home remains, the worker still heads for the garrison's cached center, with
            // SpawnBuilding left null.
            this.SpawnBuildingPos = this.SpawnBuilding != null 
                                    ? this.SpawnBuilding.CenterPosition
                                    : BattleBattalionModel.Get(this.GroupId).CachedGarrisonCenterPosition;

            this.TargetPosition = this.SpawnBuildingPos;
            // MoveTo's arrival test in the Return state measures against SpawnBuildingPos.
            this.Status = WorkerStatus.Return;
        }
        
        /// <summary>
        /// 指定建物に向かう.
        /// </summary>
        /// <param name="elapsedTime">経過秒数.</param>
        /// <param name="targetModel">指定建物.</param>
        /// <param name="moveEndStatus">到着時の処理.</param>
        private void MoveTo(float elapsedTime, BattleBasicModel targetModel, WorkerStatus moveEndStatus)
        {
            BattleBuildingModel target = targetModel as BattleBuildingModel;
            // A missing or broken target turns an outbound worker around and finds a new home for
            // a returning one.
            if (target == null || target.IsBreakeage())
            {
                if (Status == WorkerStatus.Move)
                {
                    this.ChangeStateReturn();
                    return;
                }
                else if (Status == WorkerStatus.Return)
                {
                    this.ForceReturnHome();
                    return;
                }
            }

            // The base-class move receives the squared constant as its stop threshold.
            this.MoveTo(elapsedTime, this.workerParameterModel.MoveSpeed, targetModel.CenterPosition, moveEndDistanceSqrt);
            if (moveEndStatus == WorkerStatus.End)
            {
                // On the way home, arrival is tested against the stored SpawnBuildingPos with this
                // fixed squared-distance threshold, not against the home model.
                float arriveDistance = 3200.0518f;
                if (Vector3.SqrMagnitude(this.SpawnBuildingPos - this.CenterPosition) <= arriveDistance)
                {
                    this.Status = moveEndStatus;
                }
            }
            else if (targetModel.CheckDistance(this.ModelKey, moveEndDistance))
            {
                this.Status = moveEndStatus;
            }
        }

        /// <summary>
        /// 建築物の建設.
        /// </summary>
        private void CreateBuilding()
        {
            if (this.BuildingModel == null || this.BuildingModel.IsBreakeage())
            {
                this.Status = WorkerStatus.Return;
                return;
            }

            // In sync battles only the player's own worker sends the build command, and an enemy
            // worker sends nothing here. In other battles a BuildCommand is issued instead.
            if (BattleCondition.IsSync)
            {
                /// シンクロの場合ユーザーの場合はシンクロコマンドを送信.
                if (this.IsPlayerGroup())
                {
                    Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendBuild(this.BuildingModel.ModelKey);
                }
            }
            else
            {
                new Battle.BuildCommand(this.BuildingModel.ModelKey);
            }
        }

        /// <summary>
        /// 同期用のステータスセット用メソッド.
        /// </summary>
        public void SyncStatusEnd()
        {
            // Setting End lets the next Step remove the worker.
            this.Status = BattleWorkerModel.WorkerStatus.End;
        }
        
        /// <summary>
        /// 再生産の用意.
        /// モデルデータ削除してOnDestroyでCommandで新しいObjectを生成させる.
        /// </summary>
        public void ResetForRecreate()
        {
            this.RemoveModels();
        }

        /// <summary>
        /// 同期用に労働者のパラメータ取得.
        /// </summary>
        /// <returns>同期用労働者のパラメータ.</returns>
        public Battle.SyncBattle.SyncWorkerParam GetSyncWorker()
        {
            return new Battle.SyncBattle.SyncWorkerParam(this.GroupId, this.ModelKey, (int)this.Status, this.SpawnBuilding.ModelKey, this.BuildingModel.ModelKey, this.Position, this.ViewID);
        }

        /// <summary>
        /// 同期用に労働者のパラメータのセット.
        /// </summary>
        /// <param name="param">同期用バトルモデルの労働者のパラメータ.</param>
        public void SyncWorker(Battle.SyncBattle.SyncWorkerParam param)
        {
            // Status is set through the setter, so OnWorkerStatusChanged fires if the value
            // differs.
            this.Status = param.Status;
            // Anything that is not a BattleBuildingModel becomes null through the as cast.
            this.SpawnBuilding = Get(param.BuildingModelKey) as BattleBuildingModel;
            this.BuildingModel = Get(param.TargetBuildingModelKey) as BattleBuildingModel;
            this.Position = param.Position;
            this.ViewID = param.ViewID;

            // 建設前の場合は生成位置からずれている場合補正
            if (this.Status == WorkerStatus.Move && this.BuildingModel != null)
            {
                // An outbound worker keeps its synced position and only has its walk target
                // recomputed toward the site.
                this.TargetPosition = this.CalcWorkerSpawnPosition(this.BuildingModel.CenterPosition, this.Position);
            }
            else
            {
                // Every other state runs one zero-time Step at once. End and Dead workers are
                // removed, and Complete workers turn for home immediately.
                this.Step(0f);
            }

            // 生成待ちの場合に生成が始まったかどうかはビルドの進捗で判断している
            if (this.Status == WorkerStatus.Build && this.BuildingModel != null && this.BuildingModel.BuildProgress == 0f && this.BuildingModel.IsConstruction())
            {
                // A Build worker whose site is still under construction at zero progress has not
                // started it yet. It moves to SyncBeginBuild so that the next Step sends the
                // build.
                this.Status = WorkerStatus.SyncBeginBuild;
            }
        }
        
        /// <summary>
        /// ステータス.
        /// </summary>
        public enum WorkerStatus
        {
            /// <summary>
            /// 移動中.
            /// </summary>
            Move,

            /// <summary>
            /// 建設物建設開始.
            /// </summary>
            BeginBuild,

            /// <summary>
            /// 建設物建設中.
            /// </summary>
            Build,

            /// <summary>
            /// 建設物完成.
            /// </summary>
            Complete,

            /// <summary>
            /// 労働者死亡.
            /// </summary>
            Dead,

            /// <summary>
            /// 帰投中.
            /// </summary>
            Return,

            /// <summary>
            /// 帰投完了.
            /// </summary>
            End,

            /// <summary>
            /// 建築開始.
            /// 同期バトル用のステータス
            /// </summary>
            SyncBeginBuild,

            /// <summary>
            /// ステータス数.
            /// </summary>
            Max,
        }
    }
}
