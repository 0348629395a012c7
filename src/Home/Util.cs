/*
 * Static helpers for the home town scene: effect prefab path constants, sound helpers that turn a
 * base event name into a play or stop event, an effect spawner that schedules its own destruction,
 * and conversions between tile, world and screen positions snapped to a TILE_LENGTH grid. Lookups
 * read the shared Model.Instance.D.City and HomeCtrl.Instance state instead of taking it as
 * arguments. The shorten dialogs share a local success flag between the confirm and close
 * callbacks, so the finish banner that carries the caller's callback appears only after a
 * confirmed action.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DataModel;
using Sisters;
using ResourceSet = DataModel.ResourceSet;
using ResourceType = DataModel.ResourceType;

namespace Home
{
	public static class Util
	{
		//デフォルトのタイルサイズ
		public const int TILE_LENGTH = 10;
		
		/// <summary>
		/// Ends with a slash so that a controller name can be appended directly.
		/// </summary>
		public const string ANIMATOR_CONTROLLERS_PATH = "Motions/Motions_Mechanim/AnimatorControllers/";


		// エフェクトパス
		public const string HOME_EFFECT_PATH = "Effects/Town/";
		// ------施設建設------
		// 施設建設開始
		public const string HOME_EFFECT_BUILD_START_PREFAB    = "BuildStart";
		/// <summary>
		/// Each effect has a short key and three full Resources paths by building size, joined from
		/// parts. For example, the large build start is Effects/Town/town001/town001_l_prefab.
		/// </summary>
		public const string HOME_EFFECT_BUILD_START_LARGE_PREFAB  = HOME_EFFECT_PATH + "town001/town001_l_prefab";
		public const string HOME_EFFECT_BUILD_START_MIDDLE_PREFAB = HOME_EFFECT_PATH + "town001/town001_m_prefab";
		public const string HOME_EFFECT_BUILD_START_SMALL_PREFAB  = HOME_EFFECT_PATH + "town001/town001_s_prefab";
		// 施設建設完了
		public const string HOME_EFFECT_BUILD_COMP_PREFAB     = "BuildComp";
		/// <summary>
		/// Normal and shortened completions name the same town040 prefabs through separate
		/// constants, so changing one set does not change the other. The level-up start and
		/// completion likewise reuse town001 and town040.
		/// </summary>
		public const string HOME_EFFECT_BUILD_COMP_LARGE_PREFAB   = HOME_EFFECT_PATH + "town040/town040_l_prefab";
		public const string HOME_EFFECT_BUILD_COMP_MIDDLE_PREFAB  = HOME_EFFECT_PATH + "town040/town040_m_prefab";
		public const string HOME_EFFECT_BUILD_COMP_SMALL_PREFAB   = HOME_EFFECT_PATH + "town040/town040_s_prefab";
		// 施設建設完了(建設短縮化)
		public const string HOME_EFFECT_BUILD_COMP_TIMESHORT_PREFAB    = "BuildCompTimeShort";
		public const string HOME_EFFECT_BUILD_COMP_TIMESHORT_LARGE_PREFAB  = HOME_EFFECT_PATH + "town040/town040_l_prefab";
		public const string HOME_EFFECT_BUILD_COMP_TIMESHORT_MIDDLE_PREFAB = HOME_EFFECT_PATH + "town040/town040_m_prefab";
		public const string HOME_EFFECT_BUILD_COMP_TIMESHORT_SMALL_PREFAB  = HOME_EFFECT_PATH + "town040/town040_s_prefab";
		// -------------------

		// 施設レベルアップ
		// レベルアップ開始
		public const string HOME_EFFECT_BUILD_LEVELUP_START_PREFAB    = "BuildLevelUpStart";
		public const string HOME_EFFECT_BUILD_LEVELUP_START_LARGE_PREFAB  = HOME_EFFECT_PATH + "town001/town001_l_prefab";
		public const string HOME_EFFECT_BUILD_LEVELUP_START_MIDDLE_PREFAB = HOME_EFFECT_PATH + "town001/town001_m_prefab";
		public const string HOME_EFFECT_BUILD_LEVELUP_START_SMALL_PREFAB  = HOME_EFFECT_PATH + "town001/town001_s_prefab";
		// レベルアップ完了
		public const string HOME_EFFECT_BUILD_LEVELUP_COMP_PREFAB     = "BuildLevelUpComp";
		public const string HOME_EFFECT_BUILD_LEVELUP_COMP_LARGE_PREFAB   = HOME_EFFECT_PATH + "town040/town040_l_prefab";
		public const string HOME_EFFECT_BUILD_LEVELUP_COMP_MIDDLE_PREFAB  = HOME_EFFECT_PATH + "town040/town040_m_prefab";
		public const string HOME_EFFECT_BUILD_LEVELUP_COMP_SMALL_PREFAB   = HOME_EFFECT_PATH + "town040/town040_s_prefab";
		// レベルアップ完了(レベルアップ短縮化)
		public const string HOME_EFFECT_BUILD_LEVELUP_COMP_TIMESHORT_PREFAB    = "BuildLevelUpCompTimeShort";
		public const string HOME_EFFECT_BUILD_LEVELUP_COMP_TIMESHORT_LARGE_PREFAB  = HOME_EFFECT_PATH + "town040/town040_l_prefab";
		public const string HOME_EFFECT_BUILD_LEVELUP_COMP_TIMESHORT_MIDDLE_PREFAB = HOME_EFFECT_PATH + "town040/town040_m_prefab";
		public const string HOME_EFFECT_BUILD_LEVELUP_COMP_TIMESHORT_SMALL_PREFAB  = HOME_EFFECT_PATH + "town040/town040_s_prefab";
		// -------------------

		// 施設解体/拡張区画解体
		// 施設解体・拡張区画解体開始
		public const string HOME_EFFECT_BUILD_REMOVE_START_PREFAB    = "RemoveStart";
		public const string HOME_EFFECT_BUILD_REMOVE_START_LARGE_PREFAB  = HOME_EFFECT_PATH + "town001/town001_l_prefab";
		public const string HOME_EFFECT_BUILD_REMOVE_START_MIDDLE_PREFAB = HOME_EFFECT_PATH + "town001/town001_m_prefab";
		public const string HOME_EFFECT_BUILD_REMOVE_START_SMALL_PREFAB  = HOME_EFFECT_PATH + "town001/town001_s_prefab";
		// 施設解体完了
		public const string HOME_EFFECT_BUILD_REMOVE_COMP_PREFAB     = "BuildRemoveComp";
		/// <summary>
		/// Each removal completion has its own prefabs: town006 for a building, town044 for an
		/// expansion plot and town045 for the gem-only case.
		/// </summary>
		public const string HOME_EFFECT_BUILD_REMOVE_COMP_LARGE_PREFAB   = HOME_EFFECT_PATH + "town006/town006_l_prefab";
		public const string HOME_EFFECT_BUILD_REMOVE_COMP_MIDDLE_PREFAB  = HOME_EFFECT_PATH + "town006/town006_m_prefab";
		public const string HOME_EFFECT_BUILD_REMOVE_COMP_SMALL_PREFAB   = HOME_EFFECT_PATH + "town006/town006_s_prefab";
		// 拡張区画解体完了
		public const string HOME_EFFECT_BUILD_REMOVE_EXPAND_COMP_PREFAB     = "BuildRemoveExpandComp";
		public const string HOME_EFFECT_BUILD_REMOVE_EXPAND_COMP_LARGE_PREFAB   = HOME_EFFECT_PATH + "town044/town044_l_prefab";
		public const string HOME_EFFECT_BUILD_REMOVE_EXPAND_COMP_MIDDLE_PREFAB  = HOME_EFFECT_PATH + "town044/town044_m_prefab";
		public const string HOME_EFFECT_BUILD_REMOVE_EXPAND_COMP_SMALL_PREFAB   = HOME_EFFECT_PATH + "town044/town044_s_prefab";
		// 施設解体完了(ジェムのみ)
		public const string HOME_EFFECT_BUILD_REMOVE_EXPAND_BY_GEM_COMP_PREFAB = "BuildRemoveExpandByGemComp";
		public const string HOME_EFFECT_BUILD_REMOVE_EXPAND_BY_GEM_COMP_LARGE_PREFAB  = HOME_EFFECT_PATH + "town045/town045_l_prefab";
		public const string HOME_EFFECT_BUILD_REMOVE_EXPAND_BY_GEM_COMP_MIDDLE_PREFAB = HOME_EFFECT_PATH + "town045/town045_m_prefab";
		public const string HOME_EFFECT_BUILD_REMOVE_EXPAND_BY_GEM_COMP_SMALL_PREFAB  = HOME_EFFECT_PATH + "town045/town045_s_prefab";
		// -------------------

		// 施設移動完了(お引越し券)
		public const string HOME_EFFECT_BUILD_MOVE_COMP_PREFAB     = "BuildMoveComp";
		// 施設移動完了(お引越し券)
		public const string HOME_EFFECT_BUILD_MOVE_COMP_LARGE_PREFAB   = HOME_EFFECT_PATH + "town001/town001_l_prefab";
		public const string HOME_EFFECT_BUILD_MOVE_COMP_MIDDLE_PREFAB  = HOME_EFFECT_PATH + "town001/town001_m_prefab";
		public const string HOME_EFFECT_BUILD_MOVE_COMP_SMALL_PREFAB   = HOME_EFFECT_PATH + "town001/town001_s_prefab";

		// 資源収穫
		public const string HOME_EFFECT_HARVEST_FOOD_PREFAB = HOME_EFFECT_PATH + "town014/town014_prefab";
		/// <summary>
		/// The harvest, civilization, expansion and smoke effects have one path each, with no size
		/// variants. The four harvest paths match the four resources mapped in
		/// ConvCategoryToResType.
		/// </summary>
		public const string HOME_EFFECT_HARVEST_WOOD_PREFAB = HOME_EFFECT_PATH + "town015/town015_prefab";
		public const string HOME_EFFECT_HARVEST_STONE_PREFAB = HOME_EFFECT_PATH + "town016/town016_prefab";
		public const string HOME_EFFECT_HARVEST_GOLD_PREFAB = HOME_EFFECT_PATH + "town017/town017_prefab";
		// 文明レベルアップ
		public const string HOME_EFFECT_CIVILIZATION_EXP_PREFAB = HOME_EFFECT_PATH + "town048/town048_prefab";
		// 区画拡張
		public const string HOME_EFFECT_EXPANSION_PREFAB = HOME_EFFECT_PATH + "town024/town024_prefab";
		// けむり
		public const string HOME_EFFECT_SMOKE_PREFAB = HOME_EFFECT_PATH + "town033/town033_prefab";
		// 文明レベルアップ：文明変更
		public const string HOME_EFFECT_CIV_CHANGE_PREFAB = HOME_EFFECT_PATH + "town003/town003_l_prefab";

		// 施設移動：移動先表示：施設サイズ別
		public const string HOME_EFFECT_BUILD_MOVE_LARGE_PREFAB  = HOME_EFFECT_PATH + "town041/town041_l_prefab";
		public const string HOME_EFFECT_BUILD_MOVE_MIDDLE_PREFAB = HOME_EFFECT_PATH + "town041/town041_m_prefab";
		public const string HOME_EFFECT_BUILD_MOVE_SMALL_PREFAB  = HOME_EFFECT_PATH + "town041/town041_s_prefab";
		
		public const float UNIT_SCALE = 2.4f;
		
		public static string EFFECT_SMOKE_NAME = "effect_smoke";



		#region Sound : Ambient
        /// <summary>
        /// Sends Play_ or Stop_ plus the base name through SoundManager.PlaySE on targetObject, so
        /// a stop also goes out as a sound event. For base name X with isPlay false, the event is
        /// Stop_X.
        /// </summary>
        public static void PlaySoundAmbientBuilding (string soundEventName, GameObject targetObject, bool isPlay = true)
		{
			// Null or empty names and AMB_EMPTY return before any sound call, so a building with
			// no ambient sound needs no check where it is called.
			if (String.IsNullOrEmpty (soundEventName)) {
				return;
			}
			if (soundEventName == "AMB_EMPTY") {
				return;
			}
            if (isPlay)
            {
                soundEventName = "Play_" + soundEventName;
            }
            else
            {
                soundEventName = "Stop_" + soundEventName;
            }
			SoundManager.Instance.PlaySE (soundEventName, targetObject);
		}
		#endregion : Ambient
		
		
		#region Sound : BGM
		
		// 文明ごとにBGM再生
		public static void PlayBGM(int beforeAge = -1)
		{
			// beforeAge -1 means there is no previous age, so the current age's BGM always starts;
			// otherwise it starts only when the age has changed. Example: beforeAge 2 with age 3
			// plays Play_BGM_NAISEI_AGE_3, while beforeAge 3 with age 3 plays nothing.
			var bgmFlg = false;
			var age = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Age;
			
			if(beforeAge != -1) {
				if(age != beforeAge) {
					bgmFlg = true;
				}
			}
			else {
				bgmFlg = true;
			}
			
			if(bgmFlg == true) {
				SoundManager.Instance.PlayBGM(String.Format("Play_BGM_NAISEI_AGE_{0}", age));
			}
		}
		
		// BGMが再生中かどうか
		public static bool IsPlayBGM()
		{
			// Only the events for ages 1 through 4 are checked, so an age BGM outside that range
			// reports false even if PlayBGM started it.
			for(int i = 1; i <= 4; i++) {
	   			if (SoundManager.Instance.IsPlayBGM("Play_BGM_NAISEI_AGE_" + i) == true) {
					return true;
				}
			}
			return false;
		}
		
		#endregion : BGM
		
		// 指定した座標でエフェクトPrefabを再生
		public static float PlayEffect(string prefab, Vector3 pos, float destTime = 0f) {
			// エフェクト生成
			var effect = UnityEngine.Object.Instantiate(Resources.Load(prefab), pos, Quaternion.identity) as GameObject;
			
			// エフェクトのレイヤーを変更する
			Utility.SetLayerRecursively(effect, LayerConst.TransparentFX);
	   		
			// A destTime of 0 asks for the lifetime to be derived as the largest startDelay +
			// startLifetime over all child particle systems. Example: systems of 0.5 + 1.0 and 0 +
			// 2.0 give 2.0 seconds.
			if(destTime == 0f) {
				// エフェクトの再生終了時間を取得
				ParticleSystem[] effectTimes = effect.GetComponentsInChildren<ParticleSystem>();
				// GetComponentsInChildren returns an empty array when nothing is found, so with no
				// particle system longsetTime stays 0 and the effect is destroyed at the end of
				// the frame.
				if(effectTimes != null) {
					float longsetTime = 0f;
					foreach(var particle in effectTimes) {
						float time = particle.startDelay + particle.startLifetime;
						if(longsetTime < time) {
							longsetTime = time;
						}
					}
					destTime = longsetTime;
				}
			}
			// Destruction is scheduled here, so the caller does not have to do it; the returned
			// delay tells the caller how long the effect lives.
			UnityEngine.Object.Destroy(effect, destTime);

			return destTime;
		}

		
		/// <summary>
		/// Maps a tile index to the world position of that tile's corner on the ground plane, so
		/// tile (3, 5) gives (30, 0, 50).
		/// </summary>
		public static Vector3 ConvTileToWorldPos(int tileX, int tileY)
		{
			Vector3 pos = new Vector3(tileX,0,tileY);
			
			return pos * TILE_LENGTH;
		}
		
		/**
		 * スクリーン座標をマップ座標系にコンバートする
		 */
		public static Vector3 ConvScreenToMapPos(Vector3 position, int layer, Vector3 offset = default(Vector3))
		{
			// Casts a ray from the main camera through the screen point. The layer argument goes
			// to Physics.Raycast as its layer mask.
			Ray ray = Camera.main.ScreenPointToRay(position);
			RaycastHit hit;
			Vector3 worldPos = Vector3.zero;
			
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, layer))
			{
				// The (int) cast truncates toward zero before scaling back, which snaps the hit to
				// its tile's corner. An x of 37.8 gives 3 and then 30, and any x from -9.9 to 9.9
				// gives 0.
				worldPos.x = ((int)(hit.point.x / TILE_LENGTH)) * TILE_LENGTH;
				worldPos.y = 0;
				worldPos.z = ((int)(hit.point.z / TILE_LENGTH)) * TILE_LENGTH;
				
				// The offset is added only on a hit. A miss returns Vector3.zero, the same value
				// as a hit on tile (0, 0) with no offset.
				worldPos += offset;
			}
			
			return worldPos;
		}
		
		/**
		 * スクリーン座標をタイル座標系にコンバートする
		 */
		public static Vector2 ConvScreenToTilePos(Vector3 position)
		{
			// Reads x and z of a world position, not screen pixels, and truncates each after
			// dividing by TILE_LENGTH, so (35, 0, 72) gives (3, 7).
			Vector2 tilePos = Vector3.zero;
			tilePos.x = (int)(position.x / TILE_LENGTH);
			tilePos.y = (int)(position.z / TILE_LENGTH);
			
			return tilePos;
		}

		public static Vector3 GetScreenCenterPosition(int layer)
		{
			// Uses the same ray and snapping as ConvScreenToMapPos, aimed at the screen center and
			// with no offset. Width and height are halved by integer division, and a miss gives
			// Vector3.zero.
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2,Screen.height / 2,0));
			RaycastHit hit;
			Vector3 worldPos = Vector3.zero;
			
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, layer))
			{
				worldPos.x = ((int)(hit.point.x / TILE_LENGTH)) * TILE_LENGTH;
				worldPos.y = 0;
				worldPos.z = ((int)(hit.point.z / TILE_LENGTH)) * TILE_LENGTH;
			}
			
			return worldPos;
		}

		/**
		 * 施設オブジェクトの中心オフセット位置を取得する
		 */
		public static Vector3 GetBuildingCenterOffset( int buildingClassId )
		{
			// Half the building's footprint in world units on x and z, to add to its corner
			// position; a size 2 building gives (10, 0, 10).
			Vector3 offset = new Vector3(0,0,0);
			int buildingSize = Model.Instance.D.City.GetBuildingSize( buildingClassId );
			
			offset.x = buildingSize * TILE_LENGTH * 0.5f;
			offset.z = buildingSize * TILE_LENGTH * 0.5f;
			return offset;
		}

		public static string GetUnderConstructionModelName(int buildingClassId)
		{
			string modelName = string.Empty;
			// Only sizes 1, 2 and 4 have an under-construction model; any other size from the city
			// model throws a UnityException instead of returning an empty name.
			int buildingSize = Model.Instance.D.City.GetBuildingSize( buildingClassId );
			switch(buildingSize) {
			case 1:
				modelName = "building-under-construction-1x1.unity3d|model";
				break;
			case 2:
				modelName = "building-under-construction-2x2.unity3d|model";
				break;
			case 4:
				modelName = "building-under-construction-4x4.unity3d|model";
				break;
			default:
				throw new UnityException("unsupported building size");
			}
			return modelName;
		}
		
		public static ResourceType ConvCategoryToResType(BuildingCategory category)
		{
			// Only the four produce_resource categories map to a resource. Every other category,
			// the town center included, gives ResourceType.NONE.
			ResourceType resType = ResourceType.NONE;
			switch (category)
			{
			case BuildingCategory.produce_resource_food:
				resType = ResourceType.FOOD;
				break;
			case BuildingCategory.produce_resource_wood:
				resType = ResourceType.WOOD;
				break;
			case BuildingCategory.produce_resource_stone:
				resType = ResourceType.STONE;
				break;
			case BuildingCategory.produce_resource_gold:
				resType = ResourceType.GOLD;
				break;
			}
			return resType;
		}
		
		/**
		 * 街の中心施設を探す
		 */
		public static IOtherBuilding SearchTownCenter()
		{
			// Searches the player's own city or the visited city, chosen by IsMyHome, and returns
			// the first town_center in building id order, or null if there is none. The own-city
			// branch returns an IBuilding through the IOtherBuilding return type, which compiles
			// because IBuilding converts to IOtherBuilding.
			if(HomeCtrl.Instance.IsMyHome) {
				var buildingIds = Model.Instance.D.City.GetBuildingIds();
				
				foreach(var buildingId in buildingIds)
				{
					IBuilding building = Model.Instance.D.City.GetBuilding(buildingId);
					if (building.BuildingCategory == BuildingCategory.town_center)
					{
						return building;
					}
				}
			}
			else {
				IList<int> buildingIds = HomeCtrl.Instance.OtherCity.GetBuildingIds();
				
				foreach(var buildingId in buildingIds) {
					IOtherBuilding building = HomeCtrl.Instance.OtherCity.GetBuilding(buildingId);
					if (building.BuildingCategory == BuildingCategory.town_center) {
						return building;
					}
				}
			}
			
			return null;
		}
		
		public static Vector3 GetRandomTargetPos()
		{
			Vector3 randomPos = Vector3.zero;
			// The search area covers the whole city, from the origin to CITY_SIZE_X by CITY_SIZE_Y
			// tiles scaled by TILE_LENGTH. Float Random.Range can return either end.
			Vector3 imageBoarderRight = new Vector3(Constants.CITY_SIZE_X * TILE_LENGTH, 0, Constants.CITY_SIZE_Y * TILE_LENGTH);
			
			Vector3 imageBoarderLeft = new Vector3(
				0, 
				 0, 
				0
			);
			
			bool holdFlag = false;
			int loopCount = 0;
			
			while(holdFlag == false)
			{
				randomPos = new Vector3(
						UnityEngine.Random.Range(imageBoarderLeft.x, imageBoarderRight.x), 
						0, 
						UnityEngine.Random.Range(imageBoarderLeft.z, imageBoarderRight.z)
				);
				
				// Casts straight down from 50 units above the point over 100 units, from y 50 to y
				// -50. Only the first collider hit decides.
				Vector3 rayStartPos = randomPos + new Vector3(0, 50, 0);
				Vector3 rayDirection = new Vector3(0, -1, 0);
				float rayDistance = 100;
				RaycastHit hit;
				
				if( Physics.Raycast(rayStartPos, rayDirection, out hit, rayDistance) == true)
				{
					GameObject hitTarget = hit.transform.gameObject;
					
					// A point is accepted if nothing is hit, or if the first hit is on neither the
					// PathCollision nor the BuildingArea layer.
					if ( hitTarget.layer != LayerConst.PathCollision 
						&& hitTarget.layer != LayerConst.BuildingArea
					)	
					{
						holdFlag = true;
					}
				}
				else {
					holdFlag = true;
				}
				
				loopCount++;
				// After 31 tries the loop stops, logs that there is no room to place a character,
				// and returns the last point, even if that point was rejected.
				if(loopCount > 30)
				{
					holdFlag = true;
					Debug.LogError("キャラクターを配置するスペースがありません！！");
				}
			}

			return randomPos;
		}
		
		public static Vector3 GetRandomBorderPos()
		{
			Vector3 randomPos = Vector3.zero;
			
			// widthOver picks the axis and heightOver the side: 0/0 is the x = 0 edge, 0/1 the far
			// x edge, 1/0 the z = 0 edge and 1/1 the far z edge. Example: 1/1 with randomValue 120
			// gives (120, 0, CITY_SIZE_Y * TILE_LENGTH).
			int widthOver = UnityEngine.Random.Range(0,2);
			int heightOver = UnityEngine.Random.Range(0,2);
			// The integer Range excludes its upper end. The position along the edge comes from the
			// x extent for all four edges.
			int randomValue = UnityEngine.Random.Range(0, Constants.CITY_SIZE_X * TILE_LENGTH);
			
			if(widthOver == 0) {
				if(heightOver == 0) {
					randomPos.x = 0;
				}
				else {
					randomPos.x = Constants.CITY_SIZE_X * TILE_LENGTH;
				}
				randomPos.z = randomValue;
			}
			else {
				if(heightOver == 0) {
					randomPos.z = 0;
				}
				else {
					randomPos.z = Constants.CITY_SIZE_Y * TILE_LENGTH;
				}
				randomPos.x = randomValue;
			}
			
			return randomPos;
		}
		
		/**
		 * 対象のビルと今のビルが同一かどうかを判定する
		 */
		public static bool IsTargetBuilding(DataModel.IBuilding currentBuilding, DataModel.IBuilding targetBuilding)
		{
			// Two buildings match when both are non-null and have the same BuildType, X and Y.
			// This compares values, not references, so another object with the same placement also
			// matches, and a null on either side gives false.
			if(
				currentBuilding != null 
				&& targetBuilding != null
				&& currentBuilding.BuildType == targetBuilding.BuildType
				&& currentBuilding.X == targetBuilding.X
				&& currentBuilding.Y == targetBuilding.Y
			)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// These three read the same GetIncreaseAgeStatus value, so at most one of them is true at
		/// a time.
		/// </summary>
		public static bool CanEvolveCurrentCiv()
		{
			return Model.Instance.D.City.PlayerCivilization.CurrentCivilization.GetIncreaseAgeStatus() == IncreaseAgeStatus.AVAILABLE;
		}
		
		public static bool IsAgeIncreasingCurrentCiv()
		{
			return Model.Instance.D.City.PlayerCivilization.CurrentCivilization.GetIncreaseAgeStatus() == IncreaseAgeStatus.AGE_INCREASING;
		}
		
		public static bool IsMaxAgeCurrentCiv()
		{
			return Model.Instance.D.City.PlayerCivilization.CurrentCivilization.GetIncreaseAgeStatus() == IncreaseAgeStatus.MAX_AGE;
		}
		
		public static void OpenMaxSameTimeBuildShortenDialog(DataModel.IBuilding lowShortenCostBuilding, Action callback)
		{
			// The shortening cost is read once here for the dialog and is not read again when the
			// player confirms.
			int buildCost = lowShortenCostBuilding.CostShortenTime;
			bool isSucess = false;
			
			int classId = lowShortenCostBuilding.BuildingClassId;
			int graphicId = lowShortenCostBuilding.CivilizationGraphicId;
			int age = lowShortenCostBuilding.CivilizationAge;
			string assetBundleName = DMUtility.GetBuildingAssetBundleName(classId, age, graphicId);
			string atlasName = DMUtility.GetBuildingAtlasName(classId, age, graphicId);
			string atlasBundleName = DMUtility.AssetBundlePathOf(assetBundleName, atlasName);
			string spriteName = DMUtility.GetBuildingGraphic(classId, age, graphicId);
			ShorteningConfirmDialog.Show(
				atlasBundleName, 
				(GameObject go) =>
				{
					var dialog = go.GetComponent<ShorteningConfirmDialog>();
					var template = DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_TEXT");
					dialog.Init(
						lowShortenCostBuilding,
						DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_MENU"),
						string.Format(template, lowShortenCostBuilding.Name, lowShortenCostBuilding.Level),
						buildCost, 
						Model.Instance.D.PlayerService.VirtualMoney, 
						() => 
						{
							// The status is checked again at confirm time. If the building
							// finished while the dialog was open, an error dialog is shown and
							// isSucess stays false, so no banner follows.
							var status = lowShortenCostBuilding.Status;
							if (status != BuildingStatus.UNDER_CONSTRUCTION && status != BuildingStatus.RAISING_LEVEL) {
								UICommonDialog.Show(
									DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_FINISHED_DES"),
									DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_FINISHED_OK"),
									null, null,
									UICommonDialog.ButtonType.Positive,
									null,
									true,
									null, null);
								return;
							}
							
							// Both statuses that pass the guard are covered by the switch, so the
							// RasingLevel default is always overwritten. The type is taken before
							// ShortenTime() so it matches the state the player confirmed.
							ShortenType shortenType = ShortenType.RasingLevel;
							switch (status)
							{
							case BuildingStatus.UNDER_CONSTRUCTION:
								shortenType = ShortenType.Building;
								break;
							case BuildingStatus.RAISING_LEVEL:
								shortenType = ShortenType.RasingLevel;
								break;
							}
							
							// The model is shortened before the scene object and the resource
							// labels are updated, so both read the state after shortening.
							lowShortenCostBuilding.ShortenTime();
							BuildingObject buildingObject = HomeCtrl.Instance.ObjManager.GetBuildingObject(lowShortenCostBuilding.BuildingId);
							buildingObject.OnShortenTime(shortenType);
							UISceneManager.Instance.ResourcesUI.RefreshLabels();
							isSucess = true;
							UISceneManager.Instance.RemoveScreen(false);
						}, 
						false, 
						true, 
						() => 
						{
							// Checks the flag set by the confirm action; only a completed shorten
							// shows the finish banner, which is given the caller's callback.
							if (isSucess)
							{
								NotificationBanner.Show("CITY_DIALOG_FINISH_BUILDING_SHORTEN_DES", callback, true);
							}
						},
						true,
						atlasBundleName,
						spriteName);
				});
		}
		
		public static void OpenBuildShortenResBuyDialog(DataModel.IBuilding lowShortenCostBuilding, ResourceSet costResource, Action callback)
		{
			ResourceSet insufficientRes = GetInsufficientResource(costResource);
			// The total is the shortening cost plus the cost of buying the missing resources, so
			// 50 to shorten and 30 for the shortfall give 80.
			int buildCost = lowShortenCostBuilding.CostShortenTime + insufficientRes.TotalBuyingCost;
			bool isSucess = false;
			
			int classId = lowShortenCostBuilding.BuildingClassId;
			int graphicId = lowShortenCostBuilding.CivilizationGraphicId;
			int age = lowShortenCostBuilding.CivilizationAge;
			string assetBundleName = DMUtility.GetBuildingAssetBundleName(classId, age, graphicId);
			string atlasName = DMUtility.GetBuildingAtlasName(classId, age, graphicId);
			string atlasBundleName = DMUtility.AssetBundlePathOf(assetBundleName, atlasName);
			string spriteName = DMUtility.GetBuildingGraphic(classId, age, graphicId);
			BuildShortenResBuyDialog.Show(lowShortenCostBuilding,
				insufficientRes,
				buildCost,
				atlasBundleName,
				spriteName,
				() => 
				{
					// This confirm callback only marks success and closes the screen; this method
					// does not call ShortenTime itself.
					isSucess = true;
					UISceneManager.Instance.RemoveScreen(false);
				},
				() => 
				{
					if (isSucess)
					{
						NotificationBanner.Show("CITY_DIALOG_FINISH_BUILDING_SHORTEN_DES", callback, true);
					}
				});
		}
		
		// 購入可否の判定を行わないので注意してください
		public static void OpenSimpleBuyingResourceDialog(ResourceBuyingMode mode, ResourceSet costResource, Action callback)
		{
			// Only the shortfall from GetInsufficientResource is offered for purchase, not the
			// full cost. Buying runs the callback when it is not null, and cancel just closes the
			// screen.
			var insufficientRes = GetInsufficientResource(costResource);
			SimpleBuyingDialog.ShowResource(insufficientRes, 
				() => 
				{
					// but and go next.
					if (callback != null)
					{
						callback();
					}
				},
				null,
				() => 
				{
					// cancel
					UISceneManager.Instance.RemoveScreen(false);
				}, 
				false);
		}
		
		public static void OpenSimpleBuyingVirtualMoneyDialog(ResourceBuyingMode mode, int cost, Action callback)
		{
			var buyingResourceText = GetBuyingResourceText(mode);
			// A mode with no text mapping throws. All four ResourceBuyingMode values are mapped,
			// so this happens only for a value outside the enum.
			if (!buyingResourceText.HasValue)
			{
				throw new UnityException("disable mode select !![HomeUtil]");
			}
			
			UICommonDialog.Show(
				buyingResourceText.Value.MessageText,
				buyingResourceText.Value.OkButtonText,
				buyingResourceText.Value.CancelButtonText,
				null, 
				UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative, 
				(UICommonDialog.ButtonType t) => 
				{
					// Positive opens a second dialog to buy cost in virtual money, which receives
					// the caller's callback. Any other button closes the screen without calling
					// it.
					if (t == UICommonDialog.ButtonType.Positive)
					{
						SimpleBuyingDialog.ShowVirtualMoney(cost, callback, null,null);
					}
					else
					{
						// cancel
						UISceneManager.Instance.RemoveScreen(false);
					}
				}, false, null, null);
		}
		
		/// <summary>
		/// Holds the resolved texts for one resource-shortage confirmation; the constructor looks
		/// up the three dictionary keys once.
		/// </summary>
		private struct BuyingResourceText
		{
			public string MessageText;
			public string OkButtonText;
			public string CancelButtonText;
			
			public BuyingResourceText(string messageKey, string okButtonKey, string cancelButtonKey)
			{
				MessageText = DMUtility.GetDicMappedString(messageKey);
				OkButtonText = DMUtility.GetDicMappedString(okButtonKey);
				CancelButtonText = DMUtility.GetDicMappedString(cancelButtonKey);
			}
		}
		
		public static ResourceSet GetInsufficientResource(ResourceSet neededResource)
		{
			var playerFood = Model.Instance.D.City.Player.Food;
			var playerWood = Model.Instance.D.City.Player.Wood;
			var playerGold = Model.Instance.D.City.Player.Gold;
			var playerStone = Model.Instance.D.City.Player.Stone;
			
			// Each shortfall is the need minus the stock, floored at 0. Stock 300 against a need
			// of 500 gives 200, and stock 800 against 500 gives 0.
			var foodShortage = playerFood < neededResource.Food ? neededResource.Food - playerFood : 0;
			var woodShortage = playerWood < neededResource.Wood ? neededResource.Wood - playerWood : 0;
			var goldShortage = playerGold < neededResource.Gold ? neededResource.Gold - playerGold : 0;
			var stoneShortage = playerStone < neededResource.Stone ? neededResource.Stone - playerStone : 0;
			
			// Arguments are passed in food, wood, stone, gold order, not the order the shortfalls
			// are computed above.
			return new DataModel.ResourceSet(foodShortage, woodShortage, stoneShortage, goldShortage);
		}
		
		static private BuyingResourceText? GetBuyingResourceText(ResourceBuyingMode mode)
		{
			// Building, EnchantHero and Removing share the generic shortage texts and TrainSoldier
			// has its own keys; any other value returns null.
			switch(mode)
			{
			case ResourceBuyingMode.Building:
				return new BuyingResourceText("CITY_ERROR_DIALOG_SHORTAGE_RESOURCE", 
					"CITY_ERROR_DIALOG_SHORTAGE_OK", "CITY_ERROR_DIALOG_SHORTAGE_NO");
			case ResourceBuyingMode.TrainSoldier:
				return new BuyingResourceText("CITY_ERROR_DIALOG_SOLDIER_PROGRESS_SHORTAGE_RESOUGCE_DES", 
					"CITY_ERROR_DIALOG_SOLDIER_PROGRESS_SHORTAGE_RESOUGCE_OK",  "CITY_ERROR_DIALOG_SOLDIER_PROGRESS_SHORTAGE_RESOUGCE_NO");
			case ResourceBuyingMode.EnchantHero:
				return new BuyingResourceText("CITY_ERROR_DIALOG_SHORTAGE_RESOURCE", 
					"CITY_ERROR_DIALOG_SHORTAGE_OK", "CITY_ERROR_DIALOG_SHORTAGE_NO");
			case ResourceBuyingMode.Removing:
				return new BuyingResourceText("CITY_ERROR_DIALOG_SHORTAGE_RESOURCE", 
					"CITY_ERROR_DIALOG_SHORTAGE_OK", "CITY_ERROR_DIALOG_SHORTAGE_NO");
			}
			return null;
		}
		
		public static string GetWonderEffectName()
		{
			DataModelImplements.Building wonder = DataModelImplements.G.city.GetActiveWonder();
			// With no active wonder, the effect of the level 1 wonder master record is used, and
			// an empty string if that record is also missing.
			if(wonder == null) {
				BuildingWonderLevelMaster wonderMaster = DataModelImplements.G.buildingMRepos.GetBuildingWonderMaster( 1 );
				return wonderMaster != null ? HOME_EFFECT_PATH + wonderMaster.wonder_effect + "/" + wonderMaster.wonder_effect + "_prefab" : string.Empty;
			}
			else {
				// The path repeats the effect name as folder and file, so a name abc gives
				// Effects/Town/abc/abc_prefab.
				return HOME_EFFECT_PATH + wonder.WonderEffectName + "/" + wonder.WonderEffectName + "_prefab";
			}
		}
		
		/// <summary>
		/// Selects the dialog texts in GetBuyingResourceText. A new value also needs a case there,
		/// or OpenSimpleBuyingVirtualMoneyDialog throws.
		/// </summary>
		public enum ResourceBuyingMode
		{
			Building,
			TrainSoldier,
			EnchantHero,
			Removing,
		}
	}
}
