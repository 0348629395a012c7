/*
 * Builds and drives a resource building in battle. Create assembles the display object from the
 * building's graphic and links it to its battle model. The per-frame OnUpdate switches on the
 * model's status to update the construction gauge, reapply the position once complete, or start
 * the collapse animation. Tapping a completed building opens the destroy ring menu, and leaving
 * selection or calling CloseRingMenu closes it if one is open.
 */
using UnityEngine;
using Battle.UI;
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 資源建物クラス
	/// </summary>
	public class ResourceBuilding : MilitaryCenter
	{
		/// <summary>
		/// コンストラクター
		/// </summary>
		public ResourceBuilding()
		{
		}	
		
		/// <summary>
		/// 生産施設を作成します。
		/// </summary>
		/// <param name="battleModel">リソース建造物バトルデータモデル</param>
		/// <returns>生産施設ゲームオブジェクト</returns>
		public static GameObject Create( BattleBasicModel battleModel )
		{
			// ParameterModel is read through an as cast, so a model carrying another parameter
			// type yields null here and fails on the GraphicName access.
			BattleBuildingParameterModel parameterModel = battleModel.ParameterModel as BattleBuildingParameterModel;
			
			GameObject assetBundleModel;
			GameObject defObj = CreateBuildingModel( parameterModel.GraphicName,out assetBundleModel,
			                                        battleModel.Position, MilitaryCenter.GetDisplayLayer(battleModel.GroupId) );
			ResourceBuilding building = DisplayObject.GetSpecifiedComponent<ResourceBuilding>(defObj);
			building.parent = defObj;
			building.assetBundleModel = assetBundleModel;
			
			// Linking happens before SetPosition below reads ModelAdaptor.Position.
			building.LinkDataModel( battleModel );
			building.CreateBuildingUnderlay(battleModel);
			building.SetParent(building.parent);
			building.InitProductionGauge();

			building.InitGameObject();
			building.SetPosition(building.ModelAdaptor.Position);
			
			// The construction object receives the loaded model's parent transform.
			building.CreateConstructionObject(assetBundleModel.transform.parent);
			return defObj;
		}

		/// <summary>
		/// Ons the simple tap.
		/// </summary>
		public override void OnSimpleTap()
		{
			base.OnSimpleTap();
			// Only a completed building offers the destroy menu; taps during construction or
			// breakage run just the base handling.
			if( BuildingModel.Status == BattleBuildingModel.BuildingStatus.Completion ){
				DestroyBuildingRingMenu.Open(buildingThumb, BuildingModel);
			}
		}

		/// <summary>
		/// Ons the deviate out of select.
		/// </summary>
		public override void OnDeviateOutOfSelect()
		{
			base.OnDeviateOutOfSelect();
			if( DestroyBuildingRingMenu.Menu != null ){
				DestroyBuildingRingMenu.Menu.Close();
			}
		}
		#region NGUI buttom functions
#endregion

		#region  private function
		/// <summary>
		/// Raises the update even.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
			// Statuses other than these three do nothing here, while the damage effects and
			// eyesight drawing below update every frame regardless of status.
			switch( BuildingModel.Status ){
				case BattleBuildingModel.BuildingStatus.Construction: //!< 建築状態
					ConstructionUpdate();
					break;
				case BattleBuildingModel.BuildingStatus.Completion: //!< 建築完了状態(正常稼働中)
					CompleteUpdate();
					break;
				case BattleBuildingModel.BuildingStatus.Breakage: //!< 破壊状態
					StartCollapseAnime();
					break;
			}
			PopBuildingDamageEffect();
			/** 第一視界範囲内表示状態を更新する */
			UpdateWithinEyesightDraw();
		}
		
		/// <summary>
		/// 建物操作関連のUIを閉じる
		/// </summary>
		protected override void CloseRingMenu()
		{
			if( DestroyBuildingRingMenu.Menu != null ){
				DestroyBuildingRingMenu.Menu.Close();
			}
		}

		#region update method
		/// <summary>
		/// Constructions the update.
		/// </summary>
		private void ConstructionUpdate()
		{
			 UpdateProductionGauge( BuildingModel.BuildProgress, BuildingModel.BuildRemainingTime );
		}
		
		/// <summary>
		/// Completes the update.
		/// </summary>
		private void CompleteUpdate()
		{
			// Once the building is complete, its position is reapplied from the model every frame
			// and the build gauge is hidden.
			SetPosition( ModelAdaptor.Position);
			HideProductionGauge();
		}
		#endregion update method
		#endregion private function
	}
}
