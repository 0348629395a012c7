/*
 * Builds and drives a production workshop in battle. Create assembles it like the other buildings
 * but also creates a sortie gauge. OnUpdate switches on the model status to update the build
 * gauge, reapply the position, or start the collapse animation. The sortie gauge and the
 * spawn-weapon ring menu are kept apart: tapping a completed workshop opens the menu and hides the
 * gauge, and leaving selection closes the menu and shows the gauge again. ShowSortieGauge also
 * refuses to show the gauge while this workshop owns the open menu.
 */
using UnityEngine;
using Battle.UI;
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 生産施設クラス
	/// </summary>
	public class Workshop : MilitaryCenter
	{
		/// <summary>
		/// コンストラクター
		/// </summary>
		public Workshop()
		{
		}
		
		/// <summary>
		/// 生産施設を作成します。
		/// </summary>
		/// <param name="battleModel">生産施設バトルデータモデル</param>
		/// <returns>生産施設ゲームオブジェクト</returns>
		public static GameObject Create( BattleWorkshopModel battleModel )
		{
			// A parameter model of another type gives null here and fails on the GraphicName
			// access.
			BattleBuildingParameterModel parameterModel = battleModel.ParameterModel as BattleBuildingParameterModel;
			
			GameObject assetBundleModel;
			GameObject defObj = CreateBuildingModel( parameterModel.GraphicName,out assetBundleModel,
			                                        battleModel.Position, MilitaryCenter.GetDisplayLayer(battleModel.GroupId) );
			Workshop factory = DisplayObject.GetSpecifiedComponent<Workshop>(defObj);
			factory.parent = defObj;
			factory.assetBundleModel = assetBundleModel;
			
			factory.LinkDataModel( battleModel );
			
			factory.CreateBuildingUnderlay(battleModel);
			
			factory.SetParent(factory.parent);
			factory.InitProductionGauge();
			// Only the workshop creates a sortie gauge, after the production gauge and before
			// InitGameObject.
			factory.CreateSortieGauge();

			factory.InitGameObject();
			factory.SetPosition(factory.ModelAdaptor.Position);
			
			factory.CreateConstructionObject(assetBundleModel.transform.parent);

			return defObj;
		}
		/// <summary>
		/// Ons the simple tap.
		/// </summary>
		public override void OnSimpleTap()
		{
			base.OnSimpleTap();
			if( BuildingModel.Status == BattleBuildingModel.BuildingStatus.Completion ){
				// Opening the menu hides the sortie gauge, and OnDeviateOutOfSelect reverses both.
				SpawnWeaponRingMenu.Open(buildingThumb, BuildingModel);
				HideSortieGauge();
			}
		}

		/// <summary>
		/// Ons the deviate out of select.
		/// </summary>
		public override void OnDeviateOutOfSelect()
		{
			base.OnDeviateOutOfSelect();
			if( SpawnWeaponRingMenu.Menu != null ){
				SpawnWeaponRingMenu.Menu.Close();
			}
			// The gauge is shown even when no menu was open, since selection has ended either way.
			ShowSortieGauge();
		}

		/// <summary>
		/// 出撃ゲージを表示する事を伝えられた時の処理
		/// </summary>
		public override void ShowSortieGauge()
		{
			//! リングメニューが生存し かつ 開き主が当建造物である場合出撃ゲージ表示は破棄
			if( SpawnWeaponRingMenu.Menu != null &&
				SpawnWeaponRingMenu.Menu.CheckOwner( this.BuildingModel )){
				// Another building's open menu does not block this gauge; only a menu opened for
				// this workshop does.
				return;
			} else {
				base.ShowSortieGauge();				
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
			// Other statuses get no status work here, but the damage effects and eyesight drawing
			// still run every frame.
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
			if( SpawnWeaponRingMenu.Menu != null ){
				SpawnWeaponRingMenu.Menu.Close();
			}
			// Closing the UI also hides the sortie gauge, unlike OnDeviateOutOfSelect, which shows
			// it.
			HideSortieGauge();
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
			// Once the workshop is complete, its position is reapplied every frame and the build
			// gauge is hidden.
			SetPosition( ModelAdaptor.Position);
			HideProductionGauge();
		}
		#endregion update method
		#endregion private function
	}
}
