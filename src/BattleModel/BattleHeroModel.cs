/*
 * Models one hero squad on the battlefield from summoning through combat, death and respawn. Its
 * status is never stored: it is worked out on each read from the dead flag, the cancel and waiting
 * flags, and the sortie countdown. Prepare starts the countdown and may spend resources. Each Step
 * then runs UpdateStatus for timers, buffs and skill readiness, and UpdatePosition for movement.
 * It then compares Status with BeforeStatus to fire passive skills, logs and OnHeroStatusChanged.
 * Damaged passes damage to the hero parameter model and, on death, sends a dead command, starts
 * the respawn timer and resets the model.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Battle.Log;
using UnityEngine;
using Battle;
using static MiroNia.Common.Logger;
using Battle.SyncBattle;
using static Battle.Hero;
using DataModel;

namespace BattleModel
{
    /// <summary>
    /// 戦場の英雄モデルクラス
    /// </summary>
    public class BattleHeroModel : BattleMilitaryModel
    {
        /// <summary>
        /// 英雄の状態
        /// </summary>
        public enum HeroStatus
        {
            Waiting,    // 召喚完了後。SortieProgress0以下の状態。
            Preparing,  // 召喚中。SortieProgress0以上の状態。
            Sortying,   // 徴兵完了。
            Dead,       // 部隊全滅後。
            SortieCancel    // 召喚キャンセル中。
        }

        /// <summary>
        /// Shared by every hero of the battle: each constructor appends itself and only Initialize
        /// empties it, so heroes from a previous battle stay listed until Initialize runs.
        /// </summary>
        private static List<BattleHeroModel> heroModels = new List<BattleHeroModel>();
        /// <summary>
        /// Full sortie duration, kept so SortieProgress can divide the remaining counter by it;
        /// sortieTimeLimitCounter below counts down from this value in UpdateStatus.
        /// </summary>
        private float sortieTimeLimit;
        private float sortieTimeLimitCounter;
        /// <summary>
        /// Seconds left until respawn while dead; set by SetReSortieTime, reduced each tick in
        /// UpdateStatus and exchanged with other clients in GetSyncHero and SyncHero.
        /// </summary>
        private float respawnTimeLimitCounter;
        /// <summary>
        /// Guards onSkillAvailable so it fires once when the skill becomes usable; UseSkill clears
        /// it, which re-arms the notification for the next time the skill is ready.
        /// </summary>
        private bool isAvailableSkill;
        private BattleHeroParameterModel heroParameterModel;
        private float lastAttackTime;
        private float poisonTimeLimitCounter = 1.0f;
        /// <summary>
        /// Starts true, so a new hero reports Waiting until Prepare clears it; respawn and the end
        /// of a sortie cancel both set it again.
        /// </summary>
        private bool isWaiting = true;
        /// <summary>
        /// onUseSkillEnd and onSkillAvailable each hold one handler that SetSkillHandler replaces.
        /// The buff and skill delegates below are multicast and are combined with += and -=.
        /// </summary>
        private Action onUseSkillEnd;
        private Action onSkillAvailable;
        private Action<Buff> onBuffAdd;
        private Action<Buff> onBuffRemove;
        private Action<AddEffectSkill> onSkillAdd;
        private Action<AddEffectSkill> onSkillRemove;
        public event Action<BattleHeroModel> OnHeroStatusChanged;
        /// <summary>
        /// Static, so one callback serves all heroes; Step passes it the HeroId when a player hero
        /// goes from Preparing to Sortying.
        /// </summary>
        private static Action<int> OnHeroSortied;
        /// <summary>
        /// Pending scout effect, null when none is waiting to be applied.
        /// </summary>
        private ScoutInfo? scoutInfo;

        /// <summary>
        /// 召喚コルーチン
        /// </summary>
        public System.Collections.IEnumerator CreateHeroOrder;

        /// <summary>
        /// 戦闘状態
        /// </summary>
        public HeroStatus Status
        {
            get
            {
                // Checks run in priority order: death beats a pending cancel, a cancel beats
                // waiting, and waiting beats the countdown. A hero whose countdown is still
                // positive or whose sortie flag is unset is Preparing, and only a hero that passes
                // every check is Sortying. Example: counter 0 but isSortie false still gives
                // Preparing.
                if (ParameterModel.IsDead)
                {
                    return HeroStatus.Dead;
                }

                if (isSortieCancel)
                {
                    return HeroStatus.SortieCancel;
                }
                if (isWaiting)
                {
                    return HeroStatus.Waiting;
                }
                if (sortieTimeLimitCounter > 0 || !isSortie)
                {
                    return HeroStatus.Preparing;
                }
                return HeroStatus.Sortying;
            }
        }

        /// <summary>
        /// 敵が逃走状態かどうかを調べる
        /// </summary>
        /// <value><c>true</c> if is escape; otherwise, <c>false</c>.</value>
        public bool IsEscape { get; private set; }

        /// <summary>
        /// 敵が混乱状態かどうかを調べる
        /// </summary>
        /// <value><c>true</c> if is confuse; otherwise, <c>false</c>.</value>
        public bool IsConfuse { get; private set; }

        /// <summary>
        /// 挑発中かどうか
        /// </summary>
        /// <value><c>true</c> if is provoked; otherwise, <c>false</c>.</value>
        public bool IsProvoked { get; private set; }

        /// <summary>
        /// 移動したフレームかどうか
        /// </summary>
        public bool IsMovedFrame { get; private set; }

        /// <summary>
        /// 状態異常かどうかを取得する
        /// </summary>
        /// <value><c>true</c> if is status ailment; otherwise, <c>false</c>.</value>
        public bool IsStatusAilment
        {
            get
            {
                // The three flags are recomputed from buffs in UpdateStatus, so this reflects the
                // last Step rather than buffs added since.
                return IsEscape || IsConfuse || IsProvoked;
            }
        }

        /// <summary>
        /// モデル名
        /// </summary>
        public override string ModelName
        {
            get
            {
                return heroParameterModel.ModelName;
            }
        }

        /// <summary>
        /// 召喚番号
        /// </summary>
        /// <value>The index.</value>
        public int Index { get; private set; }

        /// <summary>
        /// 援軍として出撃したかどうか
        /// </summary>
        /// <value><c>true</c> if is sortie as reinforcement; otherwise, <c>false</c>.</value>
        public bool IsReinforcement { get; private set; }

        /// <summary>
        /// 英雄ID
        /// </summary>
        public int HeroId
        {
            get { return heroParameterModel.HeroId; }
        }

        /// <summary>
        /// 召喚部隊の現在の兵士数
        /// </summary>
        public int SoldierNum
        {
            get { return heroParameterModel.SoldierNum; }
        }

        /// <summary>
        /// 召喚部隊の最大兵士数
        /// </summary>
        public int MaxSoldierNum
        {
            get { return heroParameterModel.MaxSoldierNum; }
        }

        /// <summary>
        /// 英雄モデルリスト(参照)
        /// </summary>
        public static List<BattleHeroModel> HeroModels
        {
            get { return heroModels; }
        }

		/// <summary>
		/// 兵種
		/// </summary>
		public Sisters.SoldierType SoldierType { get { return heroParameterModel.SoldierType; } }

        /// <summary>
        /// 部隊画像ID
        /// </summary>
        public int SoldierId { get { return heroParameterModel.SoldierId; } }
        
        /// <summary>
        /// 英雄スキルタイプ
        /// </summary>
        public Sisters.HeroSkillType SkillType { get { return heroParameterModel.SkillType; } } 
        
        /// <summary>
        /// 英雄スキル効果範囲タイプ
        /// </summary>
        public Sisters.SkillEffectType SkillEffectType { get { return heroParameterModel.SkillEffectType; } }

        /// <summary>
        /// 英雄画像名
        /// </summary>
        public string HeroGraphicName { get { return heroParameterModel.HeroGraphicName; } }

        /// <summary>
        /// 英雄アニメーションタイプ
        /// </summary>
        public string HeroAnimationType { get { return heroParameterModel.HeroAnimationType; } }

        /// <summary>
        /// スキル名
        /// </summary>
        public string SkillName { get { return heroParameterModel.SkillName; } }

        /// <summary>
        /// スキル説明文
        /// </summary>
        public string SkillDescription { get { return heroParameterModel.SkillDescription; } }
        
        /// <summary>
        /// スキル短文用説明文
        /// </summary>
        /// <value>The description of the skill short.</value>
        public string SkillShortDescription { get { return heroParameterModel.SkillShortDescription; } }
        
        /// <summary>
        /// 英雄の死亡ボイス
        /// </summary>
        public string DeadVoice { get { return heroParameterModel.DeadVoice; } }
        
        /// <summary>
        /// 自動討伐でのボイス
        /// </summary>
        /// <value>The AI select attack voice.</value>
        public string AISelectAttackVoice { get{ return heroParameterModel.AISelectAttackVoice; } }
        
        /// <summary>
        /// 自動防衛でボイス
        /// </summary>
        /// <value>The AI select defence voice.</value>
        public string AISelectDefenceVoice { get{ return heroParameterModel.AISelectDefenceVoice; } }
        
        /// <summary>
        /// 自動オフでボイス
        /// </summary>
        /// <value>The AI select off voice.</value>
        public string AISelectOffVoice { get{ return heroParameterModel.AISelectOffVoice; } }
        
        /// <summary>
        /// 自動探索でのボイス
        /// </summary>
        /// <value>The AI select search voice.</value>
        public string AISelectSearchVoice { get{ return heroParameterModel.AISelectSearchVoice; } }
        
        /// <summary>
        /// 英雄のスキル発動ボイス
        /// </summary>
        public string SkillVoice { get { return heroParameterModel.SkillVoice; } }

        /// <summary>
        /// 英雄のタップボイス
        /// </summary>
        public string TapVoice { get { return heroParameterModel.TapVoice; } }

        /// <summary>
        /// スキル画像名
        /// </summary>
        public string SkillGraphicName { get { return heroParameterModel.SkillGraphicName; } }
        
        /// <summary>
        /// Status seen at the end of the last transition handled in Step; Step compares it with
        /// Status to detect changes, and SyncHero forces it to Waiting.
        /// </summary>
        public HeroStatus BeforeStatus { get; private set; }

        /// <summary>
        /// 現在走行中かを判定する
        /// </summary>
        /// <value><c>true</c> if this instance is run motion; otherwise, <c>false</c>.</value>
        public bool IsRunMotion
        {
            get
            {
                return motionState == MotionState.Run;
            }
        }

        /// <summary>
        /// 最前線にいなければスキルが効かないか
        /// </summary>
        /// <returns><c>true</c>, if skill only effected sortie B.r. was ised, <c>false</c> otherwise.</returns>
        public bool IsSkillOnlyEffectedSortieBR
        {
            get
            {
                return heroParameterModel.IsSkillOnlyEffectedSortieBR;
            }
        }

        /// <summary>
        /// パラメータクラスの取得
        /// </summary>
        /// <value>The hero parameter model.</value>
        public BattleHeroParameterModel HeroParam { get { return heroParameterModel; } }

        /// <summary>
        /// 攻撃回数ログの記録キー
        /// </summary>
        /// <value>The pool key.</value>
        public string PoolKey { get; private set; }
        
        /// <summary>
        /// SoldierのUpdateを呼び出すかどうかの判定
        /// </summary>
        public bool IsNoSoldierUpdate
        {
            get
            {
                // Soldier updates are skipped before Prepare and while a cancel is pending, which
                // lasts until Step turns SortieCancel back into Waiting.
                return Status == HeroStatus.Waiting || Status == HeroStatus.SortieCancel;
            }
        }

        /// <summary>
        /// クエスト開始時
        /// ユニットを出した場合のユニットのAI状態を持つプロパティ
        /// </summary>
        /// <value>Hero AIGroup ID</value>
        public HeroAIGroupID FirstHeroAIGroupID { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="aIndex">召喚番号</param>
        /// <param name="aGroupId">所属先の部隊のID</param>
        /// <param name="aReinforcementFlag">援軍として出撃したかどうか</param>
        /// <param name="modelKey">sortie with modelKey</param>
        public BattleHeroModel(int aIndex, int aGroupId, bool aReinforcementFlag = false, string modelKey = null)
            : base(aGroupId, modelKey)
        {
            this.Index = aIndex;
            this.IsReinforcement = aReinforcementFlag;
            heroParameterModel = new BattleHeroParameterModel(aGroupId, aIndex, ModelKey, aReinforcementFlag);
            // The same object is exposed as the base ParameterModel and as heroParameterModel, so
            // HP and death read by the base class are the hero's own.
            ParameterModel = heroParameterModel;
            // ハンドラ追加
            heroParameterModel.OnBuffAdd = OnBuffAdd;
            heroParameterModel.OnBuffRemove = OnBuffRemove;
            heroParameterModel.OnSkillAdd = OnSkillAdd;
            heroParameterModel.OnSkillRemove = OnSkillRemove;
            // When IsSkillEffectedSortieBR is set, the skill is used here at construction with no
            // end handler and no targets; Step checks the same flag so the passive use on sortie
            // does not repeat it.
            if (heroParameterModel.IsSkillEffectedSortieBR) heroParameterModel.UseSkill(null, null);

            // 英雄モデルリストへの登録
            heroModels.Add(this);

            StringBuilder sb = new StringBuilder();
            // Non-sync enemy heroes get a fresh GUID prefix plus ModelKey, so each instance gets a
            // distinct key; other heroes use a group prefix. Example: a player hero with GroupId
            // and aGroupId 2, index 3, not a reinforcement, HeroId 101 gives hero_2_3_0_101_2.
            if (!DataModel.BattleCondition.IsSync && IsEnemyGroup())
            {
                sb.Append(Guid.NewGuid()).Append("_").Append(ModelKey).Append("_");
            }
            else
            {
                sb.Append(string.Format("hero_{0}", GroupId)).Append("_");
            }
            sb.Append(aIndex).Append("_").Append(aReinforcementFlag ? 1 : 0).Append("_")
                .Append(heroParameterModel.HeroId).Append("_")
                .Append(aGroupId);
            PoolKey = sb.ToString();
            sb.Length = 0;
            // Every new hero starts with attack mode as its first AI group until a caller sets
            // this property.
            FirstHeroAIGroupID = HeroAIGroupID.ATKMode;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize()
        {
            // Only empties the shared list; heroes already built keep their own state and
            // handlers.
            heroModels.Clear();
        }

        /// <summary>
        /// 付与されているバフの情報を取得
        /// バフ情報はstaticなものがないため、Getterにて処理
        /// sort処理行うのは、設置時の解決コスパがいいから。バフやデバフが無い事が多く、UpdateでSort処理すると負荷が大きい。
        /// </summary>
        /// <value>The buff.</value>
        public IList<DataModel.Buff> GetBuff()
        {
            // The list is sorted on every call rather than kept sorted. List.Sort is not stable,
            // so buffs always come before debuffs, but the order within each group may change
            // between calls.
            var buffList = heroParameterModel.BuffStatuses.GetBuffList();
            buffList.Sort(comp);
            return buffList;
        }

        /// <summary>
        /// Returns 1 when only a is a debuff, -1 when only b is, and 0 otherwise; for example,
        /// [debuff, buff] sorts to [buff, debuff].
        /// </summary>
        Comparison<Buff> comp = (Buff a, Buff b) =>
            {
                if (a.IsDebuff && !b.IsDebuff)
                {
                    return 1;
                }

                if (!a.IsDebuff && b.IsDebuff)
                {
                    return -1;
                }
                return 0;
            };
        
        /// <summary>
        /// スキル発動が可能になったときと、スキル終了時のハンドラ設定
        /// </summary>
        public void SetSkillHandler(Action onUseSkillEnd, Action onSkillAvailable)
        {
            // Plain assignment replaces any earlier handlers, unlike the += used for buff and
            // skill handlers.
            this.onUseSkillEnd = onUseSkillEnd;
            this.onSkillAvailable = onSkillAvailable;
        }

        /// <summary>
        /// バフ状態が追加されたときのハンドラ設定
        /// </summary>
        /// <param name="onBuffAdd">On buff add.</param>
        /// <param name="onBuffRemove">On buff remove.</param>
        public void SetBuffHandler(Action<Buff> onBuffAdd, Action<Buff> onBuffRemove)
        {
            // Handlers accumulate. The same delegate instances must be passed to RemoveBuffHandler
            // to detach them, and ResetModel drops all of them at once.
            this.onBuffAdd += onBuffAdd;
            this.onBuffRemove += onBuffRemove;
        }

        /// <summary>
        /// バフ状態が解除されたときのハンドラ設定
        /// </summary>
        public void RemoveBuffHandler(Action<Buff> onBuffAdd, Action<Buff> onBuffRemove)
        {
            this.onBuffAdd -= onBuffAdd;
            this.onBuffRemove -= onBuffRemove;
        }

        /// <summary>
        /// スキルセットが発動した際のハンドラセット
        /// </summary>
        /// <param name="onSkillAdd">On skill add.</param>
        public void SetAddSkillHandler(Action<AddEffectSkill> onSkillAdd, Action<AddEffectSkill> onSkillRemove)
        {
            // Accumulates like the buff handlers, but ResetModel does not clear these, so they
            // stay until RemoveAddSkillHandler removes them.
            this.onSkillAdd += onSkillAdd;
            this.onSkillRemove += onSkillRemove;
        }

        /// <summary>
        /// スキルセットが解除された際のハンドラ解除
        /// </summary>
        /// <param name="onSkillAdd">On skill add.</param>
        public void RemoveAddSkillHandler(Action<AddEffectSkill> onSkillAdd, Action<AddEffectSkill> onSkillRemove)
        {
            this.onSkillAdd -= onSkillAdd;
            this.onSkillRemove -= onSkillRemove;
        }

        /// <summary>
        /// 部隊の状態が召喚中かどうかを取得する
        /// </summary>
        /// <returns>召喚中である</returns>
        public bool IsPreparing()
        {
            return Status == HeroStatus.Preparing;
        }

        /// <summary>
        /// 部隊の状態が召喚完了かどうかを取得する
        /// </summary>
        /// <returns>召喚完了である</returns>
        public bool IsWaiting()
        {
            return Status == HeroStatus.Waiting;
        }

        /// <summary>
        /// 召喚可能かどうかを取得する
        /// </summary>
        /// <returns>召喚である</returns>
        public override bool CanSortie()
        {
            // A hero can be sent out only from Waiting; Preparing, Sortying, Dead and cancelling
            // heroes are refused.
            return Status == HeroStatus.Waiting;
        }

        /// <summary>
        /// 徴兵完了後かどうかを取得する
        /// </summary>
        /// <returns>召喚である</returns>
        public override bool IsSortying()
        {
            return Status == HeroStatus.Sortying;
        }

        /// <summary>
        /// 移動可能ユニットかどうかを取得する
        /// </summary>
        /// <returns><c>true</c>, if movable unit was ised, <c>false</c> otherwise.</returns>
        public override bool IsMovableUnit()
        {
            return true;
        }

        /// <summary>
        /// 攻撃ユニットかどうかを取得する
        /// </summary>
        /// <returns><c>true</c>, if military unit was ised, <c>false</c> otherwise.</returns>
        public override bool IsMilitaryUnit()
        {
            return true;
        }

        /// <summary>
        /// 攻撃可能かどうかを取得する
        /// </summary>
        /// <returns><c>true</c>, if attack was caned, <c>false</c> otherwise.</returns>
        public override bool CanAttack()
        {
            // Three checks in order: the hero is fully sortied, the parameter model allows
            // attacking, and the base readiness check passes.
            if (Status != HeroStatus.Sortying)
            {
                return false;
            }

            // パラメータモデルが攻撃できないなら、攻撃しない
            if (!heroParameterModel.CanAttack())
            {
                return false;
            }

            return IsReadyToAttack();
        }

        /// <summary>
        /// 劣勢で動けるかどうかを取得する（攻撃できないけど移動はできる感じ）
        /// </summary>
        /// <returns><c>true</c>, if can attack was caned, <c>false</c> otherwise.</returns>
        public override bool CanMove()
        {
            if (Status != HeroStatus.Sortying)
            {
                return false;
            }

            if (!heroParameterModel.CanMove())
            {
                return false;
            }

            // Shares the IsReadyToAttack gate with CanAttack, so movement is also held back until
            // that readiness check passes, even when the parameter model allows moving.
            return IsReadyToAttack();
        }

        /// <summary>
        /// ダメージを算出する
        /// </summary>
        public override void Attack(List<BattleBasicModel> targets)
        {
            base.Attack(targets);
            // Records Unity's Time.time after the base attack has run.
            lastAttackTime = Time.time;
        }

        /// <summary>
        /// 外部からダメージを受けたときに呼び出される
        /// </summary>
        /// <param name="damage">ダメージを受ける量</param>
        public override void Damaged(BattleBasicModel attacker, int damage)
        {
            // An already dead hero ignores further hits, so the death handling below runs once per
            // life until respawn.
            if (ParameterModel.IsDead)
            {
                return;
            }
            int beforeSoldierNum = SoldierNum;

            // ダメージを受ける
            if (attacker == null)
            {
                // With no attacker, the parameter model receives null as the damage source.
                heroParameterModel.Damaged(damage, null);
                base.Damaged(attacker, damage);
                if (ParameterModel.IsDead)
                {
                    // Collects enemy heroes from the recent attacker log that hold a kill_br buff;
                    // the m=>false check skips none of them.
                    var buffAttackerList = GetTargetBuffAttackerList(Sisters.SkillStateChangeTarget.kill_br,
                        Model.Instance.D.Constant.BATTLE_COLLECT_BOOTY_WITHIN_TIME, m=>false);
                    // Same search for surrender_soldier buffs, but heroes whose HP equals their
                    // MaxHP are skipped by the ignore check.
                    var buffAttackerListOne = GetTargetBuffAttackerList(Sisters.SkillStateChangeTarget.surrender_soldier,
                        Model.Instance.D.Constant.BATTLE_SURRENDER_SOLDIER_WITHIN_TIME,
                        m=>m.ParameterModel.HP == m.ParameterModel.MaxHP);
                    // In sync battles the death goes out over the network only when this hero
                    // belongs to the player group; otherwise a local DeadCommand is created with
                    // the same two attacker lists.
                    if (DataModel.BattleCondition.IsSync)
                    {
                        if (IsPlayerGroup())
                        {
                            Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendDead(ModelKey, buffAttackerList, buffAttackerListOne);
                        }
                    }
                    else
                    {
                        new Battle.DeadCommand(ModelKey, buffAttackerList, buffAttackerListOne);
                    }
                }
            }
            else
            {
                // The cast yields null when the attacker's parameter model is not a hero parameter
                // model, so such damage reaches the parameter model with no source.
                var attackerModel = attacker.ParameterModel as BattleHeroParameterModel;
                heroParameterModel.Damaged(damage, attackerModel);
                base.Damaged(attacker, damage);
                if (ParameterModel.IsDead)
                {
                    var buffAttackerList = GetTargetBuffAttackerList(Sisters.SkillStateChangeTarget.kill_br,
                        Model.Instance.D.Constant.BATTLE_COLLECT_BOOTY_WITHIN_TIME, m=>false);
                    var buffAttackerListOne = GetTargetBuffAttackerList(Sisters.SkillStateChangeTarget.surrender_soldier,
                        Model.Instance.D.Constant.BATTLE_SURRENDER_SOLDIER_WITHIN_TIME,
                        m=>m.ParameterModel.HP == m.ParameterModel.MaxHP);
                    if (DataModel.BattleCondition.IsSync)
                    {
                        if (IsPlayerGroup())
                        {
                            Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendDead(ModelKey, buffAttackerList, buffAttackerListOne);
                        }
                    }
                    else
                    {
                        new Battle.DeadCommand(ModelKey, buffAttackerList, buffAttackerListOne);
                    }
                }
            }

            //　処理判定
            if (ParameterModel.IsDead)
            {
                //　再出撃時間設定
                SetReSortieTime();

                //　ログ設定
                SendDestroyEvent();
                // Only kills by a player-side attacker count toward the hero-kill objective;
                // deaths with no attacker never do.
                if (attacker != null && attacker.IsPlayerGroup())
                {
                    UpdateObjective(Sisters.ObjectiveGroup.battle_kill_hero);
                }
                // Called after the respawn timer, destroy log and objective update have used the
                // hero's data.
                ResetModel();
            }
        }

        public void OnAIChanged()
        {
            TargetPosition = Position;  // 制御中のままだとisCompleteFlag＝TrueのままになりTargetPositionが変更されない
        }

        /// <summary>
        /// Registers the sortie hero delegate.
        /// </summary>
        /// <param name="targetAction">Target action.</param>
        public static void RegisterSortieHeroDelegate(Action<int> targetAction)
        {
            // Assignment rather than +=, so only the most recently registered callback is kept.
            OnHeroSortied = targetAction;
        }

        /// <summary>
        /// Unregisters the sortie hero delegate.
        /// </summary>
        public static void UnRegisterSortieHeroDelegate()
        {
            OnHeroSortied = null;
        }

        /// <summary>
        /// 英雄かどうか
        /// </summary>
        /// <returns><c>true</c> if this instance is hero; otherwise, <c>false</c>.</returns>
        public override bool IsHero()
        {
            return true;
        }

        /// <summary>
        /// 偵察を受けた
        /// </summary>
        public override void Scouted(BattleBasicModel userModel, float time, int eyesightExtent, Sisters.SkillEffectType effectType)
        {
            // Replaces any pending scout; UpdateStatus counts its timer down and adds the scouted
            // skill to the parameter model when it runs out.
            scoutInfo = new ScoutInfo(userModel, time, eyesightExtent);
        }

        /// <summary>
        /// 該当のパラメータキーに紐づいたスキル説明文を取得
        /// </summary>
        /// <returns>The custom skill description.</returns>
        public string GetCustomSkillDescription(string key)
        {
            return HeroParam.GetCustomSkillDescription(key);
        }

        /// <summary>
        /// このクラスを再利用できるように初期化する
        /// </summary>
        protected override void ResetModel()
        {
            base.ResetModel();
            // Clears buff subscribers but not the skill-add subscribers or the skill handlers;
            // ResetForRecreate clears onUseSkillEnd and onSkillAvailable.
            onBuffAdd = null;
            onBuffRemove = null;
            ResetBattleLog();
        }

        /// <summary>
        /// 戦場時間を進める
        /// </summary>
        protected override void Step(float elapsedTime)
        {
            base.Step(elapsedTime);

            // In sync battles, a preparing hero with a cancelled completion command resends it and
            // skips the rest of the tick, so timers, movement and transitions wait for the next
            // Step.
            if (DataModel.BattleCondition.IsSync && Status == HeroStatus.Preparing && IsCancelSortieCompleteSyncCommand)
            {
                SendSyncSortieCompleteCommand();
                return;
            }
            UpdateStatus(elapsedTime);
            UpdatePosition(elapsedTime);

            // Status is read again after both updates, so transitions caused by this tick's timers
            // are handled in the same Step.
            if (Status != BeforeStatus)
            {
                bool isPlayer = IsPlayerGroup();
                if (BeforeStatus == HeroStatus.Preparing
                    && Status == HeroStatus.Sortying)
                {
                    // Passive skills start on sortie unless the constructor already used them for
                    // IsSkillEffectedSortieBR.
                    if (!heroParameterModel.IsSkillEffectedSortieBR && heroParameterModel.SkillType == Sisters.HeroSkillType.passive)
                    {
                        heroParameterModel.UseSkill(null, null);
                    }
                    if (isPlayer && OnHeroSortied != null)
                    {
                        OnHeroSortied(HeroId);
                    }
                    SendBattleLog(BattleLogModel.LogType.Sortie);
                    // The action log records battle elapsed time, group, index and production cost
                    // for each sortie.
                    BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.HeroSortie, new object[]
                    { BattleTimer.elapsedTime, GroupId, Index, heroParameterModel.ProductionCost });
                }
                else if (BeforeStatus == HeroStatus.Dead
                    && Status == HeroStatus.Waiting && isPlayer)
                {
                    SendBattleLog(BattleLogModel.LogType.Respawn);
                }
                // 外部に状態変化を通知する
                if (OnHeroStatusChanged != null)
                {
                    OnHeroStatusChanged(this);
                }
                BeforeStatus = Status;
                // A cancel lasts for exactly one handled transition: after listeners are told, the
                // flags go back to Waiting. The next Step then sees SortieCancel change to Waiting
                // and fires OnHeroStatusChanged again.
                if (Status == HeroStatus.SortieCancel)
                {
                    // 出撃キャンセルを終了
                    isSortieCancel = false;
                    isWaiting = true;
                }
            }
        }

        /// <summary>
        /// バフ追加時のイベント処理
        /// </summary>
        private void OnBuffAdd(DataModel.Buff buff)
        {
            // 追加イベント
            if (onBuffAdd != null)
            {
                onBuffAdd(buff);
            }
        }

        private void OnBuffRemove(DataModel.Buff buff)
        {
            if (onBuffRemove != null)
            {
                onBuffRemove(buff);
            }
        }

        /// <summary>
        /// 追加スキルセット発動時のイベント処理
        /// </summary>
        private void OnSkillAdd(AddEffectSkill skill)
        {
            if (onSkillAdd != null)
            {
                onSkillAdd(skill);
            }
        }

        private void OnSkillRemove(AddEffectSkill skill)
        {
            if (onSkillRemove != null)
            {
                onSkillRemove(skill);
            }
        }

        /// <summary>
        /// 状態を更新する
        /// </summary>
        /// <param name="elapsedTime">経過時間</param>
        private void UpdateStatus(float elapsedTime)
        {
            // The counter can drop below zero by up to one tick, and the completion command is
            // issued only on the tick it crosses zero, because the >0 check then fails. Example:
            // 0.05 left and a 0.1 tick gives -0.05 and one command.
            if (sortieTimeLimitCounter > 0)
            {
                sortieTimeLimitCounter -= elapsedTime;
                if (sortieTimeLimitCounter <= 0)
                {
                    if (DataModel.BattleCondition.IsSync)
                    {
                        SendSyncSortieCompleteCommand();
                    }
                    else
                    {
                        new Battle.ModelCompleteCommand(this);
                    }
                }
            }
            if (Status == HeroStatus.Dead)
            {
                // While dead, the respawn counter falls every tick; when it reaches zero, Respawn
                // is called and isWaiting is set.
                respawnTimeLimitCounter -= elapsedTime;
                if (respawnTimeLimitCounter <= 0)
                {
                    heroParameterModel.Respawn();
                    isWaiting = true;
                }
            }

            if (heroParameterModel != null)
            {
                heroParameterModel.Update(elapsedTime);
            }

            // Ailment flags come only from current buffs, so a buff that expires in this tick's
            // parameter update is already gone here.
            IsConfuse = heroParameterModel.BuffStatuses.ExistBuff(Sisters.SkillStateChangeTarget.confuse);
            IsEscape = heroParameterModel.BuffStatuses.ExistBuff(Sisters.SkillStateChangeTarget.escape);
            IsProvoked = heroParameterModel.BuffStatuses.ExistBuff(Sisters.SkillStateChangeTarget.range_provoke);

            // 偵察された
            if (scoutInfo != null)
            {
                // ScoutInfo is a struct held in a nullable, so Value returns a copy; the lowered
                // copy has to be written back, or the timer would never advance.
                var si = scoutInfo.Value;
                si.Timer -= elapsedTime;
                if (si.Timer <= 0)
                {
                    heroParameterModel.AddScoutedSkill(ModelKey, si.SkillTime, si.EyesightExtent);
                    scoutInfo = null;
                }
                else
                {
                    scoutInfo = si;
                }
            }

            // すでにスキルが使えるか、取得
            if (!isAvailableSkill
                && IsSortying()
                && heroParameterModel.CanUseSkill)
            {
                if (onSkillAvailable != null)
                {
                    onSkillAvailable();
                }
                isAvailableSkill = true;
            }
        }


        /// <summary>
        /// 位置を更新する
        /// </summary>
        /// <param name="elapsedTime">経過時間</param>
        private void UpdatePosition(float elapsedTime)
        {
            // Reset at the start of each call, so it is true only for a tick in which the hero
            // actually moved.
            IsMovedFrame = false;

            if (Status != HeroStatus.Sortying)
            {
                return;
            }
            if (!CanMove())
            {
                // 劣勢中
                if (DataModel.BattleCondition.IsSync && IsEnemyGroup() && IsAttacking)
                {
                    Position = TargetPosition;
                }
                return;
            }

            Vector3 diff = TargetPosition - Position;
            float dist;
            // A hero within 1 unit of its target does not move. Otherwise it steps MoveSpeed times
            // elapsedTime, clamped to the distance. Example: speed 5 and a 0.1 tick give 0.5; with
            // 0.3 left past the threshold it lands exactly on target.
            if ((dist = Vector3.Magnitude(diff)) > 1)
            {
                float moveDist = (float)heroParameterModel.MoveSpeed * elapsedTime;
                moveDist = Mathf.Clamp(moveDist, 0, dist);
                Position += moveDist * Utility.NormalizeVec3(diff, dist);
                IsMovedFrame = true;
            }
        }

        private void SendDestroyEvent()
        {
            SendBattleLog(BattleLogModel.LogType.HeroDestroy);
            // The destroy event names the side the destroyed hero belongs to: player_squad for
            // player heroes, otherwise enemy_squad.
            Sisters.CampaignTargetType targetType = Sisters.CampaignTargetType.enemy_squad;
            if (IsPlayerGroup())
            {
                targetType = Sisters.CampaignTargetType.player_squad;
            }
            BattleWinLoseConditionModel.SendEvent(targetType, Sisters.CampaignActionType.destroy, Index, this, IsReinforcement);
        }

        /// <summary>
        /// 指定バフにかかっている対象の、敵対時と違う陣営のバフを与えてきたユニットのリストを取得
        /// </summary>
        private Dictionary<string, int> GetTargetBuffAttackerList(Sisters.SkillStateChangeTarget targetType,
            int time, Func<BattleBasicModel, bool> ignoreCheck)
        {
            // The time window comes from Permillion.ToRate and is passed to GetAttackerLog. The
            // method returns null when no attacker is logged, and otherwise a dictionary, possibly
            // empty, that maps model key to buff value.
            var list = GetAttackerLog((float)DataModel.Permillion.ToRate(time));
            if (list == null || list.Count == 0)
            {
                return null;
            }
            var dict = new Dictionary<string, int>();
            for (int i = 0; i < list.Count; i++)
            {
                var hero = BattleBasicModel.Get(list[i]) as BattleHeroModel;
                // Skips attackers that are not heroes, are dead, or share this hero's group.
                if (hero == null || hero.ParameterModel.IsDead || hero.IsSameGroup(GroupId))
                {
                    continue;
                }
                if (!hero.HeroParam.ExistBuff(targetType))
                {
                    continue;
                }
                if (ignoreCheck(hero))
                {
                    continue;
                }
                int value = hero.HeroParam.BuffStatuses.GetBuffValue(targetType);
                if (value <= 0)
                {
                    continue;
                }
                // Dictionary.Add throws on a repeated key, so each attacker must appear at most
                // once in the log list.
                dict.Add(hero.ModelKey, value);
            }
            return dict;
        }

        /// <summary>
        /// 召喚
        /// </summary>
        public void Prepare()
        {
            // Uses the hero's production time and charges cost and battalion count; the
            // two-argument overload charges nothing unless useResource is passed.
            Prepare((float)heroParameterModel.ProductionTime, true);
        }
        
        /// <summary>
        /// 部隊を召喚する
        /// </summary>
        /// <param name="sortieTime">徴兵にかける時間</param>
        public void Prepare(float sortieTime, bool useResource = false)
        {
            // Counter and full duration both get sortieTime, so SortieProgress starts at 0.
            sortieTimeLimitCounter = sortieTimeLimit = sortieTime;
            isWaiting = false;
            // 出撃キャンセル解除
            isSortieCancel = false;
            // 待機コマンドをリセットしないと、おかしなことになる
            SetOnSignal(BattleAIDefine.AISignal.none);
            ResetMotionState();
            // 時間が指定されていない場合は。指定時間の徴収終了を呼ぶ
            if (sortieTimeLimitCounter <= 0)
            {
                SortieComplete();
            }

            if (!useResource)
            {
                return;
            }

            // お金と食事を消費
            ConsumeResources(ParameterModel.ProductionCost);

            // 援軍ではないなら、部隊の残り数を減らす & 出撃回数増やす
            if (IsReinforcement == false)
            {
                // Reinforcements skip the battalion count. If the battalion is not found, the call
                // just ends after the cost has been paid.
                var battalionModel = BattleBattalionModel.Get(GroupId);
                if (battalionModel == null)
                {
                    return;
                }
                battalionModel.OnHeroSortie();
            }
        }

        /// <summary>
        /// 出撃完了コマンドがセットされた時(Prepareのsorite_time=0の時は除外)
        /// </summary>
        public override void SortieComplete()
        {
            base.SortieComplete();
            // Zeroing the counter stops UpdateStatus from issuing another completion command and
            // makes SortieRemainingTime 0.
            sortieTimeLimitCounter = 0;
        }

        /// <summary>
        /// 徴兵残り時間
        /// </summary>
        public override float SortieRemainingTime
        {
            get
            {
                // Clamps the negative values the counter can reach between crossing zero and
                // completion.
                return Math.Max(0, sortieTimeLimitCounter);
            }
        }

        /// <summary>
        /// 徴兵完了割合
        /// </summary>
        public override float SortieProgress
        {
            get
            {
                // Example: limit 10 with 4 left gives 0.6. Once the counter is 0 or below it
                // reports 0, not 1.
                return sortieTimeLimitCounter > 0 ? 1 - sortieTimeLimitCounter / sortieTimeLimit : 0;
            }
        }

        /// <summary>
        /// 自動再召喚
        /// </summary>
        public void SetReSortieTime()
        {
            // Death resets the respawn countdown to the full RespawnWaitTime.
            respawnTimeLimitCounter = (float)heroParameterModel.RespawnWaitTime;
        }

        /// <summary>
        /// 自動再召喚進行具合
        /// </summary>
        /// <value>The re sortie progress.</value>
        public float ReSortieProgress
        {
            get
            {
                // Prepareが最低1で設定されているため
                return heroParameterModel.ProductionTime > 0 ? 1 - respawnTimeLimitCounter / (float)heroParameterModel.RespawnWaitTime : 1;
            }
        }
        
        /// <summary>
        /// スキル発動対象にできるかどうかを調べる
        /// </summary>
        /// <returns><c>true</c> if enable skill target; otherwise, <c>false</c>.</returns>
        public bool EnableSkillTarget()
        {
            // 終了時処理なので雑に処理する
            if (!IsSortying())
            {
                return false;
            }
            // Only sortied heroes with an active skill can be skill targets.
            if (SkillType == Sisters.HeroSkillType.passive)
            {
                return false;
            }
            // Debuff skills are checked against the first attack target when there is one; all
            // other cases are checked against this hero.
            if (HeroParam.IsSkillDeBuff && AttackTarget.Count > 0)
            {
                var target = AttackTarget[0].ModelData;
                return HeroParam.EnableSkillTarget(target);
            }
            return HeroParam.EnableSkillTarget(this);
        }

        /// <summary>
        /// スキルを発動できるかどうかを取得する
        /// </summary>
        /// <returns><c>true</c> if this instance can use skill; otherwise, <c>false</c>.</returns>
        public bool CanUseSkill()
        {
            if (IsSortying())
            {
                return heroParameterModel.CanUseSkill;
            }
            return false;
        }

        public bool IsSkillTimeRemain()
        {
            return heroParameterModel.IsSkillTimeRemain();
        }

        public BattleBasicModel[] GetSkillTarget()
        {
            return heroParameterModel.GetSkillTarget();
        }

        /// <summary>
        /// 英雄のスキルを起動させる(自分を効果ターゲットとしたスキル)
        /// </summary>
        public bool UseSkill(BattleBasicModel[] targets = null)
        {
            // Returns false with no side effects when the parameter model refuses. On success it
            // logs the use and clears isAvailableSkill so availability is announced again later.
            if (!heroParameterModel.UseSkill(onUseSkillEnd, targets))
            {
                return false;
            }
            
            // ゲーム動作ログ
            BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.UseSkill, new object[]
            { BattleTimer.elapsedTime, GroupId, Index });
            
            // スキルが使えない状態にする
            isAvailableSkill = false;
            return true;
        }

        /// <summary>
        /// スキルの適用が可能か確認する
        /// </summary>
        /// <returns><c>true</c>, if apply skill was caned, <c>false</c> otherwise.</returns>
        public bool CanApplySkill(BattleHeroModel target)
        {
            if (!IsSortying())
            {
                return false;
            }
            return heroParameterModel.CanApplySkill(target.heroParameterModel);
        }

        /// <summary>
        /// 指定英雄にスキルを起動させる
        /// </summary>
        public void ApplySkill(BattleHeroModel target, BattleBasicModel[] targets = null)
        {
            if (target == null)
            {
                return;
            }
            // The target's parameter model applies the effect, with this hero's parameter model as
            // the source.
            target.heroParameterModel.ApplySkill(heroParameterModel, targets);
        }

        public void ResetForRecreate()
        {
            // Clears the parameter model and the two skill handlers; the buff and skill-add
            // subscribers are left in place.
            HeroParam.ResetForRecreate();
            onUseSkillEnd = null;
            onSkillAvailable = null;
        }

        #region Sync

        public SyncHeroParam GetSyncHero()
        {
            // Runs the cancel check before packing state for other clients.
            UpdateCancelCompleteCommand();
            // Packs both countdowns, HP (0 without a parameter model), last attack time,
            // positions, the waiting and sortie flags and the view id; SyncHero reads them back
            // with the same meaning.
            return new SyncHeroParam(GroupId, ModelKey, sortieTimeLimitCounter, respawnTimeLimitCounter,
                ParameterModel == null ? 0 : ParameterModel.HP, LastAttackElapsedTime, Position, TargetPosition, isWaiting, isSortie, ViewID);
        }

        public void SyncHero(SyncHeroParam param)
        {
            // Overwrites local counters and flags wholesale, so Status afterwards is derived
            // entirely from the remote values.
            sortieTimeLimitCounter = param.SortieTimeLimitCounter;
            respawnTimeLimitCounter = param.RespawnTimeLimitCounter;
            if (ParameterModel != null)
            {
                ParameterModel.SyncBasicParam(param.HP);
            }
            LastAttackElapsedTime = param.LastAttackElapsedTime;
            Position = param.Position;
            TargetPosition = param.TargetPosition;
            isWaiting = param.IsWaiting;
            isSortie = param.IsSortie;
            ViewID = param.ViewID;
            // 動的生成時のタイミングによって、コントローラのUpdateで動的生成が呼ばれるタイミングと
            // BeforeStatusがSortying（0）になるケースがあるため、とりあえずWaitingで設定して、最初のUpdateで実行されるステップが動的生成と出撃に制限される
            BeforeStatus = HeroStatus.Waiting;
            UpdateCancelCompleteCommand();
        }

        private void UpdateCancelCompleteCommand()
        {
            // A player hero still Preparing after its countdown reached zero has its pending
            // completion command cancelled.
            if (IsPlayerGroup() && Status == HeroStatus.Preparing && sortieTimeLimitCounter <= 0)
            {
                CancelCompleteCommand();
            }
        }

        #endregion
    }
}
