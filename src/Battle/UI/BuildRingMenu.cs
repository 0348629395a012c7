/*
 * Ring menu for choosing a building to place, kept as a single static instance. Open spawns the
 * menu prefab and runs Init, which adds one item per non-garrison building slot and creates a
 * BuildAreaObject whose anchor the menu follows, then turns NGUI input off. Items read CanBuild
 * and BuildPosition from here, which pass through to the area object. Close releases the area,
 * hides the area texture and turns NGUI input back on.
 */
using BattleModel;
using DataModel;

using UnityEngine;

namespace Battle.UI {
	public class BuildRingMenu : RingMenuBase {
		/// <summary>
		/// 歩兵小隊配置可能エリアオブジェクト
		/// </summary>
		private BuildAreaObject buildAreaObject;

		private UIWidget widget;

		/// <summary>
		/// メニューアイテムとリングメニューの距離
		/// </summary>
		private readonly int RING_MENU_OFFSET = 10;

		public static BuildRingMenu Menu { get; private set; }

		/// <summary>
		/// Falls back to zero once Close has released the area, so callers must read it before
		/// closing.
		/// </summary>
		public Vector3 BuildPosition {
			get { return buildAreaObject != null ? buildAreaObject.CachedTransform.position : Vector3.zero; }
		}

		public override bool IsSelectedNguiModeOff { get { return true; } }

		public static void Open() {
			// A second Open while a menu is showing does nothing, keeping Menu unique.
			if (Menu != null) {
				return;
			}

			var ringobj = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/RingMenu/BattleBuildRingMenu",
				BattleUIController.BattleUILayer.SelectedThumbnail, true);
			if (ringobj != null) {
				var script = ringobj.GetComponent<BuildRingMenu>();
				if (script == null) {
					script = ringobj.AddComponent<BuildRingMenu>();
				}

				script.Init();

				BattleSound.PlaySE("Play_SE_RINGMANU", null);

				Menu = script;

				BattleCamera.EnableNgui(false);
			}

			BattleBuildingAreaTexture.Show();
		}

		public bool CanBuild() {
			if (buildAreaObject != null) {
				return buildAreaObject.CanBuild();
			}

			return false;
		}

		public void Pause() {
			if (buildAreaObject != null) {
				buildAreaObject.Pause();
			}
		}

		public void Resume() {
			if (buildAreaObject != null) {
				buildAreaObject.Resume();
			}
		}

		public override void Init() {
			base.Init();

			ShowItems();
			CreateBuildingRect();
		}

		public override void Close() {
			if (Menu == this) {
				Menu = null;
			}

			if (buildAreaObject != null) {
				buildAreaObject.Close();
				buildAreaObject = null;
			}

			//矢印を非表示
			BattleBuildingAreaTexture.Hide();

			base.Close();

			BattleCamera.EnableNgui(true);
		}

		public UIButtonAOE GetButtonItem(Sisters.BattleBuildingType buildingType) {
			foreach (var item in menuItems) {
				var buildingItem = item.GetComponent<BuildRingMenuItem>();
				if (buildingItem != null) {
					if (buildingItem.BuildingType == buildingType) {
						return buildingItem.gameObject.GetComponent<UIButtonAOE>();
					}
				}
			}
			return null;
		}

		private void ShowItems() {
			// Item index i is the slot index, so an invalid slot still takes its position as an
			// empty placeholder; slots [valid, invalid, valid] give building, empty, building.
			for (int i = 0; i < DataModel.BattleCondition.MyArmy.BuildingDeck.ExceptGarrisonSlots.Count; i++) {
				DataModel.ActiveArmy.BuildingSlot slot = DataModel.BattleCondition.MyArmy.BuildingDeck.ExceptGarrisonSlots[i];

				if (!slot.isValid) {
					AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleEmptyMenuItem", i);
					continue;
				}
				var buildingobj = AddItem("Prefabs/SceneBattle/UI/RingMenu/BattleBuildRingMenuItem", i);
				var buildingScript = buildingobj.GetComponent<BuildRingMenuItem>();

				buildingScript.Init(this, slot.Model);
			}

			ShowEmptyItems();
		}

		/// <summary>
		/// 建築エリアの生成
		/// </summary>
		private void CreateBuildingRect() {
			buildAreaObject = BuildAreaObject.Show();
			widget = GetComponent<UIWidget>();
			// The menu follows the area's anchor point, so it stays over the area centre.
			PositionTarget = buildAreaObject.AnchorPoint.transform;
		}
	}
}
