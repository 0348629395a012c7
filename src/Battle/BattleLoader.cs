/*
 * Drives the battle loading sequence as a chain of callbacks behind a loading screen. After the
 * screen shows, shaders load, then the map object bundle, whose child transforms are registered
 * for every battle setting. Next, names for hero graphics, atlases, motion event assets, AI and
 * cached asset bundles are gathered across all battle settings and armies. Loading then runs in a
 * fixed order: effects, map, hero graphics, atlases, 3D models, cached asset bundles and
 * synchronous preload items, each stage starting only from the previous stage's completion
 * callback. Per-key callbacks drain tracking lists and advance a shared progress rate, and the
 * caller's callback fires from LoadEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleModel;
using DataModel;
using Daughters;
using Constants = Daughters.Constants;
using MotionEventUtility = PridaDor.MotionEvent.MotionEventUtility;
using Sisters;

namespace Battle
{
	/// <summary>
	/// The entry point is LoadBattleBegin; Awake must have run first so that LoadEffects finds an
	/// EffectLoader.
	/// </summary>
	public class BattleLoader : MonoBehaviour
	{
		/// <summary>
		/// Hero sprite bundle names carrying Constants.prefixAssetBundle, removed as
		/// GraphicResourceLoadedCallback reports each key; when it empties, the atlas stage starts.
		/// </summary>
		List<string> graphicResourceMap = new List<string>();
		/// <summary>
		/// Prefixed atlas bundle names still pending; when it empties, the 3D model stage starts.
		/// </summary>
		List<string> atlasObjectMap = new List<string>();
		/// <summary>
		/// Boost item atlas paths, loaded through LoadAtlasHelper ahead of the atlas bundles and
		/// not counted in loadResourceCount.
		/// </summary>
		List<string> localAtlasObjectMap = new List<string>();
		/// <summary>
		/// Motion event paths still pending; when it empties, the cached asset bundle stage starts.
		/// </summary>
		List<string> modelResourceMap = new List<string>();
		/// <summary>
		/// Cached bundle names still pending; when it empties, LoadCachedAssetBundleCallback
		/// finishes loading.
		/// </summary>
		List<string> cachedAssetBundleMap = new List<string>();
		/// <summary>
		/// The deduplicated list actually handed to ResourceManager.CacheAssetBundle, built from
		/// AI, texture and model bundle names.
		/// </summary>
		List<string> assetBundleCacheList = new List<string>();
		/// <summary>
		/// Motion event paths requested by Load3DModels.
		/// </summary>
		List<string> modelList = new List<string>();
		/// <summary>
		/// Model, building, worker and map object bundle names gathered per army; may repeat across
		/// battle settings until copied into assetBundleCacheList and deduplicated.
		/// </summary>
		List<string> assetBundleCacheNames = new List<string>();
		/// <summary>
		/// AI bundle names, cached together with the other bundles.
		/// </summary>
		List<string> aiPathNameList = new List<string>();
		List<string> textureNames = new List<string>();
		/// <summary>
		/// Preload paths from motion event data, passed back into MotionEventUtility on each call
		/// and appended to.
		/// </summary>
		List<string> motionEventPaths = new List<string>();
		/// <summary>
		/// Hero sprite bundles, the list Load2DGraphics caches.
		/// </summary>
		List<string> heroGraphicsNames = new List<string>();
		List<string> atlasBundleNames = new List<string>();
		/// <summary>
		/// Requested synchronously at the very end; LoadEffects fills it only when a range skill
		/// hero exists.
		/// </summary>
		List<string> syncPreloadItems = new List<string>();

		List<BattleHeroModel> heroes;
		LoadingScreen loadingScreen;
		EffectLoader effectLoader;
		/// <summary>
		/// Expected progress steps: the sizes of four deduplicated lists plus one for the map;
		/// loadedResourceCount counts finished steps.
		/// </summary>
		int loadResourceCount;
		int loadedResourceCount;
		/// <summary>
		/// Caller's completion callback, invoked from LoadEnd.
		/// </summary>
		Action loadedCallback;
		BattleMapLoader mapLoader;
		/// <summary>
		/// Set by CheckExistRangeSkillHero and read by LoadEffects; nothing here resets it to
		/// false.
		/// </summary>
		bool existRangeSkillHero;

		/// <summary>
		/// Only stores the callback after requesting the screen; OnLoadingScreenInit and
		/// OnLoadingScreenShow carry the chain on.
		/// </summary>
		public void LoadBattleBegin(Action loadCallback)
		{
			LoadingScreen.Show(OnLoadingScreenInit, OnLoadingScreenShow);
			loadedCallback = loadCallback;
		}

		private void OnLoadingScreenInit (LoadingScreen newLoadingScreen)
		{
			loadingScreen = newLoadingScreen;

			UIPanel panel = loadingScreen.GetComponent<UIPanel>();
			// Depth 60 sets where this NGUI panel draws relative to other UIPanels.
			panel.depth = 60;
		}

		private void OnLoadingScreenShow ()
		{
			// Must run before LoadEffects, which sizes its effect array from the flag it sets.
			CheckExistRangeSkillHero();

			ShaderLoader.Load(() =>
			{
				// In a tutorial the preload commands run first and are given LoadMapObject to call
				// afterwards.
				if (BattleCondition.IsTutorial == true)
				{
					TutorialUI.ExecPreLoadCommand(LoadMapObject);
				}
				else
				{
					LoadMapObject();
				}
			});
		}

		private void CheckExistRangeSkillHero()
		{
			if (BattleCondition.MyArmy.ExistRangeSkillHero == false)
			{
				return;
			}

			existRangeSkillHero = true;
		}

		private void LoadMapObject()
		{
			// MapObjectsListUp fetches this same bundle by the same path once the request
			// completes.
			string bundleName = DMUtility.GetBattleMapObjectBundlePath(BattleCondition.SelectedMap.map_object);
			ResourceManager.AddLoadRequest<GameObject>(bundleName, PriorityEnum.Asynchronous, LifeTimeEnum.Immediate, (type, key) =>
			{
				MapObjectsListUp();
			});
		}

		/// <summary>
		/// Name lists and counts are built before anything reads them; LoadEffects then starts the
		/// asynchronous chain.
		/// </summary>
		void LoadStart()
		{
			CreateResourceList();
			InitLoadResources();
			LoadEffects();
		}

		/// <summary>
		/// Fixed battle UI and effect manager prefabs, loaded synchronously and kept until the
		/// level changes; they are not counted in progress.
		/// </summary>
		void InitLoadResources()
		{
			ResourceManager.AddLoadRequest (
				"Prefabs/SceneBattle/UI/BattleUIHeader",
				PriorityEnum.Synchronous,
				LifeTimeEnum.OnLevelChange
			);
			ResourceManager.AddLoadRequest (
				"Prefabs/SceneBattle/UI/BattleUIFooter",
				PriorityEnum.Synchronous,
				LifeTimeEnum.OnLevelChange
			);
			ResourceManager.AddLoadRequest<GameObject> (
				"Prefabs/Atlas/ui-BattleAtlas",
				PriorityEnum.Synchronous,
				LifeTimeEnum.OnLevelChange
			);

			ResourceManager.AddLoadRequest (
				"Prefabs/SceneBattle/BattleEffectManager",
				PriorityEnum.Synchronous,
				LifeTimeEnum.OnLevelChange
			);
			ResourceManager.AddLoadRequest (
				"Prefabs/SceneBattle/BattleUILayer",
				PriorityEnum.Synchronous,
				LifeTimeEnum.OnLevelChange
			);
		}

		/// <summary>
		/// Switches BattleCondition to each battle setting in turn, so MyArmy, EnemyArmy and, in
		/// campaign battles, ReinforcementArmy refer to that setting's armies, and collects names
		/// from each army. Names added without a Contains check, such as the fixed AI bundles and
		/// the two fixed building bundles, repeat once per setting; the Distinct calls below remove
		/// the repeats.
		/// </summary>
		void CreateResourceList()
		{
			AddEtcTextureName();

			AddBoostItemAtlasName();

			// Reused for every setting and cleared at the end of each iteration.
			IList<ActiveArmy> armyList = new List<ActiveArmy>();
			for (int i = 0; i < BattleCondition.BattleSettingCount; i++)
			{
				BattleCondition.SwitchBattleSetting(i);
				armyList.Add(BattleCondition.MyArmy);
				armyList.Add(BattleCondition.EnemyArmy);
				if (BattleCondition.IsCampaignBattleType == true)
				{
					armyList.Add(BattleCondition.ReinforcementArmy);
				}

				for (int j = 0, listCount = armyList.Count; j < listCount; j++)
				{
					ActiveArmy army = armyList[j];
					AddUnitModelName(army);
					AddBuildingModelName(army);
					AddSiegeWeaponModelName(army);
					AddHeroGraphicsName(army);
					AddBuildingGraphicsName(army);
				}

				CreateAIPathNameList();

				AddEtcModelName();

				armyList.Clear();
			}

			// Restores the first setting so later reads of BattleCondition see it.
			BattleCondition.SwitchBattleSetting(0);

			// Must follow the loop, because it copies the collected names into the load and
			// tracking lists.
			CreateModelAssetBundleList();

			// Load and tracking lists are deduplicated in pairs, so no tracking list keeps a
			// second copy of a name that a single Remove would leave behind and block its stage.
			atlasBundleNames = atlasBundleNames.Distinct().ToList();
			atlasObjectMap = atlasObjectMap.Distinct().ToList();
			modelList = modelList.Distinct().ToList();
			modelResourceMap = modelResourceMap.Distinct().ToList();
			cachedAssetBundleMap = cachedAssetBundleMap.Distinct().ToList();
			assetBundleCacheList = assetBundleCacheList.Distinct().ToList();
			heroGraphicsNames    = heroGraphicsNames.Distinct().ToList();

			// Example: 2 hero graphics, 3 atlases, 5 model paths and 10 cached bundles give 20
			// here; LoadMapBegin adds 1, for 21.
			loadResourceCount += heroGraphicsNames.Count;
			loadResourceCount += atlasBundleNames.Count;
			loadResourceCount += modelList.Count;
			loadResourceCount += assetBundleCacheList.Count;
		}

		/// <summary>
		/// Each call counts one finished item. With 21 expected, the map alone gives 1/21 and the
		/// last item 21/21. The name is also shown through DebugAddTip.
		/// </summary>
		void LoadProgress(string resName)
		{
			loadedResourceCount++;
			float rate = (float)loadedResourceCount / (float)loadResourceCount;
			loadingScreen.ProgressMain = rate;
			loadingScreen.DebugAddTip(resName);
		}

		/// <summary>
		/// Expects a GameObject at World/Ground carrying a BattleMapLoader, and counts the map as
		/// one progress step before starting it.
		/// </summary>
		void LoadMapBegin()
		{
			GameObject mapObject = GameObject.Find("World/Ground");
			mapLoader = mapObject.GetComponent<BattleMapLoader>();
			loadResourceCount++;
			mapLoader.LoadStart(MapResourceLoaded);
		}

		void MapResourceLoaded()
		{
			LoadProgress("battle_map");
			Load2DGraphics();
		}

		void LoadEffects()
		{
			// Four base effects, plus two more when my army has a range skill hero.
			EffectLoader.LoadTargetInfo[] targetInfos = new EffectLoader.LoadTargetInfo[existRangeSkillHero == true ? 6 : 4];
			targetInfos[0] = new EffectLoader.LoadTargetInfo("Effects.unity3d|Effects/Skill/sk000/sk000_prefab",4);
			targetInfos[1] = new EffectLoader.LoadTargetInfo("Effects.unity3d|Effects/Skill/sk100/sk100_prefab",4);
			targetInfos[2] = new EffectLoader.LoadTargetInfo("Effects.unity3d|Effects/Battle/ba027/ba027_prefab",4);
			targetInfos[3] = new EffectLoader.LoadTargetInfo("Effects.unity3d|Effects/Battle/ba067/ba067_prefab",4);

			if (existRangeSkillHero == true)
			{
				targetInfos[4] = new EffectLoader.LoadTargetInfo("Effects.unity3d|Effects/Battle/ba074/ba074_prefab",1);
				targetInfos[5] = new EffectLoader.LoadTargetInfo("Effects.unity3d|Effects/Battle/ba075/ba075_prefab",1);

				// These two are not loaded here; LoadCachedAssetBundleCallback requests them
				// synchronously at the end.
				syncPreloadItems.Add("ui-battle.unity3d|bg-effect-range-enemy");
				syncPreloadItems.Add("ui-battle.unity3d|btef-build-tap-aiming");
			}
			// On completion EffectResourceLoaded starts the map stage.
			effectLoader.Load (targetInfos, EffectResourceLoaded);
		}

		void EffectResourceLoaded()
		{
			LoadMapBegin();
		}

		/// <summary>
		/// For each valid slot, gathers hero and soldier texture and model bundle names, optional
		/// horse model and texture bundles, and motion event preload paths. After the slot loop, it
		/// adds the civilization's worker bundles and worker motion data once per army.
		/// </summary>
		void AddUnitModelName(ActiveArmy army)
		{
			for (int i = 0; i < army.Length; i++)
			{
				if (false == army[i].isValid)
				{
					continue;
				}
				// heroTextureName is the same string as heroModelAssetBundle, so the hero bundle
				// goes into both textureNames and assetBundleCacheNames; Distinct on
				// assetBundleCacheList merges the two copies.
				string heroModelName = DMUtility.GetHeroModelAssetBundleName(army[i].h_graphic);
				string heroModelAssetBundle = heroModelName + ".unity3d";
                string soldierAssetBundle = army[i].s_graphic   + ".unity3d";
                string heroTextureName = heroModelName + ".unity3d";
                string soldierTextureName = army[i].s_tex_name + ".unity3d";

                // Horse names stay null when the type is none and are then skipped below.
                string heroHorseModelName = null;
                if (army[i].hero.HorseModelType != HorseModelType.none)
                {
                    heroHorseModelName = DMUtility.GetHorseModelName(army[i].hero.HorseModelType) + ".unity3d";
                }

                string soldierHorseModelName = null;
                if (army[i].s_horse_model_type != HorseModelType.none)
                {
                    soldierHorseModelName = DMUtility.GetHorseModelName(army[i].s_horse_model_type) + ".unity3d";
                }

                string heroHorseTextureName = null;
                if (army[i].hero.HorseTextureType != HorseTextureType.none)
                {
                    heroHorseTextureName = DMUtility.GetHorseTextureName(army[i].hero.HorseTextureType) + ".unity3d";
                }

                string soldierHorseTextureName = null;
                if (army[i].s_horse_texture_type != HorseTextureType.none)
                {
                    soldierHorseTextureName = DMUtility.GetHorseTextureName(army[i].s_horse_texture_type) + ".unity3d";
                }

                // Each name is added only if it is not yet present, so textureNames stays unique
                // across armies and settings.
                string name;
                name = heroTextureName;
                if (textureNames.Contains(name) == false)
                {
                    textureNames.Add(name);
                }

                if (heroHorseTextureName != null)
                {
                    name = heroHorseTextureName;
                    if (textureNames.Contains(name) == false)
                    {
                        textureNames.Add(name);
                    }
                }

                name = soldierTextureName;
                if (textureNames.Contains(name) == false)
                {
                    textureNames.Add(name);
                }

                if (soldierHorseTextureName != null)
                {
                    name = soldierHorseTextureName;
                    if (textureNames.Contains(name) == false)
                    {
                        textureNames.Add(name);
                    }
                }

				if (assetBundleCacheNames.Contains(heroModelAssetBundle) == false)
				{
					assetBundleCacheNames.Add(heroModelAssetBundle);
				}

                if (heroHorseModelName != null && assetBundleCacheNames.Contains(heroHorseModelName) == false)
                {
					assetBundleCacheNames.Add(heroHorseModelName);
                }

				if (assetBundleCacheNames.Contains(soldierAssetBundle) == false)
				{
					assetBundleCacheNames.Add(soldierAssetBundle);
				}

                if (soldierHorseModelName != null && assetBundleCacheNames.Contains(soldierHorseModelName) == false)
                {
                    assetBundleCacheNames.Add(soldierHorseModelName);
                }

                IMotionData motionEvent = army[i].h_motion_data;
                if (motionEvent != null)
                {
                    // The current path list is passed in, and the returned paths are appended to
                    // it.
                    IList<string> assetNames = MotionEventUtility.GetPreloadPathListFromMotionEventData(motionEvent, motionEventPaths);
                    motionEventPaths.AddRange(assetNames);
                }

                motionEvent = army[i].s_motion_event;
                if (motionEvent != null)
                {
                    IList<string> assetNames = MotionEventUtility.GetPreloadPathListFromMotionEventData(motionEvent, motionEventPaths);
                    motionEventPaths.AddRange(assetNames);
                }
			}

            // worker
            {
                // Two worker bundles for the army's civilization that differ only in the last
                // flag.
                string name = DMUtility.CivilizationToWorkerBundleName(army.Civ, true, false, false) + ".unity3d";
                if (assetBundleCacheNames.Contains(name) == false)
                {
                    assetBundleCacheNames.Add(name);
                }

                name = DMUtility.CivilizationToWorkerBundleName(army.Civ, true, false, true) + ".unity3d";
                if (assetBundleCacheNames.Contains(name) == false)
                {
                    assetBundleCacheNames.Add(name);
                }

                IMotionData motionEvent;
                // All four flag combinations of worker motion data are checked; null results are
                // skipped.
                motionEvent = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(army.Civ, false, false);
                if (motionEvent != null)
                {
                    IList<string> assetNames = MotionEventUtility.GetPreloadPathListFromMotionEventData(motionEvent, motionEventPaths);
                    motionEventPaths.AddRange(assetNames);
                }
                motionEvent = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(army.Civ, false, true);
                if (motionEvent != null)
                {
                    IList<string> assetNames = MotionEventUtility.GetPreloadPathListFromMotionEventData(motionEvent, motionEventPaths);
                    motionEventPaths.AddRange(assetNames);
                }
                motionEvent = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(army.Civ, true, false);
                if (motionEvent != null)
                {
                    IList<string> assetNames = MotionEventUtility.GetPreloadPathListFromMotionEventData(motionEvent, motionEventPaths);
                    motionEventPaths.AddRange(assetNames);
                }
                motionEvent = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(army.Civ, true, true);
                if (motionEvent != null)
                {
                    IList<string> assetNames = MotionEventUtility.GetPreloadPathListFromMotionEventData(motionEvent, motionEventPaths);
                    motionEventPaths.AddRange(assetNames);
                }
			}
		}

		/// <summary>
		/// Adds each valid building slot's model bundle and, when its path is non-empty, its
		/// underlay bundle.
		/// </summary>
		void AddBuildingModelName(ActiveArmy army)
		{
			bool bLevel4 = false;
			foreach (ActiveArmy.BuildingSlot slot in army.BuildingDeck.ValidSlots)
			{
				BattleBuildingDeployable buildingModel = slot.Model;

				string name = buildingModel.Graphic + ".unity3d";
				if (assetBundleCacheNames.Contains(name) == false)
				{
					assetBundleCacheNames.Add(name);
				}

				if (bLevel4 == false)
				{
					if (buildingModel.RequiredTechnology.Level == 4)
					{
						bLevel4 = true;
					}
				}

				string bundlePath = DMUtility.GetAssetBundlePath(buildingModel.UnderlayBundleName);
				if (string.IsNullOrEmpty(bundlePath) == false)
				{
					if (assetBundleCacheNames.Contains(bundlePath) == false)
					{
						assetBundleCacheNames.Add(bundlePath);
					}
				}
			}
		}

		/// <summary>
		/// Each valid weapon slot contributes a model bundle, a texture bundle and any motion event
		/// paths.
		/// </summary>
		void AddSiegeWeaponModelName(ActiveArmy army)
		{
			List<ActiveArmy.WeaponSlot> slots = army.WeaponDeck.ValidSlots;
			for (int i = 0; i < slots.Count; i++)
			{
				string modelPath = slots[i].Model.Graphic+ ".unity3d";
				string texturePath = slots[i].Model.TextureName + ".unity3d";

				if (assetBundleCacheNames.Contains(modelPath) == false)
				{
					assetBundleCacheNames.Add(modelPath);
				}
				string name = texturePath;
				if (textureNames.Contains(name) == false)
				{
					textureNames.Add(name);
				}

				IMotionData motionEvent = slots[i].Model.MotionData;
                if (motionEvent != null)
                {
                    IList<string> assetNames = MotionEventUtility.GetPreloadPathListFromMotionEventData(motionEvent, motionEventPaths);
                    motionEventPaths.AddRange(assetNames);
                }
			}
		}

		/// <summary>
		/// Adds two fixed building bundles without a Contains check. It then adds the bundle for
		/// each listed map object type that the selected map's data resolves to a name; null names
		/// are skipped.
		/// </summary>
		void AddEtcModelName()
		{
			assetBundleCacheNames.Add("building-resource.unity3d");
			assetBundleCacheNames.Add("building-under-construction-4x4-b.unity3d");

			
			BattleMapObjectPlacement.MapObjectType[] mapObjects = 
			{
				BattleMapObjectPlacement.MapObjectType.Tree0,
				BattleMapObjectPlacement.MapObjectType.Tree1,
				BattleMapObjectPlacement.MapObjectType.Tree2,
				
				BattleMapObjectPlacement.MapObjectType.Forest0,
				BattleMapObjectPlacement.MapObjectType.Forest1,
				
				BattleMapObjectPlacement.MapObjectType.Stone0,
				BattleMapObjectPlacement.MapObjectType.Stone1,
				BattleMapObjectPlacement.MapObjectType.Stone2,
				
				BattleMapObjectPlacement.MapObjectType.StoneArea,
				BattleMapObjectPlacement.MapObjectType.StoneAreaEx1,
				BattleMapObjectPlacement.MapObjectType.StoneAreaEx2,
				BattleMapObjectPlacement.MapObjectType.StoneAreaEx3,
				BattleMapObjectPlacement.MapObjectType.StoneAreaEx4,
				BattleMapObjectPlacement.MapObjectType.StoneAreaEx5,
				BattleMapObjectPlacement.MapObjectType.StoneAreaEx6,
				BattleMapObjectPlacement.MapObjectType.StoneAreaEx7,
				
				BattleMapObjectPlacement.MapObjectType.Pond,
			};

			int listCount = mapObjects.Length;
			for (int i = 0; i < listCount; i++)
			{
				BattleMapObjectPlacement.MapObjectType objType = mapObjects[i];
				string bundleName = BattleMapObjectPlacement.GetObjectResourceName(BattleCondition.SelectedMap.map_data, objType);
				if (bundleName == null)
				{
					continue;
				}
				if (assetBundleCacheNames.Contains(bundleName))
				{
					continue;
				}
				assetBundleCacheNames.Add(bundleName);
			}
		}

		/// <summary>
		/// Called once, outside the setting loop. The condition UI bundle is added only for
		/// campaign or tutorial battles.
		/// </summary>
		void AddEtcTextureName()
		{
			//-- ui-battle.unity3d
			textureNames.Add("ui-battle.unity3d");
			if (BattleCondition.IsCampaignBattleType == true || BattleCondition.IsTutorial == true)
			{
				textureNames.Add("ui-battle-condition.unity3d");
			}
		}
		
		/// <summary>
		/// A null boost item array adds nothing; otherwise each item's atlas path is added once.
		/// </summary>
		void AddBoostItemAtlasName()
		{
			IMyItem[] usingBoostItem = BattleCondition.UsingBoostItem;
			if (usingBoostItem == null)
			{
				return;
			}
			
			int itemNum = usingBoostItem.Length;
			for (int i = 0; i < itemNum; ++i)
			{
				string atlasPath = DMUtility.AtlasTypeToPath(usingBoostItem[i].Atlas);
				
				if (localAtlasObjectMap.Contains(atlasPath))
				{
					continue;
				}
				
				localAtlasObjectMap.Add(atlasPath);
			}
		}

		/// <summary>
		/// Motion event paths go to the model load list and its tracking list. AI, texture and
		/// other bundle names go to the cached bundle load list and its tracking list. Each pair
		/// starts out identical, so draining the tracking list follows the load.
		/// </summary>
		void CreateModelAssetBundleList()
		{
			for (int i = 0, iCount = motionEventPaths.Count; i < iCount; i++)
			{
				string path = motionEventPaths[i];
				modelList.Add(path);
				modelResourceMap.Add(path);
			}

			for (int i = 0, iCount = aiPathNameList.Count; i < iCount; i++)
			{
				string path = aiPathNameList[i];
				assetBundleCacheList.Add(path);
				cachedAssetBundleMap.Add(path);
			}

			for (int i = 0, iCount = textureNames.Count; i < iCount; i++)
			{
				string path = textureNames[i];
				assetBundleCacheList.Add(path);
				cachedAssetBundleMap.Add(path);
			}
			
			for (int i = 0, iCount = assetBundleCacheNames.Count; i < iCount; i++)
			{
				string path = assetBundleCacheNames[i];
				assetBundleCacheList.Add(path);
				cachedAssetBundleMap.Add(path);
			}
		}

		void LoadModelResourceCallback()
		{
			LoadCachedAssetBundle();
		}

		/// <summary>
		/// Runs once all cached bundles have reported. If a reboot dialog is open, the map is
		/// unspawned and loading stops here, so loadedCallback is not invoked.
		/// </summary>
		void LoadCachedAssetBundleCallback()
		{
			if (Game.IsOpenedRebootDialog)
			{
				if (this.mapLoader != null)
				{
					this.mapLoader.UnspawnMap();
				}

				return;
			}

			// The preload items queued by LoadEffects are requested synchronously before the
			// screen wait begins.
			ResourceManager.AddLoadRequest(syncPreloadItems, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			StartCoroutine(WaitWindowClose());
		}

		/// <summary>
		/// With no motion event paths there is nothing to wait for, so the cached bundle stage
		/// starts directly.
		/// </summary>
		void Load3DModels()
		{
			if (modelList.Count > 0)
			{
				ResourceManager.AddLoadRequest(modelList, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, ModelResourceLoadedCallback);
			}
			else
			{
				LoadModelResourceCallback();
			}
		}

		void LoadCachedAssetBundle()
		{
			ResourceManager.CacheAssetBundle(assetBundleCacheList, CategoryEnum.Battle, CachedAssetBundleLoadedCallback);
		}

		/// <summary>
		/// A key not in the map adds no progress, but every call rechecks for emptiness, so the
		/// next stage starts when the last tracked key is removed.
		/// </summary>
		void ModelResourceLoadedCallback(Type type, string key)
		{
			if (modelResourceMap.Contains(key))
			{
				modelResourceMap.Remove(key);
				LoadProgress("3D Model : " + key);
			}
			if (modelResourceMap.Count == 0)
			{
				LoadModelResourceCallback();
			}
		}

		/// <summary>
		/// Same draining pattern as the model callback, ending the whole load when the map is
		/// empty.
		/// </summary>
		void CachedAssetBundleLoadedCallback(Type type, string key)
		{
			if (cachedAssetBundleMap.Contains(key))
			{
				cachedAssetBundleMap.Remove(key);
				LoadProgress("CachedAssetBundle : " + key);
			}
			if (cachedAssetBundleMap.Count == 0)
			{
				LoadCachedAssetBundleCallback();
			}
		}
		/// <summary>
		/// For each battle setting, clears the placement registry and registers the name, position
		/// and rotation of every direct child of the loaded map object bundle. It then restores
		/// setting 0 and begins the resource stage.
		/// </summary>
		void MapObjectsListUp()
		{
			string mapObjectBundleName = DMUtility.GetBattleMapObjectBundlePath(BattleCondition.SelectedMap.map_object);
			var mapObjectBundle = ResourceManager.Get<GameObject>(mapObjectBundleName, CategoryEnum.Battle);
			for (int i = 0; i < BattleCondition.BattleSettingCount; i++)
			{
				BattleCondition.SwitchBattleSetting(i);
				BattleMapObjectPlacement.ClearObject();
				foreach (Transform obj in mapObjectBundle.transform)
				{
					BattleMapObjectPlacement.RegisterMapObject(obj.name, obj.position, obj.rotation);
				}
			}
			BattleCondition.SwitchBattleSetting(0);
			LoadStart();
		}

        /// <summary>
        /// Adds each valid slot's hero sprite bundle, tracked in graphicResourceMap with
        /// Constants.prefixAssetBundle, and its thumbnail bundle in the atlas lists. It then adds
        /// the avatar thumbnails of the current setting's MyArmy and EnemyArmy when they are set. A
        /// load list and its tracking list grow only together, on a new name, which keeps them
        /// paired.
        /// </summary>
        void AddHeroGraphicsName(ActiveArmy army)
        {
            for (int i = 0; i < army.Length; i++)
            {
                if (false == army[i].isValid)
                {
                    continue;
                }

                string heroGraphicsName = DMUtility.HeroSpriteToAssetBundle(army[i].h_graphic);
                if (heroGraphicsNames.Contains(heroGraphicsName) == false)
                {
                    heroGraphicsNames.Add(heroGraphicsName);
                    graphicResourceMap.Add(Constants.prefixAssetBundle + heroGraphicsName);
                }

                string heroThumbailName = DMUtility.HeroThumbnailToAssetBundleFIle(army[i].h_graphic);
                if (atlasBundleNames.Contains(heroThumbailName) == false)
                {
                    atlasBundleNames.Add(heroThumbailName);
                    atlasObjectMap.Add(Constants.prefixAssetBundle + heroThumbailName);
                }
            }

            // The avatar checks repeat for every army passed in; the Contains check keeps the
            // repeats from adding a name twice.
            if (false == string.IsNullOrEmpty(BattleCondition.MyArmy.AvatarGraphic))
            {
                string heroThumbailName = DMUtility.HeroThumbnailToAssetBundleFIle(BattleCondition.MyArmy.AvatarGraphic);
                if (atlasBundleNames.Contains(heroThumbailName) == false)
                {
                    atlasBundleNames.Add(heroThumbailName);
                    atlasObjectMap.Add(Constants.prefixAssetBundle + heroThumbailName);
                }
            }

            if (false == string.IsNullOrEmpty(BattleCondition.EnemyArmy.AvatarGraphic))
            {
                string heroThumbailName = DMUtility.HeroThumbnailToAssetBundleFIle(BattleCondition.EnemyArmy.AvatarGraphic);
                if (atlasBundleNames.Contains(heroThumbailName) == false)
                {
                    atlasBundleNames.Add(heroThumbailName);
                    atlasObjectMap.Add(Constants.prefixAssetBundle + heroThumbailName);
                }
            }
        }

        /// <summary>
        /// There is one graphics bundle per civilization and common-bundle flag, so buildings that
        /// share both add a single entry.
        /// </summary>
        void AddBuildingGraphicsName(ActiveArmy army)
        {
            foreach (ActiveArmy.BuildingSlot slot in army.BuildingDeck.ValidSlots)
            {
                BattleBuildingDeployable building = slot.Model;

                int civ = army.Civ;
                bool commonBundle = building.CommonBundle;
                string graphicsAssetBundleFileName = DMUtility.GetBattleAssetBundleName(civ, commonBundle);
                if (atlasBundleNames.Contains(graphicsAssetBundleFileName) == false)
                {
                    atlasBundleNames.Add(graphicsAssetBundleFileName);
                    atlasObjectMap.Add(Constants.prefixAssetBundle + graphicsAssetBundleFileName);
                }
            }
        }

        /// <summary>
        /// Runs after the map loads; each reported key goes to GraphicResourceLoadedCallback.
        /// </summary>
        void Load2DGraphics()
        {
            ResourceManager.CacheAssetBundle(heroGraphicsNames, LifeTimeEnum.OnLevelChange, GraphicResourceLoadedCallback);
        }

        /// <summary>
        /// When graphicResourceMap empties, the atlas stage begins.
        /// </summary>
        void GraphicResourceLoadedCallback(Type type, string key)
        {
            if (graphicResourceMap.Contains(key))
            {
                graphicResourceMap.Remove(key);
                LoadProgress("Graphic : " + key);
            }

            if (graphicResourceMap.Count == 0)
            {
                LoadAtlasGraphics();
            }
        }

		/// <summary>
		/// Called once per battle setting. The fixed AI bundles are added each time and left for
		/// Distinct in CreateResourceList, while campaign enemy and reinforcement AI are
		/// deduplicated here.
		/// </summary>
		void CreateAIPathNameList()
		{
			string aiBundlePath = Battalion.CurrentPlayerAIBundleName();
			if (string.IsNullOrEmpty(aiBundlePath) == false)
			{
				aiPathNameList.Add(aiBundlePath);
			}

            aiPathNameList.Add("ai-hero.unity3d");
            aiPathNameList.Add("ai-skill.unity3d");
            aiPathNameList.Add("ai-building.unity3d");
            aiPathNameList.Add("ai-weapon.unity3d");
            if (BattleCondition.EnableAutoMode)
            {
                aiPathNameList.Add("ai-player-auto.unity3d");
            }

			// The enemy and reinforcement AI tables are read only in campaign battles.
			if (BattleCondition.IsCampaignBattleType == false)
			{
				return;
			}

			foreach (int enemyAI in BattleCondition.EnemyAI.Values)
			{
				string path = DMUtility.GetBattleAIBundleName(enemyAI);
				if (aiPathNameList.Contains(path))
				{
					continue;
				}
				aiPathNameList.Add(path);
			}

			foreach (int reinforceAI in BattleCondition.ReinforcementAI.Values)
			{
				string path = DMUtility.GetBattleAIBundleName(reinforceAI);
				if (aiPathNameList.Contains(path))
				{
					continue;
				}
				aiPathNameList.Add(path);
			}
		}

		/// <summary>
		/// Boost item atlases, when there are any, load first through LoadAtlasHelper, and the
		/// atlas bundles follow in its callback.
		/// </summary>
		void LoadAtlasGraphics()
		{
			if (localAtlasObjectMap.Count > 0)
			{
				LoadAtlasHelper.Load(localAtlasObjectMap, () =>
				{
					ResourceManager.CacheAssetBundle(atlasBundleNames, LifeTimeEnum.OnLevelChange, AtlasResourceLoadedCallback);
				});
			}
			else {
				ResourceManager.CacheAssetBundle(atlasBundleNames, LifeTimeEnum.OnLevelChange, AtlasResourceLoadedCallback);
			}
		}

		/// <summary>
		/// When atlasObjectMap empties, Load3DModels starts.
		/// </summary>
		void AtlasResourceLoadedCallback(Type type, string key)
		{
			if (atlasObjectMap.Contains(key))
			{
				atlasObjectMap.Remove(key);
				LoadProgress("Atlas : " + key);
			}

			if (atlasObjectMap.Count == 0)
			{
				Load3DModels();
			}
		}

		/// <summary>
		/// Reuses an existing EffectLoader on this GameObject or adds one, because LoadEffects
		/// calls it without a null check.
		/// </summary>
		public void Awake()
		{
			effectLoader = GetComponent<EffectLoader>();
			if (effectLoader == null)
			{
				effectLoader = gameObject.AddComponent<EffectLoader>();
			}
		}

		/// <summary>
		/// Removes the current screen and drops the reference before notifying the caller.
		/// </summary>
		void LoadEnd()
		{
			// close loading screen.
			UISceneManager.Instance.RemoveScreen (false);
			loadingScreen = null;

			if (loadedCallback != null)
			{
				loadedCallback();
			}
		}

		/// <summary>
		/// Yields at each end of frame until UISceneManager's current screen is a LoadingScreen,
		/// waits 0.05 s more, then calls LoadEnd.
		/// </summary>
		System.Collections.IEnumerator WaitWindowClose()
		{
			var weof = new WaitForEndOfFrame();

			// Waiting for the loading screen to close.
			while (!(UISceneManager.Instance.Current is LoadingScreen))
			{
				yield return weof;
			}

			yield return new WaitForSeconds(0.05f);
			LoadEnd();
		}
	}
}
