/*
 * A resource site on the battlefield. Create spawns the model from an asset bundle at double
 * scale, links the data model and trims the path collider to multiples of 10. It copies that box
 * into the root collider, updates A* over its bounds and registers the site in a static list and
 * the targetable registry. Each frame OnUpdate moves it from the Invisible layer to Building,
 * updates visibility and destroys the site once its resource amount is zero or less.
 * DestroyDisplayObject undoes the registration, and scout events schedule a delayed effect through
 * SecondsLaterCallback.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Daughters;
using Sisters;
using Battle.Log;

namespace Battle
{
    /// <summary> 資源地 </summary>
	public class ResourceLand : DisplayObject
    {
		/// <summary> 生成した資源地の全データ </summary>
		private static List<ResourceLand> resourceLands = new List<ResourceLand>();

		/// <summary>
		/// 生成した全ての資源地
		/// </summary>
		public static List<ResourceLand> ResourceLands
		{
			get { return resourceLands; }
		}

		/// <summary> モデルのゲームオブジェクト </summary>
		GameObject assetBundleModel;

		/// <summary> 経路判定用のコライダー </summary>
		UnityEngine.BoxCollider pathCollider;

		/// <summary> フィールドに配置した位置 </summary>
		private Vector3 spawnPosition;

		/// <summary> 作成 </summary>
		public static GameObject Create(BattleModel.BattleResourceLandModel battleModel)
		{	
			GameObject gameObject = new GameObject("Resource Land");

			// Scale parent
			GameObject scale = new GameObject("scale");
			Transform scaleTransform = scale.transform;
			scaleTransform.parent = gameObject.transform;
			// When the bundle is not already reserved, a synchronous load is requested so Spawn
			// below can use it.
			if (!ResourceManager.ReserveIfContains("building-resource.unity3d|model", null))
			{
				ResourceManager.AddLoadRequest("building-resource.unity3d|model", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}

			// Actor
			GameObject model = ResourceManager.Spawn("building-resource.unity3d|model", scaleTransform);
			scaleTransform.localScale = Vector3.one * 2f;

			// モデルのリンク
			ResourceLand resource = DisplayObject.GetSpecifiedComponent<ResourceLand>(gameObject);
			resource.assetBundleModel = model;
			resource.SetParent(gameObject, null);
			resource.LinkDataModel(battleModel);

			// 当たり判定のあるコライダーを取得する
			BoxCollider[] colliders = model.GetComponentsInChildren<BoxCollider>();
			for (int i = 0, n = colliders.Length; i < n; i++)
			{
				BoxCollider collider = colliders[i];
				// Only the first collider on the PathCollision layer is used.
				if (collider.gameObject.layer == LayerConst.PathCollision)
				{
					// 経路用コライダーのサイズを10単位に切り捨てる
					Vector3 size = collider.size;
					// Rounds down to a multiple of 10. For example, size.x 37 becomes 37 - 7 = 30.
					size.x -= (size.x % 10);
					size.z -= (size.z % 10);
					collider.size = size;
					resource.pathCollider = collider;
					break;
				}
			}

			// リジッドボディにも当たり判定をつけ、フリックパスの衝突判定用する
			UnityEngine.BoxCollider rigidCollider = model.collider as UnityEngine.BoxCollider;
			if (rigidCollider != null)
			{
				// The root collider copies the trimmed box, so flick-path collisions match path
				// blocking.
				rigidCollider.center = resource.pathCollider.center;
				rigidCollider.size = resource.pathCollider.size;
			}

			// パーツの初期化
			resource.InitGameObject();
			// The spawn position is kept so the same map entry can be removed on destroy.
			resource.spawnPosition = resource.ModelAdaptor.Position;
			resource.SetPosition(resource.ModelAdaptor.Position);
			// Unsubscribed in DestroyDisplayObject.
			battleModel.OnScout += resource.OnScouted;

			// 資源地はデフォルトで非表示レイヤーへ
			Utility.SetLayerRecursively(gameObject, LayerConst.Invisible);

			// AStar更新及び検索対象に追加する
			BattleBaseCtrl.Instance.OnAStarPathUpdate(resource.pathCollider.bounds);
			// Sites stay in this static list until DestroyDisplayObject removes them.
			resourceLands.Add(resource);
			DisplayObject.RegisterTargetableObject(resource);

			// Only sites that appear during battle are logged, with their grid indexes.
			if (!battleModel.IsInitialLocated)
			{
				BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.PopResourceLand, new object[] { battleModel.GetPositionXIndex(), battleModel.GetPositionYIndex() });
			}

			return gameObject;
		}
		
		/// <summary> 資源地は空か </summary>
		public bool IsEmpty()
		{
			//資源地モデルへのキャスト
			var resourceLandModel = ModelAdaptor.BattleDataModel as BattleModel.BattleResourceLandModel;
			// Any amount of zero or less counts as empty.
			if (resourceLandModel.ResourceAmount <= 0) { return true; }
			return false;
		}
		
		/// <summary> 建物か </summary>
		override public bool IsBuilding() { return true; }
		
		/// <summary> オブジェクトを削除する </summary>
		public void DestroyDisplayObject()
		{
			//削除の際にscoutのコールバックLinkDataModel内で登録したコールバックを除去しておく
			(ModelAdaptor.BattleDataModel as BattleModel.BattleResourceLandModel).OnScout -= OnScouted;

			// AStar更新
			BattleBaseCtrl.Instance.OnAStarPathUpdate(pathCollider.bounds);
			// Removes the building entry at the spawn position from the map info.
			BattleObjectMapInfo.AllMapRemoveBuilding(spawnPosition, 8);

			// 資源管理リストから除去
			if (resourceLands.Contains(this))
			{
				// The model is only returned to the pool when the site was still listed, so a
				// second destroy does not unspawn it again.
				resourceLands.Remove(this);

				if (ResourceManager.IsPoolManaged(assetBundleModel))
				{
					ResourceManager.Unspawn(assetBundleModel);
					assetBundleModel = null;
				}
			}

			GameObject.Destroy(this.gameObject);
		}

		/// <summary> 更新デリゲート（フレーム毎に呼ばれる） </summary>
		protected override void OnUpdate()
		{
			// 非表示レイヤーならば建物レイヤーへ戻す
			if (CachedGameObject.layer == LayerConst.Invisible)
			{
				// Sites are created on the Invisible layer and switch to Building on their first
				// update.
				Utility.SetLayerRecursively(CachedGameObject, LayerConst.Building);
			}
			// After the visibility update, an empty site destroys itself in the same frame.
			UpdateWithinEyesightDraw();
			//無ければ破壊する
			if (IsEmpty()) { DestroyDisplayObject(); }
		}
		
		/// <summary> 威力偵察を受けたときに行われるイベント </summary>
		private void OnScouted(SkillEffectType effectType)
		{
			// none means no effect to show.
			if (effectType == SkillEffectType.none) { return; }
			// Any existing effect of the same type is removed before the delay starts.
			RemoveSkillEffect(effectType);
			SecondsLaterCallback callback = DisplayObject.GetSpecifiedComponent<SecondsLaterCallback>(this.CachedGameObject);
			// One SecondsLaterCallback is reused per site, so a new scout overwrites the delay and
			// the handler and restarts the countdown; only the latest scout's effect appears.
			callback.time = ScoutSkillEffectDelaySec;
			callback.OnComplete = () =>
			{
				// The handler is cleared first so it cannot run again.
				callback.OnComplete = null;
				var buffEffect = BattleEffectManager.Instance.PopHeroSkillEffect(effectType, this.CachedTransform, this.CachedTransform.position,
					true, true, EffectLoader.SkillEffectNameType.Other, EffectLoader.SkillEffectNameSuffix.none, EffectLoader.SkillEffectNameSuffix.none);
				buffEffect.CachedTransform.localRotation = UnityEngine.Quaternion.identity;
				// Offsets the effect from the site's pivot to its model centre.
				buffEffect.CachedTransform.localPosition = ModelAdaptor.CenterPosition - ModelAdaptor.Position;
				SetupWithinEyesightDraw(buffEffect.Renderers);
				AddSkillEffect(effectType, buffEffect);
			};
			callback.CountStart();
		}
    }
}
