/*
 * Creates and runs a building shown on the home map. The static Create coroutine spawns the
 * building's model, or an under-construction model while the real bundle downloads. It then
 * attaches the subclass that matches the category, plus a BuildingCtrl and usually a
 * ResourceEffectCtrl, and hands the result to a callback. A child center point anchors every NGUI
 * overlay: the progress gauge, the yes/no prompt, the loading icon and the recovery icon. Update
 * re-anchors these overlays each frame and checks harvest status on a timer. Tap, long-tap and
 * swipe handlers harvest, select or drag the building, and Sleep/WakeUp hide and restore the
 * overlays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sisters;
using UnityEngine;

namespace Home
{
	public class BuildingObject : BuildingBaseObject
	{
		/// <summary>
		/// Offsets passed to the anchoring calls for the yes/no widget and the loading icon, and
		/// the fade duration in seconds shared by the gauge and recovery icon fades.
		/// </summary>
		const int YesNoUIOffset = 0;
		const int LoadingIconOffset = 0;
		const float ProgressFadeTime = 0.2f;

		[SerializeField]
		protected int CHECK_INTERVAL = 1;
		[SerializeField]
		protected int RECOVER_ICON_OFFSET;

		/// <summary>
		/// While false, CheckStatusHarvest returns at once, so no recovery icon is shown or hidden.
		/// </summary>
		public bool IsCheckStatus;
		/// <summary>
		/// Set in InitUnderConstructionModel to the centre of the footprint, half its world width
		/// on x and z.
		/// </summary>
		protected Vector3 centerOffset = new Vector3(0f, 0f, 0f);
		protected RecoveryIconUI recoveryIconUI;

		/// <summary>
		/// 三角関数使用誤差対応.
		/// </summary>
		[SerializeField]
		private float startAdjustParam = 0.7f;

		private float waitTime = 0f;
		private Vector3 modelSize;
		private Vector3 startMapPos;
		private Vector3 startModelPos;
		private GameObject constructionBuilding = null;
		/// <summary>
		/// Captured from the under-construction renderers so the ChangeDefaultShader override can
		/// restore them along with the main model's shaders.
		/// </summary>
		private List<Shader> constructionShaders;
		private Renderer[] constructionRenderers;
		private BuildingProgressCtrl progressCtrl = null;
		private bool isGaugeFade = false; // ProgressCtrlのゲージフェード中フラグ falseじゃないと座標を更新しちゃう
		private GameObject yesNoGameObject = null;
		private UIWidget yesNoWidget = null;
		private YesNoUI yesNoUI = null;
		private GameObject yesNoRenderObject = null;
		private UISprite loadingSprite = null;
		private GameObject loadingObject = null;
		/// <summary>
		/// Counts InitLoadingIcon calls not yet matched by HideLoadingIcon; the icon is removed
		/// only when this reaches zero or a hide is forced.
		/// </summary>
		private int loadingShowCallNum = 0;

		/// <summary>
		/// Gets or sets the center offset.
		/// センターポイントのオフセットを返却します。
		/// </summary>
		/// <value>The center offset.</value>
		public Vector3 CenterOffset {
			get { return centerOffset; }
			set { centerOffset = value; }
		}

		public YesNoUI YesNoUI {
			get { return yesNoUI; }
			set { yesNoUI = value; }
		}


		/// <summary>
		/// Class id used when there is no buildData (a preview), read by ChangeModel and CanBuild.
		/// </summary>
		private int prevClassId;

		public int PrevClassId {
			get { return prevClassId; }
			set { prevClassId = value; }
		}

		private BuildingCtrl ctrl;

		public BuildingCtrl Ctrl {
			get { return ctrl; }
			set { ctrl = value; }
		}


		public ResourceEffectCtrl EffectCtrl = null;

		/// <summary>
		/// True from the moment a model bundle download is requested until OnFinishDownload swaps
		/// the model in.
		/// </summary>
		public bool IsLoadAssetBundle {
			get;
			private set;
		}

		private BuildingCategory buildingCategory;

		public BuildingCategory BuildingCategory {
			get { return buildingCategory; }
			set { buildingCategory = value; }
		}

		private string selectSoundName;

		public string SelectSoundName {
			get { return selectSoundName; }
			set { selectSoundName = value; }
		}

		private string ambientSoundName;

		public string AmbientSoundName {
			get { return ambientSoundName; }
			set { ambientSoundName = value; }
		}

        /// <summary>
        /// Child placed 10 units above the footprint centre; every overlay anchors to it and the
        /// gauge positions from it.
        /// </summary>
        public GameObject centerPointObj;

        /// <summary>
        /// Runs the Create coroutine through the launcher, then copies the data model and its tile
        /// coordinates onto the object before calling the caller's callback.
        /// </summary>
        public static void Create(DataModel.IBuilding buildData, Action<BuildingObject> callback)
        {
            Game.Instance.Launcher.Launch(
                Create(buildData.BuildingClassId,
                buildData.BuildingCategory,
                buildData.SelectSE,
                buildData.AmbientSE,
                buildData.CivilizationAge,
                buildData.CivilizationGraphicId,
                new Action<BuildingObject>((bo) =>
                {
                    bo.BuildData = buildData;
                    bo.TileX = buildData.X;
                    bo.TileY = buildData.Y;
                    bo.CachedTransform.position = Util.ConvTileToWorldPos(buildData.X, buildData.Y);
                    callback(bo);
                })
                ));
        }

        // 建造前/プレビュー用
        public static void CreateBeforeBuild(int buildingClassId, BuildingCategory buildingCategory, string selectSoundName, string ambientSoundName, int ageLevel, int buildCiv, Action<BuildingObject> callback, int? x = null, int? y = null)
		{
			// The object has no buildData here, so PrevClassId is what later lookups use for the
			// class.
			Game.Instance.Launcher.Launch (Create (buildingClassId, buildingCategory, selectSoundName, ambientSoundName, ageLevel, buildCiv, new Action<BuildingObject> ((bo) => {
					bo.PrevClassId = buildingClassId;
					if (x == null || y == null) {
						//x, y指定無しの場合はマップ中心辺りにプレビュー表示 カメラ中点を中心にする
						var centerPos = Util.GetScreenCenterPosition (LayerConst.FieldMask);
						var tilePos = Util.ConvScreenToTilePos (centerPos);
						// Clamps to 0..CITY_SIZE inclusive, so a screen centre off the map still
						// yields a tile on its edge.
						bo.TileX = Mathf.Clamp ((int)tilePos.x, 0, DataModel.Constants.CITY_SIZE_X);
						bo.TileY = Mathf.Clamp ((int)tilePos.y, 0, DataModel.Constants.CITY_SIZE_Y);
					} else {
						//x, y指定有りの場合はその値に設置
						bo.TileX = (int)x;
						bo.TileY = (int)y;
					}
					bo.CachedTransform.position = Util.ConvTileToWorldPos (bo.TileX, bo.TileY);

					// キャラをプレビューモデルを中心にする
					HomeCamera hc = HomeCtrl.Instance.CameraCtrl;
					// Targets the footprint centre, not the tile corner, since CenterOffset was
					// set during Create.
					hc.MoveForTarget (bo.CachedTransform.localPosition + bo.CenterOffset, 0, null, true, false);

					callback (bo); })));
		}

		/// <summary>
		/// The callback fires only after a one-frame wait, so callers receive the object
		/// asynchronously.
		/// </summary>
		public static IEnumerator Create (int buildingClassId, BuildingCategory buildingCategory, string selectSoundName, string ambientSoundName, int ageLevel, int buildCiv, Action<BuildingObject> callback)
		{
			var weof = new WaitForEndOfFrame ();

			var rootModel = new GameObject (string.Format ("Building"));

			string assetBundleName = DMUtility.GetBuildingGraphic (buildingClassId, ageLevel, buildCiv);
			string assetBundlePath = Utility.ConvAssetBundleName (assetBundleName, "model", true);
			bool isLoadAssetBundle = false;
			GameObject model;

			//初回ダウンロードする建物はマップ読み込み時にRequesthした建物だけでは賄えないので、ここで個別にRequestする。
			if (!ResourceManager.ReserveIfContains (assetBundlePath)) {
				string underBundleName = Utility.GetAssetBundleName (assetBundlePath);
				if (ResourceManager.Contains (underBundleName)) {
					ResourceManager.AddLoadRequest (assetBundlePath, Daughters.PriorityEnum.Synchronous);
					model = ResourceManager.Spawn (assetBundlePath);
				} else {
					//ダウンロードが必要な建物はダウンロード中の見た目モデルを表示する
					isLoadAssetBundle = true;
					string underConstAssetBundleName = Util.GetUnderConstructionModelName (buildingClassId);
					string lastName = Utility.GetAssetBundleName (underConstAssetBundleName);
					if (!ResourceManager.ReserveIfContains (underConstAssetBundleName) && ResourceManager.Contains (lastName)) {
						ResourceManager.AddLoadRequest (underConstAssetBundleName, Daughters.PriorityEnum.Synchronous);
					}

					model = ResourceManager.Spawn (Util.GetUnderConstructionModelName (buildingClassId));
					// Naming the body ConstructionName lets OnFinishDownload recognise that the
					// under-construction model is still the body.
					model.name = ConstructionName;
				}
			} else {
				model = ResourceManager.Spawn (assetBundlePath);
			}

			// シーン上に展開
			model.transform.parent = rootModel.transform;
			BuildingObject selfComponent = null;
			// Picks the concrete subclass by category; the four resource categories share
			// ResourceObject and get their resource type from the category.
			switch (buildingCategory) {
			case BuildingCategory.produce_resource_food:
			case BuildingCategory.produce_resource_wood:
			case BuildingCategory.produce_resource_stone:
			case BuildingCategory.produce_resource_gold:
				selfComponent = rootModel.AddComponent<ResourceObject> ();
				selfComponent.ModelObject = rootModel;
				selfComponent.GetComponent<ResourceObject> ().Type = Util.ConvCategoryToResType (buildingCategory);
				break;
			case BuildingCategory.pool_soldier:
				selfComponent = rootModel.AddComponent<PoolSoldierObject> ();
				selfComponent.ModelObject = rootModel;
				break;
			case BuildingCategory.expand_object:
				selfComponent = rootModel.AddComponent<ExpandObject> ();
				selfComponent.ModelObject = rootModel;
				break;
			case BuildingCategory.embassy:
				selfComponent = rootModel.AddComponent<EmbassyObject> ();
				selfComponent.ModelObject = rootModel;
				break;
			case BuildingCategory.wonder:
				selfComponent = rootModel.AddComponent<WonderObject> ();
				selfComponent.ModelObject = rootModel;
				break;
			default:
				selfComponent = rootModel.AddComponent<BuildingObject> ();
				selfComponent.ModelObject = rootModel;
				break;
			}

			// 親設定.
			selfComponent.SetParent (rootModel);
			// Must run before the yield: it sets buildingSize, centerOffset and centerPointObj,
			// which later steps and the overlays rely on.
			selfComponent.InitUnderConstructionModel (buildingClassId);

			//Materialの設定漏れが1F後に発覚して見た目が変わってしまうので、設定し終わるまで待つ。
			yield return weof;

			selfComponent.BodyObject = model;
			selfComponent.BuildingCategory = buildingCategory;
			selfComponent.SelectSoundName = selectSoundName;
			selfComponent.AmbientSoundName = ambientSoundName;
			selfComponent.InitUnderFloorModel (buildingClassId, buildCiv, ageLevel);

			selfComponent.CheckEffectAddTarget (buildingCategory, buildCiv);

			// Shows the main renderers and hides the under-construction model.
			selfComponent.SetEnableRenderer (isShow: true, isConstruction: true);
			selfComponent.Ctrl = rootModel.AddComponent<BuildingCtrl> ();

			//拡張には必要ないのでResourceCtrl追加はしない。
			if (buildingCategory != BuildingCategory.expand_object) {
				// Expand objects get no EffectCtrl, so theirs stays null.
				selfComponent.EffectCtrl = selfComponent.ModelObject.AddComponent<ResourceEffectCtrl> ();
				selfComponent.EffectCtrl.Change (0, false);
			}

			selfComponent.IsLoadAssetBundle = isLoadAssetBundle;
			if (isLoadAssetBundle) {
				// BuildAssetBundleName is recorded so OnFinishDownload accepts only this path; the
				// loading icon is shown and the building hidden until the download completes.
				ResourceManager.AddLoadRequest (assetBundlePath, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, selfComponent.OnFinishDownload);
				selfComponent.BuildAssetBundleName = assetBundlePath;
				selfComponent.InitLoadingIcon ();

				//一回見えなくする。
				selfComponent.SetVisible (false);
			}

			// Done last so every child added above, including the center point and floor, ends up
			// on the building layer.
			Utility.SetLayerRecursively (rootModel, LayerConst.Building);

			callback (selfComponent);
		}

		/// <summary>
		/// AssetBundleをロードする.
		/// </summary>
		/// <param name="assetBundleName">Asset bundle name.</param>
		public void LoadAssetBundle (string assetBundleName)
		{
			// Uses the same name conversion as Create. A bundle that can be reserved is swapped in
			// at once; otherwise the swap waits for OnFinishDownload.
			assetBundleName = Utility.ConvAssetBundleName (assetBundleName, "model", true);
			if (!ResourceManager.ReserveIfContains (assetBundleName)) {
				ResourceManager.AddLoadRequest (assetBundleName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, OnFinishDownload);
				BuildAssetBundleName = assetBundleName;

				IsLoadAssetBundle = true;
			} else {
				ChangeModel (assetBundleName, string.Empty, "model", LayerConst.Building);
			}
		}

		protected override void OnFinishDownload (Type type, string path)
		{
			// Completion callbacks for any path other than the most recently requested one are
			// ignored.
			if (path != BuildAssetBundleName) {
				return;
			}

			// Non-forced, so the icon stays if other callers still hold it in the loading counter.
			HideLoadingIcon (false);

			//初回DL中の見た目が表示されてるかなら、モデルを入れ替える
			if (BodyObject.name == ConstructionName) {
				ChangeDefaultShader ();
			}

			ChangeModel (path, string.Empty, "model", LayerConst.Building);
			IsLoadAssetBundle = false;
		}

		public override void ChangeModel (string assetBundleName, string textureBundleName, string keyName, int layer)
		{
			// After the base swap, the floor model is unspawned and rebuilt for the current class,
			// civilization and age.
			base.ChangeModel (assetBundleName, textureBundleName, keyName, layer);

			// フロア情報更新
			if (floorModel) {
				ResourceManager.Unspawn (floorModel);
				floorModel = null;
			}

			int classId;
			int civilationId;
			int age;
			// A preview has no data, so it takes the player's current civilization and age
			// together with prevClassId.
			if (buildData == null) {
				var civ = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
				classId = prevClassId;
				civilationId = civ.CivilizationID;
				age = civ.Age;
			} else {
				classId = buildData.BuildingClassId;
				civilationId = buildData.CivilizationGraphicId;
				age = buildData.CivilizationAge;
			}
			InitUnderFloorModel (classId, civilationId, age);

			CheckEffectAddTarget (buildingCategory, civilationId);

			// When the yes/no prompt is showing, it is re-anchored to the center point and the
			// silhouette shader is reapplied to the new model.
			if (yesNoGameObject != null && yesNoGameObject.activeInHierarchy) {
				yesNoRenderObject = centerPointObj;
				this.ChangeSilhouetteShader (FloorName);
				NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer (yesNoWidget, yesNoRenderObject, YesNoUIOffset);
			}
		}

		private void InitUnderConstructionModel (int buildingClassId)
		{
			string constructionPath = string.Empty;
			// Tiles are 10 world units, so the centre offset is size × 5. For example, size 2
			// gives (10, 0, 10).
			buildingSize = Model.Instance.D.City.GetBuildingSize (buildingClassId);

			// 工事中ビルディングモデルの中心位置オフセットを求める
			centerOffset.x = buildingSize * 10 * 0.5f;
			centerOffset.z = buildingSize * 10 * 0.5f;

			// 建物サイズの違いを処理
			switch (buildingSize) {
			case 1:
				constructionPath = "building-under-construction-1x1.unity3d|model";
				break;
			case 2:
				constructionPath = "building-under-construction-2x2.unity3d|model";
				break;
			case 4:
				constructionPath = "building-under-construction-4x4.unity3d|model";
				break;
			default:
				throw new UnityException ("unsupported building size");
			}

			string underConstAssetBundleName = Utility.GetAssetBundleName (constructionPath);

			//工事中の見た目はにゃーん君モデルを参照しているので、WebViewのチュートリアル中に同じアセットに対してLoadし直すとバグるため、防ぐ
			if (!ResourceManager.ReserveIfContains (constructionPath) && ResourceManager.Contains (underConstAssetBundleName)) {
				ResourceManager.AddLoadRequest (constructionPath, Daughters.PriorityEnum.Synchronous);
			}

			// Spawned under this transform at local origin, so it shares the building's tile
			// position.
			constructionBuilding = ResourceManager.Spawn (constructionPath, CachedTransform);
			constructionBuilding.transform.localPosition = Vector3.zero;
			constructionBuilding.name = ConstructionName;

			// 工事中のビルディングモデルに付いてるレンダラー類を取得しておく
			constructionRenderers = constructionBuilding.GetComponentsInChildren<Renderer> ();
			// Registering with AddRenderer lets the base show/hide logic cover these renderers as
			// well. Renaming them ConstructionName marks them as under-construction parts.
			AddRenderer (constructionRenderers);
			foreach (var renderer in constructionRenderers) {
				renderer.gameObject.name = ConstructionName;
			}
			constructionShaders = GetShader (constructionRenderers);

			//建造物の中心座標を作る
			centerPointObj = new GameObject ("_CenterPoint");
			centerPointObj.transform.parent = CachedTransform;
			var yOffset = new Vector3 (0, 10f, 0);
			// For example, a size-4 building gets its center point at (20, 10, 20) local.
			centerPointObj.transform.localPosition = centerOffset + yOffset;
		}

		protected override void ChangeDefaultShader (Renderer[] renderers, List<Shader> shaders)
		{
			base.ChangeDefaultShader (renderers, shaders);
			// Restores the main renderers first, then the under-construction renderers with the
			// shaders captured at creation.
			base.ChangeDefaultShader (constructionRenderers, constructionShaders);
		}

		protected void DestoryUnderConstructionModel ()
		{
			if (constructionBuilding != null) {
				ResourceManager.Unspawn (constructionBuilding);
				constructionBuilding = null;
			}
		}

		public override void SetEnableRenderer (bool isShow, bool isConstruction = true)
		{
			base.SetEnableRenderer (isShow, isConstruction);

			// 工事中かのフラグが立っているなら工事中見た目も処理
			if (isConstruction && constructionBuilding != null) {
				// The under-construction model is always the opposite of the main model: showing
				// the building hides it. With isConstruction false, the under-construction model
				// is left as it is.
				constructionBuilding.SetActive (!isShow);
				foreach (Renderer renderer in constructionRenderers) {
					renderer.enabled = !isShow;
				}
			}
		}

		public override void Update ()
		{
			base.Update ();

			if (progressCtrl != null && !isGaugeFade) {
				// プログレスゲージ座標更新
				UpdateProgressScaleAndPosition ();
			}

			// Overlays live under the UI root, not the model, so they are re-anchored every frame
			// to follow camera moves.
			if (yesNoRenderObject != null) {
				NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer (yesNoWidget, yesNoRenderObject, YesNoUIOffset);
			}

			if (loadingObject != null) {
				NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer (loadingSprite, loadingObject, LoadingIconOffset);
			}

			// 待機
			if (BuildData != null && waitTime <= 0f) {
				waitTime = CHECK_INTERVAL;
				CheckStatusHarvest ();
			} else {
				waitTime -= Time.deltaTime;
			}
		}

		/// <summary>
		/// Deactivates the overlays without returning them to the pool, so WakeUp can reactivate
		/// the same instances.
		/// </summary>
		public override void Sleep ()
		{
			if (progressCtrl != null) {
				progressCtrl.gameObject.SetActive (false);
			}
			if (yesNoWidget != null) {
				yesNoWidget.gameObject.SetActive (false);
			}
			if (loadingSprite != null) {
				loadingSprite.gameObject.SetActive (false);
			}
			if (recoveryIconUI != null) {
				recoveryIconUI.gameObject.SetActive (false);
			}
		}

		public override void WakeUp ()
		{
			if (progressCtrl != null) {
				progressCtrl.gameObject.SetActive (true);
			}
			if (yesNoWidget != null) {
				yesNoWidget.gameObject.SetActive (true);
			}
			if (loadingSprite != null) {
				loadingSprite.gameObject.SetActive (true);
			}
			if (recoveryIconUI != null) {
				recoveryIconUI.gameObject.SetActive (true);
			}

			//工事中モデルと本モデルの見た目の同期を取る
			SetEnableRenderer (isShow: !constructionBuilding.activeInHierarchy, isConstruction: false);
			ChangeDefaultShader ();

			UpdateProduceSoldierRemainingNumber ();

			//氷床のアップデートが行われている場合
			if (ctrl.IsUpdateAStarPath) {
				//クリスタルに対してのみ更新
				ctrl.UpdateAStarPath ();
			}
		}

		/// <summary>
		/// Looks up the soldier-production record by building id; non-production buildings return
		/// null and are skipped.
		/// </summary>
		public void UpdateProduceSoldierRemainingNumber ()
		{
			//兵士生産スタジオの場合、残量を更新
			DataModel.IProduceSoldierBuilding soldierProduceBuilding = Model.Instance.D.City.GetProduceSoldierBuilding (BuildData.BuildingId);
			if (soldierProduceBuilding != null) {
				// 最新のデータが同期してないため0に指定、残り時間経過で+1
				soldierProduceBuilding.DecrementNumber (0L);
			}
		}

		/// <summary>
		/// The forced hide removes the loading icon and resets its counter regardless of
		/// outstanding calls.
		/// </summary>
		public override void OnDestroy ()
		{
			HideProductionGauge ();
			HideYesNoUI ();

			//オブジェクトごと消す前にロード中かどうか調べて、予約を取り消しておく
			HideLoadingIcon (true);
		}

		/// <summary>
		/// Checks run in priority order: a tap first collects civilization exp, then a ready
		/// harvest, and only then selects the building. Taps are ignored during a drag or without
		/// data.
		/// </summary>
		public override void OnSimpleTap ()
		{
			if (BuildData == null || ctrl.IsMove) {
				return;
			}

			if (buildData.IsReceivableCivExp ()) {
				PlayCivExpEffect (BuildData.ReceiveCivilizationExp ());
				CheckStatusHarvest ();
				return;
			}

			var status = BuildData.GetStatusHarvest ();
			if (status == DataModel.HarvestStatus.AVAILABLE_SHOWN || status == DataModel.HarvestStatus.RESOURCE_BONUS) {
				var harvestResult = BuildData.Harvest ();
				PlayHarvestEffect (harvestResult.Value);
				// Harvesting changes storage, so the resource notification is cancelled and
				// rescheduled for the new fill time.
				LocalPushService.Cancel (LocalPushService.Category.Resource);
				LocalPushService.PostResource (Model.Instance.D.City.GetBuildingPeriodFillStorageEnd ());
				CheckStatusHarvest ();
				return;
			} else if (this == HomeCtrl.Instance.SelectBuildingObject) { //すでに選択済みなら
				return;
			} else if (buildData == null || buildData.Status == BuildingStatus.REMOVED) { //破棄済みの場合は選択中でもない
				return;
			}

			// Shows the build guide and plays the select sound before handing selection to
			// HomeCtrl.
			Ctrl.SetBuildGuide (true, false);
			SoundManager.Instance.PlaySE (selectSoundName);

			HomeCtrl.Instance.SelectBuliding (this, buildData);
		}

		public override void OnLongTapStart ()
		{
			// 解体中、解体済みのときの移動処理は無視する
			if (buildData.Status == BuildingStatus.REMOVING || buildData.Status == BuildingStatus.REMOVED) {
				return;
			}

			// OnMoveStart sets IsMove, which OnLongTap needs; OnSwipeStart records the drag
			// origin.
			OnMoveStart ();
			OnSwipeStart ();
		}

		public override void OnLongTap ()
		{
			if (!Ctrl.IsMove) {
				return;
			}

			// The drag moves the model by how far the map point under the pointer has moved since
			// the swipe started.
			Vector3 mapPos = Util.ConvScreenToMapPos (Input.mousePosition, LayerConst.FieldMask);
			Vector3 sabunPos = mapPos - startMapPos;
			Vector3 modelPos = startModelPos + sabunPos;

			// Clamps so the whole footprint stays on the map. For example, with a 40-tile city and
			// a size-2 building, x is limited to 0..380.
			if (modelPos.x < 0) {
				modelPos.x = 0;
			}
			if (modelPos.x > DataModel.Constants.CITY_SIZE_X * 10 - buildingSize * 10) {
				modelPos.x = DataModel.Constants.CITY_SIZE_X * 10 - buildingSize * 10;
			}
			if (modelPos.z < 0) {
				modelPos.z = 0;
			}
			if (modelPos.z > DataModel.Constants.CITY_SIZE_Y * 10 - buildingSize * 10) {
				modelPos.z = DataModel.Constants.CITY_SIZE_Y * 10 - buildingSize * 10;
			}

			// TileX and TileY are re-derived from the clamped position, which is what CanBuild and
			// UpdateDataModelPos read.
			Vector2 tilePos = Util.ConvScreenToTilePos (modelPos);
			CachedTransform.position = modelPos;
			int prevTileX = TileX;
			int prevTileY = TileY;
			TileX = (int)tilePos.x;
			TileY = (int)tilePos.y;

			// The move sound plays only when the tile changes, not on every pixel of drag.
			if (prevTileX != TileX || prevTileY != TileY) {
                SoundManager.Instance.PlaySE ("Play_UI_TOWN_MOVE");
			}
		}

		public override void OnSwipeStart ()
		{
			// Drag origin pairs the pointer's map position with the model's world position;
			// OnLongTap offsets from both.
			startMapPos = Util.ConvScreenToMapPos (Input.mousePosition, LayerConst.FieldMask);
			startModelPos = CachedTransform.position;
		}

		public override void OnSwipe ()
		{
			// A swipe drags exactly as a continued long tap does.
			OnLongTap ();
		}

		public void InitBuildingProgress ()
		{
			InitProgress ("Prefabs/Common/UI/BuildingProgress/BuildingProgress");
		}

		public void InitTrainingProgress ()
		{
			InitProgress ("Prefabs/Common/UI/BuildingProgress/TrainingProgress");
		}

		public void InitEvolveAgeProgress ()
		{
			InitProgress ("Prefabs/Common/UI/BuildingProgress/EvolvingAgeProgress");

			var civID = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
			if (progressCtrl is EvolvingAgeProgressCtrl) {
				(progressCtrl as EvolvingAgeProgressCtrl).SetCivilizationIcon (civID);
			}
		}

		private void InitProgress (string prefabPath)
		{
			// A mode entered again (the city's start-up checks each building's state once more)
			// gives back the gauge it holds before taking a new one.
			HideProductionGauge ();
			// The gauge is spawned under the UI root and sized and positioned immediately, so it
			// does not flash at the wrong place during the fade-in.
			var progressObj = ResourceManager.Spawn (prefabPath, NGUIToolsAOE.GetUIRoot ().transform);
			progressCtrl = progressObj.GetComponent<BuildingProgressCtrl> ();
			UpdateProgressScaleAndPosition ();

			// The flag is set before the fade starts and cleared by its callback.
			this.isGaugeFade = true;
			UIAnimationUtil.FadeIn (progressCtrl.Widget, ProgressFadeTime, 0f, callback: () => {
				this.isGaugeFade = false;
			});
		}

		public void UpdateProgressGauge (float progressTime, float totalTime, int remainingNumber = 0)
		{
			if (progressCtrl != null) {
				progressCtrl.UpdateProgress (progressTime, totalTime);

				// Only the training gauge shows a remaining count; the other gauges ignore
				// remainingNumber.
				if (progressCtrl is TrainingProgressCtrl) {
					(progressCtrl as TrainingProgressCtrl).RemainingNumberUpdate (remainingNumber);
				}
			}
		}

		private void UpdateProgressScaleAndPosition ()
		{
			// プログレスゲージがセットされていなかったら抜ける
			if (progressCtrl == null) {
				return;
			}

			var comCamera = HomeCtrl.Instance.CameraCtrl;
			var maxDist = comCamera.MaxDistance;
			var minDist = comCamera.MinDistance;
			// localDist is 0 at max zoom-out and 1 at max zoom-in, so scale runs from 0.55 to 1.0.
			// For example, with min 20, max 100 and distance 60, it is 0.5, giving scale 0.775.
			var localDist = (maxDist - comCamera.CameraDistance) / (maxDist - minDist);
			var scaleWeight = 0.55f + localDist * 0.45f;
			progressCtrl.gameObject.transform.localScale = new Vector3 (scaleWeight, scaleWeight, scaleWeight);

			var yOffset = 0f;
			// The Normal and Train gauges sit 2 units above the center point, and the age-evolve
			// gauge 12 units below it; any other type gets no offset.
			switch (progressCtrl.ProgressType) {
			case BuildingProgressCtrl.Type.Normal:
				yOffset = 2f;
				break;
			case BuildingProgressCtrl.Type.Train:
				yOffset = 2f;
				break;
			case BuildingProgressCtrl.Type.AgeEvolve:
				yOffset = -12f;
				break;
			}
				

			// ゲージがプレイヤーキャラにかぶらないようYオフセットを適用
			var pos = centerPointObj.transform.localPosition;
			pos.y = pos.y + yOffset;

			// The gauge position is the world position of the center point plus the offset,
			// converted to NGUI screen space.
			progressCtrl.gameObject.transform.localPosition = comCamera.WorldToNGUIScreen (CachedTransform.localPosition + pos);
		}

		public void FadeOutProductionGauge ()
		{
			// Fades only pooled gauges; the fade's callback returns the gauge to the pool and
			// clears the reference.
			if (progressCtrl != null && ResourceManager.IsPoolManaged (progressCtrl.gameObject)) {
				this.isGaugeFade = true;
				UIAnimationUtil.FadeOut (progressCtrl.Widget, ProgressFadeTime, 0f, callback: HideProductionGauge);
			}
		}

		public void HideProductionGauge ()
		{
			if (progressCtrl != null) {
				if (ResourceManager.IsPoolManaged (progressCtrl.gameObject)) {
					ResourceManager.Unspawn (progressCtrl.gameObject);
				}
				// Resetting the flag here keeps a later gauge from staying frozen if this one was
				// cleared mid-fade.
				this.isGaugeFade = false;
				progressCtrl = null;
			}
		}

		public void HideBuildingGuide ()
		{
			Ctrl.SetBuildGuide (false, true);
		}

		public void InitYesNoUI ()
		{
			// The prompt is spawned under the UI root and anchored to the center point; modelSize
			// records the building's bounds at this moment.
			yesNoGameObject = ResourceManager.Spawn ("Prefabs/SceneHome/UI/YesNoUI", NGUIToolsAOE.GetUIRoot ().transform);
			yesNoWidget = yesNoGameObject.GetComponent<UIWidget> ();
			yesNoUI = yesNoGameObject.GetComponent<YesNoUI> ();
			yesNoRenderObject = centerPointObj;
			modelSize = this.GetBoundingBox ().size;

			NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer (yesNoWidget, yesNoRenderObject, YesNoUIOffset);
		}

		public void HideYesNoUI ()
		{
			// Keyed on yesNoWidget; the yesNoUI reference is not cleared here.
			if (yesNoWidget != null) {
				ResourceManager.Unspawn (yesNoGameObject);
				yesNoGameObject = null;
				yesNoWidget = null;
				yesNoRenderObject = null;
			}
		}

		public void InitLoadingIcon ()
		{
			// The icon is spawned only once; repeat calls just raise the counter. For example, two
			// calls then one non-forced hide leave it visible, and a second hide removes it.
			if (loadingSprite == null) {
				var loadingGameObject = ResourceManager.Spawn ("Prefabs/Common/UI/LoadingIcon", NGUIToolsAOE.GetUIRoot ().transform);
				loadingSprite = loadingGameObject.GetComponent<UISprite> ();
				loadingObject = centerPointObj;

				NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer (loadingSprite, loadingObject, LoadingIconOffset);
			}

			loadingShowCallNum++;

			// When another screen has control, the new icon and the other overlays start hidden.
			if (HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.CtrlOther) {
				Sleep ();
			}
		}

		public void HideLoadingIcon (bool isForce = false)
		{
			// A non-forced hide returns early while other callers still hold the icon; a forced
			// one falls through and removes it.
			loadingShowCallNum--;

			if (loadingShowCallNum > 0 && !isForce) {
				return;
			}

			if (loadingSprite != null) {
				if (ResourceManager.IsPoolManaged (loadingSprite.gameObject)) {
					ResourceManager.Unspawn (loadingSprite.gameObject);
				}
				loadingSprite = null;
				loadingObject = null;
			}

			// Reset to 0 so a forced hide, or an extra hide, cannot leave the counter negative for
			// the next cycle.
			loadingShowCallNum = 0;
		}

		/// <summary>
		/// Shows the recovery icon when civilization exp can be collected or the harvest is
		/// available, bonus or full. A ResourceObject in IMPOSSIBLE status, or any unknown status,
		/// throws.
		/// </summary>
		public virtual void CheckStatusHarvest (bool isPopAnim = true)
		{
			bool isShowStuff = false;

			if (BuildData == null) {
				return;
			}

			if (!IsCheckStatus) {
				return;
			}

			var status = BuildData.GetStatusHarvest ();
			bool isShow = buildData.IsReceivableCivExp ();

			switch (status) {
			case DataModel.HarvestStatus.AVAILABLE_HIDDEN:
			case DataModel.HarvestStatus.NOT_AVAILABLE:
				isShow |= isShowStuff;
				break;
			case DataModel.HarvestStatus.AVAILABLE_SHOWN:
			case DataModel.HarvestStatus.RESOURCE_BONUS:
			case DataModel.HarvestStatus.STORAGE_FULL:
				isShow = true;
				break;
			case DataModel.HarvestStatus.IMPOSSIBLE:
                if (this is ResourceObject)
                {
                   throw new UnityException("[ResourceObject-Update] HarvestStatus.IMPOSSIBLE");
				}
				isShow |= isShowStuff;
				break;
			default:
				throw new UnityException("[ResourceObject-Update] unknown status");
			}

			if (isShow) {
				// Subclasses override InitRecoveryIcon to decide what the icon shows for the given
				// status.
				InitRecoveryIcon (status, isPopAnim);
			} else {
				HideRecoveryIcon ();
			}
		}

		/// <summary>
		/// This base version shows the icon only for collectable civilization exp; tapping the icon
		/// routes back to OnSimpleTap.
		/// </summary>
		public virtual void InitRecoveryIcon (DataModel.HarvestStatus status, bool isPopAnim = true)
		{
			//文明経験値を持たない場合は、回収アイコンを表示しない
			if (!buildData.IsReceivableCivExp ()) {
				return;
			}

			ShowRecoveryIcon (isPopAnim);

			var civID = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
			recoveryIconUI.Set (civID, "btn-tooltip-bonus", false, OnSimpleTap);
		}

		public void HideRecoveryIcon ()
		{
			if (recoveryIconUI == null) {
				return;
			}

			// The field is cleared before the fade, so a new icon can be spawned while the old one
			// is still fading out.
			var target = recoveryIconUI.gameObject;
			var tweenTarget = recoveryIconUI.Widget;
			recoveryIconUI = null;

			UIAnimationUtil.FadeOut (tweenTarget, ProgressFadeTime, 0f, callback: () => {
				ResourceManager.Unspawn (target);
			});
		}

        public void PlayCivExpEffect(DataModel.BuildingClasses.ResultCivilzationExp result)
        {
			// Nothing plays when no exp was gained.
			if (result.GainedExp <= 0) {
				return;
			}
            if (result.IsLevelUp)
            {
                // A level-up locks picking, top buttons and the resource bar, and releases the
                // selected building before the level-up production starts.
                HomeCtrl.Instance.IsPickObjectEnable = false;
                HomeTopUI.ButtonAllDisable();
                UISceneManager.Instance.ResourcesUI.SetEnable(false);
                if (HomeCtrl.Instance.SelectBuildingObject != null && HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.SelectBuilding)
                {
                    HomeCtrl.Instance.ReleaseBuliding();
                }
                HomeCtrl.Instance.WaitProductionStart();
            }
            EffectCtrl.CivExpPlay(result);
        }

        public void PlayHarvestEffect(int value = 0)
        {
            // Zero or negative harvest values play no effect.
            if (value <= 0) {
                return;
            }
            EffectCtrl.ResourcePlay(value);
        }

		public void SetRecoveryIconDepth (int depth)
		{
			if (recoveryIconUI == null) {
				return;
			}
			recoveryIconUI.SetDepth (depth);
		}

		protected void ShowRecoveryIcon (bool isPopAnim = true)
		{
			if (recoveryIconUI != null) {
				// Guard against spawning a second icon while one is held.
				return; // 重複発生防止
			}

			var recoveryIcon = ResourceManager.Spawn ("Prefabs/SceneHome/UI/RecoveryIcon", NGUIToolsAOE.GetUIRoot ().transform);
			recoveryIconUI = recoveryIcon.GetComponent<RecoveryIconUI> ();

			// 回収アイコンUIはモデル配下にないが、回収されたときに消えない様にしたいので
			Utility.SetLayerRecursively (base.gameObject, LayerConst.Building);
			// The icon is anchored to the center point using the serialized offset.
			NGUIToolsAOE.SetWidgetAnchorsToGameObject (recoveryIconUI.Widget, centerPointObj, RECOVER_ICON_OFFSET, true);

			if (isPopAnim) {
				recoveryIconUI.PlayPopAnim ();
			} else {
				recoveryIconUI.SkipPopAnim ();
			}

			// The fade-in runs with or without the pop animation.
			UIAnimationUtil.FadeIn (recoveryIconUI.Widget, ProgressFadeTime, 0f);
		}

		/// <summary>
		/// Determines whether this instance can build.
		/// </summary>
		/// <returns><c>true</c> if this instance can build; otherwise, <c>false</c>.</returns>
		public bool CanBuild ()
		{
			// Placed buildings are tested for moving to the current tile, previews for building
			// the stored class there.
			var classId = prevClassId;
			if (buildData != null) {
				return buildData.GetStatusMove (TileX, TileY) == DataModel.BuildingClasses.MoveStatus.AVAILABLE;
			} else {
				return Model.Instance.D.City.GetStatusBuild (classId, TileX, TileY) == DataModel.BuildingClasses.BuildStatus.AVAILABLE;
			}
		}

		/// <summary>
		/// Updates the data model position.
		/// </summary>
		public bool UpdateDataModelPos ()
		{
			// The data model is updated only if the move is allowed; the caller gets false when
			// the tile is rejected.
			if (buildData.CanMove (TileX, TileY)) {
				buildData.Move (TileX, TileY);
				return true;
			} else {
				return false;
			}
		}


		#region OnClick_WhenEditing
		public virtual void OnMoveStart ()
		{
			// IsMove enables OnLongTap dragging and makes OnSimpleTap ignore taps; the build menu
			// is closed while moving.
			Ctrl.IsMove = true;
			if (HomeBuildMenuUI.IsShow ()) {
				HomeBuildMenuUI.Hide ();
			}
		}

		public virtual void OnMoveEnd ()
		{
		}

		public virtual void OnLevelUpStart ()
		{
			// Wonders level up through the gem path; all other categories use the normal level
			// raise.
			if (buildData.BuildingCategory == BuildingCategory.wonder) {
				buildData.RaiseLevelByGem ();
			} else {
				buildData.RaiseLevel ();
			}	

			if (Model.Instance.D.PlayerService.IsTutorialClear) {
				// A level-up notification is posted only after the tutorial is cleared and when
				// the level-up period is positive.
				if (buildData.PeriodRaiseLevel.HasValue && buildData.PeriodRaiseLevel > 0) {
					LocalPushService.Post (buildData);
				}
			}

			Ctrl.Change ((int)BuildingCtrl.Mode.LevelUp);
		}

		public virtual void OnRemoveStart ()
		{
			buildData.Remove ();
			Ctrl.Change ((int)BuildingCtrl.Mode.Removing);
		}

		public virtual void OnBuildStopClick ()
		{
			// Cancelling refunds resources, so the resource labels are refreshed before the
			// control switches to Removed mode.
			buildData.CancelBuild ();
			UISceneManager.Instance.ResourcesUI.RefreshLabels ();
			Ctrl.Change ((int)BuildingCtrl.Mode.Removed);
		}

		public virtual void OnLevelUpStopClick ()
		{
			buildData.CancelRaiseLevel ();
				UISceneManager.Instance.ResourcesUI.RefreshLabels ();
		}

		public virtual void OnRemovingStopClick ()
		{
			buildData.CancelRemove ();
			UISceneManager.Instance.ResourcesUI.RefreshLabels ();
		}

		public void OnShortenTime (ShortenType type)
		{
			// The time shortening is delegated to the control, and the building's pending
			// notification is cancelled because its finish time changes.
			Ctrl.OnShortenTime (BuildData.BuildingId, type);
			LocalPushService.Cancel(this.buildData);
		}

		public virtual void OnChangeMode (int mode)
		{
		}
		#endregion
	}
}
