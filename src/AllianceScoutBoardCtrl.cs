/*
 * Runs a searchable, filterable and paged board of alliances to scout. PreloadCommand loads the
 * first page and the background texture. AllianceScoutBoardCtrl receives search input, the filter
 * dialog result and pull-to-refresh gestures and forwards them to AllianceScoutBoardContent. The
 * content keeps the fetched entries, asks the alliance service for refreshed or further pages, and
 * hands each entry to an AllianceScoutBoardCellCtrl. Cell clicks come back through
 * OnAllianceSelected, which the content subscribes in CellAt and unsubscribes in Retire, and the
 * content records the clicked row as startIndex.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Daughters;
using Sisters;
using DataModel;

/**
 * [Sisters07-07719] 
 * Setup scout board infomation
*/
public class AllianceScoutBoardCellCtrl : MonoBehaviour
{
	/// <summary>
	/// Kept so the click handler can report and open the same alliance that was displayed.
	/// </summary>
	private AllianceScoutBoardWithAllianceInfo scoutInfo;
	/// <summary>
	/// The prefab height, captured in Awake before any comment text can grow the widget, and used
	/// as the base each time the cell is set up.
	/// </summary>
	private int originalHeight;
	private ComponentMap _map;

	/// <summary>
	/// Built on first access, then reused, so the child widgets are looked up only once per cell.
	/// </summary>
	private ComponentMap Map
	{
		get
		{
			if (_map == null)
			{
				Type[] components = { typeof(UIWidget) };
				_map = new ComponentMap(transform, components);
			}
			
			return _map;
		}
	}
	
	private void Awake()
	{
		originalHeight = this.gameObject.GetComponent<UIWidget>().height;
	}
	
	/**
	 * [Sisters07-7458] 偵察セルのセットアップ
	 * 
	 * @param scoutInfo
	 */
	public void SetupScoutBoardCell(AllianceScoutBoardWithAllianceInfo scoutInfo)
	{
		OtherAlliance alliance = scoutInfo.Alliance;
		this.scoutInfo = scoutInfo;
		
		Map.GetItem<UISprite>("AllianceEmblem").spriteName 			= alliance.CurrentEmblem.graphic;
		Map.GetItem<UISprite>("CountryFlagSprite").spriteName 		= alliance.Country.SymbolGraphic;
		Map.GetItem<UILabel>("LevelLabel").text 					= alliance.Level.ToString();
		Map.GetItem<UILabel>("AllianceName").text 					= alliance.Name;
		Map.GetItem<UILabel>("LeaderName").text 					= alliance.MasterPerson.Name;
		Map.GetItem<UILabel>("MemberValueLabel").text 				= alliance.MemberCount.ToString();
		Map.GetItem<UILabel>("AutoApprovalFlag").text				= AllianceAutoApprovalExtension.Localize(alliance.auto_join);
		Map.GetItem<UISprite>("AutoApprovalIcon").spriteName		= alliance.auto_join ? "icon-auto-approval-on" : "icon-auto-approval-off";
		Map.GetItem<UILabel>("PlayFrequencyLabel").text 			= AlliancePlayStyleExtention.Localize(alliance.PlayStyle);
		Map.GetItem<UILabel> ("StanceLabel").text		                      = AlliancePlayMotivationExtention.Localize(alliance.PlayMotivation);
		// Line breaks are removed so the recruit comment wraps only by width. Its printed height
		// then decides the cell height below.
		Map.GetItem<UILabel> ("RecuitCommentLabel").text         = alliance.ScoutComment.Replace ("\n", string.Empty).Trim ();

		var size = Map.GetItem<UILabel> ("RecuitCommentLabel").printedSize;
		// Resetting to the prefab height first keeps a reused cell from adding growth on top of a
		// previous entry's growth. A comment printed taller than 24 adds only the excess; for
		// example, 60 adds 36.
		this.gameObject.GetComponent<UIWidget>().height = originalHeight;
		if (size.y > 24)
		{
			this.gameObject.GetComponent<UIWidget>().height += (int)size.y -24;
		}
	}

	/// <summary>
	/// Raised with the alliance ID on click, before the profile opens.
	/// </summary>
	public event Action<long> OnAllianceSelected;

	public void OnOtherAllianceClick()
	{
		if (OnAllianceSelected != null)
			OnAllianceSelected(scoutInfo.Alliance.ID);
		OtherAllianceProfile.Show(scoutInfo.Alliance);
	}
}

