/*
 * Shows the player's own soldier types, keeping a type while it has soldiers or soldiers not yet
 * ready, and lets soldiers be dismissed through a count spinner. GetSoldierList filters by the
 * stored category and sort, and CellAt fills cells, grays out all but the chosen soldier and keeps
 * each item in Lists. The sub button switches every kept item between two info views.
 * OnExecuteClick locks the list, opens the dismiss spinner and undoes the lock when the spinner
 * closes. After a dismissal, the list is rebuilt once a type runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DataModel;
using DataModel.TroopsClasses;

public class OwnerSoldierListContent : SoldierListContentBase
{
    public override string Name { get { return "CITY_LIST_POOL_SOLDIER_TITLE"; } }
    public override HomeHorizontalListUI.SortType SortType {get { return HomeHorizontalListUI.SortType.SortFilter; }}
    protected override string ListEmptyKey {get { return "CITY_ERROR_SOLDIER_LIST_BLANK"; }}

    /// <summary>
    /// Made lazily by GetSpinner and reused for later dismissals.
    /// </summary>
    private ISoldierCountSpinner spinner;

    private SoldierListContentBase.SoldierShowType ShowType {
        get;
        set;
    }

    public override void SetupHomeHorizontalListContent(
        UIJITContent listView,
        UILabel informationValueLabel,
        UISmartGrid informationGrid,
        bool showResourceUI)
    {
        base.SetupHomeHorizontalListContent(listView, informationValueLabel, informationGrid, showResourceUI);
        // Every setup starts in the BasicInfo view, whatever view was shown before.
        this.ShowType = SoldierListContentBase.SoldierShowType.BasicInfo;
    }

    public override void OnSortContentDecide (SortDialog.SelectedResult result)
    {
        base.OnSortContentDecide(result);
        SoldierList = GetSoldierList();
        CurrentStartIndex = 0;
        SetupListView();
    }

    public override void OnSubButtonClick()
    {
        var type = ShowType == SoldierListContentBase.SoldierShowType.BasicInfo ? SoldierListContentBase.SoldierShowType.StatueInfo : SoldierListContentBase.SoldierShowType.BasicInfo;
        ShowType = type;
        // Pushes the new view to every item kept by CellAt, so cells already on screen switch at
        // once.
        foreach(var i in Lists.Values) {
            i.CurrType = ShowType;
        }
    }

    public override void OnLockAreaClick()
    {
        (GetSpinner() as SoldierForDismissSpinner).OnClosedClick();
        UISceneManager.Instance.RemoveScreen(false);
    }

    protected override void CellAt (int index, GameObject cell)
    {
        var soldierData = SoldierList[index];
        var item = cell.GetComponent<SoldierListItem>();
        item.Setup(index, soldierData.soldierID, SoldierListContentBase.SoldierListInfoType.OWNER, soldierData.soldierTypeData, ShowType, soldierData.building);
        item.OnExecuteCallback += OnExecuteClick;
        item.OnDetailCallback += OnDetailClick;

        bool selected = false;
        bool grayout = false;
        // While a soldier is chosen, every cell gets Selected(true) and every cell but the chosen
        // soldier's is grayed out. At -1, neither applies.
        if(SelectSoldierId > -1) {
            grayout = (soldierData.soldierID != SelectSoldierId);
            selected = true;
        }
        item.GrayoutImmediate(grayout);
        item.Selected(selected);


        // Kept by index so OnSubButtonClick can reach the items on screen.
        Lists[index] = item;
    }

    public override void SetupListView()
    {
        var city = Model.Instance.D.City;
        foreach(var i in this.SoldierList) {
            if(0 >= city.GetNumberSoldiersNotReady(i.soldierID) &&
                0 >= city.GetSoldierCount(i.soldierID)) {
                // Removes at most one empty type per call. The break is needed because a List that
                // is changed during foreach makes the next step of the loop throw.
                this.SoldierList.Remove(i);
                break;
            }
        }
        base.SetupListView();
    }

    protected override void OnExecuteClick(ISoldier soldier, Action onUpdate, Action onClose, IProduceSoldierBuilding building)
    {
        // Scrolling, the sort button and the sub button are all turned off while the spinner is
        // open. The close callback turns them back on in reverse.
        var scrollView = ListView.transform.parent.GetComponent<UIScrollViewMod>();

        this.SelectedCell(true, soldier.ID);
        scrollView.enabled = false;

        ISoldierCountSpinner spinner = GetSpinner();
        (spinner as SoldierForDismissSpinner).Setup(soldier.ID, () => {
            onUpdate();
            // Runs after each update, so a type whose count drops to 0 is rebuilt out of the list.
            CheckDissmissResult(soldier.ID);
        }, null, () => {
            this.OnShowLockArea(false);
            this.SelectedCell(false, soldier.ID);
            onClose();
            scrollView.enabled = true;
            this.OnCtrlSortAndSubBotton(true, true);
        });

        this.OnCtrlSortAndSubBotton(false, false);
        spinner.Show(() => {
            this.OnShowLockArea(true);
        });
    }

    protected override void OnDetailClick(ISoldier soldier)
    {
        // A linear search for the soldier's row. If it is not found, CurrentStartIndex keeps its
        // old value.
        for(int i = 0, len = this.SoldierList.Count; i < len; i++) {
            if(this.SoldierList[i].soldierID == soldier.ID) {
                this.CurrentStartIndex = i;
                break;
            }
        }

        DetailDialog.ShowSoldier(soldier.ID, SoldierDetailDialogItem.Mode.Dismiss, false);
    }

    protected override List<SoldierData> GetSoldierList()
    {
        var ret = new List<SoldierData>();
        IList<ISoldierTypeData> allSoldierTypeData;
        var city = Model.Instance.D.City;
        // Category 0 means no filter. Any other category maps to group index minus 1, so 3 becomes
        // (SoldierGroupType)2.
        if(Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex == 0) {
            allSoldierTypeData = city.GetAvailableSoldierTypeData(
                GetSortType(Model.Instance.D.PersonData.SoldierListSortIndex, (SortDialog.SortOrder)Model.Instance.D.PersonData.SoldierListSortOrder));
        } else {
            var groupType = (SoldierGroupType)(Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex - 1);
            allSoldierTypeData = city.GetAvailableSoldierTypeData(
                GetSortType(Model.Instance.D.PersonData.SoldierListSortIndex, (SortDialog.SortOrder)Model.Instance.D.PersonData.SoldierListSortOrder), groupType);
        }

        foreach(var t in allSoldierTypeData) {
            // Keeps a type only while it has soldiers or soldiers not yet ready. This is the same
            // test SetupListView uses to prune.
            if(t.SoldierCount <= 0 && 0 >= city.GetNumberSoldiersNotReady(t.SoldierTypeId)) {
                continue;
            }

            ret.Add(new SoldierData() { soldierID = t.SoldierTypeId, soldierType = t.Master.SoldierType, soldierTypeData = t});
        }
        return ret;
    }

    private ISoldierCountSpinner GetSpinner()
    {
        // Replaces a missing spinner or one of another type, so the casts to
        // SoldierForDismissSpinner hold.
        if(spinner == null || !(spinner is SoldierForDismissSpinner)) {
            spinner = new SoldierForDismissSpinner();
        }
        return spinner;
    }

    private void CheckDissmissResult(int soldierID)
    {
        foreach(var t in SoldierList) {
            if(t.soldierID == soldierID &&
               Model.Instance.D.City.GetSoldierCount(soldierID) <= 0) {
                SetupListView();
                break;
            }
        }
    }
    /// <summary>
    /// Returns the first entry whose SoldierTypeId equals sid, or null when none match.
    /// </summary>
    private ISoldierTypeData GetCost(int sid, IList<ISoldierTypeData> allSolider)
    {
        foreach(var i in allSolider) {
            if(i.SoldierTypeId == sid) {
                return i;
            }
        }
        return null;
    }
}
