/*
 * Gives workers fixed combat parameters: 100 HP, no attack, range 30 and defence 10. Their move
 * speed is a build-speed constant times the owning army's worker speed factor. The constructor
 * must set groupId before InitParameter, which uses it to pick the army.
 */
using UnityEngine;
using DataModel;
using Sisters;

namespace BattleModel
{
	public class BattleWorkerParameterModel : BattleCalculationResourceBasic
	{
		public BattleWorkerParameterModel ( int grouId )
		{
			this.groupId = grouId;

			InitParameter();
		}

		/// <summary>
		/// ダメージ処理.
		/// </summary>
		/// <param name="damage">ダメージ量.</param>
		public void Damaged( int damage )
		{
			if( IsDead )
			{
				return;
			}

			this.HP -= damage;
			// Like the other parameter models, HP is kept within [0, MaxHP].
			this.HP = this.HP > 0 ? (this.HP > this.MaxHP ? this.MaxHP : this.HP) : 0;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void InitParameter()
		{
			this.MaxHP 	= 100;
			this.HP 	= 100;

			// Any group other than the player's is treated as the enemy army.
			var targetArmy = this.groupId == DataModel.BattleCondition.MyArmy.GroupID ? DataModel.BattleCondition.MyArmy : DataModel.BattleCondition.EnemyArmy;
			// Computed once at creation, so later changes to WorkerMoveSpeedFactor do not affect
			// it.
			this.MoveSpeed = FloorToInt(
				(float)(Model.Instance.D.Constant.BATTLE_WORKER_MOVE_SPEED_BUILD
					* targetArmy.WorkerMoveSpeedFactor) );
		}

		/// <summary>
		/// 射程距離取得.
		/// </summary>
		/// <value>射程距離.</value>
		public override double MaxAttackRange {
			get {
				return 30;
			}
		}
		
		/// <summary>
		/// 攻撃速度.
		/// </summary>
		/// <value> 攻撃速度.</value>
		public override float AttackSpeed {
			get{
				return 0;
			}
		}

		/// <summary>
		/// 生産コスト取得.
		/// </summary>
		/// <value>生産コスト.</value>
		public override int ProductionCost {
			get{
				return 0;
			}
		}

		/// <summary>
		/// 生産時間取得.
		/// </summary>
		/// <value> 生産時間.</value>
		public override double ProductionTime {
			get{
				return 0;
			}
		}
		
		/// <summary>
		/// 視界距離取得.
		/// </summary>
		/// <value>視界距離.</value>
		public override double FieldView {
			get{
				return 0;
			}
		}

		/// <summary>
		/// 移動速度.
		/// </summary>
		public int MoveSpeed { get; private set; }
		
		/// <value>The name of the model.</value>
		public string ModelName {
			get {
				return "worker";
			}
		}
		
		/// <summary>
		/// モーションイベントデータ取得.
		/// </summary>
		/// <value>The motion event data.</value>
		public IMotionData MotionEventData {
			get {
				return null;
			}
		}
		
		public override double DamageSource()
		{
			return 0;
		}
		
		public override double AttackScore()
		{
			return 0;
		}

		public override double DefenseScore( bool shortRangeFlag )
		{
			return 10;
		}
		
		public override double AttackSkillFactor()
		{
			return 1;
		}
		
		public override double DefenseSkillFactor()
		{
			return 1;
		}

		public override bool ShortRangeAttackFlag()
		{
			return true;
		}

		public override BattleObjectType ObjectType()
		{
			return BattleObjectType.militia;
		}
	}
}
