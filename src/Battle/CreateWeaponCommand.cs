/*
 * Sorties a siege weapon from a building. Execute reads the siege type from the chosen slot of the
 * group's weapon deck. It refuses if the battalion cannot sortie that type or the building is
 * already producing something. Otherwise it creates the weapon model at the building's sortie
 * position, creates its display and records the weapon as the building's ProductingObject. A
 * MilitaryCenter display, resolved once in the constructor, then shows its sortie gauge.
 */
using UnityEngine;
using BattleModel;
using Sisters;
using Battle.Log;

namespace Battle
{
	public class CreateWeaponCommand : BasicCommand
    {
        private int groupId;
        /// <summary>
        /// ActiveArmyの武器デッキの出撃可能な武器のスロットIndex
        /// </summary>
        private int validSlotIndex;
        private Vector3 position;
        private string modelKey;

        public enum WeaponType
        {
            /// <summary>破城槌</summary>
            BatteringRam = 0,
            /// <summary>鉄条網破城槌</summary>
            CappedRam,
            /// <summary>鉄球破城槌</summary>
            SledgeRam,
            /// <summary>投石機</summary>
            Mangonel,
            /// <summary>発射機</summary>
            Onager,
            /// <summary>攻城兵器</summary>
            SiegeOnager,
            /// <summary>トレビュシェット</summary>
            Trebuchet,
            /// <summary>攻城弩</summary>
            Scorpion,
            /// <summary>重攻城弩</summary>
            HeavyScorpion,
            /// <summary>大砲</summary>
            Cannon,
            Max
        }

		/// <summary>
		/// Null when the building has no display or the display is not a MilitaryCenter; in that
		/// case no gauge is shown.
		/// </summary>
		private readonly BattleBuildingModel ownerBuilding;
		private readonly MilitaryCenter ownerMilitaryCenter;
		private readonly double scheduledTime;

		/// <summary>
		/// Defaults to Max, which lies after every real weapon kind.
		/// </summary>
		private WeaponType type = WeaponType.Max;

		public CreateWeaponCommand(int aGroupId, int aValidSlotIndex, Vector3 aPosition, BattleBuildingModel sortieBuilding, string modelKey = null, double scheduledTime=0) : base()
		{
			this.groupId = aGroupId;
			this.validSlotIndex = aValidSlotIndex;
			this.position = aPosition;
			this.ownerBuilding = sortieBuilding;
			this.modelKey = modelKey;
			this.scheduledTime = scheduledTime;

			DisplayObject displayObj = DisplayObject.GetDisplayObject(ownerBuilding);
			ownerMilitaryCenter = displayObj as MilitaryCenter;
		}

        public WeaponType Type
        {
            get { return type; }
            set { this.type = value; }
        }

        public override void Execute()
        {
			BattleBattalionModel battalionModel = BattleBattalionModel.Get(groupId);
			// validSlotIndex must be a valid index into ValidSlots at Execute time.
			WeaponSiegeType siegeType = battalionModel.activeArmy.WeaponDeck.ValidSlots[validSlotIndex].Model.WeaponSiegeType;

			if (!battalionModel.CanSortieWeapon(siegeType))
			{
				return;
			}
			// ProductingObject is set further down, so a second command for the same building
			// returns here while the first weapon is still recorded.
			if (ownerBuilding.ProductingObject != null)
			{
				return;
			}

			BattleWeaponModel weaponModel = new BattleWeaponModel(groupId, validSlotIndex, modelKey);
			weaponModel.TargetPosition = ownerBuilding.SortiePosition;
			// Position and movement target both start at the building's sortie position.
			weaponModel.Position = ownerBuilding.SortiePosition;
			if (DataModel.BattleCondition.IsSync)
			{
				// The sortie time is shortened by the server time elapsed since scheduledTime,
				// using the same formula as BuildCommand.
				weaponModel.Sortie((float)(weaponModel.ParameterModel.ProductionTime - SyncBattle.PhotonConnector.Instance.ServerTime.Current + scheduledTime));
			}
			else
			{
				weaponModel.Sortie();
			}
			Weapon.Create(weaponModel);

			ownerBuilding.ProductingObject = weaponModel;

			if (ownerMilitaryCenter != null)
			{
				ownerMilitaryCenter.ShowSortieGauge();
			}
		}
	}
}