public static class AllianceAutoApprovalExtension
{
	/// <summary>
	/// Maps the auto-join flag to the localized on or off text, using the same keys as the filter
	/// dialog's auto-admission options.
	/// </summary>
	public static string Localize(this bool auto)
	{
		if (auto)
		{
			return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_ON");
		}
		else
		{
			return Model.Instance.D.UIDicMapping.Get("SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_OFF");
		}
	}
}

/**
 * [Sisters07-07719] 同盟偵察リスト 
 * Allinace integrated scout board UI
 */
public class AllianceScoutBoardCtrl : BasicAllianceListUI
{
	private ComponentMap _map;
	[SerializeField]
	UIPullToRefresh pullToRefresh;
	[SerializeField]
	private UIButtonAOE myJoinAppButton;
	/// <summary>
	/// The user's own pending join application, or null. It is refreshed in OnShowing and cleared
	/// on unspawn, and it gates the application button.
	/// </summary>
	private Sisters.AllianceJoinAppWithAllianceInfo myJoinApp;

	private ComponentMap Map
	{
		get
		{
			if (_map == null)
			{
				Type[] components = { typeof(UIPopupList), typeof(UILabel), typeof(UIInputAOE) };
				_map = new ComponentMap(transform, components);
			}
			
			return _map;
		}
	}
	
	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot; }
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		CheckApplyState();
		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.CategoryEnum.Alliance);
	}

	protected override void Awake()
	{
		base.Awake();
		// Subscribed once in Awake, so pooled reuse of this screen does not add the handler again.
		this.pullToRefresh.onPull						+= OnPullToRefresh;
	}

	public override void OnSpawn()
	{
		// Each spawn starts with an empty search box.
		Map.GetItem<UIInputAOE>("BGSearchBox").value	= string.Empty;
	}

	public override void OnUnspawn()
	{
		myJoinApp = null;
		base.OnUnspawn();
	}

	private bool OnPullToRefresh(UIPullToRefresh.Direction dir)
	{
		// A further page loads only on a forward pull, when the service is not on its last page
		// and the list is below the service's maximum count.
		bool result = dir == UIPullToRefresh.Direction.Forward 
					   && !Model.Instance.D.AllianceService.IsAllianceScoutSearchBottomPage
					   && listCtrl.Len < Model.Instance.D.AllianceService.MaxScoutSearchCount;
		
		if (result)
		{
			(listCtrl as AllianceScoutBoardContent).LoadNextNewItemsAndAppendToList(this.pullToRefresh.OnWillRefreshList);
			return true;
		}
		// Returns whether a page load was started.
		return false;
	}

	/**
	 * [Sisters07-07719] 
	 * OnFilterClick action to show avariable sorting contents
	 */
	public void OnFilterClick()
	{
		var content = listCtrl as AllianceScoutBoardContent;
		// The dialog uses the cached columns from the content, and its result goes back to the
		// content to decide whether a refetch is needed.
		SortDialog.Show(res => content.OnSortContentDecide(res), content.CreateSortDialogContents());
	}

	/**
	 * [Sisters07-07719] 同盟偵察リスト 
	 * 検索ワードで同盟偵察リストを表示
	 */
	public void OnInputSearchSubmit()
    {
		var context = listCtrl as AllianceScoutBoardContent;
		// Searching replaces the list with the first page for the typed word, and later pages keep
		// using that word.
		context.FilterByWord(Map.GetItem<UIInputAOE>("BGSearchBox").value);
    }

	private void CheckApplyState()
	{
		this.myJoinApp				= Model.Instance.D.AllianceService.GetAllianceApplicationFromMe();
		// The application button is visible only while the user has an application pending.
		this.myJoinAppButton.gameObject.SetActive(this.myJoinApp != null);
	}

	public void OnMyJoinAllianceApplicationClick()
	{
		if (this.myJoinApp == null) return;

		OtherAllianceProfile.Show(this.myJoinApp.TargetAlliance);
	}
}

/**
 * [Sisters07-07719] 同盟偵察リスト処理
 */
public class AllianceScoutBoardContent : AllianceContentProvide
{
	/// <summary>
	/// Same completion counting as the revenge preload: required rises per request and done per
	/// callback. isDone then compares the two counters.
	/// </summary>
	public class PreloadCommand : ILoadingIndicatorCommand
	{
		private int required;
		private int done;
		
		public bool isDone { get { return done == required; } }

		public IList<Sisters.AllianceScoutBoardWithAllianceInfo> boardInfo;
		
		public void Process()
		{
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-hero"))
			{
				required++;
				ResourceManager.AddLoadRequest<Texture2D> ("ui-background.unity3d|bg-window-hero", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}

			required++;
			// Fetches the first page by alliance name with an empty string, the same call
			// FilterByWord makes with typed text.
			Model.Instance.D.AllianceService.GetLatestAllianceScoutByAllianceName("", allianceList => 
			{
				boardInfo	= allianceList;
				LoadComplete(null, null);
			});
		}
		
		private void LoadComplete(Type type, string name)
		{
			done++;
		}
	}

