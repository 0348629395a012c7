/*
 * Supplies the arena leaderboard to the shared ranking screen. A static PreloadCommand loads the
 * background texture, the first ranking page (or the player's own area for grand masters) and
 * thumbnail data before the screen opens, and GetRankingDataList later converts what it stored.
 * Setup finds the player's row and opens the list there, unless the whole list fits in the visible
 * panel. Later page requests go through UpdateRankingList, which clamps offsets below 1 and passes
 * the converted results to the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sisters;

public class ArenaRankingList : RankingListBase
{
    /// <summary>
    /// Counts queued asynchronous loads in required and finished callbacks in done; isDone is true
    /// once the two match. One instance is shared through a static field.
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required = 0;
        private int done = 0;

        public IList<ArenaRanking> RankingList { get; private set; }
        public bool isDone { get { return required == done; } }

        public void Process()
        {
            // When ReserveIfContains returns true, no load is queued and required is not raised,
            // so nothing is waited for.
            if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-arena"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-arena",
                    Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) => { ++done; });
            }

            var ibs = Model.Instance.D.ArenaBattleService;
            // Raised before the request is sent, so done can never reach required before the
            // response is counted.
            required++;
            // Grand masters get the ranking around their own position; everyone else gets the page
            // starting at offset 1.
            if (ibs.ArenaInfo.IsGrandMaster)
            {
                ibs.GetArenaMyRanking(OnGetRankingResponse);
            }
            else
            {
                ibs.GetArenaRanking(1, OnGetRankingResponse);
            }

            required++;
            LoadThumbnailHelper.Load(() => { ++done; });
        }

        private void OnGetRankingResponse(IList<ArenaRanking> rankingList)
        {
            RankingList = rankingList;
            ++done;
        }
    }

    /// <summary>
    /// -1 means the value has not been measured yet; the first SetupListView computes it and later
    /// calls reuse it.
    /// </summary>
    private int indexOverrideThreshold = -1;

    public override string Name { get { return "ARENA_RANKING_TITLE"; } }
    public override string TopButtonKey { get { return "ARENA_RANKING_BTN_TOP"; } }
    public override string BackgroundBundleName { get { return "ui-background.unity3d|bg-window-arena"; } }
    protected override string ListEmptyKey { get { return "ARENA_RANKING_DIAROG_BLANK"; } }
    protected override string PointLabelKey { get { return "BATTLE_SYNC_RANKING_TOTAL_POINT"; } }
    protected override string CellPrefabPath { get { return "Prefabs/Ranking/Cell/ArenaRankingCell"; } }
    protected override int RankScrollNum { get { return Model.Instance.D.Constant.ARENA_RANKING_SCROLL_NUMBER; } }
    private static PreloadCommand preloadCommand = new PreloadCommand();

    protected override void OnCellClick(RankingData rankData)
    {
        Profile.Show( (int)rankData.ID, false, Profile.Mode.NORMAL,
                     (Sisters.OtherPerson updatePerson) =>
                     {
                         this.LastSelectedID = rankData.ID;
                     }
                    );
    }

    public override string GetTabTitleKey(int index)
    {
        return string.Empty;
    }

    public static PreloadCommand GetPrelaodCommand()
    {
        return preloadCommand;
    }

    public override void Setup(UIJITContent listView, Transform emptyRootTransform, UILabel informationValueLabel)
    {
        base.Setup(listView, emptyRootTransform, informationValueLabel);
        MyID = Model.Instance.D.PlayerService.ID;
        SetupListView();
    }

    public override void SetupListView()
    {
        ListView.proto = this;

        int selectedIndex = 0;
        // Looks for the player's own row; if the player is not in the list, the list opens at
        // index 0.
        for (int i = 0; i < RankingList.Count; i++)
        {
            if (MyID == RankingList[i].ID)
            {
                selectedIndex = i;
                break;
            }
        }

        if (indexOverrideThreshold == -1)
        {
            var uiPanel = NGUITools.FindInParents<UIPanelMod>(ListView.gameObject);
            // Number of rows that fit in the panel, e.g. a panel height of 600 and a row size of
            // 100 gives 6. Without a panel the scroll constant is used.
            indexOverrideThreshold = uiPanel != null ? Mathf.FloorToInt(uiPanel.height / ListView.BasicSize) : RankScrollNum;
        }
        // A list no longer than one screen opens at the top, because every row, including the
        // player's, is already visible.
        if (RankingList.Count <= indexOverrideThreshold)
        {
            selectedIndex = 0;
        }

        // An empty list is not populated.
        if (RankingList.Count > 0)
        {
            ListView.Populate(selectedIndex);
        }
    }

    protected override void UpdateRankingList(RankRequestType reqType, int offset = 1, bool isAdd = false, Action callback = null)
    {
        int overNum = 0;
        // An offset below 1 asks for rows above rank 1, e.g. offset -4 gives overNum 5. The
        // request is then sent from offset 1 and overNum goes to the base callback. If overNum
        // reaches RankScrollNum nothing is fetched and only the callback runs.
        if (offset < 1)
        {
            overNum = 1 - offset;

            if (overNum >= RankScrollNum)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            offset = 1;
        }

        var ibs = Model.Instance.D.ArenaBattleService;
        var cb = new Action<IList<ArenaRanking>>((arenaRankingList) =>
        {
            // The indicator is stopped only after the base class has taken in the new rows.
            UpdateRankingListCallback(ConvRankingData(arenaRankingList), reqType, overNum, isAdd, callback);
            UISceneManager.StopIndicator();
        });

        UISceneManager.StartIndicator(true);
        // Only a MyRank request from a grand master uses the own-ranking call. Every other request
        // loads by offset, including MyRank from a player who is not a grand master.
        if (ibs.ArenaInfo.IsGrandMaster && reqType == RankRequestType.MyRank)
        {
            ibs.GetArenaMyRanking(cb);
        }
        else
        {
            ibs.GetArenaRanking(offset, cb);
        }
    }

    protected override IList<RankingData> GetRankingDataList()
    {
        // Reads the list that the preload stored; if that list is null, the conversion gives an
        // empty list.
        return ConvRankingData(preloadCommand.RankingList);
    }

    private IList<RankingData> ConvRankingData(IList<ArenaRanking> rankingList)
    {
        var rankingData = new List<RankingData>();
        // Null or empty input gives an empty list, not null.
        if (rankingList == null || rankingList.Count == 0)
        {
            return rankingData;
        }

        foreach (var ranking in rankingList)
        {
            rankingData.Add(new PersonRankingData(ranking));
        }
        return rankingData;
    }
}
