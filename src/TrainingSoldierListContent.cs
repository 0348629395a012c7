/*
 * Lists the soldier types that one production building can train and opens a count spinner for the
 * one the player picks. Setup must be given the building before the list is built, because
 * GetSoldierList filters the city's sorted soldier types by the class IDs that building allows.
 * Sorting uses a single status column stored in the training fields of PersonData, and choosing a
 * new sort reloads the rows. While the spinner is open the chosen row stays selected, the other
 * rows are grayed, and scrolling and the sort and switch buttons are disabled until one of the
 * spinner's callbacks turns them back on.
 */
using System;
using System.Collections.Generic;
using Daughters;
using DataModel;
using Sisters;
using UnityEngine;
using DataModel.TroopsClasses;

public class TrainingSoldierListContent : SoldierListContentBase
{
    private ISoldierCountSpinner spinner;

    public override string Name { get { return "CITY_LIST_MILITARY_UNIT_TITLE"; } }

    public override void SetupHomeHorizontalListContent(UIJITContent listView, UILabel informationValueLabel, UISmartGrid informationGrid, bool showResourceUI)
    {
        base.SetupHomeHorizontalListContent(listView, informationValueLabel, informationGrid, showResourceUI);

        // Every new setup starts in basic view, whatever was shown before.
        ShowType = SoldierShowType.BasicInfo;
    }

    public void Setup(IProduceSoldierBuilding proBuilding)
    {
        // The building must be stored before base.Setup, because later list loading reads it.
        this.proBuilding = proBuilding;

        base.Setup();
    }

    /// <summary>
    /// Static and built on first use, so every instance shares one column set, and the saved
    /// training sort index and order are read only at that first build.
    /// </summary>
    private static MultipleSelectedColumn[] sortSetting;

    private DataModel.IProduceSoldierBuilding proBuilding;

    public override MultipleSelectedColumn[] CreateSortDialogContents()
    {
        if (sortSetting == null)
        {
            sortSetting = new MultipleSelectedColumn[]
            {
                new SortColumn(
                    "SORT_TITLE_SOLDIER_STATUS",
                    new List<SortDialog.SortCellParam>()
                    {
                        new SortDialog.SortCellParam("SORT_ID", SortDialog.IconType.None ,false,SortDialog.SortOrder.Desc),

                        SortDialog.CreateParam("SORT_HEALTH", SortDialog.IconType.Hp),
                        SortDialog.CreateParam("SORT_ATTACK", SortDialog.IconType.Attack),

                        SortDialog.CreateParam("SORT_MELEE_RESISTANCE", SortDialog.IconType.MeleeResistance),
                        SortDialog.CreateParam("SORT_RANGED_RESISTANCE", SortDialog.IconType.RangedResistance),

                        SortDialog.CreateParam("SORT_MOBILITY", SortDialog.IconType.Mobility),

                        SortDialog.CreateParam("SORT_ATTACK_RANGE", SortDialog.IconType.AttackRange),
                        SortDialog.CreateParam("SORT_ATTACK_SPEED", SortDialog.IconType.AttackSpeed),
                    }        
                , true, Model.Instance.D.PersonData.TrainingSoldierListSortIndex, (SortDialog.SortOrder)Model.Instance.D.PersonData.TrainingSoldierListSortOrder)
            };
        }

        return sortSetting;
    }

    /// <summary>
    /// Unlike the base version, this one saves no filter, and it reloads the rows and restarts the
    /// view at the first row.
    /// </summary>
    public override void OnSortContentDecide(SortDialog.SelectedResult result)
    {
        // 結果をモデルに反映する
        Model.Instance.D.PersonData.TrainingSoldierListSortIndex = result.Column1Indexes[0];
        Model.Instance.D.PersonData.TrainingSoldierListSortOrder = (int)result.Column1SortOrder;

        this.SoldierList = this.GetSoldierList();
        CurrentStartIndex = 0;
        this.SetupListView();
    }

    public override HomeHorizontalListUI.SortType SortType
    {
        get
        {
            return HomeHorizontalListUI.SortType.Sort;
        }
    }

