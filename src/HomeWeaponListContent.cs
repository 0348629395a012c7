/*
 * Builds the home screen's horizontal list of siege weapons the city can deploy, sorted by a
 * column the player picks and stored in PersonData. Setup fetches the sorted list, and CellAt
 * fills pooled cells and hooks up their detail callback, which Retire unhooks. A detail click
 * remembers the row and opens a dialog for that weapon. A sort choice saves the new index and
 * order, refetches and rebuilds the list. The preload command here starts no loads.
 */
using System.Collections.Generic;
using UnityEngine;

using DataModel;

internal class HomeWeaponListContent : HomeHorizontalListContentBase
{
    /// <summary>
    /// Null until Setup or OnSortContentDecide fills it, so Len and CellAt need Setup first.
    /// </summary>
    private IList<WeaponSiegeDeployable> weapons;

    /// <summary>
    /// The row the list opens at. OnDetailClick sets it, and Setup and a sort change reset it to 0.
    /// </summary>
    private int startIndex = 0;

    /// <summary>
    /// The eight conditions at indexes 0 to 7 line up with cases 0 to 7 of GetSortType. The
    /// starting selection is read from PersonData only once, by the static initializer.
    /// </summary>
    private static MultipleSelectedColumn[] sortColumnSetting = {
       new SortColumn("SORT_TITLE_ARMS_STATUS", new List<SortDialog.SortCellParam>{
            new SortDialog.SortCellParam("SORT_ID", SortDialog.IconType.None, false, SortDialog.SortOrder.Desc),
            SortDialog.CreateParam("SORT_HEALTH", SortDialog.IconType.Hp, false),
            SortDialog.CreateParam("SORT_ATTACK", SortDialog.IconType.Attack, false),
            SortDialog.CreateParam("SORT_MELEE_RESISTANCE", SortDialog.IconType.MeleeResistance, false),
            SortDialog.CreateParam("SORT_RANGED_RESISTANCE", SortDialog.IconType.RangedResistance, false),
            SortDialog.CreateParam("SORT_MOBILITY", SortDialog.IconType.Mobility, false),
            SortDialog.CreateParam("SORT_ATTACK_RANGE", SortDialog.IconType.AttackRange, false),
            SortDialog.CreateParam("SORT_ATTACK_SPEED", SortDialog.IconType.AttackSpeed, false),
        }, true, Model.Instance.D.PersonData.HeroListSortIndex, (SortDialog.SortOrder)Model.Instance.D.PersonData.HeroListSortOrder),
    };

    public override string Name { get { return "CITY_BUILDING_CONFIRM_WEAPON_TITLE"; } }
    public override string InformationLabelKey { get { return "CITY_LIST_ARMS_NOT_PRODUCE"; } }
    public override string SortButtonKey { get { return "CITY_LIST_BUTTON_FILTER"; } }

    public override SortDialog.SortCellParam[] SelectedCells { 
        get { 
            return GetCells(Model.Instance.D.PersonData.HomeWeaponListSortIndex, Model.Instance.D.PersonData.HomeWeaponListSortOrder);
        }
    }

    public override SortDialog.SortCellParam[] DefaultCells { 
        get { 
            return GetCells(0, 0);
        }
    }

    public override HomeHorizontalListUI.SortType SortType { get { return HomeHorizontalListUI.SortType.Sort; } }

    protected override string ListEmptyKey { get { return "CITY_ERROR_WEAPON_LIST_BLANK"; } }

    public override string CellPrefabPath { get { return "Prefabs/SceneHome/UI/WeaponListCell"; } }
    public override int Len { get { return weapons.Count; } }
    public override int StartIndex { get { return startIndex; } }

    /// <summary>
    /// required and done both start at 0 and Process changes neither, so isDone is already true
    /// when the command is built.
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
		private int required;
        private int done = 0;

        public bool isDone { get { return done == required; } }

        public PreloadCommand() {
        }