	/// <summary>
	/// Every assignment shown points these two fields at a single list object, so an append through
	/// usedAllianceInfos shows through both.
	/// </summary>
	private List<AllianceScoutBoardWithAllianceInfo> allianceInfos;
	private List<AllianceScoutBoardWithAllianceInfo> usedAllianceInfos;
	/// <summary>
	/// Remembered so that paging requests continue the current search rather than starting a fresh
	/// one.
	/// </summary>
	private string filterString = string.Empty;
	/// <summary>
	/// Built once by CreateSortDialogContents and reused on later openings of the filter dialog.
	/// </summary>
	private MultipleSelectedColumn[] allianceSortSetting;
	/// <summary>
	/// The current filter values, where null means the "all" option was chosen. They are compared
	/// with each dialog result to detect changes.
	/// </summary>
	public AlliancePlayStyle? playStyle;
	public AlliancePlayMotivation? playStance;
	public bool? autoApproval;

	public AllianceScoutBoardContent(Transform root, UIJITContent listView)
		: base(root, listView)
	{ }

	/**
	 * [Sisters07-7458] 
	 * Getter all alliance count
	 */
	public override int Len
	{
		get	{ return usedAllianceInfos.Count; }
	}

	protected override string ListEmptyKey
	{
		get	{ return "ALLIANCE_ERROR_BLANK_SERACH_ALLIANCE_BOARD_DES"; }
	}

	public override string Name
	{
		get	{ return "ALLIANCE_SEARCH_ALLIANCE_MAIN_TITLE"; }
	}

	public override string CellPrefabPath
	{
		get	{ return "Prefabs/Alliance/AllianceScoutBoardCell"; }
	}


	/**
	 * [Sisters07-7458] 同盟偵察リストのセットアップ
	 * 
	 * @param infos
	 */
	public void SetupAlliancesInfo(IList<AllianceScoutBoardWithAllianceInfo> infos)
	{
		// Expects the service to return a List instance, because the same object must back both
		// fields and accept AddRange.
		allianceInfos = infos as List<AllianceScoutBoardWithAllianceInfo>;
		usedAllianceInfos = allianceInfos;
	}

	/**
	 * [Sisters07-07719] Filter board 
	 * 指定した同盟情報のリストを検索
	 */
	public void FilterByWord(string filterWord)
	{
		this.filterString = filterWord;
		UISceneManager.StartIndicator();
		Model.Instance.D.AllianceService.GetLatestAllianceScoutByAllianceName(filterString, (res) => 
		{
			UISceneManager.StopIndicator();
			// Copies the result into a new list, so later appends do not change the list the
			// service returned.
			allianceInfos = usedAllianceInfos = new List<AllianceScoutBoardWithAllianceInfo>(res);
			SetupListView();
		});
	}

	/**
     * [Sisters07-08004] 同盟偵察リスト 
     * LoadNextNewItemsAndAppendToList
     * Boardに使っているリストの新規データを読み込み
     */
	public void LoadNextNewItemsAndAppendToList(Action callback)
	{
		UISceneManager.StartIndicator();
		
		// The next page uses the remembered search word, so it continues whatever FilterByWord
		// last requested.
		Model.Instance.D.AllianceService.GetNextAllianceScoutByAllianceName(filterString, (list) =>
		{
			UISceneManager.StopIndicator();
			// The pull control is notified before the list is repopulated, whether or not rows
			// arrived.
			callback();
			if (list.Count == 0)
			{
				// With nothing new, the list is repopulated from the current last row so its
				// scroll position is kept.
				ListView.Populate(Len - 1, 1f, 0);
				return;
			}
			// The last index is taken before appending. For example, with 20 rows and 10 new ones,
			// len is 19, and population starts there with 30 rows.
			var len = Len - 1;
			AppendList(list);
			ListView.Populate(len, 1f, 0);
		});
	}