    UIScrollViewMod cachedScrollView;
    /// <summary>
    /// Found lazily on the parent of the list's transform and cached, and used to freeze scrolling
    /// while the spinner is open.
    /// </summary>
    private UIScrollViewMod scrollView
    {
        get
        {
            if (this.cachedScrollView == null)
            {
                this.cachedScrollView = this.ListTransform.parent.GetComponent<UIScrollViewMod>();
            }
            return this.cachedScrollView;
        }
    }

    private SoldierShowType ShowType { get; set; }

    /// <summary>
    /// Flips between basic and raised-status view and pushes the new mode to every existing cell,
    /// while new cells read ShowType in CellAt.
    /// </summary>
    public override void OnSubButtonClick()
    {
        ShowType =
            ShowType == SoldierShowType.BasicInfo ?
                SoldierShowType.StatueInfo : SoldierShowType.BasicInfo;

        foreach (SoldierListItem item in Lists.Values)
        {
            item.CurrType = ShowType;
        }
    }

    /// <summary>
    /// Closes the open spinner and removes the screen when the dark area is tapped, except before
    /// the tutorial is cleared.
    /// </summary>
    public override void OnLockAreaClick()
    {
        // チュートリアル中はとまどいを回避するためロックエリアを操作無効
        if (!Model.Instance.D.PlayerService.IsTutorialClear)
        {
            return;
        }

        (GetSpinner() as SoldierForTrainSpinner).OnClosedClick();
        UISceneManager.Instance.RemoveScreen(false);
    }

    protected override void CellAt(int index, GameObject cell)
    {
        SoldierData data = this.SoldierList[index];
        SoldierListItem item = cell.GetComponent<SoldierListItem>();
        // SoldierListInfoType.TRANING tells the cell that it shows a training entry.
        item.Setup(index, data.soldierID, SoldierListInfoType.TRANING, data.soldierTypeData, this.ShowType, data.building);
        item.OnExecuteCallback += OnExecuteClick;
        item.OnDetailCallback += OnDetailClick;

        bool selected = false;
        bool grayOut = false;
        // When any soldier is selected, each new cell is marked selected, and every cell except
        // that soldier's is also grayed, so scrolling does not lose the selection state.
        if (SelectSoldierId > -1)
        {
            grayOut = (data.soldierID != SelectSoldierId);
            selected = true;
        }

        item.GrayoutImmediate(grayOut);
        item.Selected(selected);
        // The cell is recorded by index, so a reused cell replaces the entry for its new index.
        Lists[index] = item;
    }

    protected override void OnExecuteClick(ISoldier soldier, Action onUpdate, Action onClose, IProduceSoldierBuilding building)
    {
        // The unit counts as another civilization's special unit when its technology belongs to
        // exactly one civilization and that is not the player's. For example a list of [3] with
        // player civilization 5 shows the dialog, while an empty list or two civilizations opens
        // the spinner directly.
        List<int> belongCivIds = new List<int>(soldier.Technology.BelongsToCivilizations);

        // 固有ユニットはダイアログ表示
        if (belongCivIds.Count == 1 &&
            Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID != belongCivIds[0])
            {
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_LIST_SOLDIER_PRODUCE_UNIQUE_SOLDIER_DES"),
                    UICommonDialog.ButtonStyle.Negative,
                    DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_LIST_SOLDIER_PRODUCE_UNIQUE_SOLDIER_NO"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_LIST_SOLDIER_PRODUCE_UNIQUE_SOLDIER_OK"),
                    (int btnType) => 
                    {
                        // Button 0 cancels, and any other button goes on to the spinner.
                        if (btnType == 0) { return; }

                        OpenSoldierTrainSpinner(soldier, onClose, building);
                    },
                    true);

