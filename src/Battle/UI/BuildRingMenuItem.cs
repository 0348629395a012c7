/*
 * One building choice in the build ring menu. Init binds it to its menu and building data and
 * draws the thumbnail, cost and cap; Update then redraws the built count when it changes and greys
 * the item out when the area or the battalion forbids the build. A click starts the build, over
 * the network in sync battles or as a local command otherwise, and closes the menu.
 */
using BattleModel;
using DataModel;

using UnityEngine;


namespace Battle.UI {
	public class BuildRingMenuItem : RingMenuItemBase {
		private BuildRingMenu parentMenu;
		
		private BattleBuildingDeployable buildingInfo;
		
		[SerializeField]
		private UISprite maxCountSprite;

		[SerializeField]
		private UISprite countSprite;

		private BattleBattalionModel battalionModel;

		/// <summary>
		/// -1 never matches a real count, so the first Update always writes the count sprite.
		/// </summary>
		private int prevCount = -1;

		public Sisters.BattleBuildingType BuildingType { get { return buildingInfo.BuildingType; } }
		
		public void Init(BuildRingMenu parentMenu, BattleBuildingDeployable buildingInfo) {
			this.parentMenu = parentMenu;
			this.buildingInfo = buildingInfo;
			
			battalionModel = BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID);

			SetThumbnail("Prefabs/Atlas/ui-BattleAtlas", buildingInfo.ThumbnailGraphic, Color.white);
			SetBattleResourceSprite(buildingInfo.BattleBuildCost);

			maxCountSprite.spriteName = string.Format("txt-num-{0}", buildingInfo.BuildingCountCap); 
			
			// Called once here so count and colour are right before the first frame.
			Update();
		}

		private void Update() {
			int count = battalionModel.GetExistBuildingCount(buildingInfo.BuildingType);
			if (count != prevCount) {
				countSprite.spriteName = string.Format("txt-num-{0}", count);
				prevCount = count;
			}

			var color = Color.white;
			if (!CanBuild()) {
				color = Color.grey;
				button.SetBrightnessImmediate(false);
			}
			else {
				button.SetBrightnessImmediate(true);
			}

			ChangeColor(color);
		}

		public override void OnMenuClick() {
			if (!CanBuild()) {
				return;
			}

			if (BattleCondition.IsSync) {
				// BuildPosition is read here, before parentMenu.Close, because Close releases the
				// area and the position would then read as zero.
				BattleBaseCtrl.SyncInstance.PhotonCommand.SendBeginBuild(this.buildingInfo.BuildingType,
					BattleModel.BattleBasicModel.CreateModelKey(BattleCondition.MyArmy.GroupID),
					parentMenu.BuildPosition);
			} else {
				// UIを閉じる前にBuildingTypeを取っておく
				new BeginBuildCommand(DataModel.BattleCondition.MyArmy.GroupID, this.buildingInfo.BuildingType,
					parentMenu.BuildPosition, false, null);
			}

			if (parentMenu != null) {
				parentMenu.Close();
			}

			BattleCamera.EnableNgui(true);
		}

		public override void OnMenuLongTap() {
		}

		private string GetAtlasName(bool atlasCommon) {
			int civID = Model.Instance.D.PlayerService.MainCivilizationID;
			string bundleName = DMUtility.GetBattleAssetBundleName(civID, atlasCommon);
			string atlasName = atlasCommon ?
				"buildings-common" :
				DMUtility.GetBuildingAtlasName(civID);

			return string.Format("{0}|{1}", bundleName, atlasName);
		}

		private bool CanBuild() {
			if (!parentMenu.CanBuild() || !battalionModel.CanBuildBuilding(this.buildingInfo.BuildingType)) {
				return false;
			}

			return true;
		}

		private void OnPress(bool isPress) {
			if (isPress) {
				// Turns NGUI input on only on press down; release leaves it unchanged.
				BattleCamera.EnableNgui(isPress);
			}
		}
	}
}
