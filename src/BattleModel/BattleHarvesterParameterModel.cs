/*
 * Holds the fixed combat stats of a harvesting worker. InitParameter sets 100 HP, a carry capacity
 * scaled by the owning army's resource factor, and a move speed plus an out-of-sight rate taken
 * from game constants. The combat members return fixed values, so a worker has no attack speed,
 * costs nothing, scores no attack power and has flat defence. GetMoveSpeed slows the worker while
 * it is outside sight.
 */
namespace BattleModel
{
    using DataModel;
    using Sisters;
    using UnityEngine;

    /// <summary>
    /// 労働者用バトルモデルのパラメータクラス.
    /// </summary>
    public class BattleHarvesterParameterModel : BattleCalculationResourceBasic
    {
        /// <summary>
        /// 視界外の変動率.
        /// </summary>
        private double moveSpeedFactorOutsideEyesight;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="grouId">部隊ID.</param>
        public BattleHarvesterParameterModel(int grouId)
        {
            // groupId must be set first, because InitParameter uses it to choose the owning army.
            this.groupId = grouId;
            this.InitParameter();
        }

        /// <summary>
        /// ダメージ.
        /// </summary>
        /// <param name="damage">ダメージ値.</param>
        public void Damaged(int damage)
        {
            if (this.IsDead) { return; }

            this.HP -= damage;
            // Uses the same clamp as buildings: HP falls no lower than 0 and never exceeds MaxHP.
            this.HP = this.HP > 0 ? this.HP > this.MaxHP ? this.MaxHP : this.HP : 0;
        }

        /// <summary>
        /// 移動速度の取得.
        /// </summary>
        /// <param name="isWighinSight">視界内に存在してるか.</param>
        /// <returns>移動速度.</returns>
        public float GetMoveSpeed(bool isWighinSight)
        {
            // Example: MoveSpeed 50 with an out-of-sight rate of 0.5 returns 25 when the worker is
            // hidden and 50 when it is visible.
            if (isWighinSight) { return this.MoveSpeed; }
            return (float)(this.MoveSpeed * this.moveSpeedFactorOutsideEyesight);
        }

        /// <summary>
        /// パラメータ初期化.
        /// </summary>
        private void InitParameter()
        {
            this.MaxHP = 100;
            this.HP = 100;

            this.CarryingResourcesCapacity = Model.Instance.D.Constant.BATTLE_WORKER_BATTLERESOURCE_AMOUNT;
            // Any group other than the player's is treated as the enemy army.
            var activeArmy = (this.groupId == BattleCondition.MyArmy.GroupID) ? BattleCondition.MyArmy : BattleCondition.EnemyArmy;
            // The base amount from the constant is replaced by the scaled value. For example, 10
            // with a factor of 1.25 gives 12.5, floored to 12.
            int carryAmount = FloorToInt((float)(this.CarryingResourcesCapacity * activeArmy.GetBRAmountFactor));
            this.CarryingResourcesCapacity = carryAmount;

            this.MoveSpeed = Model.Instance.D.Constant.BATTLE_WORKER_MOVE_SPEED;
            // The permillion constant becomes a multiplier, and only GetMoveSpeed reads it.
            this.moveSpeedFactorOutsideEyesight = Permillion.ToRate(Model.Instance.D.Constant.BATTLE_WORKER_OUTSIDE_SIGHT_MOVE_DOWN);
        }

        /// <summary>
        /// Gets 最大攻撃範囲 ※ユニットの攻撃範囲より大きくする.
        /// 労働者には使用しません.
        /// </summary>
        public override double MaxAttackRange
        {
            // A fixed range that does not depend on army or constants.
            get { return 30.0; }
        }

        /// <summary>
        /// 労働者には使用しません.
        /// </summary>
        public override float AttackSpeed
        {
            get { return 0f; }
        }

        /// <summary>
        /// 労働者には使用しません.
        /// </summary>
        public override int ProductionCost
        {
            get { return 0; }
        }

        /// <summary>
        /// 労働者には使用しません.
        /// </summary>
        public override double ProductionTime
        {
            get { return 0.0; }
        }

        /// <summary>
        /// 労働者は使用しません.
        /// </summary>
        public override double FieldView
        {
            get { return 0.0; }
        }

        /// <summary>
        /// Gets 移動速度.
        /// </summary>
        public int MoveSpeed { get; private set; }

        /// <summary>
        /// Gets バトルユニット名.
        /// </summary>
        public string ModelName
        {
            get
            {
                return "worker";
            }
        }

        /// <summary>
        /// Gets 1回の採集による収集資源量.
        /// </summary>
        public int CarryingResourcesCapacity { get; private set; }

        /// <summary>
        /// Gets 労働者には不要.
        /// </summary>
        public IMotionData MotionEventData
        {
            get { return null; }
        }

        /// <summary>
        /// 部隊戦力算出用汎用ステータス値取得.
        /// </summary>
        /// <returns>部隊戦力算出用汎用ステータス値.</returns>
        public override double DamageSource()
        {
            return 0.0;
        }

        /// <summary>
        /// 攻撃戦力.
        /// </summary>
        /// <returns>戦力値.</returns>
        public override double AttackScore()
        {
            return 0.0;
        }

        /// <summary>
        /// 防御戦力.
        /// </summary>
        /// <param name="shortRangeFlag">近距離攻撃かどうかのフラグ.</param>
        /// <returns>戦力値.</returns>
        public override double DefenseScore(bool shortRangeFlag)
        {
            // A flat defence of 10 is returned for both melee and ranged hits.
            return 10.0;
        }

        /// <summary>
        /// スキル係数.
        /// </summary>
        /// <returns></returns>
        public override double AttackSkillFactor() { return 1.0; }

        /// <summary>
        /// スキル係数.
        /// </summary>
        /// <returns></returns>
        public override double DefenseSkillFactor() { return 1.0; }

        /// <summary>
        /// 攻撃が近距離か.
        /// </summary>
        /// <returns>判定フラグ.</returns>
        public override bool ShortRangeAttackFlag()
        {
            // The worker reports melee, which fits the militia object type it returns below.
            return true;
        }

        /// <summary>
        /// 兵種大別.
        /// </summary>
        /// <returns></returns>
        public override BattleObjectType ObjectType()
        {
            return Sisters.BattleObjectType.militia;
        }
    }
}
