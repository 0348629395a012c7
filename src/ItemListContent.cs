/*
 * Lists the player's owned items in a horizontal home-screen list and supplies the command that
 * preloads that list's assets. Setup pulls the items from the item service and picks the starting
 * scroll index. The base list then calls CellAt for each shown index, and each cell reports back
 * through DetailCall when its detail dialog closes. The static lastSelectedIndex outlives the
 * content instance, so the index chosen before leaving can be restored by the next Setup(true).
 * The nested PreloadCommand counts each load it starts and each completion callback, and reports
 * done when the two counts match.
 */
using System.Collections.Generic;
using Sisters;
using DataModel;
using Common.View;

/// <summary>
/// ポジションアイテム一覧を表示する為のContent。
/// </summary>
public class ItemListContent : HomeHorizontalListContentBase
{
	private const string ItemCellPrefabPath = "Prefabs/ItemList/ItemCell";

	private IList<IMyItemBase> items;
	/// <summary>
	/// Holds the latest command made by GetPrelaodCommand; each call replaces it.
	/// </summary>
	private static PreloadCommand preloadCommand;
	private int startIndex;
	/// <summary>
	/// Static so it survives between instances; -1 means no saved position. DetailCall sets it and
	/// Setup consumes it.
	/// </summary>
	private static int lastSelectedIndex = -1;

	public override string Name { get { return "PROFILE_ITEM_SUMMARY_MAIN_TITLE"; } }

	public override UISceneAttributes Attributes
	{
		get
		{
			// ShowResourceUI, from the base, decides whether ResourcesUI is added on top of these
			// fixed flags.
			UISceneAttributes attributes = UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot;
			if (ShowResourceUI) { attributes |= UISceneAttributes.ResourcesUI; }
			return attributes;
		}
	}

	public override string InformationLabelKey { get { return string.Empty; } }

	protected override string ListEmptyKey { get { return "ITEM_ERROR_BLANK_DES"; } }

	public override string SortButtonKey { get { return string.Empty; } }

	public override string CellPrefabPath { get { return ItemCellPrefabPath; } }

	public override int CellHeight { get { return 376; } }

	/// <summary>
	/// リスト表示領域内に表示するアイテムの数。
	/// </summary>
	public override int Len { get { return this.items.Count; } }

	public override int StartIndex { get { return startIndex; } }

	/// <summary>
	/// シーン内ロード開始コマンドのファクトリ
	/// </summary>
	/// <returns>ロード処理を開始するコマンドインスタンス</returns>
	public static PreloadCommand GetPrelaodCommand()
	{
		return preloadCommand = new PreloadCommand();
	}

	/// <summary>
	/// Listの内容を初期化します。
	/// </summary>
	public void Setup(bool isReturn = false)
	{
		// Example: after DetailCall(5), Setup(true) starts at 5, while Setup(false), or
		// Setup(true) with no saved index, starts at 0. The saved value is cleared either way, so
		// it restores only once.
		this.startIndex = isReturn && lastSelectedIndex > -1 ? lastSelectedIndex : 0;
		lastSelectedIndex = -1;

		this.items = Model.Instance.D.ItemService.GetItemsOwned();
	}

	/// <summary>
	/// 指定位置のセルにアイテムを設定します。
	/// </summary>
	protected override void CellAt(int index, UnityEngine.GameObject cell)
	{
		// Passes DetailCall so the cell can report its own index back when its detail dialog
		// closes.
		cell.GetComponent<ItemCell>().Setup(this.items[index], index, this.DetailCall);
	}

	/// <summary>
	/// 詳細表示ダイアログを閉じた際に呼ばれるメソッド
	/// </summary>
	/// <param name="index"></param>
	private void DetailCall(int index)
	{
		// Updates both the live start index and the static copy that a later Setup(true) reads.
		startIndex = lastSelectedIndex = index;
	}

	/// <summary>
	/// シーン内ロードのコマンド
	/// </summary>
	public class PreloadCommand : ILoadingIndicatorCommand
	{
		private class LoadList
		{
			/// <summary>
			/// Pairs each bundle with its asset name and type; cacheBundleList mirrors the bundle
			/// names in the same order for CacheAssetBundle.
			/// </summary>
			private List<LoadParameter> list;
			public IList<string> cacheBundleList;

