/*
 * Supplies the alliance ranking list view with its rows and pages in more ranking data as the user
 * scrolls past either end. PreloadCommand and RankRequsetCommand run through the loading
 * indicator, counting requests against replies, to fetch the top page, the player's own page and
 * the background texture. Setup or the tab requests then replace rankingList. CellAt spawns a cell
 * for each real index, while the edge indices -1 and Len ask the alliance service for the previous
 * or next page, and AddRankDataInfo merges that page around the row it was anchored on.
 * loadLastIndex keeps the same edge from requesting twice.
 */
using UnityEngine;
using Sisters;
using Daughters;
using System;
using System.Collections.Generic;

public class AllianceRankingContent : AllianceContentProvide
{
	public enum RankRequestType {
		reflush,
		myrank
	}

	public class RankRequsetCommand : ILoadingIndicatorCommand
	{
		int required;
		int done;
		RankRequestType stype;

		public IList<OtherAlliance> allianceList;
		public int totalCount;
		public int index;

		public RankRequsetCommand(RankRequestType rtype) {
			stype = rtype;
		}

		public bool isDone {
			get{ return done == required;}
		}
			
		public void Process() {
			required++;
			if (stype == RankRequestType.myrank) {
				Model.Instance.D.AllianceService.GetMyAllianceRankingPage((list, tcount, myAllianceOffset) => {
					this.allianceList = list;
					this.totalCount = tcount;
					this.index = myAllianceOffset;
					LoadComplete(null, null);
				});
			} else {
				Model.Instance.D.AllianceService.GetTopAllianceRankingPage((list, tcount, index) => {
					this.allianceList = list;
					this.totalCount = tcount;
					this.index = index;
					LoadComplete(null, null);
				});
			}
		}

		private void LoadComplete(Type type, string name) {
			done++;
		}
	}

	public class PreloadCommand : ILoadingIndicatorCommand {

		int required;
		int done;

		public IList<OtherAlliance> allianceList;
		public int totalCount;
		public int index;
		public bool hasRank;

		public PreloadCommand() {
		}
		public bool isDone {
			get{ return done == required;}
		}

		public void Process() {
			// The background is requested only if it is not already held, so required ends at 2 or
			// 3 and isDone waits for exactly the requests started.
			if (ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-hero") == false) {
				required++;
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero",
					 PriorityEnum.Asynchronous, 
					 LifeTimeEnum.OnLevelChange,
					 LoadComplete);
			}
			required++;
			Model.Instance.D.AllianceService.GetTopAllianceRankingPage((list, total, idx) => {
				this.allianceList = list;
				this.totalCount = total;
				this.index = idx;
				LoadComplete(null, null);
			});
			required++;
			Model.Instance.D.AllianceService.GetMyAllianceRankingPage((list, tcount, myAllianceOffset) => {
				// Only whether the player's page has rows is kept; an empty page means the
				// player's alliance has no rank, which drives the my-rank tab.
				this.hasRank = list.Count > 0;
				LoadComplete(null, null);
			});
		}

