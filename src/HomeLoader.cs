/*
 * Loads everything the home scene needs behind a loading screen and reports when all of it has
 * finished. LoadHomeBegin first runs LoadingScreenPreloadCommand, then shows the loading screen,
 * loads shaders and finally calls LoadResourcese. LoadResourcese builds lists of textures, asset
 * bundles, prefabs and motion-event paths from player, city and soldier data and hands them to
 * ResourceManager and several services. Each request adds to loadTotalCount, and each completion
 * goes through CallbackLoadFinished, which adds to loadCompCount, updates the progress bar and
 * calls the stored callback once the two counts meet.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Daughters;

/// <summary>
/// Keeps two counters that must stay paired: every request adds its expected completions to
/// loadTotalCount, and each of those completions must reach CallbackLoadFinished (or add to
/// loadCompCount directly) exactly once.
/// </summary>
public class HomeLoader : MonoBehaviour
{
    // ロード画面.
    private LoadingScreen loadingScreen;
    // ロードに成功したアイテム数.
    private int loadCompCount;
    // ロードするアイテム数の合計.
    private int loadTotalCount;
    // テクスチャ読み込み
    private List<string> assetTextureLoadList;
    // テクスチャキャッシュ
    private List<string> assetTextureCacheList;
    // AssetBundleリスト
    private List<string> assetBundleCacheList;
    // 共通Prefabリスト
    private List<string> commonPrefabList;
    // MotionEvent読み込みリスト.
    private List<string> motionEventPaths = new List<string>();
    // 読み込み終了時コールバック
    private Action loadedCallback;
    private static Action dau;


    // 拠点データの読み込み.
    public void LoadHomeBegin(Action loadCallback)
    {
        // Stored for CallbackLoadFinished, which invokes it when all counted loads are done.
        loadedCallback = loadCallback;
        // A player who has not cleared the tutorial starts it again from progress 0 on every home
        // load.
        if (!Model.Instance.D.PlayerService.IsTutorialClear)
        {
            Model.Instance.TutorialModel.TutorialProgress = 0;
        }
        // The preload command loads the loading-screen prefab and its background, so the screen is
        // shown only after those are ready.
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new LoadingScreenPreloadCommand(),()=>{
            LoadingScreen.ShowWithRoot(OnLoadingScreenShow);
        }, true);
    }

    // ロード画面を消す.
    public void HideLoadingScreen()
    {
        if (loadingScreen != null && loadingScreen != null)
        {
            // Clearing the field matters because CallbackLoadFinished throws when loadingScreen is
            // null, so any load that completes after this call raises an exception.
            UISceneManager.Instance.ResetRoot();
            loadingScreen = null;
        }
    }

    // 読み込み処理
    private void OnLoadingScreenShow(LoadingScreen newLoadingScreen)
    {
        loadingScreen = newLoadingScreen;
        // Shaders are loaded first, and resource loading starts only from their completion
        // callback.
        ShaderLoader.Load(LoadResourcese);
    }

    // リソースのロード.
    void LoadResourcese()
    {

        // Entries use the "bundle|asset" form. This list is loaded as Texture2D, while the cache
        // lists below only cache bundles.
        assetTextureLoadList = new List<string>()
        {
            "ui-background.unity3d|bg-window-submenu"
        };

        assetTextureCacheList = new List<string>()
        {
            "unit-texture-worker-man-asia-friend.unity3d|tex",  //_tex-BA
			"unit-texture-worker-man-european-friend.unity3d|tex", //_tex-BE
			"unit-texture-worker-man-mideast-friend.unity3d|tex", //_tex-BM
        };

		assetBundleCacheList = new List<string>()
        {
            "building-under-construction-1x1.unity3d|model",
			"building-under-construction-2x2.unity3d|model",
			"building-under-construction-4x4.unity3d|model",
            "ui-units.unity3d|units",
        };

        commonPrefabList = new List<string>()
        {
            "Prefabs/SceneHome/UI/TransitionEffect",
            "Prefabs/SceneHome/UI/HomeTopUI",
            "Prefabs/SceneBattle/UI/UILogDisplay",
            "Prefabs/SceneHome/HomeEyeSight",
        };

        int civilizationId = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
        // Four worker bundle variants for the player's current civilization, differing only in the
        // boolean flags passed.
        string[] workerAssetBundleCacheList =
		{
			Utility.ConvAssetBundleName(DMUtility.CivilizationToWorkerBundleName(civilizationId, true, false, false), "unit", true),	//_manA
			Utility.ConvAssetBundleName(DMUtility.CivilizationToWorkerBundleName(civilizationId, false, false, false), "unit", true),	//_manE
			Utility.ConvAssetBundleName(DMUtility.CivilizationToWorkerBundleName(civilizationId, true, true, false), "unit", true),	//_manM
			Utility.ConvAssetBundleName(DMUtility.CivilizationToWorkerBundleName(civilizationId, false, true, false), "unit", true)	//_woman
		};
        
        assetBundleCacheList.AddRange(workerAssetBundleCacheList);

		string[] animalAssetBundleCacheList =
		{
			"unit-animal-boar.unity3d",
			"unit-animal-deer.unity3d",
			"unit-animal-sheep.unity3d",
		};
		assetBundleCacheList.AddRange(animalAssetBundleCacheList);


        //------------------------------------------------------
        // ↓GRAPH     実際にバトルで使用するグラフィック    
        //------------------------------------------------------


		string[] workerAssetTextureCacheList =
		{
			Utility.ConvAssetBundleName(DMUtility.CivilizationToWorkerBundleName(civilizationId, true, false, true), "tex", true),	//_tex-BA
			Utility.ConvAssetBundleName(DMUtility.CivilizationToWorkerBundleName(civilizationId, false, false, true), "tex", true)	//_tex-BE
		};
		// Two worker texture variants are appended to the three fixed worker textures already in
		// the list.
		assetTextureCacheList.AddRange(workerAssetTextureCacheList);


        //------------------------------------------------------
        //  団員毎のグラフィック(編成組)   
        //------------------------------------------------------

		var soldierCountValues = Model.Instance.D.City.GetSoldierCounts();
		// Collects per-soldier-type graphics, horse assets and motion events for every soldier
		// type the city holds.
		foreach (KeyValuePair<int, int> kvp in soldierCountValues)
		{
			int notReadyCount = Model.Instance.D.City.GetNumberSoldiersNotReady(kvp.Key);
			// A type is skipped only when it has no soldiers and none that are not ready, so types
			// made up only of unready soldiers are still preloaded.
			if (kvp.Value <= 0 && notReadyCount <= 0)
			{
				continue;
			}
			
            Sisters.BattleSoldierGraphicMaster battleSoldierMaster = Model.Instance.D.DeckService.GetSoldierGraphicMaster(kvp.Key);
			
            string unitPath = Utility.ConvAssetBundleName(battleSoldierMaster.Graphic, "unit", true);
			// The Contains checks keep each bundle path once even when several soldier types share
			// a model or texture.
			if (!assetBundleCacheList.Contains(unitPath))
			{
				assetBundleCacheList.Add(Utility.ConvAssetBundleName(unitPath, "unit", true));
			}
			string customizeTexPath = Utility.ConvAssetBundleName(battleSoldierMaster.SoldierTexture, "tex-b", true);
			if (!assetTextureCacheList.Contains(customizeTexPath))
			{
                    assetTextureCacheList.Add(customizeTexPath);
			}
			string horseGraphic = DMUtility.GetHorseModelName(battleSoldierMaster.HorseModelType);
			// Horse model and texture are added only when the master names a horse model; a null
			// name means foot soldiers with no horse assets.
			if (horseGraphic != null)
			{
				string horsePath = Utility.ConvAssetBundleName(horseGraphic, "horse", true);
				if (!assetBundleCacheList.Contains(horsePath))
				{
					assetBundleCacheList.Add(horsePath);
				}
				string customizeHorseTexPath = Utility.ConvAssetBundleName(DMUtility.GetHorseTextureName(battleSoldierMaster.HorseTextureType), "horse-tex-b", true);
				if (!assetTextureCacheList.Contains(customizeHorseTexPath))
				{
					assetTextureCacheList.Add(customizeHorseTexPath);
				}
			}
            
            // アニメーションイベント.
            DataModel.IMotionData motionData = Model.Instance.D.MotionEventService.GetSoldierMotionEventData(battleSoldierMaster.battle_soldier_m_id);
            if (motionData != null)
            {
                // Motion data can be missing for a soldier, and then nothing is added for it.
                motionEventPaths.AddRange(PridaDor.MotionEvent.MotionEventUtility.GetPreloadPathListFromMotionEventData(motionData, motionEventPaths));
            }
        }

        //------------------------------------------------------
        //  ロビーRob   
        //------------------------------------------------------
        loadTotalCount++;
        // Counted before the request starts so the completion cannot arrive against a total that
        // lacks it. The type and path arguments serve only as the label shown by DebugAddTip.
        LoadThumbnailHelper.Load(() => CallbackLoadFinished(Model.Instance.D.PlayerService.GetType(), "BattleRob#Texture"),false,false);


        GraphicsQualityController.GraphicsQuality quality = DeviceInfo.Instance.GraphicsQualityMode;
        // Premium quality gets the full home landscape, and every other mode gets the low-quality
        // one.
        switch (quality)
        {
            case GraphicsQualityController.GraphicsQuality.Premium:
                assetBundleCacheList.Add("landscape-home.unity3d|landscape"); // LANDSCAPE_HOME_MASTER_NAME
                break;
            default:
                // An Invalid mode is logged but still falls back to the low-quality landscape, so
                // loading goes on.
                if (quality == GraphicsQualityController.GraphicsQuality.Invalid)
                {
                    Debug.LogError("GraphicsQualityMode is invalid");
                }
                assetBundleCacheList.Add("landscape-home-lowquality.unity3d|landscape"); // LANDSCAPE_HOME_LOW_QUALITY_MASTER_NAME
                break;
        }

        string keyName = "model";


        // 自分の拠点か.
        if(!Home.HomeCtrl.Instance.IsMyHome)
        {
            // 他人のデータをロードしてる数を追加.
            // 他人のデータだからアセットバンドルの数を先に取得出来ないので、ロードした後に増加している.
            loadTotalCount ++;

            // 他人のデータ.
            Model.Instance.D.OtherPlayerService.GetOtherCityData(Home.HomeCtrl.Instance.PersonId,(otherCity)=>{
                // This placeholder completion pairs with the loadTotalCount++ above. It is counted
                // directly, without CallbackLoadFinished, so the progress bar is not updated for
                // it.
                Home.HomeCtrl.Instance.OtherCity = otherCity;       
                 loadCompCount ++;
                 DataModel.IOtherCivilization civiliza = otherCity.GetCivilization(otherCity.Person.MainCivilizationID);
                 int civilizaiton_id  = civiliza.CivilizationId;
                 // The visited player's main civilization and its age are used as the city-wide
                 // values for floor graphics.
                 int city_civilization_id  = civiliza.Age;
                 // 建物で使用するAssetBundleをキャッシュリストに追加.
                 IList<int> buiProIds = otherCity.GetBuildingIds();
                 foreach(int buiProId in buiProIds)
                 {
                     var building = otherCity.GetBuilding(buiProId);
                     // Each building's age comes from the visited city's record of that building's
                     // civilization, not from the building itself as in the own-home branch.
                     int city_civilization_age = otherCity.GetCivilization(building.CivilizationId).Age;
                     string buildingPath = DMUtility.GetBuildingGraphic(building.BuildingClassId,  city_civilization_age, building.CivilizationGraphicId);

                    // 本体.
                    if (!assetBundleCacheList.Contains(Utility.ConvAssetBundleName(buildingPath, keyName, true)))
                    {
                        assetBundleCacheList.Add(Utility.ConvAssetBundleName(buildingPath, keyName, true));
                    }
                    // 床タイル
                    string buildingFloorPath = DMUtility.GetBuildingFloorGraphic(building.BuildingClassId, building.CivilizationId, city_civilization_age, civilizaiton_id, city_civilization_id);
                    // Buildings without a floor tile return an empty path and are skipped.
                    if (!string.IsNullOrEmpty(buildingFloorPath))
                    {
                        if (!assetBundleCacheList.Contains(buildingFloorPath))
                        {
                            assetBundleCacheList.Add(buildingFloorPath);
                        }
                    }
                }

                // The whole assetBundleCacheList is cached here, including the shared entries
                // added before the branch, because bundles can only be known after the other
                // player's city arrives.
                CacheAssetBundleList(assetBundleCacheList);
                // Adds one expected completion per cached bundle, for example 12 bundles raise the
                // total by 12.
                loadTotalCount += assetBundleCacheList.Count;
            });
        }else
        {
            //------------------------------------------------------
            //  拠点建物   
            //------------------------------------------------------
            if(Model.Instance != null)
            {
                List<int> buiProIds = Model.Instance.D.City.GetBuildingIds();
                DataModel.ICivilization civiliza = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
                int civilizaiton_id  = civiliza.CivilizationID;
                int city_civilization_id  = civiliza.Age;
          		// 建物で使用するAssetBundleをキャッシュリストに追加.
          		foreach(int buiProId in buiProIds)
          		{
                    var building = Model.Instance.D.City.GetBuilding(buiProId);
          			// Own buildings carry their own civilization age, unlike the visited-city
          			// branch.
          			string buildingPath = DMUtility.GetBuildingGraphic(building.BuildingClassId,  building.CivilizationAge, building.CivilizationGraphicId);

                    // 本体.
                    if (!assetBundleCacheList.Contains(Utility.ConvAssetBundleName(buildingPath, keyName, true)))
                    {
                        assetBundleCacheList.Add(Utility.ConvAssetBundleName(buildingPath, keyName, true));
                    }
                    // 床タイル
                    string buildingFloorPath = DMUtility.GetBuildingFloorGraphic(building.BuildingClassId, building.CivilizationId, building.CivilizationAge, civilizaiton_id, city_civilization_id);
                    if (!string.IsNullOrEmpty(buildingFloorPath))
                    {
                        if (!assetBundleCacheList.Contains(buildingFloorPath))
                        {
                            assetBundleCacheList.Add(buildingFloorPath);
                        }
                    }
                }
            }
            
            // Caches shared bundles and own building bundles in one request, then counts one
            // completion per entry.
            CacheAssetBundleList(assetBundleCacheList);
            loadTotalCount += assetBundleCacheList.Count;
        }


        // 文明別モーションで使用するパスリストを取得.
        foreach(Sisters.CivilizationMaster civilizationMaster in Model.Instance.D.MotionEventService.GetCivilization())
        {
            // 労働者
            var motionData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(civilizationMaster.civilization_m_id, false, false);
            // Each civilization contributes four worker variants, one for each combination of the
            // two boolean flags. The current list is passed in along with the motion data.
            motionEventPaths.AddRange(PridaDor.MotionEvent.MotionEventUtility.GetPreloadPathListFromMotionEventData(motionData, motionEventPaths));
            // 労働者、リア充
            motionData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(civilizationMaster.civilization_m_id, false, true);
            motionEventPaths.AddRange(PridaDor.MotionEvent.MotionEventUtility.GetPreloadPathListFromMotionEventData(motionData, motionEventPaths));
			// モデル違い
			motionData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(civilizationMaster.civilization_m_id, true, false);
			motionEventPaths.AddRange(PridaDor.MotionEvent.MotionEventUtility.GetPreloadPathListFromMotionEventData(motionData, motionEventPaths));
			motionData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData(civilizationMaster.civilization_m_id, true, true);
			motionEventPaths.AddRange(PridaDor.MotionEvent.MotionEventUtility.GetPreloadPathListFromMotionEventData(motionData, motionEventPaths));
		}

        // モーションのロード.
        // 上マトリックスで必要なモーションを探索して呼んでいるモーションはキャッシュしているので、ロードしなくても正常に動く.
        if (motionEventPaths.Count > 0)
        {
            // Motion paths are requested only when any were found, so an empty request does not
            // add to the total.
            ResourceManager.AddLoadRequest(motionEventPaths, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, CallbackLoadFinished);
            loadTotalCount += motionEventPaths.Count;
        }

        // テクスチャのロード.
        ResourceManager.AddLoadRequest<Texture2D>(assetTextureLoadList, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, CallbackLoadFinished);
        // One expected completion per texture entry, which is one with the list as built above.
        loadTotalCount += assetTextureLoadList.Count;

        // テクスチャのキャッシュ.
        // テクスチャのみのキャッシュはリストで渡す（絶対パス）.
        CacheAssetBundleList(assetTextureCacheList);
        loadTotalCount += assetTextureCacheList.Count;

        // 共通プレハブのキャッシュ.
        ResourceManager.AddLoadRequest(commonPrefabList, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, CallbackLoadFinished);
        loadTotalCount += commonPrefabList.Count;

        // 自分のデータのみロード.
        if(Home.HomeCtrl.Instance.IsMyHome)
        {
            // 世界地図情報、チュートリアルの情報を取りに行くので絶対消さない.
            loadTotalCount ++;

            // チュートリアル終了していれば制限なく取りに行く
            if (Model.Instance.D.PlayerService.IsTutorialClear)
            {
                // 戦争情報.
                Model.Instance.D.BattleService.WorldMap(false,()=>{
                    if(Model.Instance.D.ArenaBattleService.CanJoinArenaBattle)
                    {
                        loadTotalCount ++;
                        EasyTutorialUI.PreloadArena(()=>{
                            CallbackLoadFinished(typeof(EasyTutorialUI),"EasyTutorialUI#PreloadArena");
                        });
                    }

                    if(Model.Instance.D.BattleService.GetResourceNotConsumeEvent(false) != null)
                    {
                        loadTotalCount ++;
                        EasyTutorialUI.PreloadEvent(Model.Instance.D.Constant.BATTLE_RESOURCE_NOT_CONSUME_EVENT_TUTORIAL_ID, () => {
                            CallbackLoadFinished(typeof(EasyTutorialUI), "EasyTutorialUI#PreloadResourceNotConsumeEvent");
                        });
                    }

                    CallbackLoadFinished(Model.Instance.D.BattleService.GetType(), "BattleService#WorldMap");
                },()=>{
                });
            }
            else
            {
                // Without a cleared tutorial the world map is not fetched, but the reserved count
                // must still be completed.
                CallbackLoadFinished(Model.Instance.D.BattleService.GetType(), "BattleService#WorldMap");
            }
            // 未開封のリワード情報.
            loadTotalCount ++;
            // Cached reward and news data are cleared before fetching, so a home reload pulls
            // fresh lists.
            Model.Instance.D.RewardService.ClearRewardListCache();
			Model.Instance.D.RewardService.GetNotOpenedList(
				(_) => CallbackLoadFinished(Model.Instance.D.RewardService.GetType(), "RewardService#GetNotOpenedList"),
				int.MaxValue, 0
			);
            // 運営からのお知らせ.
            loadTotalCount ++;
            Model.Instance.D.NewsService.ClearInformationDataCache();
            Model.Instance.D.NewsService.FetchInformations(()=>{
                CallbackLoadFinished(Model.Instance.D.NewsService.GetType(), "NewsService#FetchInformations");
            });
        }

    }
    // キャッシュ起動
    private void CacheAssetBundleList(List<string> assets)
    {
        // A null or empty list issues no cache request. Callers add Count to the total, which is 0
        // for an empty list, so nothing waits on it.
        if (assets == null || assets.Count <= 0)
            return;

        var assetBundleList = new List<string>();
        foreach (var str in assets)
        {
            // 絶対パスからファイル名のみ切り出した物を返す
            string assetBudleStr = Utility.GetAssetBundleName(str);
            assetBundleList.Add(assetBudleStr);
        }

        // Completions are reported through CallbackLoadFinished, and callers count one per input
        // entry.
        ResourceManager.CacheAssetBundle(assetBundleList, CategoryEnum.Home, CallbackLoadFinished);
    }
    // ロードが終わった後に呼ばれるコールバック
    // 現在は読み込んでいるパスのコールバックので確認用に使用
    private void CallbackLoadFinished(Type type, string path)
    {
        // A completion that arrives after HideLoadingScreen has cleared the screen throws here
        // instead of updating progress.
        if (loadingScreen == null) { throw new UnityException("loadingScreen is null"); }

        loadCompCount++;
        // Progress is done over expected, for example 3 of 12 gives 0.25. The total may still grow
        // while loads run, so the bar can move backwards.
        float progress = (float)loadCompCount / (float)loadTotalCount;
        loadingScreen.ProgressMain = progress;
        loadingScreen.DebugAddTip(path);
        // The callback runs on every completion at which the done count has reached the total, not
        // only on the first.
        if (loadCompCount >= loadTotalCount)
        {
            if (loadedCallback != null)
            {
                loadedCallback();
            }
        }
    }
}

/// <summary>
/// Lets UISceneManager poll until the loading-screen prefab and its background texture have both
/// loaded.
/// </summary>
class LoadingScreenPreloadCommand : ILoadingIndicatorCommand
{
    const long required = 2;
    long count = 0;
    
    public bool isDone
    {
        get
        {
            // Done only when exactly both loads have reported, since each of the two callbacks
            // adds one.
            return required == count;
        }
    }

    public void Process()
    {
        // ロード画面用プレハブの読み込み.
        ResourceManager.AddLoadRequest("Prefabs/Common/UI/LoadingScreen", PriorityEnum.Synchronous, LifeTimeEnum.Medium,
            (type, path) => {
                // Each callback adds one completion, and isDone needs both.
                count ++ ;
            });
        
        // ロード中背景
        LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () => {
            count ++;
        });
    }
}
