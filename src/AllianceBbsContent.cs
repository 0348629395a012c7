/*
 * Supplies the alliance message board list. A preload command fetches atlases, thumbnails and the
 * latest messages before the screen opens; the content object then holds the message list and
 * fills each list cell. AllianceBbsCtrl pushes new lists in through ResetData, and a cell's reload
 * request goes back to that controller's OnRefresh through reflushCallback. SetupList reads back
 * the emblem atlas that the preload loaded, so the preload has to finish first.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using Daughters;

using UnityEngine;

/// <summary>
/// 同盟掲示板の伝言を管理するクラス.
/// </summary>
public class AllianceBbsContent : AllianceContentProvide {

	/// <summary>
	/// Set by SetupList to the controller's OnRefresh, and invoked when a cell asks for a reload.
	/// </summary>
	public Action reflushCallback;

	/// <summary>
	/// Tracks loads by count: each request raises required before it starts, and each completion
	/// raises done, so isDone holds once the two match.
	/// </summary>
	public class PreloadCommand : ILoadingIndicatorCommand {

		private int required;
		private int done;

        /// <summary>
        /// 取得する伝言を格納.
        /// </summary>
        public IList<AllianceBbs> bbsLists;

        public bool isDone { get { return done == required; } }
		public void Process () {
			// A resource is requested and counted only when ReserveIfContains returns false.
			if (!ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-EmblemAtlas")) {
				required++;
				ResourceManager.AddLoadRequest<GameObject> ("Prefabs/Atlas/ui-EmblemAtlas", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
					(type, name) => this.LoadComplete(type, name)
				);
			}

			//リソース取得
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-hero")) {
				required++;
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
					(type, name) => this.LoadComplete(type, name)
				);
			}

			required++;
			LoadThumbnailHelper.Load (() => Complete(), false);

			required++;
			// The message fetch counts as one load and keeps its list in bbsLists for the caller;
			// on failure it hands off to AllianceProfileCtrl.OnNotInAlliance.
			Model.Instance.D.AllianceService.GetLatestBbsMessageList (
				(IList<AllianceBbs> bbsList) => {
					this.bbsLists = bbsList;
					LoadComplete(null, null);
				},
				() => {
					AllianceProfileCtrl.OnNotInAlliance ();
				}
			);
		}

	    private void LoadComplete (Type type, string name)
		{
		    Complete();
		}
		
		private void Complete () {
			done++;
		}
	}

	private List<AllianceBbs> infos;
	private UIAtlas heroAtlas;
	private UIAtlas allianceAtlas;
	private BasicAllianceListUI ctrl;

	/// <summary>
	/// 初期化.
	/// </summary>
	public AllianceBbsContent (Transform root, UIJITContent listView, BasicAllianceListUI ui) : base (root, listView) {
		this.ctrl = ui;
	}

	public override int Len {
		get {
			// Reads infos.Count, so Empty, SetupList or ResetData must have set infos first.
			return this.infos.Count;
		}
	}

	protected override string ListEmptyKey {
		get {
			return "ALLIANCE_ERROR_BLANK_ALLIANCE_BOARD_DES";
		}
	}

	public override string Name {
		get {
			return "ALLIANCE_BOARD_MAIN_TITLE";
		}
	}

	public override string CellPrefabPath {
		get {
			return "Prefabs/Alliance/AllianceBbsCell";
		}
	}

    /// <summary>
    /// 伝言を空にする.
    /// </summary>
	public void Empty() {
		this.infos = new List<AllianceBbs>();
	}

    /// <summary>
    /// 渡し伝言情報を更新します.
    /// </summary>
    /// <param name="bbsInfos">Bbs infos.</param>
	public void SetupList(IList<AllianceBbs> bbsInfos) {
		// The as cast keeps the caller's list instance rather than copying it, so callers are
		// expected to pass a List<AllianceBbs>.
		this.infos = bbsInfos as List<AllianceBbs>;
		GetHeroAltas ();

		// The controller given to the constructor must be an AllianceBbsCtrl for this cast to
		// yield a handler.
		this.reflushCallback = (this.ctrl as AllianceBbsCtrl).OnRefresh;
	}

    /// <summary>
    /// 画面に再取得した伝言を再描画する.
    /// </summary>
    /// <param name="bbsInfos">Bbs infos.</param>
    /// <param name="isAdd">もっと読み込む用IsAdd.</param>
    public void ResetData(IList<AllianceBbs> bbsInfos, bool isAdd = false) {
        // Appends a page and repopulates from the old end. With 20 messages and 10 appended,
        // Populate gets 20; if nothing was appended it gets 19, the index of the last existing
        // row.
        if (isAdd == true) {
            int wkTotalCount = this.infos.Count;
            this.infos.AddRange(bbsInfos);
            wkTotalCount = (this.infos.Count > wkTotalCount) ? wkTotalCount : wkTotalCount - 1;
            ListView.Populate(wkTotalCount, 0f, 0f);
        }
        else {

		    this.infos = bbsInfos as List<AllianceBbs>;
		    SetupListView();
        }
	}

	private bool IsLeader {
		get {
			return (Model.Instance.D.AllianceService.MyAlliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID);
		}
	}

	private void GetHeroAltas () {
		var emblemAtlasObj = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-EmblemAtlas", CategoryEnum.Alliance);
		this.allianceAtlas = emblemAtlasObj.GetComponent<UIAtlas> ();
	}

	private void HandlerResInfo(IList<AllianceBbs> info) {
		if (this.reflushCallback != null) {
			this.reflushCallback ();
		}
	}

	protected override void CellAt (int index, GameObject cell) {

		AllianceBbs bbs = this.infos[index];
		var ctrl = cell.GetComponent<AllianceBbsCellCtrl> ();
		// The hero atlas is looked up per cell from the sender's icon graphic; the field keeps
		// only the most recent one.
		this.heroAtlas = LoadThumbnailHelper.Get(bbs.Sender.IconGraphic, CategoryEnum.Alliance);
		ctrl.SetupBbsCell (bbs, this.heroAtlas, this.allianceAtlas, this.IsLeader);
		// A cell's reload request ignores the list it carries and triggers a full refresh through
		// reflushCallback.
		ctrl.ReloadBbsList = HandlerResInfo;
	}

    /// <summary>
    /// ロードインジケータ用コマンド取得.
    /// </summary>
    /// <returns>The prelaod command.</returns>
    public static AllianceBbsContent.PreloadCommand GetPrelaodCommand()
    {
        return new PreloadCommand();
    }
}