		private void LoadComplete(Type type, string name) {
			done++;
		}
	}

	int totalRankingCount;
	private IList<OtherAlliance> rankingList;
	public bool hasRK;
	private int loadLastIndex = -1;
	private long lastSelectedAlliance = -1;

	public static PreloadCommand GetPrelaodCommand() {
		return new PreloadCommand();
	}

	public AllianceRankingContent(Transform root, UIJITContent listView)
		:base(root, listView)
	{
	}

	public void Setup(IList<OtherAlliance> list, int totalCount, int idx, bool hasRank) {
		hasRK = hasRank;
		rankingList = list;
		totalRankingCount = totalCount;
	}

	public override int Len { get { return rankingList.Count; } }

	protected override string ListEmptyKey { get { return "ALLIANCE_RANKING_ERROR_NOT_EXIST_DES"; } }

	public override string Name { get { return "ALLIANCE_RANKING_MAIN_TITLE"; } }

	public override string CellPrefabPath { get { return "Prefabs/Alliance/AllianceRankingCell"; } }

	public void OnTopRequest() {
		RankRequsetCommand cmd = new RankRequsetCommand(RankRequestType.reflush);
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(cmd, () => {
			rankingList = cmd.allianceList;
			startIndex = 0;
			SetupListView();
		}, true); 
	}

	public void OnMyRankRequest(System.Action<bool> callback) {
		RankRequsetCommand cmd = new RankRequsetCommand(RankRequestType.myrank);
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(cmd, () => {
			// An empty page means no rank: the callback gets false, the counters are reset, and
			// the dialog's button closes the screen.
			if (cmd.allianceList.Count <= 0) {
				callback(false);
				totalRankingCount = startIndex = 0;
				UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_RANKING_ERROR_NOT_EXIST_DES"),
					UICommonDialog.ButtonType.Positive, 
					(buttonType)=> {
						UISceneManager.Instance.RemoveScreen(false);
					},
					true, null);
				return;
			} 
			rankingList = cmd.allianceList;
			loadLastIndex = -1;
			this.totalRankingCount = cmd.totalCount;
			// Scrolls so the player's own row comes first; if it is not in the page, or the player
			// has no alliance, the list starts at row 0.
			int myIndex = 0;
			PrivateAlliance myAlliance = Model.Instance.D.AllianceService.MyAlliance;
			for (int i = 0; i < cmd.allianceList.Count; i++) {
				if (myAlliance != null) {
					if (cmd.allianceList[i].ID == myAlliance.ID) {
						myIndex = i;
						break;
					}
				}
			}
			ListView.Populate(myIndex, 0f, 0f);
		}, true);
	}

	public override UIWidget CellAt(int index)
	{
		// Accepted indices run from -1 to Len; with Len 20, index 20 anchors a next-page load on
		// rankingList[19] and index -1 anchors a previous-page load on rankingList[0], and both
		// return no cell.
		if (-1 > index || index > Len) {
			return null;
		}
		if (index == Len) {
			int i = index - 1;
			// A repeated request for the same edge returns without asking the service again until
			// loadLastIndex is reset.
			if (loadLastIndex == i) {
				return null;
			}
			loadLastIndex = i;
			OtherAlliance li = rankingList[i];
			LoadNextNewItemsAndRebuildList(li);
			return null;
		} 
		if (index == -1) {
			int i = index + 1;
			if (loadLastIndex == i || i >= Len) {
				return null;
			}
			loadLastIndex = i;
			OtherAlliance li = rankingList[i];
			LoadPrevNewItemsAndRebuildList(li);
			return null;
		}
		GameObject go = ResourceManager.Spawn(CellPrefabPath, ListTransform, CategoryEnum.Alliance, true);
		CellAt(index, go);
		return go.GetComponent<UIWidget>();
	}

	protected override void CellAt(int index, GameObject cell) {
		OtherAlliance allianceInfo = rankingList[index];
		AllianceRankingCellCtrl ctrl = cell.GetComponent<AllianceRankingCellCtrl>();
		ctrl.SetupRankingCell(allianceInfo);
		// Each setup adds a handler, so Retire must remove it before the cell is reused, or one
		// click would call it several times.
		ctrl.OnAllianceSelected += OnAllianceSelected;
		if (index >= Len) {
			LoadNextNewItemsAndRebuildList(allianceInfo);
		} else if (index < 0) {
			LoadPrevNewItemsAndRebuildList(allianceInfo);
		}
	}

	private void LoadNextNewItemsAndRebuildList(OtherAlliance alliance) {
		if (Model.Instance.D.AllianceService.IsAllianceRankingBottomPage == true) {
			return;
		}
		UIScrollViewMod scrollView = ListView.transform.parent.GetComponent<UIScrollViewMod>();
		// Scrolling stays off until AddRankDataInfo runs on the service's reply; at the bottom
		// page it is never turned off.
		scrollView.enabled = false;
		Model.Instance.D.AllianceService.GetNextAllianceRankingPage((list, totalCount, oldTailIndex) => {
			totalRankingCount = totalCount;
			oldTailIndex = GetIndexInList(list, alliance);
			AddRankDataInfo(true, list, oldTailIndex);
		});
	}

	private void LoadPrevNewItemsAndRebuildList(OtherAlliance alliance) {
		if (Model.Instance.D.AllianceService.IsAllianceRankingTopPage == true) {
			return;
		}
		UIScrollViewMod scrollView = ListView.transform.parent.GetComponent<UIScrollViewMod>();
		scrollView.enabled = false;
		Model.Instance.D.AllianceService.GetPrevAllianceRankingPage((list, totalCount, oldHeadIndex) => {
			totalRankingCount = totalCount;
			oldHeadIndex = GetIndexInList(list, alliance);
			AddRankDataInfo(false, list, oldHeadIndex);
		});
	}

	private void AddRankDataInfo(bool isNext, IList<OtherAlliance> list, int oldIndex) {
		// GetIndexInList gives 0 when the anchor is missing, so an index of 0 adds nothing and
		// only turns scrolling back on.
		if (oldIndex != 0) {
			if (isNext) {
				// Only rows after the anchor are appended; with the anchor at 4 in a page of 10,
				// list[5] to list[9] are added.
				for (int i = oldIndex + 1; i < list.Count; i++) {
					rankingList.Add(list[i]);
				}
			} else {
				// Walking down and inserting each row at the front keeps page order: with the
				// anchor at 3, list[0] to list[2] become rows 0 to 2 and the anchor moves to row
				// 3, which Populate then shows.
				for (int i = oldIndex - 1; i >= 0; i--) {
					rankingList.Insert(0, list[i]);
				}
				loadLastIndex = -1;
				ListView.Populate(oldIndex, 0f, 0f);
			}
		}
		ListView.transform.parent.GetComponent<UIScrollViewMod>().enabled = true;
	}

	private int GetIndexInList(IList<OtherAlliance> list, OtherAlliance findCurrent) {
		for (int i = 0; i < list.Count; i++) {
			if (list[i].ID == findCurrent.ID) {
				return i;
			}
		}
		return 0;
	}
	private void OnAllianceSelected(long allianceId) {
		// The selected alliance's row becomes the start index, or 0 if that alliance is not in the
		// list.
		startIndex = 0;
		for (int i = 0, n = rankingList.Count; i < n; i++) {
			if (allianceId == rankingList[i].ID) {
				startIndex = i;
				break;
			}
		}
	}

	public override void Retire(UIWidget cell)
	{
		cell.GetComponent<AllianceRankingCellCtrl>().OnAllianceSelected -= OnAllianceSelected;
		base.Retire(cell);
	}
}
