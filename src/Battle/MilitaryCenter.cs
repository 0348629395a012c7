/*
 * Renders one battle building and manages its lifetime, from construction through damage to
 * collapse and teardown. LinkDataModel ties the view to a BattleBuildingModel, so status changes
 * reach OnStatusShift and attacks reach OnAttack. The Create* helpers build the model under a
 * "scale" child, the underlay, the tinted construction scaffold and the sortie gauge. OnUpdate
 * then refreshes visibility and the gauge each frame. Collapse and demolish animations both end in
 * OnDestroyFromMotionEvent, which runs DestroyDisplayObject to release pooled assets and refresh
 * A* pathing.
 */
using BattleModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using Battle.UI;
using Daughters;

namespace Battle
{
	public class MilitaryCenter : DisplayObject
	{
		protected BattleBuildingThumb buildingThumb;
		protected GameObject assetBundleModel;
		protected BattleEffect buildingDamageEffect;
		protected GameObject parent;
		protected BuildingLine buildingLine;
		protected BoxCollider pathCollider;

		/// <summary>
		/// Shared by every instance and loaded at most once per process in Start;
		/// PlayCollapseAnimation swaps these in to play the collapse.
		/// </summary>
		private static RuntimeAnimatorController collapseAnimeController;
		private static RuntimeAnimatorController collapseFloorAnimeController;

		/// <summary>
		/// Holds the tier of the damage effect that was last spawned; SpawnDamageEffect returns
		/// early when asked for the same tier again.
		/// </summary>
		private BuildingDamageStatus damageStatus = BuildingDamageStatus.None;
		private GameObject constructionObject;
		private Animator constructionAnim;
		private Renderer[] constructionRenderers;
		private Animator buildingAnim;
		private Animator floorAnim;
		/// <summary>
		/// Set by both collapse and demolish paths so StartCollapseAnime runs at most once;
		/// CreateBuildingUnderlay resets it to false.
		/// </summary>
		private bool isStartCollapseAnime;
		private BattleUIProductionGauge sortieGauge;
		private BattleEffect brBuildingEffect;

		/// <summary>
		/// Derived from the runtime type in LinkDataModel. Garrisons skip the A* refresh while
		/// under construction and use a different collapse effect and sound.
		/// </summary>
		private bool isGarrison;

		public BattleBuildingModel BuildingModel { get; private set; }
		public override BattleUIThumbBase Thumb { get { return buildingThumb; } }
		/// <summary>
		/// The "scale" child found in SetParent; damage, collapse and resource effects are anchored
		/// to it so they follow the model's scaled frame.
		/// </summary>
		protected Transform ScaleRoot { get; private set; }

		#region Override methods from DisplayObject.
		/// <summary>
		/// Turns on the selection line; the thumbnail moves to the selected-thumbnail layer only
		/// once construction is complete.
		/// </summary>
		public override void OnSimpleTap()
		{
			base.OnSimpleTap();

			if (buildingLine != null)
			{
				buildingLine.ShowSelectEffect(true);
			}

			if (BuildingModel.Status == BattleBuildingModel.BuildingStatus.Completion && buildingThumb != null)
			{
				BattleUIController.Instance.ChangeLayer(buildingThumb.CachedTransform, BattleUIController.BattleUILayer.SelectedThumbnail);
			}
		}

		/// <summary>
		/// Returns the thumbnail to its own PanelLayer rather than a fixed layer, undoing
		/// OnSimpleTap.
		/// </summary>
		public override void OnDeviateOutOfSelect()
		{
			base.OnDeviateOutOfSelect();

			if (buildingLine != null)
			{
				buildingLine.ShowSelectEffect(false);
			}

			if (buildingThumb != null)
			{
				BattleUIController.Instance.ChangeLayer(buildingThumb.transform, buildingThumb.PanelLayer);
			}
		}

		public override bool IsBuilding()
		{
			return true;
		}

		/// <summary>
		/// Idempotent: the effect is created once, picked by side, and scaled by 2 on the building
		/// transform.
		/// </summary>
		public override void CreateTargetEffect()
		{
			if (CampaignTargetEffect != null)
			{
				return;
			}

			string effectname = ModelAdaptor.IsPlayerGroup() ? "Effects.unity3d|Effects/Battle/ba053-56/ba055_pre" : "Effects.unity3d|Effects/Battle/ba053-56/ba054_pre";
			BattleTargetEffect e = BattleEffectManager.Instance.PopTargetEffect(effectname, CachedTransform, Vector3.zero, Vector3.one * 2f);
			CampaignTargetEffect = TargetEffect.Setup(e, false);
		}
		#endregion Override methods from DisplayObject.

		/// <summary>
		/// Clearing buildingThumb first makes CloseUnitThumb return early during teardown, so the
		/// thumbnail is not closed here. The non-null callback also enables the garrison "ray06"
		/// child and disposes the collapse effect before the callback runs.
		/// </summary>
		public void PlayLastConditionCollapsedAnimation(Action callback)
		{
			buildingThumb = null;
			PlayCollapseAnimation(callback);
		}