                return;
            }
        OpenSoldierTrainSpinner(soldier, onClose, building);
    }

    protected override void OnDetailClick(ISoldier soldier)
    {
        // Saves the row of the clicked soldier as the start index so the list reopens there. If no
        // row matches, the start index stays as it was.
        for (int i = 0, ie = SoldierList.Count; i < ie; i++)
        {
            if (SoldierList[i].soldierID == soldier.ID)
            {
                CurrentStartIndex = i;
                break;
            }
        }
        DetailDialog.ShowSoldier(proBuilding, soldier.ID, SoldierDetailDialogItem.Mode.Train, false);
    }

    /// <summary>
    /// Keeps the city's sorted order and drops types whose class ID the building does not allow, so
    /// proBuilding must already be set.
    /// </summary>
    protected override List<SoldierListContentBase.SoldierData> GetSoldierList()
    {
        List<SoldierListContentBase.SoldierData> retList = new List<SoldierListContentBase.SoldierData>();

        IList<ISoldierTypeData> allSoldierList =
            Model.Instance.D.City.GetAvailableSoldierTypeData(GetSortType(Model.Instance.D.PersonData.TrainingSoldierListSortIndex,
                                                                          (SortDialog.SortOrder)Model.Instance.D.PersonData.TrainingSoldierListSortOrder));
        
        List<int> availableIds = proBuilding.GetAvailableSoldierClassIds();

        foreach (ISoldierTypeData data in allSoldierList)
        {
            if (availableIds.Contains(data.Master.ID))
            {
                retList.Add(new SoldierData{
                    soldierID = data.Master.ID,
                    soldierType = data.Master.SoldierType,
                    soldierTypeData = data,
                    building = proBuilding
                });
            }
        }

        return retList;
    }

    private ISoldierCountSpinner GetSpinner()
    {
        // The cached spinner is reused only when it is a SoldierForTrainSpinner, and anything else
        // is replaced.
        if (this.spinner == null || !(this.spinner is SoldierForTrainSpinner))
        {
            this.spinner = new SoldierForTrainSpinner();
        }

        return this.spinner;
    }

    private void OpenSoldierTrainSpinner(ISoldier soldier, Action onClose, IProduceSoldierBuilding building)
    {
        // Selecting first grays the other rows and scrolls the chosen one fully into view before
        // the spinner covers the screen.
        this.SelectedCell(true, soldier.ID);

        ISoldierCountSpinner spinner = this.GetSpinner();

        (spinner as SoldierForTrainSpinner).Setup(building,
                                                  soldier.ID,
            () =>
            {
                // This callback turns every cell's button back on, runs onClose, restores
                // scrolling, and removes screens back to the root.
                foreach (SoldierListItem item in Lists.Values)
                {
                    item.GetComponent<UIButtonAOE>().isEnabled = true;
                }
                onClose.Invoke();
                scrollView.enabled = true;
                UISceneManager.Instance.RemoveUntilRoot(true, false);
            },
            () =>
            {
                // This callback hides the lock area, clears the selection, runs onClose, and turns
                // scrolling and the sort and switch buttons back on.
                this.OnShowLockArea(false);
                this.SelectedCell(false, soldier.ID);
                onClose.Invoke();
                scrollView.enabled = true;
                this.OnCtrlSortAndSubBotton(true, true);
            });

        // Scrolling and the buttons are disabled before the spinner opens, and each callback above
        // turns scrolling back on.
        scrollView.enabled = false;
        this.OnCtrlSortAndSubBotton(false, false);
        spinner.Show(() =>
        {
            // The lock area appears only once Show reports back, so taps before that do not reach
            // OnLockAreaClick.
            this.OnShowLockArea(true);
        });
    }

    // ソートの指定からソート条件を作成する
    private SortDialog.SortCellParam[] GetCells(int sortIndex, int sortOrder)
    {
        MultipleSelectedColumn[] columns = CreateSortDialogContents();

        SortDialog.SortCellParam param0 = columns[0].Conditions[sortIndex];
        SortDialog.SortOrder order = (SortDialog.SortOrder)sortOrder;
        param0 = new SortDialog.SortCellParam(param0.Label, param0.IconType, order);

        // Only the status column exists here, so the second and third slots are null.
        SortDialog.SortCellParam[] cells = new SortDialog.SortCellParam[] { param0, null, null };
        return cells;
    }

    public override SortDialog.SortCellParam[] SelectedCells
    {
        get { return GetCells(Model.Instance.D.PersonData.TrainingSoldierListSortIndex, Model.Instance.D.PersonData.TrainingSoldierListSortOrder); }
    }

    public override SortDialog.SortCellParam[] DefaultCells
    {
        get { return GetCells(0, 0); }
    }

    /// <summary>
    /// Each call builds a new list with freshly fetched rows, so it reflects the current sort
    /// settings.
    /// </summary>
    public override object GetGuideTarget()
    {
        return new List<object>() { this, this.ListView, this.GetSoldierList() };
    }

    public override object GetTarget()
    {
        return new List<object>() { this, this.ListView, this.GetSoldierList(), this.proBuilding };
    }
}
