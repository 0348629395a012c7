/*
 * Supplies the combat parameters of one deployed siege weapon, reading almost every stat from the
 * WeaponSiegeDeployable at the given valid slot of the group's weapon deck. HP, move speed and
 * attack score are scaled by GetBoostItemEffectRate; the boost item behind that rate is only
 * returned for the player's own group outside sync battles. Damaged keeps HP within [0, MaxHP] and
 * bumps the deployable's spawn count at the moment the weapon dies.
 */
using UnityEngine;
using System;
using Sisters;
using DataModel;

namespace BattleModel
{
	public class BattleWeaponParameterModel : BattleCalculationResourceBasic
	{
		int validSlotIndex;
		public readonly string DataModelKey;

		/// <summary>
		/// Fixed at construction; every stat getter reads through it.
		/// </summary>
		private WeaponSiegeDeployable weaponDeployable;

		public BattleWeaponParameterModel( int groupId, int aValidSlotIndex, string dataModelKey )
		{
			this.groupId = groupId;
			this.validSlotIndex = aValidSlotIndex;
			this.DataModelKey = dataModelKey;

			var battalion = BattleBattalionModel.Get( groupId );
			// groupId and this deployable must be set before InitParameter, which reads the
			// deployable and, through the boost rate, the group.
			this.weaponDeployable = battalion.activeArmy.WeaponDeck.ValidSlots[this.validSlotIndex].Model;

			InitParameter();
		}

		/// <summary>
		/// ダメージ処理.
		/// </summary>
		/// <param name="damage">ダメージ量.</param>
		public void Damaged( int damage )
		{
			// A dead weapon ignores further damage, so the spawn count below is incremented only
			// once per death.
			if( IsDead )
			{
				return;
			}

			this.HP -= damage;
			// Clamps HP to [0, MaxHP], so negative damage heals but never past MaxHP. Example:
			// with MaxHP 500 and HP 100, damage -600 leaves 500 and damage 150 leaves 0.
			this.HP = this.HP > 0 ? (this.HP > this.MaxHP ? this.MaxHP : this.HP) : 0;

			if( IsDead )
			{
				this.weaponDeployable.IncrementSpawnCount();
			}
		}

		protected override DataModel.IMyItem GetBoostItem()
		{
			//自軍以外の武器は大強化１を返さない
			if( BattleCondition.IsSync || BattleCondition.MyArmy.GroupID != this.groupId )
			{
				return null;
			}
			
			return BattleCondition.WeaponBoostItem;
		}

		/// <summary>
		/// 生成時に呼ばれるメソッド.
		/// </summary>
		void InitParameter()
		{
			// Rounded to nearest: deployable Hp 1000 at a rate of 1.25 gives 1250 for both MaxHP
			// and HP.
			int initHp = (int)Math.Round( this.weaponDeployable.Hp * this.GetBoostItemEffectRate() );
			this.MaxHP = initHp;
			this.HP = initHp;
		}

		/// <summary>
		/// 不可視領域の半径.
		/// </summary>
		/// <value>The unwalkable radius.</value>
		public override float UnwalkableRadius {
			get { return 20f; }
		}

		/// <summary>
		/// 射程距離取得.
		/// </summary>
		/// <value>射程距離.</value>
		public override double MaxAttackRange {
			get {
				return this.weaponDeployable.MaxAttackRange;
			}
		}

		/// <summary>
		/// 射程距離の不可視半径取得.
		/// </summary>
		/// <value>モデルの射程の不可視半径</value>
		public override float ModelMaxAttackRange {
			get {
				// ちょい出しする値を足す
				return (float)MaxAttackRange + 2.5f;
			}
		}
		
		/// <summary>
		/// 攻撃速度.
		/// </summary>
		/// <value> 攻撃速度.</value>
		public override float AttackSpeed {
			get{
				return (float)this.weaponDeployable.AttackSpeed;
			}
		}

		/// <summary>
		/// 生産コスト取得.
		/// </summary>
		/// <value>生産コスト.</value>
		public override int ProductionCost {
			get{
				return this.weaponDeployable.Cost;
			}
		}

		/// <summary>
		/// 生産時間取得.
		/// </summary>
		/// <value> 生産時間.</value>
		public override double ProductionTime {
			get{
				return this.weaponDeployable.PeriodProduceSec;
			}
		}
		
		/// <summary>
		/// 視界距離取得.
		/// </summary>
		/// <value>視界距離.</value>
		public override double FieldView {
			get{
				return this.weaponDeployable.FieldView;
			}
		}
		
		/// <summary>
		/// 移動スピード取得
		/// </summary>
		/// <value>移動速度</value>
		public double MoveSpeed {
			get {
				return this.weaponDeployable.MoveSpeed * this.GetBoostItemEffectRate();
			}
		}
		
		/// <value>The name of the model.</value>
		public string ModelName {
			get {
				return this.weaponDeployable.Name;
			}
		}
		
		/// <value>The category of the weapon.</value>
		public WeaponSiegeCategory WeaponCategory {
			get {
				return this.weaponDeployable.WeaponSiegeCategory;
			}
		}
		
		/// <value>The type of the weapon.</value>
		public WeaponSiegeType WeaponType {
			get {
				return this.weaponDeployable.WeaponSiegeType;
			}
		}
		
		/// <value>The name of the graphic.</value>
		public string GraphicName {
			get {
				return this.weaponDeployable.Graphic;
			}
		}
		
		/// <value>The name of the graphic.</value>
		public string GraphicName2D {
			get {
				return this.weaponDeployable.Graphic2D;
			}
		}
		
		/// <value>The name of the graphic.</value>
		public string ThumbnailGraphicName {
			get {
				return this.weaponDeployable.ThumbnailGraphic;
			}
		}
		
		/// <summary>
		/// モーションイベントデータ取得.
		/// </summary>
		/// <value>The motion event data.</value>
		public IMotionData MotionEventData
		{
			get{
				return this.weaponDeployable.MotionData;
			}
		}
			
		/// <value>The name of the testure.</value>
		public string TestureName {
			get {
				return this.weaponDeployable.TextureName;
			}
		}
		
		public override double DamageSource()
		{
			return this.weaponDeployable.BaseBattlePower;
		}
		
		public override double AttackScore()
		{
			return this.weaponDeployable.AttackPower * this.GetBoostItemEffectRate();
		}
		
		public override double DefenseScore( bool shortRangeFlag )
		{
			// true selects close-range defence, false selects ranged defence.
			return shortRangeFlag ? this.weaponDeployable.DefencePower : this.weaponDeployable.RangeDefencePower;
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
			// The object type follows the weapon category rather than being fixed.
			BattleObjectType type = this.WeaponCategory.ToBattleObjectType();
			return type;
		}
	}
}
