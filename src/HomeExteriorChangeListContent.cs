/*
 * Supplies the horizontal list screen with one cell per civilization whose exterior a building can
 * be switched to. A caller first stores the building with SetPreloadParam. GetPrelaodCommand then
 * reads it back, replaces the shared static civilization list and atlas cache, and returns a
 * PreloadCommand that requests each civilization's building atlas and fills the cache from load
 * callbacks. Setup records the building and a tech thumbnail sprite name. CellAt later reads the
 * static list and cache by index, so the preload has to finish before any cell is built.
 */
using UnityEngine;
using System;
using DataModel;
using Daughters;
using System.Collections;
using System.Collections.Generic;

public class HomeExteriorChangeListContent : HomeHorizontalListContentBase
{
	private const string PreloadBuildingParamKey = "building";
	/// <summary>
	/// These statics are shared by every instance and are rebuilt on each GetPrelaodCommand call,
	/// so they always describe the building most recently stored in PreloadParam.
	/// </summary>
	private static IList<ICivilization> civilizationList;
	private static IDictionary<int, UIAtlas> civAtlasCached;
	private static PreloadCommand preloadCommand;

	private Action returnDialogCallback;
	private IBuilding targetBuilding;

	private string techSpriteName;

	#region IContentProtocol
	public override string Name
	{
		get
		{
			return "CITY_BUILDING_CHANGE_TITLE";
		}
	}

	public override string InformationLabelKey
	{
		get
		{
			return string.Empty;
		}
	}

	public override string SortButtonKey
	{
		get
		{
			return string.Empty;
		}
	}

	public override string CellPrefabPath
	{
		get
		{
			return "Prefabs/SceneHome/UI/ExteriorChangeListCell";
		}
	}

	public override int Len
	{
		get
		{
			return civilizationList != null ? civilizationList.Count : 0;
		}
	}

	public override int StartIndex
	{
		get
		{
			return 0;
		}
	}

	public override int CellHeight
	{
		get
		{
			return 376;
		}
	}

	#endregion

	public static void SetPreloadParam(IBuilding building)
	{
		PreloadParam = new Hashtable();
		PreloadParam[PreloadBuildingParamKey] = building;
	}

	/// <summary>
	/// Returns null when PreloadParam holds no building, so callers get a command only after
	/// SetPreloadParam has been called.
	/// </summary>
	public static PreloadCommand GetPrelaodCommand()
	{
		// 外観変更LIST から遷移以外はスルー
		if (!PreloadParam.ContainsKey(PreloadBuildingParamKey))
		{
			return null;
		}

		var building = PreloadParam[PreloadBuildingParamKey] as IBuilding;

		if (civilizationList != null)
		{
			civilizationList = null;
		}
		// Len reads this list, so the cell count follows the building's exterior-change
		// civilizations.
		civilizationList = building.ExteriorChangeCivilizations;

		if (civAtlasCached != null)
		{
			civAtlasCached.Clear();
			civAtlasCached = null;
		}
		// A fresh cache keeps atlases loaded for a previous building from being reused; the
		// command fills it keyed by civilization ID.
		civAtlasCached = new Dictionary<int, UIAtlas>();

		preloadCommand = new PreloadCommand(civilizationList, civAtlasCached, building);

		return preloadCommand;
	}

	public void Setup(IBuilding building)
	{
		targetBuilding = building;

		// The level defaults to 1 when the building has no LevelLimitTechnology; a level of 3
		// gives "bg-tech-thumb-light-lv3".
		int techLevel = 1;
		var tech = building.LevelLimitTechnology;
		if (tech != null)
		{
			techLevel = tech.Level;
		}
		// NOTE Cellの生成でスプライトを指定しセット処理が遅いので、Grid生成前のタイミングで取得しておく
		techSpriteName = string.Format("bg-tech-thumb-light-lv{0}", techLevel);
	}

	protected override void CellAt(int index, UnityEngine.GameObject cell)
	{
		ExteriorChangeListCell script = cell.GetComponent<ExteriorChangeListCell>();
		ICivilization civ = civilizationList[index];
		// The dictionary indexer throws if the preload has not stored an atlas for this
		// civilization's ID.
		script.Setup(civ, targetBuilding, civAtlasCached[civ.CivilizationID], techSpriteName);
	}

	public class PreloadCommand : ILoadingIndicatorCommand
	{
		private int required;
		private int done;
		private readonly IDictionary<int, UIAtlas> atlasCache;
		private readonly IList<ICivilization> civList;
		private readonly IBuilding building;

		public PreloadCommand(IList<ICivilization> civList, IDictionary<int, UIAtlas> atlasCache, IBuilding building)
		{
			this.atlasCache = atlasCache;
			this.civList = civList;
			this.building = building;
		}

		public bool isDone
		{
			get
			{
				// Before Process runs, both counters are zero, so isDone already reports true.
				return done == required;
			}
		}

		public void Process()
		{
			required = civList.Count;
			// Add throws if two civilizations share an ID.
			IDictionary<int, int> ages = new Dictionary<int, int>(civList.Count);
			for (int i = 0, end = civList.Count; i < end; i++)
			{
				ages.Add(civList[i].CivilizationID, civList[i].Age);
			}

			foreach (var civ in civList) {
				int civilizationId = civ.CivilizationID;
				string bundleName = DMUtility.GetBuildingAssetBundleName(building.BuildingClassId, ages[civilizationId], civilizationId);
				string atlasName = DMUtility.GetBuildingAtlasName(building.BuildingClassId, ages[civilizationId], civilizationId);

				ResourceManager.AddLoadRequest<GameObject>(
					DMUtility.AssetBundlePathOf(bundleName, atlasName),
					PriorityEnum.Asynchronous,
					LifeTimeEnum.Immediate,
					GetCallback(civ)
				);

				// For the player's current civilization while its exterior change is locked, a
				// coroutine waits for the lock to clear and required grows by one, so isDone stays
				// false until then; with three civilizations and one lock, required becomes 4.
				if (civilizationId == Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID
					&& building.IsLockedForExteriorChange(civilizationId))
				{
					Game.Instance.Launcher.Launch(WaitObjective(civilizationId));
					required++;
				}
			}
		}

		private Action<Type, string> GetCallback(ICivilization civ)
		{
			return (t, n) => {
				// The type argument is ignored; the loaded name fetches the GameObject, whose
				// UIAtlas is cached before done is counted.
				atlasCache.Add(civ.CivilizationID, ResourceManager.Get<GameObject>(n, CategoryEnum.Default).GetComponent<UIAtlas>());
				done++;
			};
		}

		private IEnumerator WaitObjective(int civId)
		{
			var weof = new WaitForEndOfFrame();

			// Polls the lock once per frame, at the end of that frame.
			while (building.IsLockedForExteriorChange(civId))
			{
				yield return weof;
			}

			done++;
		}
	}
}