        public void Process()
        {
        }
    }

    /// <summary>
    /// Keeps the command in a static field, the same pattern the other list contents use.
    /// </summary>
    public static HomeWeaponListContent.PreloadCommand GetPrelaodCommand()
    {
        return preloadCommand = new HomeWeaponListContent.PreloadCommand();
    }

    public void Setup()
    {
        // Takes the sort choice saved in PersonData, so the list opens in the order last picked.
        weapons = GetWeaponSiegeList();
        startIndex = 0;
    }

    private void OnDetailClick(WeaponSiegeDeployable model)
    {
        int weaponId = model.BattleWeaponSiegeMId;
        // Saves the clicked weapon's row so the list can reopen there. FindIndex gives -1 if the
        // id is not in the list.
        startIndex = (weapons as List<WeaponSiegeDeployable>).FindIndex(t => t.BattleWeaponSiegeMId == weaponId);

        // The dialog is filled in the AddScreen callback. That way model reaches
        // WeaponDetailDialogItem only after the dialog object exists.
        UISceneManager.Instance.AddScreen(
            "Prefabs/SceneHome/UI/DetailDialog/DetailDialog",
            new TransitionBottom(),
            (go) => {
                var detail = go.GetComponent<DetailDialog>();
                var dialog = detail.Setup<WeaponDetailDialogItem>();
                dialog.Setup(model, null);
        });
    }

    private static PreloadCommand preloadCommand;

    public override MultipleSelectedColumn[] CreateSortDialogContents()
    {
        return sortColumnSetting;
    }

    public override void OnSortContentDecide(SortDialog.SelectedResult result)
    {
        // Unlike the battle building list, this always saves, refetches and rebuilds, even when
        // the choice has not changed.
        Model.Instance.D.PersonData.HomeWeaponListSortIndex = result.Column1Indexes[0];
        Model.Instance.D.PersonData.HomeWeaponListSortOrder = (int)result.Column1SortOrder;

        weapons = GetWeaponSiegeList();
        startIndex = 0;
        SetupListView();
    }

    private IList<WeaponSiegeDeployable> GetWeaponSiegeList()
    {
        // The ID column always has its stored order overwritten with 2, so the direction picked in
        // the dialog has no effect for it.
        if(Model.Instance.D.PersonData.HomeWeaponListSortIndex == 0) {
            Model.Instance.D.PersonData.HomeWeaponListSortOrder = 2;
        }

        // Filters by unlocked technologies, civilization and age, and sorts in the service, so the
        // list is used in the order it comes back.
        var weaponSieges = Model.Instance.D.BattleService.GetSortedAvailableWeaponSieges(Model.Instance.D.City.TechnologyTree.UnlockedTechnologies,
                                        Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID,
                                        Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Age,
                                        GetSortType(Model.Instance.D.PersonData.HomeWeaponListSortIndex),
                                        GetOrderType((SortDialog.SortOrder)Model.Instance.D.PersonData.HomeWeaponListSortOrder));
        return weaponSieges;
    }

    private WeaponSiegeSortType GetSortType(int sortIndex)
    {
        // Case 0 to 7 match the conditions from SORT_ID to SORT_ATTACK_SPEED in sortColumnSetting.
        // Any other index falls back to the default Sort.
        switch(sortIndex) {
        case 0:  return WeaponSiegeSortType.Sort;
        case 1:  return WeaponSiegeSortType.Hp;
        case 2:  return WeaponSiegeSortType.Attack;
        case 3:  return WeaponSiegeSortType.Defence;
        case 4:  return WeaponSiegeSortType.RangeDefence;
        case 5:  return WeaponSiegeSortType.MoveSpeed;
        case 6:  return WeaponSiegeSortType.MaxAttackRange;
        case 7:  return WeaponSiegeSortType.AttackSpeed;
        case 8:  return WeaponSiegeSortType.PeriodProduceSec;
        default: return WeaponSiegeSortType.Sort;
        }
    }

    private WeaponSiegeOrderType GetOrderType(SortDialog.SortOrder sortOrder)
    {
        // Values other than Asc and Desc fall back to ascending.
        switch(sortOrder) {
        case SortDialog.SortOrder.Asc:   return WeaponSiegeOrderType.SortAsc;
        case SortDialog.SortOrder.Desc:  return WeaponSiegeOrderType.SortDesc;
        default:                         return WeaponSiegeOrderType.SortAsc;
        }
    }

    /// <summary>
    /// Copies the label and icon of the condition at sortIndex with the given order. For example,
    /// (5, 0) gives SORT_MOBILITY with order (SortOrder)0. The result has three slots, with only
    /// the first filled.
    /// </summary>
    private SortDialog.SortCellParam[] GetCells(int sortIndex, int sortOrder)
    {
        var sortColumns = CreateSortDialogContents();
        var cell = sortColumns[0].Conditions[sortIndex];
        var sortOrderItem = (SortDialog.SortOrder)sortOrder;
        cell = new SortDialog.SortCellParam(cell.Label, cell.IconType, sortOrderItem);
        return new SortDialog.SortCellParam[] { cell, null, null };
    }

    protected override void CellAt(int index, GameObject cell)
    {
        var bb = weapons[index];

        var item = cell.GetComponent<WeaponListItem>();
        // Weapon cells get only the model. No atlas is passed, unlike the battle building cells.
        item.Setup(bb);
        // Paired with the -= in Retire, so a reused cell keeps exactly one handler.
        item.OnDetailCallback += OnDetailClick;
    }

    public override void Retire(UIWidget cell)
    {
        var item = cell.GetComponent<WeaponListItem>();
        item.OnDetailCallback -= OnDetailClick;

        base.Retire(cell);
    }
}
