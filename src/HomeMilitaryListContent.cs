/*
 * Builds the home screen's horizontal list of battle buildings that the player's city can deploy,
 * sorted by a column the player picks. PreloadCommand loads the two building atlases and counts
 * finished loads. GetPrelaodCommand keeps that command in a static field, and Setup later reads
 * the atlases from it, so the command must finish before Setup runs. The sort choice is stored in
 * PersonData. GetMilitaryList turns that choice into service sort and order types and fetches the
 * sorted list. CellAt fills pooled cells and hooks up their detail callback, and Retire unhooks
 * it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using DataModel;

internal class HomeMilitaryListContent : HomeHorizontalListContentBase
{
    /// <summary>
    /// Stays null until Setup or OnSortContentDecide fills it, so Len and CellAt may only run after
    /// Setup.
    /// </summary>
    private IList<BattleBuildingDeployable> battleBuildings;
    /// <summary>
    /// The row the list opens at, exposed through StartIndex. OnDetailClick sets it to the clicked
    /// building, and Setup and a new sort reset it to 0.
    /// </summary>
    private int startIndex = 0;
    private UIAtlas commonBuildingAtlas;
    private UIAtlas civilizationAtlas;

    /// <summary>
    /// The seven conditions sit at indexes 0 to 6, which GetSortType turns into service sort types.
    /// The static initializer reads the starting selection from PersonData only once, when the
    /// class is first used.
    /// </summary>
    private static MultipleSelectedColumn[] sortColumnSetting = {
       new SortColumn("SORT_TITLE_BATTLE_BUILDING_STATUS", new List<SortDialog.SortCellParam>{
            new SortDialog.SortCellParam("SORT_ID", SortDialog.IconType.None, false, SortDialog.SortOrder.Desc),
            SortDialog.CreateParam("SORT_HEALTH", SortDialog.IconType.Hp, false),
            SortDialog.CreateParam("SORT_ATTACK", SortDialog.IconType.Attack, false),
            SortDialog.CreateParam("SORT_MELEE_RESISTANCE", SortDialog.IconType.MeleeResistance, false),
            SortDialog.CreateParam("SORT_RANGED_RESISTANCE", SortDialog.IconType.RangedResistance, false),
            SortDialog.CreateParam("SORT_ATTACK_RANGE", SortDialog.IconType.AttackRange, false),
            SortDialog.CreateParam("SORT_ATTACK_SPEED", SortDialog.IconType.AttackSpeed, false),
        }, true, Model.Instance.D.PersonData.HomeMilitaryListSortIndex, (SortDialog.SortOrder)Model.Instance.D.PersonData.HomeMilitaryListSortOrder),
    };

    public override string Name { get { return "CITY_BUILDING_CONFIRM_BATTLE_BUILDING_TITLE"; } }
    public override string InformationLabelKey { get { return "CITY_LIST_BATTLE_BUILDING_NOT_BUILD"; } }
    public override string SortButtonKey { get { return "CITY_LIST_BUTTON_FILTER"; } }
    public override int Len { get { return battleBuildings.Count;} }
    public override string CellPrefabPath { get { return "Prefabs/SceneHome/UI/BattleBuildingListCell"; } }
    public override int StartIndex { get { return startIndex; } }

    public override SortDialog.SortCellParam[] SelectedCells { 
        get { 
            return  GetCells(Model.Instance.D.PersonData.HomeMilitaryListSortIndex, Model.Instance.D.PersonData.HomeMilitaryListSortOrder);
        }
    }

    public override SortDialog.SortCellParam[] DefaultCells { 
        get { 
            return GetCells(0, 0);
        }
    }

    public override HomeHorizontalListUI.SortType SortType { get { return HomeHorizontalListUI.SortType.Sort; } }

    protected override string ListEmptyKey { get { return "CITY_ERROR_BUILDING_LIST_BLANK"; } }
    /// <summary>
    /// isDone becomes true only when every load it started has finished, counted by done against
    /// required.
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
		private readonly string commonBuildingABName;
        private readonly string civilizationABName;

        private int done = 0;
        /// <summary>
        /// The starting value of 1 stands for the synchronous pass in Process. The ++done at its
        /// end matches it, so isDone stays false until Process has run.
        /// </summary>
        private int required = 1;

        public UIAtlas CommonBuildingAtlas { get; private set; }
        public UIAtlas CivilizationAtlas { get; private set; }

        public bool isDone { get { return done == required; } }

        /// <summary>
        /// The civilization bundle name is fixed from the current civilization at construction
        /// time. A civilization change after that is not picked up by this command.
        /// </summary>
        public PreloadCommand()
        {
            commonBuildingABName = Utility.ConvAssetBundleName("ui-civilization-common", "buildings-common", true);

            int civilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            string path = DMUtility.GetBuildingAssetBundleName(civilization);
            string prefab = DMUtility.GetBuildingAtlasName(civilization);
            civilizationABName = DMUtility.AssetBundlePathOf(path, prefab);
        }

        public void Process()
        {
            // A bundle that is already held is taken at once. Otherwise required goes up and
            // LoadComplete will add the matching done. For example, with only the civilization
            // bundle missing, required becomes 2 and done becomes 1 after Process, then 2 after
            // the load.
            if(ResourceManager.ReserveIfContains(commonBuildingABName)) {
                this.CommonBuildingAtlas = ResourceManager.Get<GameObject>(commonBuildingABName, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
            } else {
                ++required;
                ResourceManager.AddLoadRequest<GameObject>(commonBuildingABName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            if(ResourceManager.ReserveIfContains(civilizationABName)) {
                this.CivilizationAtlas = ResourceManager.Get<GameObject>(civilizationABName, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
            } else {
                ++required;
                ResourceManager.AddLoadRequest<GameObject>(civilizationABName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            ++done;
        }

        private void LoadComplete(Type type, string name)
        {
            // Only the two expected bundle names count. Any other name returns without touching
            // done, so it cannot end the wait too early.
            if(name != commonBuildingABName && name != civilizationABName) {
                return;
            }

            var atlas = ResourceManager.Get<GameObject>(name, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
            if(name == commonBuildingABName) {
                this.CommonBuildingAtlas = atlas;
            } else {
                this.CivilizationAtlas = atlas;
            }

            ++done;
        }
    }

    /// <summary>
    /// Stores the new command in the static field that Setup reads, so call this before Setup and
    /// let it finish loading.
    /// </summary>
    public static HomeMilitaryListContent.PreloadCommand GetPrelaodCommand()
    {
        return preloadCommand = new HomeMilitaryListContent.PreloadCommand();
    }

    /// <summary>
    /// Takes the atlases from the last preload command. If that command has not finished, one or
    /// both atlases can still be null.
    /// </summary>
    public void Setup()
    {
        battleBuildings = GetMilitaryList();
        commonBuildingAtlas = preloadCommand.CommonBuildingAtlas;
        civilizationAtlas = preloadCommand.CivilizationAtlas;
        startIndex = 0;
    }

    private static PreloadCommand preloadCommand;

    protected override void CellAt(int index, GameObject cell)
    {
        var bb = battleBuildings[index];
        var item = cell.GetComponent<BattleBuildingListItem>();
        // CommonBundle picks the shared building atlas. Every other building uses the
        // civilization-specific atlas.
        item.Setup(bb, bb.CommonBundle ? commonBuildingAtlas : civilizationAtlas);
        // The += here is paired with the -= in Retire. Without that, a reused cell would gather
        // handlers and call OnDetailClick once for each time it was filled.
        item.OnDetailCallback += OnDetailClick;
    }

    public override void Retire(UIWidget cell)
    {
        var item = cell.GetComponent<BattleBuildingListItem>();
        item.OnDetailCallback -= OnDetailClick;
        base.Retire(cell);
    }

    private void OnDetailClick(BattleBuildingDeployable model)
    {
        int buildingId = model.BattleBuildingMId;
        // Remembers the clicked building's row so the list can reopen there. FindIndex gives -1
        // when no building has that id.
        startIndex = (battleBuildings as List<BattleBuildingDeployable>).FindIndex(t => t.BattleBuildingMId == buildingId);
        DetailDialog.ShowBattleBuilding(model, null);
    }

    public override MultipleSelectedColumn[] CreateSortDialogContents()
    {
        return sortColumnSetting;
    }

    public override void OnSortContentDecide(SortDialog.SelectedResult result)
    {
        // The same column and order as the stored ones means the list would not change, so the
        // refetch and rebuild are skipped.
        if(Model.Instance.D.PersonData.HomeMilitaryListSortIndex == result.Column1Indexes[0] &&
           Model.Instance.D.PersonData.HomeMilitaryListSortOrder == (int)result.Column1SortOrder) {
            return;
        }

        Model.Instance.D.PersonData.HomeMilitaryListSortIndex = result.Column1Indexes[0];
        Model.Instance.D.PersonData.HomeMilitaryListSortOrder = (int)result.Column1SortOrder;

        // The new choice is saved before the refetch, because GetMilitaryList reads it from
        // PersonData and not from the result.
        battleBuildings = GetMilitaryList();
        startIndex = 0;
        SetupListView();
    }

    private IList<BattleBuildingDeployable> GetMilitaryList()
    {
        // The ID column always has its stored order overwritten with 2 before it is mapped,
        // whatever direction was chosen in the dialog.
        if(Model.Instance.D.PersonData.HomeMilitaryListSortIndex == 0) {
            Model.Instance.D.PersonData.HomeMilitaryListSortOrder = 2;
        }

        // Only buildings the unlocked technologies, civilization and age allow are returned,
        // already sorted by the service.
        var battleBuildings = Model.Instance.D.BattleService.GetSortedAvailableBattleBuildings(Model.Instance.D.City.TechnologyTree.UnlockedTechnologies,
                                    Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID,
                                    Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Age,
                                    GetSortType(Model.Instance.D.PersonData.HomeMilitaryListSortIndex),
                                    GetOrderType((SortDialog.SortOrder)Model.Instance.D.PersonData.HomeMilitaryListSortOrder));
        return battleBuildings;
    }

    private BattleBuildingSortType GetSortType(int sortIndex)
    {
        // Case 0 to 6 follow the order of the conditions in sortColumnSetting. Any index without a
        // case falls back to the default Sort.
        switch(sortIndex) {
        case 0:  return BattleBuildingSortType.Sort;
        case 1:  return BattleBuildingSortType.Hp;
        case 2:  return BattleBuildingSortType.Attack;
        case 3:  return BattleBuildingSortType.Defence;
        case 4:  return BattleBuildingSortType.RangeDefence;
        case 5:  return BattleBuildingSortType.MaxAttackRange;
        case 6:  return BattleBuildingSortType.AttackSpeed;
        case 7:  return BattleBuildingSortType.PeriodProduceSec;
        default: return BattleBuildingSortType.Sort;
        }
    }

    private BattleBuildingOrderType GetOrderType(SortDialog.SortOrder sortOrder)
    {
        // Any value other than Asc or Desc, such as an out-of-range stored int, is treated as
        // ascending.
        switch(sortOrder) {
        case SortDialog.SortOrder.Asc:   return BattleBuildingOrderType.SortAsc;
        case SortDialog.SortOrder.Desc:  return BattleBuildingOrderType.SortDesc;
        default:                         return BattleBuildingOrderType.SortAsc;
        }
    }

    /// <summary>
    /// Rebuilds the dialog's shown selection from a stored index and order. For example, (2, 1)
    /// takes the SORT_ATTACK condition with its Attack icon and sets its order to (SortOrder)1. An
    /// index outside the column's conditions cannot be looked up.
    /// </summary>
    private SortDialog.SortCellParam[] GetCells(int sortIndex, int sortOrder)
    {
        var sortColumns = CreateSortDialogContents();
        var cell = sortColumns[0].Conditions[sortIndex];
        var sortOrderItem = (SortDialog.SortOrder)sortOrder;
        cell = new SortDialog.SortCellParam(cell.Label, cell.IconType, sortOrderItem);
        // Only the first of the three slots is filled, because this list has one sort column and
        // no filter.
        return new SortDialog.SortCellParam[] { cell, null, null };
    }
}
