/*
 * Builds and drives a watch tower in battle. It is set up like the other buildings, except that
 * Create also loads an AI tree. OnUpdate switches on the linked model's status to update the
 * construction gauge, reapply the position once complete, or start the collapse animation, and
 * tapping a completed tower opens the destroy ring menu. OnAttack turns the model's current attack
 * targets into arrow effects: one per target without a hero object, or one for the hero plus one
 * per soldier in its list. Each attack then plays a single arrow-shot sound.
 */
using UnityEngine;
using Battle.UI;
using BattleModel;


namespace Battle
{
	/// <summary>
	/// 見張り台クラス
	/// </summary>
	public class WatchTower : MilitaryCenter
	{
		/// <summary>
		/// コンストラクター
		/// </summary>
		public WatchTower()
		{
		}
		
		/// <summary>
		/// 見張り台を作成します。
		/// </summary>
		/// <param name="battleModel">見張り台バトルデータモデル</param>
		/// <returns>生産施設ゲームオブジェクト</returns>
		public static GameObject Create( BattleBasicModel battleModel )
		{
			// A parameter model of another type gives null here and fails on the GraphicName
			// access.
			BattleBuildingParameterModel parameterModel = battleModel.ParameterModel as BattleBuildingParameterModel;
			
			GameObject assetBundleModel;
			GameObject defObj = CreateBuildingModel( parameterModel.GraphicName,out assetBundleModel,
			                                        battleModel.Position, MilitaryCenter.GetDisplayLayer(battleModel.GroupId) );
			WatchTower building = DisplayObject.GetSpecifiedComponent<WatchTower>(defObj);
			building.parent = defObj;
			building.assetBundleModel = assetBundleModel;
			
			building.LinkDataModel( battleModel );
			building.CreateBuildingUnderlay(battleModel);
			building.SetParent(building.parent);
			building.InitProductionGauge();
			
			// Unlike the other buildings shown, the watch tower loads an AI tree; this happens
			// after the gauge and before InitGameObject.
			building.InitAiTree( "ai-building.unity3d|ai-building" );
			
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
			// Only a completed tower opens the destroy menu.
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
			// The status is read by casting the adaptor's data model, so a model that is not a
			// BattleBuildingModel gives null and fails on Status.
			BattleBuildingModel model = ModelAdaptor.BattleDataModel as BattleBuildingModel;
			switch( model.Status ){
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
		/// 攻撃処理
		/// </summary>
		protected override void OnAttack()
		{
			// Arrows start from the model's center, raised by the path collider's center height
			// when a collider exists.
			Vector3 startPosition = BuildingModel.CenterPosition;
			if( pathCollider != null ){
				startPosition.y += pathCollider.center.y;
			}
			foreach( BattleAttackTargetModel.TargetInfo targetInfo in BuildingModel.AttackTarget ){
				BattleBasicModel targetModel = targetInfo.ModelData;
				Hero heroGameObject = Hero.GetHeroGameObject(targetModel);
				// A target with no hero object gets one arrow aimed at its model's center.
				if( heroGameObject == null ){
					//!攻撃対象のゲームオブジェクトがないので、モデルの中心位置へエフェクトを投げる
					BattleEffectManager.Instance.ReserveThrowEffect(BattleEffectManager.ThrowEffectType.buildingArrow, startPosition, targetModel.CenterPosition);
				} else {
					Vector3 targetPosition = heroGameObject.CachedTransform.position;
					//! 英雄に弓エフェクトを予約
					BattleEffectManager.Instance.ReserveThrowEffect(BattleEffectManager.ThrowEffectType.buildingArrow, startPosition, targetPosition);

					// Each of the hero's soldiers also gets its own arrow, so a hero with 3
					// soldiers draws 4 arrows.
					int max = heroGameObject.soldierList.Count;
					for( int i = 0; i < max; i++){
						targetPosition = heroGameObject.soldierList[i].CachedTransform.position;
						//! 兵士達にも弓エフェクトを予約
						BattleEffectManager.Instance.ReserveThrowEffect(BattleEffectManager.ThrowEffectType.buildingArrow, startPosition, targetPosition);
					}					
				}
			}			
			
			// The shot sound plays once per attack call, whether there are no targets or many.
			BattleSound.PlaySE( "Play_SE_ARROWSHOT", CachedGameObject );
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
			// Once the tower is complete, its position is reapplied every frame and the build
			// gauge is hidden.
			SetPosition( ModelAdaptor.Position);
			HideProductionGauge();
		}
		#endregion update method
		#endregion private function
	}
}