			public LoadList()
			{
				list = new List<LoadParameter>();
				cacheBundleList = new List<string>();
			}

			public int Count { get { return list.Count; } }

			public void Add(LoadParameter param)
			{
				list.Add(param);
				cacheBundleList.Add(param.bundleName);
			}

			public LoadParameter GetParam(string cacheBundleName)
			{
				return list.Find(m =>
				{
					// Matches by substring, so a cached name that contains the stored bundle name
					// counts as a hit. The first such entry in insertion order wins, and null
					// comes back if none match.
					return cacheBundleName.Contains(m.bundleName);
				});
			}
		}

		private class LoadParameter
		{
			public string bundleName;
			public string assetName;
			public string assetBundlePath;
			public System.Type loadType;

			public LoadParameter(string bundleName, string assetName, System.Type loadType)
			{
				this.bundleName = bundleName;
				this.assetName = assetName;
				// Joins bundle and asset with "|" into the key later passed to AddLoadRequest.
				this.assetBundlePath = string.Format("{0}|{1}", bundleName, assetName);
				this.loadType = loadType;
			}
		}

		public bool isDone { get { return @required == done; } }

		int @required;
		int done;

		public void Process()
		{
			// Resources already held are only reserved and not counted, so they do not hold up
			// isDone.
			if (!ResourceManager.ReserveIfContains(ItemListContent.ItemCellPrefabPath))
			{
				@required++;
				ResourceManager.AddLoadRequest(ItemListContent.ItemCellPrefabPath, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}

			if (!ResourceManager.ReserveIfContains("Prefabs/SceneHome/UI/DetailDialog/ItemDetail"))
			{
				@required++;
				ResourceManager.AddLoadRequest("Prefabs/SceneHome/UI/DetailDialog/ItemDetail", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}

			if (!ResourceManager.ReserveIfContains("Prefabs/SceneHome/UI/DetailDialog/DetailDialog"))
			{
				@required++;
				ResourceManager.AddLoadRequest("Prefabs/SceneHome/UI/DetailDialog/DetailDialog", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}

			// Every AtlasType value is counted and loaded without a containment check; its
			// callback raises done directly.
			foreach (AtlasType type in System.Enum.GetValues(typeof(AtlasType)))
			{
				++@required;
				LoadAtlasHelper.Load(DMUtility.AtlasTypeToPath(type), () => { ++done; });
			}

			LoadList loadList = new LoadList();
			int civilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;

			string bundleName = DMUtility.GetBuildingAssetBundleName(civilization);
			string buildingAtlasName = DMUtility.GetBuildingAtlasName(civilization);
			string assetBundlePath1 = DMUtility.AssetBundlePathOf(bundleName, buildingAtlasName);

			if (!ResourceManager.ReserveIfContains(assetBundlePath1))
			{
				++@required;
				// Splits the combined path back into bundle name and asset name for the load
				// parameter.
				string[] values = assetBundlePath1.Split(Daughters.Constants.separatorAssetBundle.ToCharArray());
				loadList.Add(new LoadParameter(values[0], values[1], typeof(UnityEngine.GameObject)));
			}

			// The bundle is cached first, and only from its per-bundle callback is the asset
			// itself requested; that request's LoadComplete settles the count added above.
			if (loadList.Count > 0)
			{
				ResourceManager.CacheAssetBundle
				(
					loadList.cacheBundleList,
					Daughters.CategoryEnum.Reward,
					(t, n) =>
					{
						var target = loadList.GetParam(n);
						if (target != null)
						{
							// Only GameObject and Texture2D entries lead to a load request; other
							// types get none.
							if (target.loadType == typeof(UnityEngine.GameObject))
							{
								ResourceManager.AddLoadRequest<UnityEngine.GameObject>(target.assetBundlePath, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
							}
							else if (target.loadType == typeof(UnityEngine.Texture2D))
							{
								ResourceManager.AddLoadRequest<UnityEngine.Texture2D>(target.assetBundlePath, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
							}
						}
					}
				);
			}
		}

		void LoadComplete(System.Type t, string n)
		{
			++done;
		}
	}
}
