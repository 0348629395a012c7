/*
 * Feeds bulletin-board activity entries into a reusable list view for the alliance activity log
 * screen. A PreloadCommand loads the emblem atlas, a background texture and thumbnails, and
 * fetches the latest activity list before the screen opens. SetupList then takes that list and
 * picks the emblem atlas from the resource cache. CellAt fills each visible cell through
 * SetupActivityLogCell and gives it a reload hook that ends in the controller's OnRefresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;
using DataModel;

public class AllianceActivityLogContent : AllianceContentProvide
{
	public Action reflushCallback;
	
	List<AllianceBbs> infos;

	UIAtlas heroAtlas;
	UIAtlas allianceAtlas;
	BasicAllianceListUI ctrl;

	public AllianceActivityLogContent(Transform root, UIJITContent listView, BasicAllianceListUI ui)
		: base (root, listView)
	{
		ctrl = ui;
	}

	public override int Len
	{
		get
		{
			return infos.Count;
		}
	}

	protected override string ListEmptyKey
	{
		get
		{
			return "ALLIANCE_ERROR_BLANK_SERACH_ALLIANCE_BOARD_DES";
		}
	}

	public override string Name
	{
		get
		{
			return "ALLIANCE_ACTIVITY_LOG_MAIN_TITLE";
		}
	}

	public override string CellPrefabPath {
		get {
			return "Prefabs/Alliance/AllianceBbsCell";
		}
	}

	public void Empty()
	{
		infos = new List<AllianceBbs>();
	}

	public void SetupList(IList<AllianceBbs> bbsInfos)
	{
		this.infos = bbsInfos as List<AllianceBbs>;
		
		GetHeroAltas();


		// The ui passed to the constructor must be an AllianceActivityLogCtrl, or the cast gives
		// null and this line throws; cells reach its OnRefresh through this callback.
		reflushCallback = (ctrl as AllianceActivityLogCtrl).OnRefresh;
	}

	public void ResetData(IList<AllianceBbs> bbsInfos , bool isAdd = false)
	{
		if (isAdd)
		{
			// スクロールスタートを保存
			var start = this.infos.Count;

			this.infos.AddRange(bbsInfos);
			// Populate starts at the first appended row: with 20 rows and 10 appended, start stays
			// 20; if nothing was appended the count stays 20 and start becomes 19, the last
			// existing row.
			start = this.infos.Count > start ? start : (start - 1);
			this.ListView.Populate(start);

		}
		else
		{
			this.infos = bbsInfos as List<AllianceBbs>;
			SetupListView();

		}
	}

	bool IsLeader
	{
		get
		{
			return Model.Instance.D.AllianceService.MyAlliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID;
		}
	}

	void GetHeroAltas()
	{
		GameObject prefab = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-EmblemAtlas",CategoryEnum.Alliance);
		allianceAtlas = prefab.GetComponent<UIAtlas>();
	}

	void HandlerResInfo(IList<AllianceBbs> info)
	{
		// The list a cell passes back, including null, is ignored, so every reload is a fresh
		// fetch through the controller.
		if (reflushCallback != null)
		{
			reflushCallback.Invoke();
		}
	}

	#region Implement ContentInterface

	protected override void CellAt(int index, GameObject cell)
	{
		var currentInfo = infos[index];


		AllianceBbsCellCtrl itemCell = cell.GetComponent<AllianceBbsCellCtrl>();

		heroAtlas = LoadThumbnailHelper.Get(currentInfo.Sender.IconGraphic,CategoryEnum.Alliance);

		itemCell.SetupActivityLogCell(currentInfo);
		itemCell.ReloadBbsList = HandlerResInfo;
	}

	public static PreloadCommand GetPrelaodCommand()
	{
		return new PreloadCommand();
	}

	public class PreloadCommand : ILoadingIndicatorCommand
	{

		/// <summary>
		/// Process adds one to required for each load it starts and each completion adds one to
		/// done, so isDone means something only after Process has run.
		/// </summary>
		int required = 0;
		int done = 0;
		public IList<AllianceBbs> bbsLists;

		void LoadComplete(Type type, string name) { done++; }

		public bool isDone
		{
			get
			{
				return done == required;
			}
		}
		
		public void Process()
		{
			// 読み込む前にチェックして重複読み込みを回避する
			if (!ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-EmblemAtlas"))
			{
				required++;
				ResourceManager.AddLoadRequest<GameObject>("Prefabs/Atlas/ui-EmblemAtlas", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
			}

			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-hero"))
			{
				required++;
				
				ResourceManager.AddLoadRequest<Texture2D>(
					"ui-background.unity3d|bg-window-hero",
					PriorityEnum.Asynchronous,
					LifeTimeEnum.OnLevelChange,
					LoadComplete
				);
			}


			required++;
			LoadThumbnailHelper.Load(() => { done++; });

			// BBS情報取得
			required++;
			Model.Instance.D.AllianceService.GetLatestActivityList(
				(bbsList) =>
				{
					bbsLists = bbsList;
					LoadComplete(null, null);
				},
				AllianceProfileCtrl.OnNotInAlliance);
		}
	}

	#endregion
}