		public void ShowBattleResourceBuildingEffect()
		{
			// The effect unspawns itself after its Duration; the timer also clears the field, and
			// OnDestroy disposes it if teardown comes first.
			brBuildingEffect = BattleEffectManager.Instance.PopBattleEffect("Effects.unity3d|Effects/Battle/ba066/ba066_prefab", ScaleRoot, Vector3.zero);
			BattleEffectManager.Instance.AddUnspawnTimerEvent(brBuildingEffect, brBuildingEffect.Duration,
						() =>
						{
							if (brBuildingEffect != null)
							{
								brBuildingEffect.Dispose();
								brBuildingEffect = null;
							}
						});
			brBuildingEffect.Play();
			BattleSound.PlaySE("Play_SE_BATTLE_BR_GET", gameObject);
		}

		/// <summary>
		/// Null-safe toggle; UpdateSortieGauge only ever hides the gauge, so showing it depends on
		/// callers of this method.
		/// </summary>
		public virtual void ShowSortieGauge()
		{
			if (sortieGauge == null || sortieGauge.CachedGameObject == null)
			{
				return;
			}

			sortieGauge.CachedGameObject.SetActive(true);
		}

		public void HideSortieGauge()
		{
			if (sortieGauge == null || sortieGauge.CachedGameObject == null)
			{
				return;
			}

			sortieGauge.CachedGameObject.SetActive(false);
		}

		public override void PickupAttackTarget()
		{
			// Guard keeps the cursor from being opened twice for the same pickup.
			if (IsPickupAttackTarget)
			{
				return;
			}

			IsPickupAttackTarget = true;

			PickupTargetCursor(true);
		}

		public override void CancelPickupAttackTarget()
		{
			if (!IsPickupAttackTarget)
			{
				return;
			}

			IsPickupAttackTarget = false;

			// 選択解除
			CloseTargetCursor();
		}

		/// <summary>
		/// Unlike the pickup pair this has no guard and always clears the flag before confirming.
		/// </summary>
		public override void DecideAttackedTarget()
		{
			IsPickupAttackTarget = false;

			DecidedTarget();
		}

		/// <summary>
		/// Finds where the line from targetCenter toward the building's centre crosses the building
		/// outline. It first picks the footprint side whose endpoints have the smallest summed
		/// squared distance to the target. If the two lines are not coplanar, or the crossing falls
		/// outside the target–centre span, it returns that side's start corner.
		/// </summary>
		public Vector3 CrossPosition(Vector3 targetCenter)
		{
			// Segments are built lazily from the collider bounds at the first call and reused
			// afterward.
			if (segments == null)
			{
				CreateSegments();
			}

			// ターゲットの中心に近い線分を取得。
			int index = 0;
			float minLength = float.MaxValue;
			for (int i = 0, count = segments.Length; i < count; ++i)
			{
				float lengthA = Vector3.SqrMagnitude(segments[i].A - targetCenter);
				float lengthB = Vector3.SqrMagnitude(segments[i].B - targetCenter);
				float length = lengthA + lengthB;
				if (length < minLength)
				{
					index = i;
					minLength = length;
				}
			}
			Segment segment = segments[index];

			Vector3 diff = BuildingModel.CenterPosition - targetCenter;
			Vector3 aToTarget = segment.A - targetCenter;
			Vector3 normal = Vector3.Cross(diff, segment.Dir);
			Vector3 baseVector = Vector3.Cross(aToTarget, segment.Dir);
			// Coplanarity test: a non-zero triple product (beyond ±1e-05) means the lines are skew
			// and have no intersection.
			float diffDotNormal = Vector3.Dot(aToTarget, normal);
			if (diffDotNormal >= 1e-05f || diffDotNormal <= -1e-05f)
			{
				// 交わらないので、セグメントの始点を返す。
				return segment.A;
			}

			// 交点を求める。
			float t = Vector3.Dot(baseVector, normal) / Vector3.SqrMagnitude(normal);
			if (t >= 0 && t <= 1)
			{
				return targetCenter + diff * t;
			}

			// 線分の範囲外なので、セグメントの始点を返す。
			return segment.A;
		}

		/// <summary>
		/// The `as` cast yields null for a missing or mistyped asset, and the null checks then
		/// retry the load on the next Start.
		/// </summary>
		protected override void Start()
		{
			if (collapseAnimeController == null)
			{
				collapseAnimeController = Resources.Load("Motions/Collapse/destroy-building-con") as RuntimeAnimatorController;
			}
			if (collapseFloorAnimeController == null)
			{
				collapseFloorAnimeController = Resources.Load("Motions/Collapse/destroy-richfloor-con") as RuntimeAnimatorController;
			}
		}

		protected override void OnUpdate()
		{
			// Nothing is updated until construction completes, so the gauge and the enemy
			// thumbnail stay as they are during building.
			if (!BuildingModel.IsCompletion())
			{
				return;
			}

			// 建造完了後に視界に入ったら、バーのみ表示。
			if (ModelAdaptor.IsEnemyGroup() && buildingThumb != null)
			{
				if (BuildingModel.IsAbsoluteWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID))
				{
					BattleUIThumbBase.AdjustAllThumbPosition();
					buildingThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.BarOnly;
				}
				else
				{
					buildingThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.None;
				}
			}

			UpdateSortieGauge();
		}

