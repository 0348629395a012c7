/*
 * Shows a fame ranking screen with two tabs: the top ranks counted from position 0, and the ranks
 * around the player. Show runs a PreloadCommand that fetches thumbnails, the first page of top
 * ranks, the player's own neighbourhood and the tutorial data, then adds the screen and passes
 * both lists to Setup. The nested HonorRankSource feeds the on-demand list from three caches
 * chosen by isOnTopTab; on the player's tab negative indices reach ranks before the player and
 * non-negative ones reach the player's window and later ranks. Pulling at either end fetches
 * another page, extends a cache, moves an offset and repopulates. A tapped person is remembered so
 * the list can scroll back to them the next time it is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Sisters;
using Daughters;
using HonorRank = DataModel.HonorRank;
using HonorRanksResponse = DataModel.HonorRanksResponse;
using HonorMyRanksResponse = DataModel.HonorMyRanksResponse;

/// <summary>
/// 名声ランキング画面.
/// </summary>
public class HonorRankingUI : UISceneNode
{
	[SerializeField]
	private UITab rankingTab; //トップ画面タブ
	[SerializeField]
	private UITab myRankingTab; //自分の順位周辺ランキング
	[SerializeField]
	private UIPullToRefresh uiPullToRefresh;
	/// <summary>
	/// Set by OnPullToRefresh before each load; the load methods read it to decide which way to
	/// fetch.
	/// </summary>
	private UIPullToRefresh.Direction pullDirection;
	[SerializeField]
	private UIJITContent uiJITContent;
	[SerializeField]
	private UISprite kuForward;//進むボタン
	[SerializeField]
	private UISprite kuBack;//戻るボタン

	/// <summary>
	/// HonorRankSource also reads this flag to choose which cache Len, CellAt and GetIndex use.
	/// </summary>
	private bool isOnTopTab; //表示しているのがトップ画面タブか
	/// <summary>
	/// While true, the tab click handlers repopulate even when their tab is already selected; Setup
	/// and OnDisable set it, and OnShowing clears it after populating.
	/// </summary>
	private bool isSelectedUpdate;
	
	/// <summary>
	/// Both configs turn an icon a full 360 degrees around z, and setIterations(-1) makes the turn
	/// repeat without end.
	/// </summary>
	private GoTweenConfig kuForwardConfig;
	private GoTweenConfig kuBackConfig;
	/// <summary>
	/// Tweens started in Setup; OnUnspawn completes and destroys each one and then clears the list.
	/// </summary>
	private IList<GoTween> animList = new List<GoTween>();

	// キャッシュデータ
	private List<HonorRank> cachedForTopRankList = new List<HonorRank>();
	/// <summary>
	/// Ranks before the player's window, stored nearest first because each fetched page is reversed
	/// before it is appended.
	/// </summary>
	private List<HonorRank> cachedForMyRankListBack = new List<HonorRank>();
	/// <summary>
	/// Starts with the player's window from the preload; each forward page is appended after it.
	/// </summary>
	private List<HonorRank> cachedForMyRankListForward= new List<HonorRank>();
	/// <summary>
	/// DataPosition of the next rank to request going forward, and DataPosition of the earliest
	/// rank already held going back; -1 means unset or, going back, nothing left.
	/// </summary>
	private int offsetForForward = -1;
	private int offsetForBack = -1;

	/// <summary>
	/// Page size for every rank request on this screen.
	/// </summary>
	public static int fetchSizeOneReq = 10;

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot;
		}
	}

	/// <summary>
	/// 表示時に呼ばれる
	/// </summary>
	protected override void OnShowing()
	{
		base.OnShowing();
		rankingTab.Value = rankingTab.Value; //古いアイコンを破棄するために、タブをリフレッシュ
		myRankingTab.Value = myRankingTab.Value; //古いアイコンを破棄するために、タブをリフレッシュ

		// Re-runs the current tab's handler; because isSelectedUpdate is true at this point, the
		// handler repopulates instead of returning early.
		if (isOnTopTab)
		{
			OnRankingClick();
		}
		else
		{
			OnMyRankingClick();
		}
		isSelectedUpdate = false;
	}

	public override void OnUnspawn()
	{
		base.OnUnspawn();
		// Clears the remembered person on the data source so a later showing does not scroll to a
		// stale row.
		var proto = uiJITContent.proto as HonorRankSource;
		if (proto != null)
			proto.Destroy();

		if (!ReferenceEquals(animList, null) && animList.Count > 0)
		{
			for (int i = 0, min = animList.Count; i < min; i++)
			{
				animList[i].complete();
				animList[i].destroy();
			}
			animList.Clear();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		uiPullToRefresh.onPull += OnPullToRefresh;
		// One data source per screen instance, shared by both tabs; only the flag it reads changes
		// when tabs switch.
		uiJITContent.proto = new HonorRankSource(this, uiJITContent);

		kuForwardConfig = new GoTweenConfig().localEulerAngles(new Vector3(0f, 0f, 360f), false).setIterations(-1);
		kuBackConfig = new GoTweenConfig().localEulerAngles(new Vector3(0f, 0f, 360f), false).setIterations(-1);
	}

	/// <summary>
	/// 作成
	/// </summary>
	/// <param name="rankList">偉人（というか）ランキング</param>
	/// <param name="myRankList">名声ランキング</param>
	public void Setup(List<HonorRank> rankList,List<HonorRank> myRankList)
	{
		isOnTopTab = true;
		// The caches are cleared first, so a reused screen never mixes in ranks from an earlier
		// showing.
		cachedForTopRankList.Clear();
		cachedForMyRankListBack.Clear();
		cachedForMyRankListForward.Clear();

		cachedForTopRankList.AddRange(rankList);
		cachedForMyRankListForward.AddRange(myRankList);

		// Offsets change only when the player's list has entries; for DataPositions 40 to 49,
		// forward becomes 50 and back becomes 40.
		if (myRankList.Count > 0)
		{
			offsetForForward = myRankList[myRankList.Count - 1].DataPosition + 1;
			offsetForBack = myRankList[0].DataPosition;
		}

		// Setup adds a new pair of tweens on each call, and OnUnspawn releases all of them.
		animList.Add(Go.to(kuForward.cachedTransform, 0.5f, kuForwardConfig));
		animList.Add(Go.to(kuBack.cachedTransform, 0.5f, kuBackConfig));

		rankingTab.Value = true;
		// Forces the next tab handler, called from OnShowing, to populate the list even though the
		// top tab is already selected.
		isSelectedUpdate = true;

		EasyTutorialUI.ShowRanking(null);

		// During an open PvP dominance, an information dialog is shown on top of the ranking.
		if ( Model.Instance.D.DominanceService.IsOpen && 
		     Model.Instance.D.DominanceService.Dominance.IsPvPDominance )
		{
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("DOMINANCE_CLASS_RANKING_NO_CHANGE_DIALOG_DES"), 
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString("DOMINANCE_CLASS_RANKING_NO_CHANGE_DIALOG_OK"));
		}
	}

	private void OnDisable()
	{
		uiJITContent.Empty();
		// The list is emptied here, so the next showing has to rebuild it.
		isSelectedUpdate = true;
	}

	/// <summary>
	/// 画面名.
	/// </summary>
	/// <value>The name.</value>
	public override string Name
	{
		get
		{
			return "LEAGUE_RANKING_MAIN_TITLE";
		}
	}

	/// <summary>
	/// トップランキング表示と、その状態になる処理.
	/// </summary>
	public void OnRankingClick()
	{
		// Clicking the tab that is already open does nothing unless a refresh is pending.
		if (rankingTab.Value && !isSelectedUpdate)
		{
			return;
		}

		// The tab sound plays only on an actual switch, not on a forced refresh.
		if (!rankingTab.Value)
		{
			SoundManager.Instance.PlaySE("Play_UI_TABCHANGE");
		}
			
		isOnTopTab = true;

		uiJITContent.Empty();

		int targetIndex = 0;
		var proto = uiJITContent.proto as HonorRankSource;
		// After returning from a tapped person, the list centres on that person and the memory is
		// cleared; otherwise it starts at index 0, which is also what GetIndex returns when the
		// person is not found.
		if (proto.LastSelectedPerson > -1)
		{
			targetIndex = proto.GetIndex(proto.LastSelectedPerson);
			proto.Destroy();
		}
		
		if (proto.Len > 0)
		{
			uiJITContent.Populate(targetIndex,uiJITContent.CenterOnStartIndexOffset,0f);
		}

	}

	/// <summary>
	/// 自分の順位周辺表示と、その状態になる処理.
	/// </summary>
	public void OnMyRankingClick()
	{
		if (myRankingTab.Value && !isSelectedUpdate)
		{
			return;
		}

		if (!myRankingTab.Value)
		{
			SoundManager.Instance.PlaySE("Play_UI_TABCHANGE");
		}
		
		isOnTopTab = false;

		uiJITContent.Empty();
		
		var proto = uiJITContent.proto as HonorRankSource;
		// With no remembered person, the list centres on the player's own row at offset 0.25;
		// GetIndex returns a negative index when that row lies in the back cache.
		if (proto.LastSelectedPerson == -1)
		{
			int personId = Model.Instance.D.PlayerService.ID;
			if ( proto.Len > 0 )
			{
				uiJITContent.Populate(proto.GetIndex(personId), 0.25f, 0f);
			}
		}
		else
		{
			if ( proto.Len > 0 )
			{
				uiJITContent.Populate(proto.GetIndex(proto.LastSelectedPerson), uiJITContent.CenterOnStartIndexOffset, 0f);
			}
			proto.Destroy();
		}
	}

	/// <summary>
	/// スクロールでランキングリストの追加読み込み処理.
	/// </summary>
	/// <param name="dir">Dir.</param>
	private bool OnPullToRefresh(UIPullToRefresh.Direction dir)
	{
		pullDirection = dir;
		if (isOnTopTab)
		{
			// The top list starts at rank 0, so a backward pull cannot load anything and reports
			// false.
			if (pullDirection == UIPullToRefresh.Direction.Back)
			{
				return false;
			}
			LoadHonorRankData();
		}
		else
		{
			if (pullDirection == UIPullToRefresh.Direction.Back)
			{
				// An offsetForBack of 0 or -1 means no earlier ranks are left to fetch.
				if (offsetForBack < 1)
				{
					return false;
				}
				LoadHonorRankData();
			}
			else
			{
				LoadHonorRankData();
			}
		}
		// True means a load was started; forward pulls always start one, with no end check.
		return true;
	}

	/// <summary>
	/// データを追加で読み込む
	/// </summary>
	public void LoadHonorRankData()
	{
		if (isOnTopTab)
		{
			LoadHonorDataForTop();
		}
		else
		{
			LoadHonorDataForMy();
		}
	}

	/// <summary>
	/// 偉人ランキング表示中の追加読み込み処理.
	/// </summary>
	private void LoadHonorDataForTop()
	{
		if (pullDirection != UIPullToRefresh.Direction.Forward)
		{
			return;
		}

		UISceneManager.StartIndicator(true);
		// The next page starts at the count already cached, so pages follow one another without
		// overlap.
		Model.Instance.D.TireServices.GetHonorRanks(cachedForTopRankList.Count, fetchSizeOneReq, 
		                                             (HonorRanksResponse resp) =>
		{
			UISceneManager.StopIndicator();
			// Repopulating two rows before the old end keeps the view near where the user pulled;
			// with 10 cached rows it starts at 8.
			int startInxex = System.Math.Max(0, cachedForTopRankList.Count - 2);
				
			if (resp.honor_ranks != null && resp.honor_ranks.Count > 0)
			{
				cachedForTopRankList.AddRange(resp.honor_ranks);
			}

			// 引っ張ってたら離させる
			uiPullToRefresh.OnWillRefreshList();

			if (uiJITContent.proto.Len > 0)
			{
				uiJITContent.Populate(startInxex,0f,0f);
			}
		});
	}

	/// <summary>
	/// 自分の順位周辺ランキング表示中の追加読み込み処理.
	/// </summary>
	private void LoadHonorDataForMy()
	{
		if (pullDirection == UIPullToRefresh.Direction.Back)
		{
			if (offsetForBack > 0)
			{
				int offset = -1;
				int fetchSize = -1;
				// A short final page stops at rank 0: an offsetForBack of 7 fetches 7 ranks from
				// 0, while 40 fetches 10 ranks from 30.
				if (offsetForBack < fetchSizeOneReq)
				{
					offset = 0;
					fetchSize = offsetForBack;
				}
				else
				{
					offset = offsetForBack - fetchSizeOneReq;
					fetchSize = fetchSizeOneReq;
				}
				
				UISceneManager.StartIndicator(true);
				Model.Instance.D.TireServices.GetHonorRanks(offset, fetchSize, 
				                                             (HonorRanksResponse resp) =>
				{
					UISceneManager.StopIndicator();
					// Refers to the farthest back row cached before this page arrives: with 10
					// back rows it is -10, and with none it is -1.
					int startInxex = System.Math.Min(-1,-cachedForMyRankListBack.Count);
						
					if (resp.honor_ranks != null && resp.honor_ranks.Count > 0)
					{
						// The page arrives in ascending order; reversing it keeps the cache
						// ordered nearest first, matching index -1, -2 and onward.
						resp.honor_ranks.Reverse();
						cachedForMyRankListBack.AddRange(resp.honor_ranks);
						// The back offset shrinks by the count received; when it reaches 0 it
						// becomes -1, which makes OnPullToRefresh refuse further backward pulls.
						offsetForBack = offsetForBack - resp.honor_ranks.Count;
						if (offsetForBack == 0)
						{
							offsetForBack = -1; 
						}
					}

					// 引っ張ってたら離させる
					uiPullToRefresh.OnWillRefreshList();

					if (uiJITContent.proto.Len > 0)
					{
						uiJITContent.Populate(startInxex,0f,0f);
					}
				});
			}
		}
		else
		{
			UISceneManager.StartIndicator(true);
			Model.Instance.D.TireServices.GetHonorRanks(offsetForForward, fetchSizeOneReq, 
			                                             (HonorRanksResponse resp) =>
			{
				UISceneManager.StopIndicator();
				int startInxex = System.Math.Max(0, cachedForMyRankListForward.Count - 2);
					
				if (resp.honor_ranks != null && resp.honor_ranks.Count > 0)
				{
					cachedForMyRankListForward.AddRange(resp.honor_ranks);
					// The forward offset moves past the ranks just received, ready for the next
					// page.
					offsetForForward = offsetForForward + resp.honor_ranks.Count;
				}

				// 引っ張ってたら離させる
				uiPullToRefresh.OnWillRefreshList();
					
				if (uiJITContent.proto.Len > 0)
				{
					uiJITContent.Populate(startInxex,0f,0f);
				}
			});
		}
	}


	/// <summary>
	/// 初期表示時のデータを読み込んで表示する.
	/// </summary>
	public static void Show()
	{
		// Fetched data stays on this command, so the screen callback can read it after loading
		// ends.
		var preload = new PreloadCommand();
		// 先読みのためDesturoyされないコマンドを渡して表示する。
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(
			preload,
			() =>
			{
				UISceneManager.Instance.AddScreen(
					"Prefabs/Ranking/HonorRankingUI",
					new TransitionBottom(),
					CategoryEnum.Ranking,
					(GameObject go) =>
					{
						var honor = go.GetComponent<HonorRankingUI>();
						honor.Setup(
							preload.HonorRanksResp.honor_ranks,
							preload.MyHonorRanksResp.honor_ranks);
					},
					false,
					false);
			},
			true);
	}

	/// <summary>
	/// elementで使われる偉人ランキング用を管理するclass.
	/// </summary>
	private class HonorRankSource : JITContentProtocol
	{
		/// <summary>
		/// Used to read the caches and the current tab flag.
		/// </summary>
		private HonorRankingUI parent;
		private UIJITContent listView;

		#region ForProperty

		/// <summary>
		/// Person ID of the last tapped row, or -1 when no row is remembered.
		/// </summary>
		public int LastSelectedPerson { get; private set; }

		#endregion

		public HonorRankSource(HonorRankingUI parent, UIJITContent listView)
		{
			this.parent = parent;
			this.listView = listView;
			LastSelectedPerson = -1;
		}

		public override UIWidget CellAt(int index)
		{
			if (parent.isOnTopTab)
			{
				// Indices outside the top cache, and null entries, produce no cell.
				if (parent == null || index < 0 ||
					 parent.cachedForTopRankList.Count <= index ||
					 parent.cachedForTopRankList[index] == null)
				{
					return null;
				}

				// Cells come from the resource pool and are returned to it in Retire.
				var instance = ResourceManager.Spawn(
					"Prefabs/Ranking/HonorRankingCell",
					listView.transform,
					CategoryEnum.Ranking,
					true);

				var honor = instance.GetComponent<HonorRankingCell>();

				var data = parent.cachedForTopRankList[index];
				UIAtlas thum = LoadThumbnailHelper.Get(
					data.Person.IconGraphic, 
					CategoryEnum.Ranking);
				honor.Setup(data, thum);
				// Every bound cell reports taps back to this source, which records the selection.
				honor.OnPersonSelected = OnPersonSelected;
				return instance.GetComponent<UISprite>();
			}
			else
			{
				if (parent == null)
				{
					return null;
				}
				
				if (index < 0)
				{
					// Negative index i maps to back cache slot -(i + 1), so -1 reads slot 0 and -3
					// reads slot 2.
					if (System.Math.Abs(index + 1) >= parent.cachedForMyRankListBack.Count)
					{
						return null;
					}
				}
				else
				{
					if (index >= parent.cachedForMyRankListForward.Count)
					{
						return null;
					}
				}
				
				var instance = ResourceManager.Spawn(
					"Prefabs/Ranking/HonorRankingCell",
					listView.transform,
					CategoryEnum.Ranking,
					true);

				var honor = instance.GetComponent<HonorRankingCell>();
				HonorRank data = null;
				if (index < 0)
				{
					data = parent.cachedForMyRankListBack[System.Math.Abs(index + 1)];
				}
				else
				{
					data = parent.cachedForMyRankListForward[index];
				}

				UIAtlas thum = LoadThumbnailHelper.Get(
					data.Person.IconGraphic, 
					CategoryEnum.Ranking);
				honor.Setup(data, thum);
				honor.OnPersonSelected = OnPersonSelected;
				return instance.GetComponent<UISprite>();
			}
		}

		public override int Len
		{
			get
			{
				if (parent.isOnTopTab)
				{
					return parent.cachedForTopRankList.Count;
				}
				else
				{
					// On the player's tab both caches together form one list running from the most
					// negative index up to the forward count minus 1.
					return parent.cachedForMyRankListBack.Count + parent.cachedForMyRankListForward.Count;
				}

			}
		}

		public override void Retire(UIWidget cell)
		{
			ResourceManager.Unspawn(cell.gameObject);
		}

		public void Destroy()
		{
			// Only forgets the remembered person; the caches are untouched.
			LastSelectedPerson = -1;
		}

		/// <summary>
		/// 人をタップした時に呼ばれるメソッド.
		/// </summary>
		/// <param name="personId">人のデータ</param>
		public void OnPersonSelected(int personId , Sisters.OtherPerson updatePerson)
		{
			// Only when the tapped person is the player is every cached entry for the player, in
			// all three caches, given the updated person data, so redrawn rows show it.
			LastSelectedPerson = personId;

			if ( Model.Instance.D.PlayerService.ID == personId )
			{
				for (int i = 0; i < parent.cachedForTopRankList.Count; i++)
				{
					if (parent.cachedForTopRankList[i].Person.ID == personId)
					{
						parent.cachedForTopRankList[i].ChangePerson(updatePerson);
					}
				}

				for (int i = 0; i < parent.cachedForMyRankListBack.Count; i++)
				{
					if (parent.cachedForMyRankListBack[i].Person.ID == personId)
					{
						parent.cachedForMyRankListBack[i].ChangePerson(updatePerson);
					}
				}

				for (int i = 0; i < parent.cachedForMyRankListForward.Count; i++)
				{
					if (parent.cachedForMyRankListForward[i].Person.ID == personId)
					{
						parent.cachedForMyRankListForward[i].ChangePerson(updatePerson);
					}
				}
			}
		}

		/// <summary>
		/// タップした人の位置を取得.
		/// </summary>
		/// <returns>The index.</returns>
		public int GetIndex(int personId)
		{
			// Uses the same index scheme as CellAt: back cache slot i gives -(i + 1) and forward
			// slot i gives i, so a match in back slot 2 returns -3; a person not found gives 0.
			if (parent.isOnTopTab)
			{
				var list = parent.cachedForTopRankList;
				for (int i = 0, min = list.Count; i < min; i++)
				{
					if (personId == list[i].Person.ID)
					{
						return i;
					}
				}
			}
			else
			{
				var list = parent.cachedForMyRankListBack;
				for (int i = 0, min = list.Count; i < min; i++)
				{
					if (personId == list[i].Person.ID)
					{
						return -(i+1);
					}
				}

				var list2 = parent.cachedForMyRankListForward;
				for (int i = 0, min = list2.Count; i < min; i++)
				{
					if (personId == list2[i].Person.ID)
					{
						return i;
					}
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// ランキングデータをロードしてからランキング画面を表示する.
	/// </summary>
	private class PreloadCommand : ILoadingIndicatorCommand
	{
		public HonorRanksResponse HonorRanksResp { get; private set; }
		public HonorMyRanksResponse MyHonorRanksResp { get; private set; }
		public UIAtlas HeroThumbAtlas { get; private set; }

		/// <summary>
		/// The two rank requests are counted from the start; Process adds one more for the
		/// thumbnails and one for the tutorial preload, so required ends at 4.
		/// </summary>
		private int done = 0, required = 2;

		/// <summary>
		/// The loading indicator can finish once all four callbacks have each incremented done.
		/// </summary>
		public bool isDone { get { return done == required; } }

		public void Process()
		{
			// The count is raised before the thumbnail load starts, so done can never reach
			// required early.
			required++;

			LoadThumbnailHelper.Load(() => {
				done++;
			}, false, false);
			Model.Instance.D.TireServices.GetHonorRanks(0, fetchSizeOneReq, (resp) => {
				HonorRanksResp = resp;
				done++;
			});

			Model.Instance.D.TireServices.GetHonorMyRanks((resp) => {
				MyHonorRanksResp = resp;
				done++;
			});

			required++;
			EasyTutorialUI.PreloadRanking(() => {
				done++;
			});
		}
	}
}
