using UnityEngine;
using Battle.UI;
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 前線基地クラス
	/// A forward base: heroes sortie from it as from the home base.
	/// </summary>
	public class FrontlineBase : MilitaryCenter
	{
		/// <summary>
		/// コンストラクター
		/// </summary>
		public FrontlineBase()
		{
		}

		/// <summary>
		/// 前線基地を作成します。
		/// </summary>
		/// <param name="battleModel">前線基地バトルデータモデル</param>
		/// <returns>前線基地ゲームオブジェクト</returns>
		public static GameObject Create( BattleFrontlineBaseModel battleModel )
		{
			BattleBuildingParameterModel parameterModel = battleModel.ParameterModel as BattleBuildingParameterModel;

			GameObject assetBundleModel;
			GameObject defObj = CreateBuildingModel( parameterModel.GraphicName,out assetBundleModel,
			                                        battleModel.Position, MilitaryCenter.GetDisplayLayer(battleModel.GroupId) );
			FrontlineBase building = DisplayObject.GetSpecifiedComponent<FrontlineBase>(defObj);
			building.parent = defObj;
			building.assetBundleModel = assetBundleModel;

			building.LinkDataModel( battleModel );
			building.CreateBuildingUnderlay(battleModel);
			building.SetParent(building.parent);
			building.InitProductionGauge();
			building.CreateSortieGauge();

			building.InitGameObject();
			building.SetPosition(building.ModelAdaptor.Position);

			building.CreateConstructionObject(assetBundleModel.transform.parent);
			return defObj;
		}

		/// <summary>
		/// Ons the simple tap.
		/// </summary>
		public override void OnSimpleTap()
		{
			base.OnSimpleTap();
			if( BuildingModel.Status == BattleBuildingModel.BuildingStatus.Completion ){
				// The hero ring menu and the sortie gauge are never shown together.
				SpawnHeroRingMenu.Open(buildingThumb, BuildingModel);
				HideSortieGauge();
			}
		}

		/// <summary>
		/// Ons the deviate out of select.
		/// </summary>
		public override void OnDeviateOutOfSelect()
		{
			base.OnDeviateOutOfSelect();
			if( SpawnHeroRingMenu.Menu != null ){
				SpawnHeroRingMenu.Menu.Close();
			}
			ShowSortieGauge();
		}

		/// <summary>
		/// 出撃ゲージを表示する事を伝えられた時の処理
		/// </summary>
		public override void ShowSortieGauge()
		{
			// While this building's own ring menu is open the gauge stays hidden.
			if( SpawnHeroRingMenu.Menu != null &&
				SpawnHeroRingMenu.Menu.CheckOwner( this.BuildingModel )){
				return;
			}
			base.ShowSortieGauge();
		}

		#region  private function
		/// <summary>
		/// Raises the update even.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
			switch( BuildingModel.Status ){
				case BattleBuildingModel.BuildingStatus.Construction: //!< 建築状態
					UpdateProductionGauge( BuildingModel.BuildProgress, BuildingModel.BuildRemainingTime );
					break;
				case BattleBuildingModel.BuildingStatus.Completion: //!< 建築完了状態(正常稼働中)
					SetPosition( ModelAdaptor.Position);
					HideProductionGauge();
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
			if( SpawnHeroRingMenu.Menu != null ){
				SpawnHeroRingMenu.Menu.Close();
			}
			HideSortieGauge();
		}

		#endregion private function
	}
}
