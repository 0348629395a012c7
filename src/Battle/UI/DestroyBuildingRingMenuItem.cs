/*
 * Demolish button in the building ring menu: disabled and dimmed for buildings from the initial
 * placement, otherwise a click closes the menu and sends the demolition by network or local
 * command.
 */
using BattleModel;
using DataModel;

using UnityEngine;


namespace Battle.UI {
	public class DestroyBuildingRingMenuItem : RingMenuItemBase {

		private RingMenuBase parentMenu;
		private BattleBuildingModel buildingModel;

		public void Init(RingMenuBase parentMenu, BattleBasicModel model) {
			this.parentMenu = parentMenu;
			this.buildingModel = model as BattleBuildingModel;

			InitializeButton(this.buildingModel.IsInitialPlacement);
		}

		public override void OnMenuClick() {
			this.parentMenu.Close();

			if (BattleCondition.IsSync) {
				BattleBaseCtrl.SyncInstance.PhotonCommand.SendBuildingDestruction(this.buildingModel.ModelKey);
			} else {
				new BuildingDemolitionCommand(this.buildingModel.ModelKey);
			}
		}

		public override void OnMenuLongTap() {
		}

		private void InitializeButton(bool isInitBuilding) {
			// Initial-placement buildings can't be demolished, so the button is both disabled and
			// dimmed.
			this.button.isEnabled = !isInitBuilding;
			this.button.SetBrightnessImmediate(!isInitBuilding);
		}
	}
}