	/**
	 * [Sisters07-07719] Generate sorting condition
	 * 連合の偵察レベルでの条件を作成
	 */
	public MultipleSelectedColumn[] CreateSortDialogContents()
	{
		// The three columns are created once, so the dialog reuses the same objects across
		// openings.
		if(allianceSortSetting == null)
		{
			allianceSortSetting = new MultipleSelectedColumn[]
			{
				new SortColumn("ALLIANCE_SEARCH_ALLIANCE_TAB_PLAY_STYLE",
			               	new List<SortDialog.SortCellParam> 
				{
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_ALL"),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_HIGH", SortDialog.IconType.StanceActive),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_MIDDLE", SortDialog.IconType.StanceModestly),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_LOW", SortDialog.IconType.StanceCarefree)},
			               			true, 0),

				new SingleSelectedColumn("ALLIANCE_SEARCH_ALLIANCE_TAB_PLAY_MOTIVATION",
			               		new List<SortDialog.SortCellParam> 
				{
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_ALL"),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER", SortDialog.IconType.MotivationChampionShip),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD", SortDialog.IconType.MotivationProfit),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_FRIENDLY", SortDialog.IconType.MotivationFriendShip),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY", SortDialog.IconType.MotivationChillin)},
						true, 0),

				new SingleSelectedColumn("ALLIANCE_SEARCH_ALLIANCE_TAB_AUTO_ADMISSION",
			               		new List<SortDialog.SortCellParam> 
				{
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_ALL"),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_ON", SortDialog.IconType.AutoAppRovalOn),
							SortDialog.CreateParam("SORT_ALLIANCE_SEARCH_ALLIANCE_AUTO_ADMISSION_OFF", SortDialog.IconType.AutoAppRovalOff)},
			               	true, 0)
			};
		}

		return allianceSortSetting;
	}

	/**
	 * [Sisters07-07719] Sorting commit
	 * 条件をもとに再度データを取得
	 */
	public void OnSortContentDecide(SortDialog.SelectedResult result)
	{
		AlliancePlayStyle? playStyle = null;
		AlliancePlayMotivation? playStance = null;
		bool? autoApproval = null;
		bool isChanged = false;

		// Index 0 is the "all" option and maps to null. Any other index is cast directly to the
		// enum, so index 2 becomes the AlliancePlayStyle value 2.
		playStyle = result.Column1Indexes[0] == 0 ? (AlliancePlayStyle?)null : (AlliancePlayStyle)result.Column1Indexes[0];
		if (playStyle != this.playStyle)
		{
			this.playStyle = playStyle;
			isChanged = true;
		}

		playStance = result.Column2Indexes[0] == 0 ? (AlliancePlayMotivation?)null : (AlliancePlayMotivation)result.Column2Indexes[0];
		if (playStance != this.playStance)
		{
			this.playStance = playStance;
			isChanged = true;
		}
		
		// Index 1 maps to auto-join on and index 2 to off, matching the order of the column
		// options above.
		autoApproval = result.Column3Indexes[0] == 0 ? (bool?)null : result.Column3Indexes[0] == 1;
		if (autoApproval != this.autoApproval)
		{
			this.autoApproval = autoApproval;
			isChanged = true;
		}
		
		// A refetch happens only if at least one of the three filters changed.
		if (isChanged)
		{
			UISceneManager.StartIndicator();
			// This request passes the three filters but not the search word, and its result
			// replaces both list fields.
			Model.Instance.D.AllianceService.GetLatestAllianceScoutBoard((list) => 
			{
				UISceneManager.StopIndicator();
				allianceInfos = list as List<AllianceScoutBoardWithAllianceInfo>;
				usedAllianceInfos = allianceInfos;
				SetupListView();
			}, this.playStyle, this.playStance, this.autoApproval);
		}
	}

	public void AppendList(IList<AllianceScoutBoardWithAllianceInfo> infos)
	{
		// The shared list grows, so Len grows with it and newly appended rows can be shown.
		this.usedAllianceInfos.AddRange(infos);
	}

	protected override void CellAt(int index, GameObject cell)
	{
		var scoutInfo = usedAllianceInfos[index];
		var ctrl = cell.GetComponent<AllianceScoutBoardCellCtrl>();
		ctrl.SetupScoutBoardCell(scoutInfo);
		// Paired with the unsubscribe in Retire, so a reused cell carries one handler at a time.
		ctrl.OnAllianceSelected += OnAllianceSelected;
	}

	public override void Retire(UIWidget cell)
	{
		cell.GetComponent<AllianceScoutBoardCellCtrl>().OnAllianceSelected -= OnAllianceSelected;
		base.Retire(cell);
	}

	private void OnAllianceSelected(long allianceId)
	{
		// Finds the first row with the clicked alliance ID and records it as startIndex. If no row
		// matches, startIndex stays 0.
		this.startIndex = 0;
		for (int i = 0, max = usedAllianceInfos.Count; i < max; i++)
		{
			if (allianceId == usedAllianceInfos[i].Alliance.ID)
			{
				this.startIndex = i;
				return;
			}
		}
	}
	
	public static PreloadCommand GetPrelaodCommand()
	{
		return new PreloadCommand();	
	}
}
