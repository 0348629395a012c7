using System.Collections.Generic;
using UnityEngine;
using Battle.UI;
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 本拠地クラス
	/// The group's home base: heroes sortie from it, and it shoots at what comes in range.
	/// </summary>
	public class Garrison : MilitaryCenter
	{
		/// <summary>
		/// One home base per group, as in BattleGarrisonModel.
		/// </summary>
		private static readonly Dictionary<int, Garrison> garrisons = new Dictionary<int, Garrison>();

		/// <summary>
		/// コンストラクター
		/// </summary>
		public Garrison()
		{
		}

		/// <summary>
		/// Static state outlives a battle, so it is cleared before the next one starts.
		/// </summary>
		public static void Initialize()
		{
			garrisons.Clear();
		}

		public static Garrison Get(int groupId)
		{
			Garrison garrison;
			garrisons.TryGetValue(groupId, out garrison);
			return garrison;
		}

		/// <summary>
		/// 本拠地を作成します。
		/// </summary>
		/// <param name="battleModel">本拠地バトルデータモデル</param>
		/// <returns>本拠地ゲームオブジェクト</returns>
		public static GameObject Create( BattleGarrisonModel battleModel )
		{
			BattleBuildingParameterModel parameterModel = battleModel.ParameterModel as BattleBuildingParameterModel;

			GameObject assetBundleModel;
			GameObject defObj = CreateBuildingModel( parameterModel.GraphicName,out assetBundleModel,
			                                        battleModel.Position, MilitaryCenter.GetDisplayLayer(battleModel.GroupId) );
			Garrison garrison = DisplayObject.GetSpecifiedComponent<Garrison>(defObj);
			garrison.parent = defObj;
			garrison.assetBundleModel = assetBundleModel;

			garrison.LinkDataModel( battleModel );
			garrison.CreateBuildingUnderlay(battleModel);
			garrison.SetParent(garrison.parent);
			garrison.InitProductionGauge();
			garrison.CreateSortieGauge();

			// The home base shoots with the same building AI as the watchtower.
			garrison.InitAiTree( "ai-building.unity3d|ai-building" );

			garrison.InitGameObject();
			garrison.SetPosition(garrison.ModelAdaptor.Position);

			garrison.CreateConstructionObject(assetBundleModel.transform.parent);

			garrisons[battleModel.GroupId] = garrison;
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
			DeviateOufOfSelectWithoutGauge();
			ShowSortieGauge();
		}

		/// <summary>
		/// Drops the selection and closes the hero ring menu, but leaves the sortie gauge hidden.
		/// </summary>
		public void DeviateOufOfSelectWithoutGauge()
		{
			base.OnDeviateOutOfSelect();
			if( SpawnHeroRingMenu.Menu != null ){
				SpawnHeroRingMenu.Menu.Close();
			}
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

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (ModelAdaptor != null && Get(ModelAdaptor.GroupId) == this)
			{
				garrisons.Remove(ModelAdaptor.GroupId);
			}
		}
		#endregion private function
	}
}
