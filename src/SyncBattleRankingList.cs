/*
 * Arena ranking screen built on RankingListBase; its overrides supply the text keys, the cell
 * prefab, the page size and the ranking rows. A shared static PreloadCommand loads the background
 * texture and the first ranking page before the screen opens, and GetRankingDataList converts that
 * preloaded page. Later pages come from UpdateRankingList, which asks the sync battle service for
 * either a ranking slice or the player's own ranking and forwards the converted rows to the base
 * callback. When the arena term has ended, a dialog is shown, and the move home is deferred
 * through a static callback that OnActive runs once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sisters;

public class SyncBattleRankingList : RankingListBase
{
    /// <summary>
    /// Static so the action recorded by the dialog survives until the next OnActive of any
    /// instance; it is cleared after one run.
    /// </summary>
    static Action returnDialogCallback = null;

    // 事前ロードが必要なコマンド
    static PreloadCommand preloadCommand = new PreloadCommand();

    // タブの種類
    enum TabType
    {
        /// <summary>
        /// Order matters: GetTabTitleKey casts the tab index straight to this enum, so index 0 is
        /// Total, 1 is Term and 2 is PreTerm.
        /// </summary>
        Total,       // 総合
        Term,        // 今回
        PreTerm,     // 前回
    }

    // ランキングタイトル
    public override string Name
    {
        get { return "BATTLE_SYNC_RANKING_TITLE"; }
    }

    // ボタンのテキスト
    public override string TopButtonKey
    {
        get
        {
            return "BATTLE_SYNC_RANKING_TOP";
        }
    }

    // ポイント名
    protected override string PointLabelKey
    {
        get { return "BATTLE_SYNC_RANKING_TOTAL_POINT"; }
    }

    // セルのプレハブパス
    protected override string CellPrefabPath
    {
        get { return "Prefabs/Ranking/RankingCell"; }
    }

    // 一度に表示する数
    protected override int RankScrollNum
    {
        get { return Model.Instance.D.Constant.ARENA_RANKING_SCROLL_NUMBER; }
    }

    public override void OnClickTabButton(int index)
    {
    }

    public override string GetTabTitleKey(int index)
    {
        switch ((TabType)index)
        {
        case TabType.Total:
            return "BATTLE_SYNC_RANKING_TAB_TOTAL";
        case TabType.Term:
            return "BATTLE_SYNC_RANKING_TAB_WEEKLY";
        case TabType.PreTerm:
            return "BATTLE_SYNC_RANKING_TAB_LAST_WEEK";
        }
        // Any index outside the three tabs yields an empty key.
        return string.Empty;
    }

    public override void OnShowing()
    {
        base.OnShowing();
    }

    public override void OnActive()
    {
        if (returnDialogCallback != null)
        {
            // Runs at most once, because it is cleared right after so that a later activation does
            // not move home again.
            returnDialogCallback();
            returnDialogCallback = null;
        }
    }

    // 事前ロードが必要なコマンドを返す
    public static SyncBattleRankingList.PreloadCommand GetPrelaodCommand()
    {
        // Every caller gets the same instance, so its counters and RankingList are shared across
        // screen openings.
        return preloadCommand;
    }

    // ランキング画面のセットアップ
    public override void Setup(UIJITContent listView)
    {
        base.Setup(listView);
    }

    // ランキング情報を更新する
    protected override void UpdateRankingList(RankRequestType reqType, int offset = 1, bool isAdd = false, Action callback = null)
    {
        int overNum = 0;
        // A zero or negative offset asks for rows above the player's own rank. The value is
        // decremented and its magnitude becomes overNum, e.g. offset -4 becomes -5 and overNum 5.
        // If overNum reaches RankScrollNum, only the callback runs; otherwise the fetch starts at
        // offset 1 and overNum is passed along.
        if (offset < 1)
        {
            // 自身のランキングの為に上を取る
            --offset;

            overNum = Math.Abs(offset);
            if (overNum >= RankScrollNum)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            // マイナスの値を除く
            offset = 1;
        }

        var syncBattleService = Model.Instance.D.SyncBattleService;

        // 期間外だった場合は取得しない
        if (syncBattleService.IsNeedArenaRefresh)
        {
            // Returns without calling callback; the dialog takes over from here.
            ErrorTermFinished();
            return;
        }

        if (reqType == RankRequestType.ALL)
        {
            // ランキングの取得
            UISceneManager.StartIndicator(true);
            // The indicator is stopped only after the rows have been handed to the base callback.
            syncBattleService.GetArenaRanking(offset, rankingList =>
            {
                this.UpdateRankingListCallback(ConvRankingData(rankingList), reqType, overNum, isAdd, callback);
                UISceneManager.StopIndicator();
            });
        }
        else
        {
            // 自身のランキングの取得
            UISceneManager.StartIndicator(true);
            // Any request type other than ALL fetches the player's own ranking, and offset is not
            // used.
            syncBattleService.GetArenaMyRanking(rankingList =>
            {
                this.UpdateRankingListCallback(ConvRankingData(rankingList), reqType, overNum, isAdd, callback);
                UISceneManager.StopIndicator();
            });
        }
    }

    // ランキングデータ配列を取得する
    protected override IList<RankingData> GetRankingDataList()
    {
        // Reads the page stored by the shared preload, so its Process must have finished before
        // this is called.
        return ConvRankingData(preloadCommand.RankingList);
    }

    // サーバーのランキングデータを現在使用しているランキングデータに変換する
    IList<RankingData> ConvRankingData(IList<Sisters.ArenaRanking> rankingList)
    {
        List<RankingData> retList = new List<RankingData>();
        // Expects a non-null list; each server row maps to one RankingData in the same order.
        foreach (var ranking in rankingList)
        {
            retList.Add(new RankingData(ranking));
        }
        return retList;
    }

    // 期間終了通知
    void ErrorTermFinished()
    {
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("BATTLE_SYNC_DIALOG_RANKING_RELOAD_DES"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("BATTLE_SYNC_DIALOG_RANKING_RELOAD_OK"),
            index =>
            {
                // The button only records the move home; it happens when the screen next becomes
                // active and OnActive runs the action.
                returnDialogCallback = () =>
                {
                    Utility.MoveTopHome();
                };
            }
        );
    }


    /// <summary>
    /// 対戦情報ランキング情報の事前ロード。
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>ロードの必要なアセット数。</summary>
        int required;

        /// <summary>ロードの済んだアセット数。</summary>
        int done;

        /// <summary>ランキング取得で エラー区間外のエラーがあったか</summary>
        bool isErrorBattleEventFinished = false;

        public bool IsError
        {
            get { return this.isErrorBattleEventFinished; }
        }

        // ランキング一覧
        public IList<Sisters.ArenaRanking> RankingList { get; private set; }

        public bool isDone
        {
            get { return this.required == this.done; }
        }

        public void Process()
        {
            // 背景テクスチャ
            if (!ResourceManager.ReserveIfContains("ui-background.unity3d" + "|" + "bg-window-dominance"))
            {
                // The texture is counted only when it is not already resident; the load callback
                // balances the count.
                this.required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d" + "|" + "bg-window-dominance", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange,
                    (type, name) => ++done);
            }

            // The ranking request is always counted, so isDone stays false until
            // OnGetRankingResponse runs. The counters are never reset, so on repeat calls to the
            // shared instance both keep growing together.
            required++;
            isErrorBattleEventFinished = false;

            var syncBattleService = Model.Instance.D.SyncBattleService;
            // A grand master gets their own ranking instead of the list from rank 1.
            if (!syncBattleService.SyncInfo.IsGrandMaster)
            {
                // ランキング取得
                syncBattleService.GetArenaRanking(1, OnGetRankingResponse);
            }
            else
            {
                // マスタランクのみのため、MINEの指定
                syncBattleService.GetArenaMyRanking(OnGetRankingResponse);
            }
        }

        private void OnGetRankingResponse(IList<Sisters.ArenaRanking> rankingList)
        {
            RankingList = rankingList;

            // The list is stored before done is raised, so RankingList is already set when isDone
            // turns true.
            done++;
        }

        /// <summary>エラー区間外のエラーダイアログ</summary>
        public void ErrorDialog(Action<int> callback)
        {
            // Shows the out-of-period ranking dialog with a single positive button; callback
            // receives the int the dialog passes back.
            UICommonDialog.Show(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_RANKING_OUT_OF_PERIOD_DES"),
                UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_RANKING_OUT_OF_PERIOD_OK"), callback);
        }
    }
}
