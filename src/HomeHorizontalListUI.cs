/*
 * Shows one horizontal scrolling list screen whose data and behaviour come from a
 * HomeHorizontalListContentBase subclass held in listCtrl. Each static Show method runs Preload<T>
 * first. SetupListViewContent<T> then adds the prefab screen and calls, in order, Setup<T>
 * (creates listCtrl and anchors the scroll area), the caller's content setup, and SetupViewParts
 * (sort, sub and information areas). After that, listCtrl is driven every frame and by the show,
 * active, hide and unspawn hooks, and it drives the sort button, sub button and lock area back
 * through delegates. Cells in scrollArea are emptied when hiding ends and on unspawn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// HomeのSHow系(横方向で一覧表示するUI向け)
/// </summary>
public partial class HomeHorizontalListUI : UISceneNode ,
	IGuideObjectiveNode
{
	/// <summary>
	/// Key into mapButtonSize; both sizes are 56 high, matching the ±28 anchors SetupViewParts
	/// gives the buttons, and they differ only in width (232 or 184).
	/// </summary>
	public enum ButtonSize
	{
		Large,		// 大ボタン
		Medium,		// 中ボタン
	}

	/// <summary>
	/// Key into mapButtonBack and mapButtonColor for the sub button; both types map to the same
	/// font colour, so only the background sprite differs.
	/// </summary>
	public enum ButtonType
	{
		Common,		// 通常ボタン
		Switch,		// 切り替えボタン
	}

	/// <summary>
	/// Key into mapIconSize; SetupViewParts applies the chosen size as both width and height of
	/// every filter icon.
	/// </summary>
	public enum IconSize
	{
		Normal,		// 通常アイコンサイズ(24px)
		Soldier,	// 兵士アイコンサイズ(28px)
	}

	/// <summary>
	/// Chooses the branch in UpdateSortInParts: None leaves every filter icon hidden, Sort shows
	/// cellParams[0] on the button, Filter maps cellParams to icons one to one, and SortFilter uses
	/// index 0 for the button and the rest for the icons.
	/// </summary>
	public enum SortType
	{
		None,		// ソート機能オフ
		Sort,		// 「ソート機能」のみ有効
		Filter,		// 「フィルタ機能」のみ有効
		SortFilter,	// 「ソート、フィルタ両方」有効
	}

	[SerializeField] private UIJITContent	scrollArea;					// （中身）の置き場

	[SerializeField] private GameObject		sortButton;					// 「ソート選択」ボタン
	[SerializeField] private UILabel		sortButtonLabel;			// 「ソート選択」ボタンのラベル
	[SerializeField] private UISprite		sortButtonIcon;				// 「ソート選択」ボタンのアイコン
	[SerializeField] private UISprite[]		sortSelectedIcons;			// 「ソート条件使用」アイコン
	[SerializeField] private GameObject		sortDirIconObj;				// 「ソート順」アイコン
	[SerializeField] private UISprite		sortSeparator;				// 「スペーサー」
	[SerializeField] private UISmartGrid	sortSelectedGrid;			// 「ソート条件使用」用グリッド

	[SerializeField] private GameObject		subButton;					// 「サブボタン」ボタン
	[SerializeField] private UILabel		subButtonLabel;				// 「サブボタン」ボタンのラベル
	[SerializeField] private UISprite		subButtonIcon;				// 「サブボタン」ボタンのアイコン
	[SerializeField] private UISprite		subButtonBack;				// 「サブボタン」ボタンのバック

	[SerializeField] private GameObject		informationArea;			// 「情報表示領域」領域
	[SerializeField] private UILabel		informationLabel;			// 「情報表示領域」キーラベル
	[SerializeField] private UILabel 		informationValueLabel;		// 「情報表示領域」値ラベル
	[SerializeField] private UISprite 		informationIcon;			// 「情報表示領域」アイコン
	[SerializeField] private UISmartGrid 	informationGrid;			// 「情報表示領域」アイコンとラベル参照位置調整用グリッド

	[SerializeField] private UIPanelMod		panel;						// スクロールビュー用パネル
	[SerializeField] private UIScrollViewMod scroll;					// スクロールビュー

	[SerializeField] private GameObject		lockArea;					// 「操作選択による非活性状態」画像

	private string						titleName;				// タイトル名
	/// <summary>
	/// Most members use this without a null check, so Setup&lt;T&gt; must run before them.
	/// </summary>
	private HomeHorizontalListContentBase	listCtrl;				// タスク管理

	private UIScrollViewItemTween			scrollTween;			// スクロールビューリールのアニメ管理

	private UISceneAttributes				uiAttributes;			// 属性

	private UIButtonAOE						sortButtonAOE;			// 「ソート選択」ボタン属性
	private UIButtonAOE						subButtonAOE;			// 「サブボタン」ボタン属性

	/// <summary>
	/// Set in OnHiding and cleared in OnShowing and Setup; while set, OnDisable empties scrollArea.
	/// </summary>
	private bool							isStateHidding;			// 「Hidding判定用」
	private bool							isClickBack;			// 戻ボタンを押したかどうか判定用
	/// <summary>
	/// Makes OnActive call SetupListView once per showing: it is cleared in Setup and OnHiding and
	/// set by the first OnActive after that.
	/// </summary>
	private bool							isSetupListView;		// ArrayInfinityScrollViewの設定を行ったかどうかを判定用

	// ボタン種別ごとの背景画像
	private IDictionary<ButtonType, string> mapButtonBack = new Dictionary<ButtonType, string>() {
		{ ButtonType.Common,	"btn-common" },
		{ ButtonType.Switch,	"btn-common-wildcard" },
	};

	// ボタン種別ごとの文字色
	private IDictionary<ButtonType, UILabelAOE.FontColorType> mapButtonColor = new Dictionary<ButtonType, UILabelAOE.FontColorType>() {
		{ ButtonType.Common,	UILabelAOE.FontColorType.Default },
		{ ButtonType.Switch,	UILabelAOE.FontColorType.Default },
	};

	// ボタンサイズ
	private IDictionary<ButtonSize, Vector2> mapButtonSize = new Dictionary<ButtonSize, Vector2>() {
		{ ButtonSize.Large,		new Vector2(232f, 56f) },
		{ ButtonSize.Medium,	new Vector2(184f, 56f) },
	};

	// アイコンサイズ
	private IDictionary<IconSize, int> mapIconSize = new Dictionary<IconSize, int>() {
		{ IconSize.Normal,		24 },
		{ IconSize.Soldier,		28 },
	};

	// タイトル名
	public override string Name
	{
		get { return titleName; }
	}

	// 属性
	public override UISceneAttributes Attributes
	{
		get { return uiAttributes; }
	}

	/// <summary>
	/// Forwards the per-frame Update to the content; the null check covers frames before
	/// Setup&lt;T&gt; has created it.
	/// </summary>
	void Update()
	{
		if (listCtrl != null)
		{
			listCtrl.Update();
		}
	}

	/// <summary>
	/// Empties the cells only when the disable comes during a hide, so a disable with no preceding
	/// OnHiding leaves the created cells in place.
	/// </summary>
	void OnDisable()
	{
		if (isStateHidding == true)
		{
			scrollArea.Empty();
		}
	}

	/// <summary>
	/// Once the tween reports Off it unsubscribes itself and completes the pending transition,
	/// Showing to Active or Hiding to Hidden; only the hiding case destroys the cells, and any
	/// other status changes nothing.
	/// </summary>
	void OnTweenStateChange(UIScrollViewItemTween obj)
	{
		if (obj.Status == ScrollViewItemTweenEnum.Off)
		{
			scrollTween.onStatusChanged -= OnTweenStateChange;

			if (Status == BasicUIState.Showing)
			{
				Status = BasicUIState.Active;
			} else if (Status == BasicUIState.Hiding)
			{
				Status = BasicUIState.Hidden;
				
				// 作成したオブジェクト削除
				scrollArea.Empty();
			}
		}
	}

	// 表示系の設定を行う
	private void	SetupViewParts()
	{
		// 「ソート選択」ボタン詳細設定
		var sortContents = listCtrl.CreateSortDialogContents();

		// A null or empty contents array hides the sort button, which also makes OnSortButtonClick
		// return early because it checks activeSelf.
		if ((sortContents != null) && (0 < sortContents.Length))
		{
			sortButton.SetActive(true);

			sortButtonLabel.text = DMUtility.GetDicMappedString(listCtrl.SortButtonKey);
			sortButtonIcon.spriteName = listCtrl.SortButtonIconName;

			// 初期値にする
			UpdateSortInParts(listCtrl.SelectedCells, listCtrl.DefaultCells);

			// Left edge is 24 right of informationArea's left and right edge is 40 + width, so
			// Large (232) spans 24 to 272, a 248-wide button, and Medium gives 200; top and bottom
			// at ±28 around the centre give the 56 height.
			Vector2 size = mapButtonSize[listCtrl.SortButtonSize];

			List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting>() {
				new NGUIToolsAOE.AnchorSetting(informationArea.transform, NGUIToolsAOE.AnchorSlot.Left,		NGUIToolsAOE.AnchorValue.Left,		24),
				new NGUIToolsAOE.AnchorSetting(informationArea.transform, NGUIToolsAOE.AnchorSlot.Right,	NGUIToolsAOE.AnchorValue.Left,		40 + (int)size.x),
				new NGUIToolsAOE.AnchorSetting(informationArea.transform, NGUIToolsAOE.AnchorSlot.Bottom,	NGUIToolsAOE.AnchorValue.Center,	-28),
				new NGUIToolsAOE.AnchorSetting(informationArea.transform, NGUIToolsAOE.AnchorSlot.Top,		NGUIToolsAOE.AnchorValue.Center,	28),
			};
			NGUIToolsAOE.SetAnchors(sortButton.GetComponent<UIWidget>(), settings);
			
			foreach (UISprite spr in sortSelectedIcons)
			{
				spr.width		= mapIconSize[listCtrl.SortIconSize];
				spr.height		= mapIconSize[listCtrl.SortIconSize];
			}
		}
		else
		{
			sortButton.SetActive(false);
		}

		// 「サブ選択」ボタン詳細設定
		if (!string.IsNullOrEmpty(listCtrl.SubButtonKey))
		{
			// A null or empty SubButtonKey hides the sub button, which also makes OnSubButtonClick
			// return early.
			subButton.SetActive(true);

			subButtonLabel.text = DMUtility.GetDicMappedString(listCtrl.SubButtonKey);
			subButtonIcon.spriteName = listCtrl.SubButtonIconName;
			subButtonBack.spriteName = mapButtonBack[listCtrl.SubButtonType];
			subButtonLabel.GetComponent<UILabelAOE>().FontColor = mapButtonColor[listCtrl.SubButtonType];

			// The sub button hangs off the sort button's right edge, left at +16 and right at +16
			// + width, so it is exactly 232 or 184 wide.
			Vector2 size = mapButtonSize[listCtrl.SubButtonSize];

			List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting>() {
				new NGUIToolsAOE.AnchorSetting(sortButton.transform, NGUIToolsAOE.AnchorSlot.Left,		NGUIToolsAOE.AnchorValue.Right,		16),
				new NGUIToolsAOE.AnchorSetting(sortButton.transform, NGUIToolsAOE.AnchorSlot.Right,		NGUIToolsAOE.AnchorValue.Right,		16 + (int)size.x),
				new NGUIToolsAOE.AnchorSetting(informationArea.transform, NGUIToolsAOE.AnchorSlot.Bottom,	NGUIToolsAOE.AnchorValue.Center,	-28),
				new NGUIToolsAOE.AnchorSetting(informationArea.transform, NGUIToolsAOE.AnchorSlot.Top,		NGUIToolsAOE.AnchorValue.Center,	28),
			};

			NGUIToolsAOE.SetAnchors(subButton.GetComponent<UIWidget>(), settings);
		}
		else
		{
			subButton.SetActive(false);
		}

		// 「情報表示領域」詳細設定
		if (string.IsNullOrEmpty(listCtrl.InformationLabelKey))
		{
			// No label key hides the whole information area, and the icon block below is then
			// skipped because it checks activeSelf.
			informationArea.SetActive(false);
		}
		else
		{
			informationArea.SetActive(true);
			
			informationLabel.text = DMUtility.GetDicMappedString(listCtrl.InformationLabelKey);
			informationGrid.Reposition();
		}

		if (informationArea.activeSelf)
		{
			if (string.IsNullOrEmpty(listCtrl.InformationIconName))
			{
				// With no icon both anchors are 0, collapsing it to zero width; with an icon it
				// spans -32 to -8, 24 pixels, the Normal icon size.
				informationIcon.enabled = false;
				informationIcon.leftAnchor.absolute		= 0;
				informationIcon.rightAnchor.absolute	= 0;
			}
			else
			{
				informationIcon.enabled = true;
				informationIcon.leftAnchor.absolute		= -32;
				informationIcon.rightAnchor.absolute	= -8;
				informationIcon.spriteName = listCtrl.InformationIconName;
			}
		}

		// Name returns this value, so it reflects the content only once SetupViewParts has run.
		titleName = listCtrl.Name;
	}

	// 「ソート条件使用」を閉じたときの表示更新
	private void	UpdateSortInParts(SortDialog.SortCellParam[] cellParams, SortDialog.SortCellParam[] defaultParams)
	{
		// Every filter icon is hidden first; the branches below re-show only the ones that apply.
		ResetSelectedIcons();

		switch (listCtrl.SortType)
		{
			case SortType.Sort:
				sortSeparator.gameObject.SetActive(false);

				// Needs cellParams to have at least one element; index 0 is the sort column.
				UpdateCommonSortProc(cellParams[ 0].Label, cellParams[ 0].SpriteName, cellParams[ 0].FixedOrder);
				break;

			case SortType.Filter:
				sortSeparator.gameObject.SetActive(false);

				sortButtonIcon.gameObject.SetActive(false);
				sortDirIconObj.SetActive(false);
				
				// Icons map one to one onto cellParams and defaultParams, so both need at least
				// sortSelectedIcons.Length entries; an icon shows only for a non-null cell that
				// differs (by !=) from its default, e.g. cells [A, B2, null] against defaults [A,
				// B, C] show only icon 1.
				for (int i = 0; i < sortSelectedIcons.Length; i++)
				{
					bool isActive = ((cellParams[i] != null) && (defaultParams[i] != cellParams[i]));
					
					sortSelectedIcons[i].gameObject.SetActive(isActive);
					sortSelectedIcons[i].spriteName = ((isActive == true) ? cellParams[i].SpriteName : string.Empty);
				}

				sortSelectedGrid.Reposition();
				break;

			case SortType.SortFilter:
				UpdateCommonSortProc(cellParams[ 0].Label, cellParams[ 0].SpriteName, cellParams[ 0].FixedOrder);
				
				bool isUsedFilter = false;

				// Same as Filter but shifted by one because index 0 is the sort column: icon i
				// reads cellParams[i + 1], so both arrays need sortSelectedIcons.Length + 1
				// entries.
				for (int i = 0; i < sortSelectedIcons.Length; i++)
				{
					bool isActive = ((cellParams[i + 1] != null) && (defaultParams[i + 1] != cellParams[i + 1]));
					
					sortSelectedIcons[i].gameObject.SetActive(isActive);
					sortSelectedIcons[i].spriteName = ((isActive == true) ? cellParams[i + 1].SpriteName : string.Empty);

					// isUsedFilter only goes from false to true, so the separator shows if any
					// filter icon is active.
					if (isUsedFilter == false)
					{
						isUsedFilter = isActive;
					}
				}

				sortSeparator.gameObject.SetActive(isUsedFilter);
				sortSelectedGrid.Reposition();
				break;
		}
	}
	
	// 「ソート選択」を閉じたときの表示更新を行う
	private void	UpdateCommonSortProc(string dicKey, string spriteName, SortDialog.SortOrder order)
	{
		sortButtonLabel.text = DMUtility.GetDicMappedString(dicKey);
		sortButtonIcon.gameObject.SetActive(true);
		sortButtonIcon.spriteName = spriteName;

		// With SortOrder.None the arrow object is not touched and keeps whatever active state and
		// rotation it had.
		if (order != SortDialog.SortOrder.None)
		{
			sortDirIconObj.SetActive(true);
			
			if (order == SortDialog.SortOrder.Desc)
			{
				// Descは上向き矢印
				sortDirIconObj.transform.localRotation = Quaternion.identity;
			}
			else
			{
				// Ascは下向き矢印
				sortDirIconObj.transform.localRotation = Quaternion.Euler(0, 0, 180);
			}
		}
	}

	// 「ソート選択」アイコン類を全て非表示にする
	private void	ResetSelectedIcons()
	{
		int count = sortSelectedIcons.Length;

		for (int i = 0; i < count; i++)
		{
			sortSelectedIcons[i].gameObject.SetActive(false);
		}
	}

}

/// <summary>
/// 処理系
/// </summary>
public partial class HomeHorizontalListUI : UISceneNode ,
	IGuideObjectiveNode
{
	// World初期表示時のロード処理
	private static IDictionary<Type, Func<ILoadingIndicatorCommand>> preloadFuncs = new Dictionary<Type, Func<ILoadingIndicatorCommand>>() {
		{ typeof(HomeBuildingListContent), HomeBuildingListContent.GetPrelaodCommand},
		{ typeof(AllSoldierListContent), SoldierListContentBase.GetPrelaodCommand},
		{ typeof(OwnerSoldierListContent), SoldierListContentBase.GetPrelaodCommand},
		{ typeof(TrainingSoldierListContent), SoldierListContentBase.GetPrelaodCommand},
		{ typeof(HomeWeaponListContent), HomeWeaponListContent.GetPrelaodCommand},
		{ typeof(HomeMilitaryListContent), HomeMilitaryListContent.GetPrelaodCommand},
		{ typeof(ItemListContent), ItemListContent.GetPrelaodCommand},
		{ typeof(DeckSoldierListContent), DeckSoldierListContent.GetPrelaodCommand},
		{ typeof(HomeExteriorChangeListContent), HomeExteriorChangeListContent.GetPrelaodCommand}
	};

	// 建物一覧表示
	public static void	ShowBuildingList(bool isReturnBuilding = false)
	{
		// The screen is added only in Preload's completion callback, after the type's preload
		// command has finished.
		Preload<HomeBuildingListContent>(() => {
			SetupListViewContent<HomeBuildingListContent>((content) => {
				content.Setup(isReturnBuilding);
			});
		});
	}

	// 外装変更
	public static void	ShowExteriorChange(DataModel.IBuilding building)
	{
		// Called before Preload, which invokes HomeExteriorChangeListContent's preload command
		// factory.
		HomeExteriorChangeListContent.SetPreloadParam(building);
		Preload<HomeExteriorChangeListContent>(() => {
			SetupListViewContent<HomeExteriorChangeListContent>((content) => {
				content.Setup(building);
			});
		});
	}

	// 消費アイテム
	public static void	ShowItemList(bool isReturn = false)
	{
		Preload<ItemListContent>(() => {
			SetupListViewContent<ItemListContent>((content) => {
				content.Setup(isReturn);
			});
		});
	}

	// 兵士配置(対戦)
	public static void	ShowDeckSoldierList(int deckIndex, int memberIndex, bool showResourceUI, DataModel.IHeroSoldier heroSoldier)
	{
		// The only entry point that passes a fade transition and a caller-chosen showResourceUI;
		// the others use no transition and true.
		Preload<DeckSoldierListContent>(() => {
			SetupListViewContent<DeckSoldierListContent>((content) => {
				content.Setup(deckIndex, memberIndex, heroSoldier);
			}, new TransitionFade(), showResourceUI);
		});
	}

	// タレット一覧
	public static void	ShowWeaponList()
	{
		Preload<HomeWeaponListContent>(() => {
			SetupListViewContent<HomeWeaponListContent>((content) => {
				content.Setup();
			});
		});
	}

	// 装備一覧
	public static void	ShowMilitaryList()
	{
		Preload<HomeMilitaryListContent>(() => {
			SetupListViewContent<HomeMilitaryListContent>((content) => {
				content.Setup();
			});
		});
	}

	public static void	ShowAllSoldierList()
	{
		Preload<AllSoldierListContent>(() => {
			SetupListViewContent<AllSoldierListContent>((content) => {
				content.Setup();
			});
		});
	}

	// 兵士変身
	public static void	ShowOwnerSoldierList()
	{
		Preload<OwnerSoldierListContent>(() => {
			SetupListViewContent<OwnerSoldierListContent>((content) => {
				content.Setup();
			});
		});
	}

	// 訓練所：兵士保有一覧
	public static void	ShowTrainingSoldierList(DataModel.IProduceSoldierBuilding building)
	{
		Preload<TrainingSoldierListContent>(() => {
			SetupListViewContent<TrainingSoldierListContent>((content) => {
				content.Setup(building);
			});
		});
	}

	// World初期表示時のロード処理
	public static void	Preload<T>(Action onComplete) where T : HomeHorizontalListContentBase
	{
		Type key = typeof(T);

		// Types with no preload entry complete synchronously, calling onComplete before Preload
		// returns.
		if (preloadFuncs.ContainsKey(key) == false)
		{
			onComplete();
			return;
		}

		// The factory is called each time Preload runs; onComplete is handed to the loading
		// indicator to run when the command finishes.
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(preloadFuncs[key]() , onComplete, true);
	}

	// 画面単位の初期設定を行う
	public T	Setup<T>(bool showResourceUI) where T : HomeHorizontalListContentBase
	{
		Type key = typeof(T);
		// Each call creates a new content for the nine listed types, replacing any earlier
		// listCtrl.
		if (key == typeof(HomeBuildingListContent))
		{
			listCtrl = new HomeBuildingListContent();
		}
		else if (key == typeof(AllSoldierListContent))
		{
			listCtrl = new AllSoldierListContent();
		}
		else if (key == typeof(OwnerSoldierListContent))
		{
			listCtrl = new OwnerSoldierListContent();
		}
		else if (key == typeof(TrainingSoldierListContent))
		{
			listCtrl = new TrainingSoldierListContent();
		}
		else if (key == typeof(HomeWeaponListContent))
		{
			listCtrl = new HomeWeaponListContent();
		}
		else if (key == typeof(HomeMilitaryListContent))
		{
			listCtrl = new HomeMilitaryListContent();
		}
		else if (key == typeof(HomeExteriorChangeListContent))
		{
			listCtrl = new HomeExteriorChangeListContent();
		}
		else if (key == typeof(ItemListContent))
		{
			listCtrl = new ItemListContent();
		}
		else if (key == typeof(DeckSoldierListContent))
		{
			listCtrl = new DeckSoldierListContent();
		}

		// Throws when listCtrl is still null after the type checks.
		if (listCtrl == null)
		{
			throw new UnityException("no initialized setting !! [HomeHorizontalListUI#Setup]");
		}

		listCtrl.SetupHomeHorizontalListContent(scrollArea, informationValueLabel, informationGrid, showResourceUI);
		
		// Attributes is copied from the content here, so the property is valid only after Setup.
		uiAttributes = listCtrl.Attributes;

		informationValueLabel.text = string.Empty;
		
		// 表示サイズを固定にする
		var wrapper = scrollArea.transform.parent;
		// The wrapper (scrollArea's parent, carrying UIPanelMod and UIScrollViewMod) is anchored
		// to its own parent at full width, with top and bottom at ±CellHeight/2 around the centre,
		// so it is one cell high; integer division makes an odd CellHeight such as 101 give 50 and
		// -50, a height of 100.
		var parent = wrapper.parent;

		List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting>() {
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Left,	NGUIToolsAOE.AnchorValue.Left,		0),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Right,	NGUIToolsAOE.AnchorValue.Right,		0),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Top,		NGUIToolsAOE.AnchorValue.Center,	listCtrl.CellHeight / 2),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Bottom,	NGUIToolsAOE.AnchorValue.Center,	-listCtrl.CellHeight / 2),
		};
		NGUIToolsAOE.SetAnchors(wrapper.GetComponent<UIPanelMod>(), settings);

		var scrollBar = wrapper.GetComponent<UIScrollViewMod>().horizontalScrollBar.GetComponent<UISprite>();
		// The scroll bar sits under the cell band: with CellHeight 200 topPos is -204, so the bar
		// runs from 204 to 212 below the wrapper's top, 8 pixels tall and 4 pixels below the
		// cells.
		int topPos = (-listCtrl.CellHeight) - 4;
		settings = new List<NGUIToolsAOE.AnchorSetting>() {
			new NGUIToolsAOE.AnchorSetting(wrapper, NGUIToolsAOE.AnchorSlot.Top,	NGUIToolsAOE.AnchorValue.Top,		topPos),
			new NGUIToolsAOE.AnchorSetting(wrapper, NGUIToolsAOE.AnchorSlot.Bottom,	NGUIToolsAOE.AnchorValue.Top,		topPos - 8),
		};
		NGUIToolsAOE.SetAnchors(scrollBar, settings);

		// ボタン類にセットする
		sortButtonAOE = sortButton.transform.GetChild(0).GetComponent<UIButtonAOE>();
		// Each button's UIButtonAOE is on the first child of its GameObject.
		subButtonAOE = subButton.transform.GetChild(0).GetComponent<UIButtonAOE>();

		// Both buttons start enabled and bright; after this, only the content changes them through
		// the delegates passed below.
		sortButtonAOE.isEnabled = true;
		sortButtonAOE.SetBrightnessImmediate(true);
		subButtonAOE.isEnabled = true;
		subButtonAOE.SetBrightnessImmediate(true);

		// 操作制御用の委譲先を指定
		listCtrl.SetButtonCtrlDelegate(new Action<bool, bool>(CtrlSortButton),
									   new Action<bool, bool>(CtrlSubButton),
									   new Action<bool>(ShowLockArea));

		isStateHidding = false;
		isClickBack = false;
		isSetupListView = false;

		lockArea.SetActive(false);

		if (scroll != null)
		{
			scroll.enabled = true;
		}

		// 戻るボタン
		buttonCloseOverride = () => {
			isClickBack = true;
			
			// ボタン効果で呼ばれる場合、遷移が無効になる不具合対応する為の処理
			UISceneManager.Instance.RemoveScreen(false);
		};

		// The content is returned as T so SetupListViewContent can hand it to the caller's
		// callback.
		return listCtrl as T;
	}

	// 「ソート選択」ボタン押下
	public void		OnSortButtonClick()
	{
		if (!sortButton.activeSelf) {
			return;
		}

		// 引数：コールバック、各カラム内容
		SortDialog.Show(OnSortContentDecide, listCtrl.CreateSortDialogContents());
	}

	// 「ソート内容」決定保に呼ばれるイベント
	public void		OnSortContentDecide(SortDialog.SelectedResult result)
	{
		// The content applies the result first, so the icons are redrawn from its updated
		// SelectedCells and DefaultCells.
		listCtrl.OnSortContentDecide(result);
		UpdateSortInParts(listCtrl.SelectedCells, listCtrl.DefaultCells);
	}

	// Subボタン押下
	public void		OnSubButtonClick()
	{
		if (!subButton.activeSelf) {
			return;
		}

		listCtrl.OnSubButtonClick();
	}

	// ロック表示を閉じるボタン押下
	public void		OnLockAreaClick()
	{
		// The lock overlay is hidden after the content is notified, whatever the content does.
		listCtrl.OnLockAreaClick();
		lockArea.SetActive(false);
	}

	// 破棄処理
	public override void OnUnspawn() 
	{
		base.OnUnspawn();

		// 作成したオブジェクト削除
		scrollArea.Empty();

		// 破棄
		listCtrl.Destroy();
	}

	// HUDなどから呼ばれたとき
	protected override void OnActive() 
	{
		// ActiveScreen runs on every activation, before SetupListView on the first one.
		base.OnActive();

		// 表示時は、最前面に呼び出される
		listCtrl.ActiveScreen();

		// 初回ActiveState時には、ArrayInfinityScrollViewの初期化情報を入れる
		if (!isSetupListView)
		{
			isSetupListView = true; 
			listCtrl.SetupListView();
		}
	}

	// 表示時、
	protected override void OnShowing() 
	{
		base.OnShowing();

		// Clears the hide flag so a disable during showing keeps the cells.
		isStateHidding = false;
	}

	// 非表示時、作成したObjectの破棄を行う
	protected override void OnHiding() 
	{
		base.OnHiding();

		isStateHidding = true;
		
		// 検索条件保持のため、listCtrl変数は削除しない。
		isSetupListView = false;
		
		listCtrl.HiddenScreen();
	}

	// 「ソートボタン状態」変更
	private void	CtrlSortButton(bool isBright, bool isEnabled)
	{
		// Passed to the content in Setup as its sort button control; brightness and enabled state
		// are set independently.
		sortButtonAOE.bright = isBright;
		sortButtonAOE.isEnabled = isEnabled;
	}

	// 「サブボタン状態」変更
	private void	CtrlSubButton(bool isBright, bool isEnabled)
	{
		subButtonAOE.bright = isBright;
		subButtonAOE.isEnabled = isEnabled;
	}

	// 「操作ブロック表示」変更
	private void	ShowLockArea(bool isShow)
	{
		// Passed to the content as its lock control; OnLockAreaClick also hides the area.
		lockArea.SetActive(isShow);
	}

	// 指定した画面を表示させ、画面用の設定を行う
	private static void	SetupListViewContent<T>(Action<T> onSetupCallback, Transition transition = null, bool showResourceUI = true) where T : HomeHorizontalListContentBase
	{
		// The callback must run Setup<T> before onSetupCallback and SetupViewParts, because both
		// use the listCtrl that Setup<T> creates.
		UISceneManager.Instance.AddScreen(
			"Prefabs/SceneHome/UI/HorizontalListDialog",
			transition,
			Daughters.CategoryEnum.Home,
			(GameObject go) => {
				var ui = go.GetComponent<HomeHorizontalListUI>();
				var ctrl = ui.Setup<T>(showResourceUI);
				onSetupCallback(ctrl);
				ui.SetupViewParts();
			},
			false,
			false
		);
	}

	public object GetGuideTarget ()
	{
		// Only an IList<object> result is used: the panel's UIScrollView is appended to that same
		// list, which is then returned; any other result gives null.
		var temp = listCtrl.GetGuideTarget() as IList<object>;

		if (temp != null) {
			temp.Add (panel.GetComponent<UIScrollView>());
		}

		return temp;
	}

	public override object GetTarget ()
	{
		return listCtrl.GetTarget ();
	}
}
