/*
 * Supplies the dominance event leaderboard, with three tabs (total, high score, clear time) and a
 * division picker. GetPrelaodCommand builds a new static PreloadCommand from the current dominance
 * service; its Process loads the background and the first total ranking, which GetRankingDataList
 * converts later. Setup records the event status, picks the player's division (or the first tier
 * division when there is no person data) and titles the header. Tab clicks and division changes
 * all lead into UpdateRankingList, which first checks that the event status is unchanged since the
 * screen opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sisters;

public class DominanceRankingList : RankingListBase
{
    /// <summary>
    /// Counts queued loads in required and finished callbacks in done; isDone is true once they
    /// match.
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required = 0;
        private int done = 0;
        private DataModel.IDominance dominance;
        private DataModel.IPersonDominance personDominance;

        public PreloadCommand(DataModel.IDominance dominance, DataModel.IPersonDominance personDominance)
        {
            this.dominance = dominance;
            this.personDominance = personDominance;
        }
        public IList<DominanceRanking> RankingList { get; private set; }
        public bool isDone { get { return required == done; } }

        public void Process()
        {
            if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-dominance"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-dominance",
                    Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) => { ++done; });
            }

            required++;
            // Missing person data and a total rank of 0 are handled the same way: a page of a
            // division is fetched from offset 1. Otherwise the player's own total ranking is
            // fetched.
            var nowRank = (personDominance == null) ? 0 : personDominance.GetRank(DominanceRankingAwardType.total);
            if (nowRank == 0)
            {
                // Without person data, the first tier division is shown.
                var nowDiviId = (personDominance == null) ?
                                dominance.TierDivisions[0].DivisionId : personDominance.DivisionId;
                dominance.GetRanking(nowDiviId, DominanceRankingAwardType.total, 1,
                                (rankingList) =>
                                {
                                    RankingList = rankingList;
                                    ++done;
                                });
            }
            else
            {
                personDominance.GetMyRanking(DominanceRankingAwardType.total, (rankingList) =>
                                             {
                                                 RankingList = rankingList;
                                                 ++done;
                                             });
            }
        }

    }

    private DataModel.IDominance dominance;
    private DataModel.IPersonDominance personDominance;
    /// <summary>
    /// Division currently shown; after a choice in the division dialog it can differ from the
    /// player's own division.
    /// </summary>
    private int nowDiviId;
    /// <summary>
    /// Award type of the active tab; OnShowing uses it to highlight the matching tab again.
    /// </summary>
    private DominanceRankingAwardType nowRankType;
    /// <summary>
    /// Event status captured in Setup and compared on every list update.
    /// </summary>
    private DataModel.DominanceEventStatus screenOpenStatus;
    /// <summary>
    /// Replaced on each GetPrelaodCommand call; GetRankingDataList reads whichever command was
    /// built last.
    /// </summary>
    private static PreloadCommand preloadCommand;

    /// <summary>
    /// Equals the number of TabType members, currently 3.
    /// </summary>
    public override int TabNum { get { return Enum.GetValues(typeof(TabType)).Length; } }
    public override string TopButtonKey { get { return "DOMINANCE_RANK_BOARD_BACK_TOP_BUTTON"; } }
    public override string SubButtonKey { get { return "DOMINANCE_RANK_BOARD_CLASS_CHANGE_BUTTON"; } }
    public override string BackgroundBundleName { get { return "ui-background.unity3d|bg-window-dominance"; } }
    protected override string CellPrefabPath { get { return "Prefabs/Ranking/Cell/PersonDominanceRankingCell"; } }
    protected override int RankScrollNum { get { return Model.Instance.D.Constant.DOMINANCE_RANKING_SCROLL_NUMBER; } }

    /// <summary>
    /// Sets the award type, the point label key and whether points are shown as time; only the Time
    /// tab uses time formatting.
    /// </summary>
    public override void OnClickTabButton(int index)
    {
        switch ((TabType)index)
        {
            case TabType.Total:
                nowRankType = DominanceRankingAwardType.total;
                PointLabelKey = "DOMINANCE_RANK_BOARD_TOTAL_POINT";
                isConvPointTime = false;
                break;
            case TabType.HighScore:
                nowRankType = DominanceRankingAwardType.high_score;
                PointLabelKey = "DOMINANCE_RANK_BOARD_HIGHSCORE";
                isConvPointTime = false;
                break;
            case TabType.Time:
                nowRankType = DominanceRankingAwardType.time;
                PointLabelKey = "DOMINANCE_RANK_BOARD_BEST_TIME";
                isConvPointTime = true;
                break;
        }
        OnCtrlTabValue(index, true, true);
        var reqType = RankRequestType.Reflush;
        // MyRank is used only when the player has a rank of this type and the division shown is
        // their own. For example, a player with a high-score rank who is viewing another division
        // gets Reflush, which loads from the top.
        var nowRank = (personDominance == null) ? 0 : personDominance.GetRank(nowRankType);
        if (nowRank != 0 && personDominance.DivisionId == nowDiviId)
        {
            reqType = RankRequestType.MyRank;
        }
        UpdateRankingList(reqType);
    }

    public override void OnClickSubButton()
    {
        // The header is looked up before the dialog opens so that the callback can relabel it.
        var header = UISceneManager.Instance.Current.GetComponentInChildren<HeaderUITitleCtrl>();
        UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_DIALOG_DES"),
            UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_A"),
            UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_B"),
            UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_CHANGE_C"),
            (clicked) =>
            {
                // The index of the clicked button is used directly as the index into
                // TierDivisions.
                var nowSelectDiviId = dominance.TierDivisions[clicked].DivisionId;
                // Choosing the division already shown does nothing.
                if (nowDiviId == nowSelectDiviId)
                {
                    return;
                }
                nowDiviId = nowSelectDiviId;
                SetHeaderTitle(nowDiviId, header);
                // A division change always goes back to the Total tab, which also reloads the
                // list.
                OnClickTabButton((int)TabType.Total);
            }, true);
    }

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
        switch ((TabType)index)
        {
            case TabType.Total: return "DOMINANCE_RANK_BOARD_TOTAL_RANK_TAB";
            case TabType.HighScore: return "DOMINANCE_RANK_BOARD_HIGHSCORE_RANK_TAB";
            case TabType.Time: return "DOMINANCE_RANK_BOARD_CLEAR_TIME_RANK_TAB";
        }
        return string.Empty;
    }

    /// <summary>
    /// After the base showing logic, highlights the tab that matches nowRankType again.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();

        switch (nowRankType)
        {
            case DominanceRankingAwardType.total:
                OnCtrlTabValue((int)TabType.Total, true, true);
                break;
            case DominanceRankingAwardType.high_score:
                OnCtrlTabValue((int)TabType.HighScore, true, true);
                break;
            case DominanceRankingAwardType.time:
                OnCtrlTabValue((int)TabType.Time, true, true);
                break;
        }
    }

    /// <summary>
    /// Builds a new command from the current service data on each call and stores it in the static
    /// field for GetRankingDataList.
    /// </summary>
    public static PreloadCommand GetPrelaodCommand()
    {
        var dominance = Model.Instance.D.DominanceService.Dominance;
        var personDominance = Model.Instance.D.DominanceService.PersonDominance;
        return preloadCommand = new PreloadCommand(dominance, personDominance);
    }

    public override void Setup(UIJITContent listView, Transform emptyRootTransform, UILabel informationValueLabel)
    {
        base.Setup(listView, emptyRootTransform, informationValueLabel);

        MyID = Model.Instance.D.PlayerService.ID;

        // Starts with the Total tab's label, matching the nowRankType set below.
        PointLabelKey = "DOMINANCE_RANK_BOARD_TOTAL_POINT";

        dominance = Model.Instance.D.DominanceService.Dominance;
        personDominance = Model.Instance.D.DominanceService.PersonDominance;
        screenOpenStatus = dominance.EventStatus;

        // Same division choice as the preload, so the first list and the header refer to the same
        // division.
        nowDiviId = (personDominance == null) ? dominance.TierDivisions[0].DivisionId : personDominance.DivisionId;

        nowRankType = DominanceRankingAwardType.total;
        SetHeaderTitle(nowDiviId);

        SetupListView();
    }

    protected override void UpdateRankingList(RankRequestType reqType, int offset = 1, bool isAdd = false, Action callback = null)
    {
        // If the event has changed status since the screen opened, no request is made; the
        // dialog's button sends the player to the home screen.
        if (dominance.EventStatus != screenOpenStatus)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_WORLD_MAP_DIALOG_DES"),
                UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("DOMINANCE_ERROR_EVENT_END_WORLD_MAP_DIALOG_OK"), (int index) =>
            {
                Utility.MoveTopHome();
            }, true);
            return;
        }

        int overNum = 0;
        // Same clamping as offsets below 1 elsewhere: offset -2 gives overNum 3, and the request
        // is sent from offset 1.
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

        var type = nowRankType;
        // Reflush loads a page of the shown division from offset. Any other request type loads the
        // player's own ranking for the type and does not use the division or the offset.
        if (reqType == RankRequestType.Reflush)
        {
            UISceneManager.StartIndicator(true);
            dominance.GetRanking(nowDiviId, type, offset, (rankingList) =>
            {
                UpdateRankingListCallback(ConvRankingData(rankingList), reqType, overNum, isAdd, callback);
                UISceneManager.StopIndicator();
            });
        }
        else
        {
            UISceneManager.StartIndicator(true);
            personDominance.GetMyRanking(type, (rankingList) =>
            {
                UpdateRankingListCallback(ConvRankingData(rankingList), reqType, overNum, isAdd, callback);
                UISceneManager.StopIndicator();
            });
        }
    }

    protected override IList<RankingData> GetRankingDataList()
    {
        return ConvRankingData(preloadCommand.RankingList);
    }

    private IList<RankingData> ConvRankingData(IList<DominanceRanking> rankingList)
    {
        var rankingData = new List<RankingData>();
        // Each entry becomes a PersonRankingData, so cells can reach the player record.
        foreach (var ranking in rankingList)
        {
            rankingData.Add(new PersonRankingData(ranking));
        }
        return rankingData;
    }

    /// <summary>
    /// Finds the division by id and builds Name from a localized format string plus the localized
    /// division name. The header is relabelled only when one is passed in, and an unknown id leaves
    /// Name unchanged.
    /// </summary>
    private void SetHeaderTitle(int divisionId, HeaderUITitleCtrl header = null)
    {
        var tierdivisions = dominance.TierDivisions;
        foreach (var division in tierdivisions)
        {
            if (divisionId == division.DivisionId)
            {
                Name = string.Format(DMUtility.GetDicMappedString("DOMINANCE_RANK_BOARD_CLASS_TITLE"),
                            DMUtility.GetDicMappedString(division.Name));
                if (header != null)
                {
                    header.ChangeLabel(Name, false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Member order sets the tab indices 0, 1 and 2 that OnClickTabButton, GetTabTitleKey and
    /// OnShowing use.
    /// </summary>
    private enum TabType
    {
        Total, HighScore, Time
    }
}
