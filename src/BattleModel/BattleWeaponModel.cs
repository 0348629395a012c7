/*
 * Tracks each transport or siege weapon a battalion fields, from queued production to destruction,
 * in a static list shared by all instances. Construction registers the weapon, builds its
 * parameters from the slot and charges its production cost. Sortie then starts a countdown that
 * Step decreases each frame. Status is not stored; it is derived from death, cancellation, the
 * countdown and the sortie flag. Step compares it with last frame's value to raise
 * OnWeaponStatusChanged, write sortie logs and remove cancelled or destroyed weapons.
 * GetSyncWeapon and SyncWeapon copy timer, HP and position between peers in sync battles.
 */
namespace BattleModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Battle;
    using DataModel;
    using Sisters;
    using Battle.Log;

    /// <summary>
    /// バトルモデル運搬用兵器クラス.
    /// </summary>
    public class BattleWeaponModel : BattleMilitaryModel
    {
        /// <summary>
        /// バトルモデル攻城兵器インスタンスリスト.
        /// </summary>
        private static List<BattleWeaponModel> weaponModels = new List<BattleWeaponModel>();

        /// <summary>
        /// 有効スロット番号.
        /// </summary>
        private int validSlotIndex;

        /// <summary>
        /// 出撃待機時間.
        /// </summary>
        private float sortieTimeLimit;

        /// <summary>
        /// 出撃待機残り時間.
        /// </summary>
        private float sortieTimeLimitCounter;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="aGroupId">部隊ID.</param>
        /// <param name="aValidSlotIndex">有効スロット番号.</param>
        /// <param name="modelKey">オブジェクトキー.</param>
        public BattleWeaponModel(int aGroupId, int aValidSlotIndex, string modelKey = null) : base(aGroupId, modelKey)
        {
            this.validSlotIndex = aValidSlotIndex;
            // Initialize empties this shared list and RemoveModels drops a single entry. The
            // WeaponModels getter hands out this same list, not a copy.
            weaponModels.Add(this);
            this.WeaponParam = new BattleWeaponParameterModel(aGroupId, aValidSlotIndex, this.ModelKey);
            this.ParameterModel = this.WeaponParam;
            // Resources are charged as soon as the weapon object is created, before any sortie
            // countdown starts.
            this.ConsumeResources(this.WeaponParam.ProductionCost);
        }

        /// <summary>
        /// 出撃待機ステータス変化イベント.
        /// </summary>
        public event Action<BattleWeaponModel> OnWeaponStatusChanged;

        /// <summary>
        /// Gets バトルモデル攻城兵器インスタンスリスト.
        /// </summary>
        public static List<BattleWeaponModel> WeaponModels { get { return weaponModels; } }

        /// <summary>
        /// Gets 前フレームのステータス.
        /// </summary>
        public WeaponStatus BeforeStatus { get; private set; }

        /// <summary>
        /// Gets バトルモデルのパラメータ名称(外見）.
        /// </summary>
        public override string ModelName
        {
            get
            {
                return this.WeaponParam.ModelName;
            }
        }

        /// <summary>
        /// Gets 有効スロット番号.
        /// </summary>
        public int ValidSlotIndex
        {
            get
            {
                return this.validSlotIndex;
            }
        }

        /// <summary>
        /// Gets 兵器カテゴリ.
        /// </summary>
        public WeaponSiegeCategory WeaponSiegeCategory
        {
            get
            {
                return this.WeaponParam.WeaponCategory;
            }
        }

        /// <summary>
        /// Gets 兵器タイプ.
        /// </summary>
        public WeaponSiegeType WeaponSiegeType
        {
            get
            {
                return this.WeaponParam.WeaponType;
            }
        }

        /// <summary>
        /// Gets 出撃待機残り時間.
        /// </summary>
        public override float SortieRemainingTime
        {
            // Clamped at zero because the counter can drop below zero by part of a frame.
            get { return System.Math.Max(0f, this.sortieTimeLimitCounter); }
        }

        /// <summary>
        /// Gets 出撃待機進捗.
        /// </summary>
        public override float SortieProgress
        {
            // Example: a 10-second limit with 3 seconds left gives 0.7. Once the counter reaches
            // zero or below, progress reads 0, not 1.
            get { return this.sortieTimeLimitCounter > 0f ? 1f - this.sortieTimeLimitCounter / this.sortieTimeLimit : 0f; }
        }

        /// <summary>
        /// Gets ユニット状態.
        /// </summary>
        public WeaponStatus Status
        {
            get
            {
                // The order of checks matters: death outranks cancellation, which outranks
                // preparation, so a destroyed weapon reads Dead even if it was also cancelled.
                if (this.ParameterModel.IsDead)
                {
                    return WeaponStatus.Dead;
                }
                else if (this.isSortieCancel)
                {
                    return WeaponStatus.SortieCancel;
                }
                else if (this.sortieTimeLimitCounter > 0f || !this.isSortie)
                {
                    return WeaponStatus.Preparing;
                }
                else
                {
                    return WeaponStatus.Sortying;
                }
            }
        }

        /// <summary>
        /// Gets バトルモデルのパラメータ.
        /// </summary>
        public BattleWeaponParameterModel WeaponParam { get; private set; }
        
        /// <summary>
        /// データ初期化.
        /// </summary>
        public static void Initialize()
        {
            weaponModels.Clear();
        }
  
        /// <summary>
        /// 指定した部隊IDの配列をリストアップ.
        /// </summary>
        /// <param name="groupId">指定部隊ID.</param>
        /// <returns>指定した部隊IDの配列リスト.</returns>
        public static List<BattleWeaponModel> GetWeapons(int groupId)
        {
            // Each call returns a new list holding only the given group's weapons; an unknown
            // group gives an empty list.
            return weaponModels.FindAll((BattleWeaponModel w) => { return w.GroupId == groupId; });
        }

        /// <summary>
        /// 出撃待機開始.
        /// </summary>
        public void Sortie()
        {
            // Starts the countdown from the production time. Unlike the overload below, it does
            // not complete at once when that time is zero.
            this.sortieTimeLimitCounter = this.sortieTimeLimit = (float)this.WeaponParam.ProductionTime;
        }

        /// <summary>
        /// 出撃待機開始.
        /// </summary>
        /// <param name="sortieTime">出撃生成時間</param>
        public void Sortie(float sortieTime)
        {
            this.sortieTimeLimitCounter = this.sortieTimeLimit = sortieTime;
            // A zero or negative time completes the sortie at once instead of waiting for Step to
            // count down.
            if (this.sortieTimeLimitCounter <= 0f) { this.SortieComplete(); }
        }
        
        /// <summary>
        /// 出撃完了.
        /// </summary>
        public override void SortieComplete()
        {
            base.SortieComplete();
            // The counter is forced to zero, so SortieRemainingTime and SortieProgress read
            // finished even when completion came early.
            this.sortieTimeLimitCounter = 0f;

            // ミッション進捗送信
            this.SendCreateEvent();
            // The build sound plays for the player's own weapons and for enemy weapons the player
            // can see.
            if (this.IsPlayerGroup() || this.IsWithinEyesight(BattleCondition.MyArmy.GroupID))
            {
                BattleSound.PlaySE("Play_SE_BATTLE_RAM_BUILT", null);
            }
        }

        /// <summary>
        /// 生成待ち判定.
        /// </summary>
        /// <returns>待ちフラグ.</returns>
        public bool IsPreparing()
        {
            return this.Status == WeaponStatus.Preparing;
        }
        
        /// <summary>
        /// 稼働状態判定.
        /// </summary>
        /// <returns></returns>
        public override bool IsSortying()
        {
            return this.Status == WeaponStatus.Sortying;
        }

        /// <summary>
        /// 攻撃可能判定.
        /// </summary>
        /// <returns>可否.</returns>
        public override bool CanAttack()
        {
            // Attacks require the Sortying state. CanMove has no such check because UpdatePosition
            // already returns unless the weapon is Sortying.
            if (this.Status != WeaponStatus.Sortying) { return false; }

            return this.IsReadyToAttack();
        }

        /// <summary>
        /// 移動可能判定.
        /// 継続移動判定用なので攻撃範囲判定もここでする.
        /// </summary>
        /// <returns>可否.</returns>
        public override bool CanMove()
        {
            return this.IsReadyToAttack();
        }

        /// <summary>
        /// ダメージ.
        /// </summary>
        /// <param name="attacker">攻撃者.</param>
        /// <param name="damage">ダメージ値.</param>
        public override void Damaged(BattleBasicModel attacker, int damage)
        {
            // A dead weapon ignores further hits, so the destruction log and the objective update
            // happen once.
            if (this.ParameterModel.IsDead) { return; }
            this.WeaponParam.Damaged(damage);
            base.Damaged(attacker, damage);
            if (this.ParameterModel.IsDead)
            {
                this.SendBattleLog(BattleLogModel.LogType.WeaponDestroy);
                // Only a kill by a player-group attacker counts toward the objective; a null
                // attacker is skipped.
                if (attacker != null && attacker.IsPlayerGroup())
                {
                    this.UpdateObjective(ObjectiveGroup.battle_siege_weapon_destroy);
                }
            }
        }
        
        /// <summary>
        /// 攻撃対象可否判定.
        /// </summary>
        /// <param name="target">攻撃対象.</param>
        /// <returns>判定.</returns>
        public override bool IsAttackTarget(BattleBasicModel target) { return true; }
        /// <summary>
        /// 移動ユニット判定.
        /// </summary>
        /// <returns>可否.</returns>
        public override bool IsMovableUnit() { return true; }
        
        /// <summary>
        /// 常時更新処理.
        /// </summary>
        /// <param name="elapsedTime">経過秒数.</param>
        protected override void Step(float elapsedTime)
        {
            base.Step(elapsedTime);

            // If isSortie is already set, the counter crossing zero here makes the weapon
            // Sortying, so UpdatePosition can move it in the same frame.
            this.UpdatePrepareTime(elapsedTime);
            this.UpdatePosition(elapsedTime);
            // BeforeStatus holds last frame's derived status. Comparing the two is what turns the
            // computed Status into change events.
            if (this.Status != this.BeforeStatus)
            {
                // ユニット状態更新通知
                if (this.OnWeaponStatusChanged != null)
                {
                    this.OnWeaponStatusChanged(this);
                }

                // Sortie logs are written only for a direct Preparing-to-Sortying change between
                // two frames.
                if (this.BeforeStatus == WeaponStatus.Preparing && this.Status == WeaponStatus.Sortying)
                {
                    // 攻城兵器・量産兵器・出撃ログ
                    this.SendBattleLog(BattleLogModel.LogType.WeaponSortie);
                    Battle.Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.WeaponSortie
                                                   , BattleTimer.elapsedTime
                                                   , this.GroupId
                                                   , this.validSlotIndex
                                                   , this.WeaponParam.ProductionCost);
                }
                
                this.BeforeStatus = this.Status;
                if (this.Status == WeaponStatus.SortieCancel)
                {
                    // A cancelled weapon is removed on the first frame the cancellation is seen.
                    RemoveModels();
                }
            }

            //破壊されたら削除
            if (this.Status == WeaponStatus.Dead)
            {
                // This check sits outside the change block, so a Dead weapon is removed even when
                // its status did not change this frame, as after SyncWeapon sets BeforeStatus to
                // Dead.
                RemoveModels();
            }
        }

        /// <summary>
        /// モデルデータ削除.
        /// </summary>
        protected override void RemoveModels()
        {
            base.RemoveModels();
            weaponModels.Remove(this);
        }

        /// <summary>
        /// キャンペーン目標タイプ判定.
        /// </summary>
        /// <param name="weaponCategory">攻城兵器カテゴリ.</param>
        /// <returns>キャンペーン目標タイプ.</returns>
        private CampaignTargetType ConvertCampaignTargetType(WeaponSiegeCategory weaponCategory)
        {
            // Only player-group weapons in these four categories map to a campaign target.
            switch(weaponCategory)
            {
                case WeaponSiegeCategory.cannon:
                    if (this.IsPlayerGroup()) { return CampaignTargetType.player_cannon; }
                    break;

                case WeaponSiegeCategory.mangonel:
                    if (this.IsPlayerGroup()) { return CampaignTargetType.player_mangonel; }
                    break;

                case WeaponSiegeCategory.scorpion:
                    if (this.IsPlayerGroup()) { return CampaignTargetType.player_scorpion; }
                    break;

                case WeaponSiegeCategory.ram:
                    if (this.IsPlayerGroup()) { return CampaignTargetType.player_ram; }
                    break;
            }

            // Enemy weapons and any other category fall through to -1 cast to CampaignTargetType,
            // which matches none of the player cases above.
            return (CampaignTargetType)(-1);
        }
        

        /// <summary>
        /// ミッション進捗送信(生産).
        /// </summary>
        private void SendCreateEvent()
        {
            var campaignTargetType = this.ConvertCampaignTargetType(this.WeaponSiegeCategory);
            // The event is sent even when the converted type is the -1 value.
            BattleWinLoseConditionModel.SendEvent(campaignTargetType, CampaignActionType.create, 0, this, null);
        }

        /// <summary>
        /// 出撃待機更新処理.
        /// </summary>
        /// <param name="elapsedTime">経過秒数.</param>
        private void UpdatePrepareTime(float elapsedTime)
        {
            // Only Preparing weapons count down, including a weapon whose counter is spent but
            // whose sortie flag is still false.
            if (this.Status != WeaponStatus.Preparing) { return; }

            if (this.sortieTimeLimitCounter > 0f)
            {
                this.sortieTimeLimitCounter -= elapsedTime;
                // Completion is requested once, on the frame the counter crosses zero, because the
                // outer check stops further decrements after that.
                if (this.sortieTimeLimitCounter <= 0f)
                {
                    if (BattleCondition.IsSync)
                    {
                        this.SendSyncSortieCompleteCommand();
                    }
                    else
                    {
                        new ModelCompleteCommand(this);
                    }
                }
            }

            // While the cancel flag is set, the sync completion command is sent again on every
            // Preparing frame.
            if (BattleCondition.IsSync && this.IsCancelSortieCompleteSyncCommand)
            {
                this.SendSyncSortieCompleteCommand();
            }
        }

        /// <summary>
        /// 移動処理.
        /// </summary>
        /// <param name="elapsedTime">経過秒数.</param>
        private void UpdatePosition(float elapsedTime)
        {
            if (this.Status != WeaponStatus.Sortying) { return; }
            
            // 移動出来ない場合は戻る
            if (!this.CanMove())
            {
                // 敵でアタック中は補正する
                if (BattleCondition.IsSync && this.IsEnemyGroup() && this.IsAttacking)
                {
                    // In sync battles an attacking enemy weapon is snapped to its target position,
                    // because while CanMove is false it would not move at all.
                    this.Position = this.TargetPosition;
                }

                return;
            }

            UnityEngine.Vector3 moveVec = this.TargetPosition - this.Position;
            float distance = UnityEngine.Vector3.Magnitude(moveVec);

            // A distance of 1 unit or less counts as arrived, and no step is taken.
            if (distance > 1f)
            {
                float moveDistance = (float)this.WeaponParam.MoveSpeed * elapsedTime;
                // Example: speed 20 over 0.1 seconds gives 2 units. With 1.5 units left the step
                // is clamped to 1.5, so the weapon lands on the target instead of overshooting.
                moveDistance = UnityEngine.Mathf.Clamp(moveDistance, 0f, distance);
                UnityEngine.Vector3 position = moveDistance * Utility.NormalizeVec3(moveVec, distance);
                this.Position += position;
            }
        }
        
        /// <summary>
        /// 再生産の用意.
        /// </summary>
        public void ResetForRecreate()
        {
            // Recreation only removes this model; nothing here builds the replacement.
            this.RemoveModels();
        }

        /// <summary>
        /// 同期用バトルモデルの兵器ステータス取得.
        /// </summary>
        /// <returns>同期用バトルモデルの兵器ステータス.</returns>
        public Battle.SyncBattle.SyncWeaponParam GetSyncWeapon()
        {
            // This runs first, so a player weapon that is still Preparing after its countdown has
            // ended has its completion command cancelled before its state is sent.
            this.UpdateCancelCompleteCommand();
            // HP is sent as 0 when there is no parameter model.
            return new Battle.SyncBattle.SyncWeaponParam(this.GroupId
                                                , this.ModelKey
                                                , this.validSlotIndex
                                                , this.sortieTimeLimitCounter
                                                , this.ParameterModel == null ? 0 : this.ParameterModel.HP
                                                , this.LastAttackElapsedTime
                                                , this.Position
                                                , this.TargetPosition
                                                , this.isSortie
                                                , this.ViewID);
        }

        /// <summary>
        /// 同期用バトルモデルの兵器ステータスのセット.
        /// </summary>
        /// <param name="param">同期用バトルモデルの兵器ステータス</param>
        public void SyncWeapon(Battle.SyncBattle.SyncWeaponParam param)
        {
            // The peer's counter is copied directly, so Status is recomputed from the received
            // values on its next read.
            this.sortieTimeLimitCounter = param.SortieTimeLimitCounter;
            if (this.ParameterModel != null)
            {
                this.ParameterModel.SyncBasicParam(param.HP);
            }

            this.LastAttackElapsedTime = param.LastAttackElapsedTime;
            this.Position = param.Position;
            this.TargetPosition = param.TargetPosition;
            this.isSortie = param.IsSortie;
            this.ViewID = param.ViewID;
            // Dead differs from every other status, so the next Step sees a change and raises
            // OnWeaponStatusChanged. It also means a Preparing-to-Sortying change is not logged on
            // that frame.
            this.BeforeStatus = WeaponStatus.Dead;//生成演出が未実装なので、生成演出用に状態変化時の演出を通すため
            this.UpdateCancelCompleteCommand();
        }

        private void UpdateCancelCompleteCommand()
        {
            // This applies only to the player's own weapon that is still Preparing with its
            // counter at zero or below.
            if (IsPlayerGroup() && Status == WeaponStatus.Preparing && sortieTimeLimitCounter <= 0f)
            {
                this.CancelCompleteCommand();
            }
        }

        /// <summary>
        /// ステータス.
        /// </summary>
        public enum WeaponStatus
        {
            /// <summary>
            /// 出撃待機.
            /// </summary>
            Preparing,

            /// <summary>
            /// 稼働中.
            /// </summary>
            Sortying,

            /// <summary>
            /// 破壊済.
            /// </summary>
            Dead,
            
            /// <summary>
            /// 出撃待機キャンセル.
            /// </summary>
            SortieCancel
        }
    }
}
