/*
 * Ring menu offering demolition of a building, with one static instance. Open sets the building
 * and thumbnail before Init, which reads them; for enemy buildings or in auto mode the menu opens
 * with no items and no anchors.
 */
using Sisters;
using DataModel;

using UnityEngine;

namespace Battle.UI {
	public class DestroyBuildingRingMenu : RingMenuBase {
		public static DestroyBuildingRingMenu Menu { get; private set; }

		private BattleBuildingThumb buildingThumb;

		public static void Open(BattleBuildingThumb buildingThumb, BattleModel.BattleBuildingModel building) {
			if (Menu != null) {
				return;
			}

			var ringObject = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/RingMenu/BattleDestroyBuildingRingMenu",
				BattleUIController.BattleUILayer.SelectedThumbnail, true);
			if (ringObject == null) {
				return;
			}

			var script = ringObject.GetComponent<DestroyBuildingRingMenu>();
			if (script == null) {
				script = ringObject.AddComponent<DestroyBuildingRingMenu>();
			}

			script.ownerModel = building;
			script.buildingThumb = buildingThumb;

			script.Init();

			BattleSound.PlaySE("Play_SE_RINGMANU", null);

			Menu = script;
		}

		public override void Init() {
			base.Init();

			// Enemy buildings and auto mode get an empty menu, yet Open still registers it as
			// Menu.
			if (ownerModel.IsEnemyGroup() ||
				Battalion.IsAutoMode) {
				return;
			}

			ShowItems();

			SetAnchors(this.buildingThumb);
		}

		public override void Close() {
			if (Menu == this) {
				Menu = null;
			}

			base.Close();
		}

		private void ShowItems() {
			ShowDestructItem();
			ShowEmptyItems();
		}
	}
}