		/// <summary>
		/// Returns true only on frames where visibility flips; player buildings are always drawn.
		/// </summary>
		protected override bool UpdateWithinEyesightDraw()
		{
			bool draw = BuildingModel.IsPlayerGroup() || BuildingModel.IsAbsoluteWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID);
			if (inEyesight == draw)
			{
				return false;
			}

			inEyesight = draw;
			DisplayRenderer(inEyesight);
			return true;
		}

		protected override void SetupWithinEyesightDraw(Renderer[] renderers)
		{
			// Seeds inEyesight before the base setup so the renderers start in the right visible
			// state.
			inEyesight = BuildingModel.IsPlayerGroup() || BuildingModel.IsAbsoluteWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID);
			base.SetupWithinEyesightDraw(renderers);
		}

		/// <summary>
		/// Player side only. The gauge is spawned inactive, anchored to the building GameObject,
		/// and shown later by ShowSortieGauge.
		/// </summary>
		protected void CreateSortieGauge()
		{
			if (ModelAdaptor.BattleDataModel.IsEnemyGroup())
			{
				return;
			}

			GameObject go = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/BattleUIProductionGauge", BattleUIController.BattleUILayer.Other, true);
			sortieGauge = go.GetComponent<BattleUIProductionGauge>();
			sortieGauge.IsNoUpdateScale = false;
			UIWidget root = sortieGauge.Widget;
            NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer(root, CachedGameObject, 0);
			go.SetActive(false);
		}

		/// <summary>
		/// Mirrors the currently producing unit each frame and hides the gauge when nothing is in
		/// production.
		/// </summary>
		protected void UpdateSortieGauge()
		{
			if (sortieGauge == null)
			{
				return;
			}

			BattleMilitaryModel m = BuildingModel.ProductingObject;
			if (m == null)
			{
				HideSortieGauge();
				return;
			}

			sortieGauge.ProgressValue = m.SortieProgress;

			// Rounded up so a partial second still shows; for example 3.2 seconds displays as 4.
			int remainTime = Mathf.CeilToInt(m.SortieRemainingTime);
			sortieGauge.RemainingTimeLabel = TimeFormat.BuildingTime(remainTime);

			List<int> reserveIds = ReserveAction.GetReserveIds(BuildingModel);
			sortieGauge.SetReserveIcon(reserveIds);
		}

		/// <summary>
		/// HPPercent is treated as a 0–1 fraction: 0.75 and above gives None, 0.5 gives Small, 0.25
		/// gives Medium, and anything above 0 gives Large. For example, 0.6 gives Small. At 0 or
		/// below no call is made, so the current effect stays, and Destroyed is never chosen here.
		/// </summary>
		protected void PopBuildingDamageEffect()
		{
			float percent = (float)BuildingModel.HPPercent;
			if (percent >= 0.75f)
			{
				SpawnDamageEffect(BuildingDamageStatus.None);
			}
			else if (percent >= 0.5f)
			{
				SpawnDamageEffect(BuildingDamageStatus.Small);
			}
			else if (percent >= 0.25f)
			{
				SpawnDamageEffect(BuildingDamageStatus.Medium);
			}
			else if (percent > 0.0f)
			{
				SpawnDamageEffect(BuildingDamageStatus.Large);
			}
		}

		protected override void OnDestroy()
		{
			// Detaches the status callback so the model stops calling into this destroyed view.
			if (BuildingModel != null)
			{
				BuildingModel.OnBuildingStatusChanged = null;
			}

			if (brBuildingEffect != null)
			{
				brBuildingEffect.Dispose();
			}

			base.OnDestroy();
		}

		/// <summary>
		/// Dir is the unnormalized b−a vector; CrossPosition's cross-product formula does not need
		/// unit length.
		/// </summary>
		private struct Segment
		{
			public Vector3 A;
			public Vector3 B;
			public Vector3 Dir;

			public Segment(Vector3 a, Vector3 b)
			{
				A = a;
				B = b;
				Dir = b - a;
			}
		}

		/// <summary>
		/// Attaches the view to its model. If the model is not a BattleBuildingModel, BuildingModel
		/// is null and no callbacks are attached.
		/// </summary>
		protected override void LinkDataModel(BattleBasicModel battleModel)
		{
			base.LinkDataModel(battleModel);

			BuildingModel = battleModel as BattleBuildingModel;
			if (BuildingModel != null)
			{
				BuildingModel.SetOnAttack(OnAttack);
				BuildingModel.OnBuildingStatusChanged = OnStatusShift;
			}

			DisplayObject.RegisterTargetableObject(this);
			InitTargetCursor(battleModel, BattleUITargetCursor.CursorType.Building);
			// Computed after the model is linked; CreateConstructionObject, OnStatusShift and
			// PlayCollapseAnimation branch on it.
			isGarrison = this is Garrison;
		}

		/// <summary>
		/// With no parent given, the building goes under BuildingsRoot. ScaleRoot is then looked up
		/// by the "scale" name that CreateBuildingModel assigns.
		/// </summary>
		protected override void SetParent(GameObject child, GameObject parent = null)
		{
			if (parent == null)
			{
				parent = DisplayObject.BuildingsRoot;
			}

			Transform ct = child.transform;
			ct.parent = parent.transform;
			ScaleRoot = ct.FindChild("scale");
		}

		/// <summary>
		/// Builds a root at spawnPosition with a "scale" child holding the spawned model, and sizes
		/// a box collider from buildingScale. The model is loaded synchronously only when its
		/// bundle is known and it is not already reserved.
		/// </summary>
		protected static GameObject CreateBuildingModel(string bundleMapName, out GameObject assetBundleModel, Vector3 spawnPosition, int layer, float buildingScale = 1.6f)
		{
			GameObject go = new GameObject();
			Transform ct = go.transform;
			ct.localPosition = spawnPosition;

			GameObject scaleGo = new GameObject("scale");
			Transform scaleCt = scaleGo.transform;
			// Example: the default scale 1.6 gives offset 40×0.4×0.5 = 8 on x and z; a scale of 2
			// gives 0.
			float posOffset = 40f * (2f - buildingScale) * 0.5f;
			scaleCt.parent = ct;
			scaleCt.localPosition = new Vector3(posOffset, 0, posOffset);
			scaleCt.localScale = Vector3.one * buildingScale;

			string path = bundleMapName + ".unity3d";
			string modelPath = path + "|model";
			if (!ResourceManager.ReserveIfContains(modelPath) && ResourceManager.Contains(path))
			{
				ResourceManager.AddLoadRequest(modelPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}

			assetBundleModel = ResourceManager.Spawn(modelPath, scaleCt, CategoryEnum.Battle, true);
			// Order matters: the whole tree gets the requested layer first, then the model alone
			// is overridden to Invisible until completion changes layers.
			Utility.SetLayerRecursively(go, layer);
			Utility.SetLayerRecursively(assetBundleModel, LayerConst.Invisible);

			// コライダーを設定
			float buildingBckSize = 40f * buildingScale;
			float halfBckSize = buildingBckSize * 0.5f;
			BoxCollider collider = DisplayObject.GetSpecifiedComponent<BoxCollider>(go);

			collider.center = new Vector3(halfBckSize, buildingBckSize * 0.25f, halfBckSize);
			collider.size = new Vector3(buildingBckSize, halfBckSize, buildingBckSize);

			return go;
		}

		/// <summary>
		/// Sets up the floor, outline line, path collider and building animator. It must run after
		/// assetBundleModel is assigned and before CreateConstructionObject, which needs
		/// pathCollider for its A* refresh.
		/// </summary>
		protected void CreateBuildingUnderlay(BattleBasicModel model)
		{
			BattleBuildingParameterModel paramModel = model.ParameterModel as BattleBuildingParameterModel;

			string bundlePath = DMUtility.GetAssetBundlePath(paramModel.UnderlayBundleName);
			// With an underlay bundle, the line and floor animator come from the spawned underlay;
			// otherwise the line is taken from the building model itself.
			if (!string.IsNullOrEmpty(bundlePath))
			{
				int civ = DataModel.BattleCondition.MyArmy.Civ;
				if (model.IsEnemyGroup())
				{
					civ = DataModel.BattleCondition.EnemyArmy.Civ;
				}

				UnitMaterialManager.ColorType colorType = model.IsPlayerGroup() ? UnitMaterialManager.ColorType.Blue : UnitMaterialManager.ColorType.Red;
				string assetBundleModel = DMUtility.AssetBundlePathOf(bundlePath, "model");
				string textureName = DMUtility.AssetBundlePathOf(bundlePath, "tex-" + colorType.ColorTypeName());

				if (ResourceManager.Contains(bundlePath))
				{
					if (!ResourceManager.ReserveIfContains(assetBundleModel))
					{
						ResourceManager.AddLoadRequest(assetBundleModel, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
					}
				}
				if (ResourceManager.Contains(bundlePath))
				{
					if (!ResourceManager.ReserveIfContains(textureName))
					{
						ResourceManager.AddLoadRequest<Texture2D>(textureName, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
					}
				}

				GameObject underlay = ResourceManager.Spawn(assetBundleModel, CachedTransform, CategoryEnum.Battle, true);
				Utility.SetLayerRecursively(underlay, LayerConst.Invisible);

				Renderer[] renderers = underlay.GetComponentsInChildren<Renderer>();
				// One material per color type and texture is cached and shared, so the first
				// building clones renderer 0's material and later ones reuse it. Changing it tints
				// every building of that side.
				Material unitMaterial = UnitMaterialManager.Instance.GetUnitMaterial(colorType, textureName);
				if (unitMaterial == null)
				{
					unitMaterial = Instantiate(renderers[0].material);
					unitMaterial.mainTexture = ResourceManager.Get<Texture2D>(textureName, CategoryEnum.Default);
					UnitMaterialManager.Instance.RegisterUnitMaterial(colorType, textureName, unitMaterial);
				}
				for (int i = 0, count = renderers.Length; i < count; ++i)
				{
					renderers[i].sharedMaterial = unitMaterial;
				}

				// 線表示
				buildingLine = DisplayObject.GetSpecifiedComponent<BuildingLine>(underlay);
				buildingLine.Initialize(model, paramModel.BuildingScale);

				floorAnim = underlay.GetComponentInChildren<Animator>();
			}
			else
			{
				// 線表示
				buildingLine = DisplayObject.GetSpecifiedComponent<BuildingLine>(assetBundleModel);
				buildingLine.Initialize(model, paramModel.BuildingScale);
			}

			// 崩壊制御用のアニメーション処理
			isStartCollapseAnime = false;

			// Only the first box collider on the PathCollision layer is kept; with none, the A*
			// refreshes elsewhere are skipped.
			BoxCollider[] cols = assetBundleModel.GetComponentsInChildren<BoxCollider>();
			for (int i = 0, count = cols.Length; i < count; ++i)
			{
				BoxCollider c = cols[i];
				if (c.gameObject.layer == LayerConst.PathCollision)
				{
					pathCollider = c;
					break;
				}
			}

			buildingAnim = assetBundleModel.GetComponentInChildren<Animator>();
		}

		/// <summary>
		/// Starts destruction at most once and never after the battle has finished. Self-demolition
		/// gets the demolish effects; everything else gets the collapse animation.
		/// </summary>
		protected void StartCollapseAnime()
		{
			if (isStartCollapseAnime || BattleModel.BattleWinLoseConditionModel.IsFinish)
			{
				return;
			}

			if (BuildingModel.IsOwnDestruction)
			{
				PlayOwnDemolishAnimation();
			}
			else
			{
				PlayCollapseAnimation();
			}
		}

		protected virtual void OnAttack()
		{
		}

		/// <summary>
		/// Spawns the fixed under-construction model, tinted by side and registered for eyesight.
		/// It is parented at the root with identity local position and scale.
		/// </summary>
		protected void CreateConstructionObject(Transform root)
		{
			// 工事中のオブジェクトを生成
			BattleBuildingParameterModel paramModel = BuildingModel.ParameterModel as BattleBuildingParameterModel;
			UnitMaterialManager.ColorType colorType = BuildingModel.IsPlayerGroup() ? UnitMaterialManager.ColorType.Blue : UnitMaterialManager.ColorType.Red;

			string bundlePath = "building-under-construction-4x4-b.unity3d";
			string assetBundleModel = "building-under-construction-4x4-b.unity3d|model";
			string textureName = "building-under-construction-4x4-b.unity3d|tex-" + colorType.ColorTypeName();

			if (ResourceManager.Contains(bundlePath))
			{
				if (!ResourceManager.ReserveIfContains(assetBundleModel))
				{
					ResourceManager.AddLoadRequest(assetBundleModel, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
				}
			}
			if (ResourceManager.Contains(bundlePath))
			{
				if (!ResourceManager.ReserveIfContains(textureName))
				{
					ResourceManager.AddLoadRequest<Texture2D>(textureName, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
				}
			}

			constructionObject = ResourceManager.Spawn(assetBundleModel, null, CategoryEnum.Default, true);

			constructionRenderers = constructionObject.GetComponentsInChildren<Renderer>();
			Material unitMaterial = UnitMaterialManager.Instance.GetUnitMaterial(colorType, textureName);
			if (unitMaterial == null)
			{
				unitMaterial = Instantiate(constructionRenderers[0].material);
				unitMaterial.mainTexture = ResourceManager.Get<Texture2D>(textureName, CategoryEnum.Default);
				UnitMaterialManager.Instance.RegisterUnitMaterial(colorType, textureName, unitMaterial);
			}
			for (int i = 0, count = constructionRenderers.Length; i < count; ++i)
			{
				constructionRenderers[i].sharedMaterial = unitMaterial;
			}
			SetupWithinEyesightDraw(constructionRenderers);

			// 描画用レイヤーに変更
			Utility.SetLayerRecursively(constructionObject, GetDisplayLayer(ModelAdaptor.GroupId));

			Transform ct = constructionObject.transform;
			ct.parent = root.transform;
			ct.localPosition = Vector3.zero;
			ct.localScale = Vector3.one;

			constructionAnim = constructionObject.GetComponent<Animator>();

			// Garrisons leave A* pathing untouched while under construction.
			if (isGarrison)
			{
				// ギャリソンはAStarの切り替えを行わない。
				return;
			}

			if (pathCollider != null)
			{
				BattleBaseCtrl.Instance.OnAStarPathUpdate(pathCollider.bounds);
			}
		}

		/// <summary>
		/// Common endpoint of both collapse and demolish paths; it tears down the whole view.
		/// </summary>
		protected override void OnDestroyFromMotionEvent()
		{
			base.OnDestroyFromMotionEvent();

			DestroyDisplayObject();
		}

		protected virtual void CloseRingMenu()
		{
		}

		/// <summary>
		/// Freezes animators and effects by zeroing their speed. The construction animator is gated
		/// on constructionObject, so it is skipped once the scaffold is deleted.
		/// </summary>
		protected override void Pause()
		{
			base.Pause();

			if (buildingLine != null)
			{
				buildingLine.PauseEffect();
			}

			if (constructionObject != null)
			{
				constructionAnim.speed = 0.0f;
			}

			if (buildingAnim != null)
			{
				buildingAnim.speed = 0.0f;
			}

			if (floorAnim != null)
			{
				floorAnim.speed = 0.0f;
			}

			if (buildingDamageEffect != null)
			{
				buildingDamageEffect.Pause();
			}
		}

		/// <summary>
		/// Speeds are restored to a fixed 1.0, not to any value they held before Pause.
		/// </summary>
		protected override void Resume()
		{
			base.Resume();

			if (buildingLine != null)
			{
				buildingLine.ResumeEffect();
			}

			if (constructionObject != null)
			{
				constructionAnim.speed = 1.0f;
			}

			if (buildingAnim != null)
			{
				buildingAnim.speed = 1.0f;
			}

			if (floorAnim != null)
			{
				floorAnim.speed = 1.0f;
			}

			if (buildingDamageEffect != null)
			{
				buildingDamageEffect.Resume();
			}
		}

		/// <summary>
		/// Reuses an existing thumbnail. Enemy buildings get AddShowAnti, while own buildings show
		/// the bar only.
		/// </summary>
		protected override void OpenUnitThumb()
		{
			if (buildingThumb == null)
			{
				buildingThumb = BattleBuildingThumb.Open(CachedGameObject, BuildingModel);
			}

			if (ModelAdaptor.IsEnemyGroup())
			{
				buildingThumb.AddShowAnti();
			}
			else
			{
				buildingThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.BarOnly;
			}
		}

		/// <summary>
		/// Close and Dead differ only in the thumbnail call; both clear the field, so repeated
		/// calls do nothing.
		/// </summary>
		protected override void CloseUnitThumb()
		{
			if (buildingThumb == null)
			{
				return;
			}

			BattleBuildingThumb.Close(BuildingModel);

			buildingThumb = null;
		}

		protected override void BrokenUnitThumb()
		{
			if (buildingThumb == null)
			{
				return;
			}

			buildingThumb.Dead(BuildingModel);

			buildingThumb = null;
		}

		/// <summary>
		/// Only Completion and Breakage are handled; other statuses are ignored.
		/// </summary>
		protected virtual void OnStatusShift(BattleBuildingModel buildingModel)
		{
			switch (buildingModel.Status)
			{
				case BattleBuildingModel.BuildingStatus.Completion:
					// 建造完了したので、描画階を変更。
					Utility.SetLayerRecursively(parent, GetDisplayLayer(ModelAdaptor.GroupId));

					if (buildingLine != null)
					{
						Utility.SetLayerRecursively(buildingLine.CachedGameObject, GetDisplayLayer(ModelAdaptor.GroupId));
					}

					DeleteConstructionObject();

					if (this is WatchTower)
					{
						aiPrefab.SetActive(true);
					}

					// AStarの経路を建造物に対応させる。
					if (DataModel.BattleCondition.IsSync || !isGarrison)
					{
						if (pathCollider != null)
						{
							BattleBaseCtrl.Instance.OnAStarPathUpdate(pathCollider.bounds);
						}
					}

					BattleCamera cam = Camera.main.GetComponent<BattleCamera>();
					// A building selected during construction is deselected so the selection
					// reflects the completed state.
					if (BattleCamera.CurrentPickedupObject == this)
					{
						cam.SendDeviateMessageToDisplayObject();
					}

					if (buildingDamageEffect != null && !buildingDamageEffect.IsAlreadyDispose)
					{
						buildingDamageEffect.Dispose();
						RemoveAddedRenderer(buildingDamageEffect.Renderers);
						buildingDamageEffect = null;
					}

					OpenUnitThumb();

					BattleSound.PlaySE("Stop_AMB_FIRE_A", CachedGameObject);
					BattleSound.PlaySE("Stop_AMB_FIRE_B", CachedGameObject);
					break;

				case BattleBuildingModel.BuildingStatus.Breakage:
					BattleSound.PlaySE("Stop_AMB_FIRE_A", CachedGameObject);
					BattleSound.PlaySE("Stop_AMB_FIRE_B", CachedGameObject);

					// ユニットサムネイルの削除
					BrokenUnitThumb();
					// Cleans up UI tied to the broken building: its footer window, any ring menu
					// it owns and, for enemies, the target cursor.
					BattleUIFooter.Instance.HideFooterWindow(buildingModel.ModelKey);

					if (RingMenuBase.Current != null && RingMenuBase.Current.CheckOwner(buildingModel))
					{
						CloseRingMenu();
					}

					if (ModelAdaptor.IsEnemyGroup())
					{
						CloseImmdiateTargetCursor();
					}

					DestroyAiTree();
					break;
			}
		}

		/// <summary>
		/// Own army's group draws on Building, while every other group draws on EnemyBuilding.
		/// </summary>
		protected static int GetDisplayLayer(int groupId)
		{
			return groupId == DataModel.BattleCondition.MyArmy.GroupID ? LayerConst.Building : LayerConst.EnemyBuilding;
		}

		public enum BuildingDamageStatus
		{
			None,
			Small,
			Medium,
			Large,
			Destroyed,
		}

		/// <summary>
		/// Replaces the current damage effect with one for the new tier. Both fire loops are
		/// stopped first, then Medium restarts loop A and Large restarts loop B, while Small plays
		/// no fire loop. None only clears the effect.
		/// </summary>
		private void SpawnDamageEffect(BuildingDamageStatus status)
		{
			if (damageStatus == status)
			{
				return;
			}

			if (buildingDamageEffect != null && !buildingDamageEffect.IsAlreadyDispose)
			{
				buildingDamageEffect.Dispose();
				RemoveAddedRenderer(buildingDamageEffect.Renderers);
				buildingDamageEffect = null;
			}

			BattleSound.PlaySE("Stop_AMB_FIRE_A", CachedGameObject);
			BattleSound.PlaySE("Stop_AMB_FIRE_B", CachedGameObject);

			if (status == BuildingDamageStatus.None)
			{
				return;
			}

			switch (status)
			{
				case BuildingDamageStatus.Medium:
					BattleSound.PlaySE("Play_AMB_FIRE_A", CachedGameObject);
					break;

				case BuildingDamageStatus.Large:
					BattleSound.PlaySE("Play_AMB_FIRE_B", CachedGameObject);
					break;
			}

			damageStatus = status;

			// ダメージエフェクトの発生
			buildingDamageEffect = BattleEffectManager.Instance.PopBuildingDamageEffect(ScaleRoot, damageStatus);
			// Registering the effect's renderers lets enemy damage fire hide out of eyesight along
			// with the building.
			SetupWithinEyesightDraw(buildingDamageEffect.Renderers);
			buildingDamageEffect.Play();
		}

		/// <summary>
		/// Unregisters the renderers before unspawning. Clearing the fields makes Pause, Resume and
		/// PlayCollapseAnimation treat the building as finished.
		/// </summary>
		private void DeleteConstructionObject()
		{
			RemoveAddedRenderer(constructionRenderers);

			if (constructionObject != null && ResourceManager.IsPoolManaged(constructionObject))
			{
				ResourceManager.Unspawn(constructionObject);
			}

			constructionObject = null;
			constructionAnim = null;
			constructionRenderers = null;
		}

		/// <summary>
		/// Releases UI, map occupancy, effects and pooled models, then refreshes A* for the freed
		/// footprint and destroys the GameObject, which triggers OnDestroy.
		/// </summary>
		private void DestroyDisplayObject()
		{
			HideProductionGauge();

			// 出撃ゲージ
			if (sortieGauge != null)
			{
				GameObject widgetGO = sortieGauge.CachedGameObject;
				if (widgetGO != null && ResourceManager.IsContainsUsed(widgetGO))
				{
					ResourceManager.Unspawn(widgetGO);
				}
				sortieGauge = null;
			}

			// ユニットサムネイルの削除
			CloseUnitThumb();

			BattleObjectMapInfo.AllMapRemoveBuilding(BuildingModel.Position, 8);

			if (buildingAnim)
			{
				buildingAnim.runtimeAnimatorController = null;
			}

			if (floorAnim)
			{
				floorAnim.runtimeAnimatorController = null;
			}

			// ターゲットエフェクトを削除
			if (CampaignTargetEffect != null)
			{
				CampaignTargetEffect.Delete();
				CampaignTargetEffect = null;
			}

			// The freed footprint is refreshed for A* pathfinding when a path collider exists.
			if (pathCollider != null)
			{
				BattleBaseCtrl.Instance.OnAStarPathUpdate(pathCollider.bounds);
			}

			if (assetBundleModel != null && ResourceManager.IsPoolManaged(assetBundleModel))
			{
				ResourceManager.Unspawn(assetBundleModel);
				assetBundleModel = null;
			}

			if (buildingLine != null)
			{
				buildingLine.Finalize();

				// The line's object is unspawned only when floorAnim is set; in the non-underlay
				// branch the line lives on assetBundleModel, which was already unspawned above.
				if (floorAnim != null && ResourceManager.IsPoolManaged(buildingLine.CachedGameObject))
				{
					ResourceManager.Unspawn(buildingLine.CachedGameObject);
				}
				buildingLine = null;
			}

			Destroy(gameObject);
		}

		/// <summary>
		/// Plays the self-demolish effects and schedules teardown. e1 sits on ScaleRoot, and its
		/// 2.2-second timer ends the building. e2 sits under a separate 2×-scaled root in
		/// WorldRoot, so it outlives the building and is destroyed at 2.7 seconds.
		/// </summary>
		private void PlayOwnDemolishAnimation()
		{
			const string EFFECT_NAME1 = "Effects/Town/town001/town001_l_prefab";
			const string EFFECT_NAME2 = "Effects/Town/town006/town006_l_prefab";

			if (!ResourceManager.ReserveIfContains(EFFECT_NAME1))
			{
				ResourceManager.AddLoadRequest(EFFECT_NAME1, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}

			if (!ResourceManager.ReserveIfContains(EFFECT_NAME2))
			{
				ResourceManager.AddLoadRequest(EFFECT_NAME2, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}

			BattleEffect e1 = new BattleEffect(EFFECT_NAME1, CategoryEnum.Battle);
			BattleEffect e2 = new BattleEffect(EFFECT_NAME2, CategoryEnum.Battle);

			GameObject effectRoot = new GameObject("collapse");
			Transform ct = effectRoot.transform;
			ct.parent = DisplayObject.WorldRoot.transform;
			ct.localScale = Vector3.one * 2.0f;
			ct.position = ScaleRoot.transform.position + new Vector3(20f, 0, 20f);

			e2.Spawn(ct, Vector3.zero);
			e1.Spawn(ScaleRoot, new Vector3(20f, 0, 20f));

			BattleEffectManager.Instance.AddUnspawnTimerEvent(e1, 2.2f, OnDestroyFromMotionEvent);
			BattleEffectManager.Instance.AddUnspawnTimerEvent(e2, 2.7f, () => UnityEngine.Object.Destroy(effectRoot));

			e2.Play();
			e1.Play();

			BattleSound.PlaySE("Play_SE_TOWN006", CachedGameObject);

			isStartCollapseAnime = true;
		}

		/// <summary>
		/// Uses the scaffold animator while under construction, otherwise the building animator;
		/// with neither, nothing plays and isStartCollapseAnime stays false. The collapse
		/// controller's motion event fires the callback that tears the object down.
		/// </summary>
		private void PlayCollapseAnimation(Action customCallback = null)
		{
			Animator animator = constructionObject != null ? constructionAnim : buildingAnim;
			if (animator)
			{
				// 工事中でなければ崩壊エフェクトを生成。
				BattleEffect collapseEffect = null;
				// Finished buildings get a dust/explosion effect; a scaffold collapse plays with
				// no effect.
				if (constructionObject == null)
				{
					string effectName = isGarrison ? "Effects.unity3d|Effects/Battle/ba063/ba063_prefab" : string.Format("Effects.unity3d|Effects/Battle/ba050/ba050_{0}_prefab", "d");
					if (!ResourceManager.ReserveIfContains(effectName))
					{
						ResourceManager.AddLoadRequest(effectName, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
					}

					collapseEffect = new BattleEffect(effectName, CategoryEnum.Battle);
					collapseEffect.Spawn(ScaleRoot, Vector3.zero);

					if (isGarrison)
					{
						Transform trans = collapseEffect.CachedTransform.FindChild("ray06");
						trans.gameObject.SetActive(customCallback != null);
					}
				}

				MilitaryUnitAnimation me = DisplayObject.GetSpecifiedComponent<MilitaryUnitAnimation>(animator.gameObject);

				Action callback = OnDestroyFromMotionEvent;
				if (customCallback != null)
				{
					callback = () =>
					{
						if (collapseEffect != null && !collapseEffect.IsAlreadyDispose)
						{
							collapseEffect.Dispose();
						}
						customCallback();
						OnDestroyFromMotionEvent();
					};
				}

				me.SetOnDestroyFromMotionEvent(callback);

				animator.runtimeAnimatorController = collapseAnimeController;
				animator.speed = 1.0f;

				if (floorAnim)
				{
					floorAnim.runtimeAnimatorController = collapseFloorAnimeController;
					floorAnim.speed = 1.0f;

					// Only ensures the floor has the component; the teardown callback is
					// registered on the building animator alone.
					DisplayObject.GetSpecifiedComponent<MilitaryUnitAnimation>(floorAnim.gameObject);
				}

				isStartCollapseAnime = true;

				if (buildingDamageEffect != null)
				{
					buildingDamageEffect.Dispose();
					RemoveAddedRenderer(buildingDamageEffect.Renderers);
					buildingDamageEffect = null;
				}

				// エフェクト系を再生
				if (collapseEffect != null)
				{
					collapseEffect.Play();
					BattleEffectManager.Instance.AddUnspawnTimerEvent(collapseEffect, collapseEffect.Duration, null);
					BattleSound.PlaySE(isGarrison ? "Play_SE_BREAK_EXPLOSION" : "Play_SE_BREAK_BUILDING", gameObject);
				}

				// Stored as buildingDamageEffect so Pause and Resume also control it; a scaffold
				// collapse leaves the field null.
				buildingDamageEffect = collapseEffect;
			}
		}

		/// <summary>
		/// Lazily built by CreateSegments from the collider bounds and never refreshed afterward.
		/// </summary>
		Segment[] segments;

		/// <summary>
		/// Builds a horizontal square at y=0, 80 units a side, centred on the collider bounds. The
		/// corners go around in order and the last side wraps back to the first corner.
		/// </summary>
		private void CreateSegments()
		{
			segments = new Segment[4]; // 建造物は、４つの線分を返す。
			Bounds bounds = base.collider.bounds;
			float halfSize = 40f;
			Vector3[] positions = new Vector3[] {
				new Vector3(bounds.center.x - halfSize, 0.0f, bounds.center.z - halfSize),
				new Vector3(bounds.center.x + halfSize, 0.0f, bounds.center.z - halfSize),
				new Vector3(bounds.center.x + halfSize, 0.0f, bounds.center.z + halfSize),
				new Vector3(bounds.center.x - halfSize, 0.0f, bounds.center.z + halfSize),
			};

			for (int i = 0, count = segments.Length; i < count; ++i)
			{
				int next = i + 1;
				if (next == count)
				{
					next = 0;
				}
				segments[i] = new Segment(positions[i], positions[next]);
			}
		}

		/// <summary>
		/// Tears the view down immediately with no collapse animation, the same endpoint the
		/// animations reach.
		/// </summary>
		public void DestroyViewForRecreate()
		{
			OnDestroyFromMotionEvent();
		}
	}
}
