/*
 * Shows the soldiers that can be chosen for one deck slot as a horizontal list, sorted and
 * filtered by indices saved in `Model.Instance.D.PersonData`. The static `PreloadCommand` made by
 * `GetPrelaodCommand` loads the unit atlas, and `CellAt` later hands that atlas to each cell, so
 * the preload must have run first. `Setup` records the deck and member indices and reads the
 * soldier now in that slot. It then fills the count label and restarts the blink tween that drives
 * the one `AlphaBlink` object passed to every cell. A sort decision saves the new indices,
 * rebuilds the list and scrolls back to the first cell. The sub button flips a difference view on
 * the cells already built.
 */
using Sisters;
using System;
using System.Collections.Generic;
using UnityEngine;
using DataModel;
using DataModel.TroopsClasses;

public class DeckSoldierListContent : HomeHorizontalListContentBase
{
    /// <summary>
    /// Blink settings handed to `UIAnimationUtil.BlinkAnimation`: alpha runs between 0.2 and 1.0,
    /// with 0.8 as the duration argument.
    /// </summary>
    private const float alphaStart = 0.2f;
    private const float alphaEnd = 1.0f;
    private const float duration = 0.8f;

    /// <summary>
    /// Built by `GetSoldierList`; `Len`, `CellAt` and `DetailCall` all index into this list, so it
    /// must be set before the list view asks for cells.
    /// </summary>
    private IList<ISoldier> soldierList;
    /// <summary>
    /// The soldier now in the chosen slot, which every cell receives for comparison; it is re-read
    /// on `Setup` and on each sub button click.
    /// </summary>
    private ISoldier currentSoldier;
    private int deckIndex;
    private int memberIndex;
    private IHeroSoldier heroSoldier;
    /// <summary>
    /// Position the list opens at; `DetailCall` sets it to the soldier whose detail was opened, and
    /// a sort change resets it to 0.
    /// </summary>
    private int startIndex;
    private bool showResourceUI;
    /// <summary>
    /// A single object given to every cell in `CellAt` and animated by `TweenChain`.
    /// </summary>
    private UIAnimationUtil.AlphaBlink alphaBlink = new UIAnimationUtil.AlphaBlink();
    /// <summary>
    /// Static, so the command made by `GetPrelaodCommand` is the one whose atlas `CellAt` reads.
    /// </summary>
    private static PreloadCommand preloadCommand;
    private bool isDifferenceView;
    private GoTweenChain TweenChain;

    /// <summary>
    /// Counts outstanding loads: `required` goes up once for each request sent, and `done` goes up
    /// when the matching callback arrives. If the bundle is already cached, the atlas is taken at
    /// once, `required` stays 0, and `isDone` is true straight away.
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required = 0;
        private int done = 0;

        private readonly string unitABName;

        public bool isDone { get { return done == required; } }

        public UIAtlas UnitAtlas { get; private set; }

        public PreloadCommand()
        {
            unitABName = Utility.ConvAssetBundleName("ui-units", "units");
        }

        public void Process()
        {
            if (ResourceManager.ReserveIfContains(unitABName))
            {
                this.UnitAtlas = ResourceManager.Get<GameObject>(unitABName, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
            }
            else
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>(unitABName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }
        }

        /// <summary>
        /// Ignores callbacks for other bundle names, so only the unit bundle can raise `done`; with
        /// one request sent, `done` goes from 0 to 1 and matches `required`.
        /// </summary>
        private void LoadComplete(Type type, string name)
        {
            if (name != unitABName) return;
            this.UnitAtlas = ResourceManager.Get<GameObject>(name, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
            done++;
        }
    }

    public override string Name
    {
        get { return "DECK_SELECT_SOLDIER_MAIN_TITLE"; }
    }

    public override string InformationLabelKey
    {
        get { return "CITY_LIST_POOL_SOLDIER_POOL_ONE_SOLDIER_NUMBER"; }
    }

    protected override string ListEmptyKey
    {
        get { return "DECK_ERROR_FILTER_BLANK"; }
    }

    public override string SortButtonKey
    {
        get { return "DECK_ORGANIZE_ARMY_FILTER"; }
    }

    public override HomeHorizontalListUI.ButtonSize SortButtonSize
    {
        get { return HomeHorizontalListUI.ButtonSize.Large; }
    }

    public override HomeHorizontalListUI.SortType SortType
    {
        get { return HomeHorizontalListUI.SortType.SortFilter; }
    }

    public override HomeHorizontalListUI.IconSize SortIconSize
    {
        get { return HomeHorizontalListUI.IconSize.Soldier; }
    }

    public override string SubButtonKey
    {
        get { return "DECK_ORGANIZE_ARMY_CHANGE_INFO_BASIC"; }
    }

    public override string SubButtonIconName
    {
        get { return "icon-switch-info"; }
    }

    public override HomeHorizontalListUI.ButtonSize SubButtonSize
    {
        get { return HomeHorizontalListUI.ButtonSize.Medium; }
    }

    public override HomeHorizontalListUI.ButtonType SubButtonType
    {
        get { return HomeHorizontalListUI.ButtonType.Switch; }
    }

    public override string CellPrefabPath
    {
        get { return "Prefabs/Deck/DeckSoldierListItemStatus"; }
    }

    public override int Len
    {
        get { return soldierList.Count; }
    }

    public override int StartIndex
    {
        get { return startIndex; }
    }

    /// <summary>
    /// Builds the cells that show the current choice from the three saved person-data indices;
    /// `DefaultCells` uses 0, 0, 0 instead.
    /// </summary>
    public override SortDialog.SortCellParam[] SelectedCells
    {
        get
        {
            return GetCells(
                Model.Instance.D.PersonData.SoldierListSortIndex,
                Model.Instance.D.PersonData.SoldierListSortOrder,
                Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex);
        }
    }

    public override SortDialog.SortCellParam[] DefaultCells
    {
        get { return GetCells(0, 0, 0); }
    }

    private GoTweenChain SetBlinkAnimation(UIAnimationUtil.AlphaBlink target)
    {
        return UIAnimationUtil.BlinkAnimation(target, duration, 0.0f, alphaStart, alphaEnd);
    }

    /// <summary>
    /// Called before `Setup` makes a new chain and again from `Destroy`, so an old chain is not
    /// left running beside the new one.
    /// </summary>
    public void DisposeAllTweenEffects()
    {
        if (TweenChain != null)
        {
            TweenChain.destroy();
        }
    }

    public override void SetupHomeHorizontalListContent(UIJITContent listView, UILabel informationValueLabel, UISmartGrid informationGrid, bool showResourceUI)
    {
        base.SetupHomeHorizontalListContent(listView, informationValueLabel, informationGrid, showResourceUI);
        // The list is built only after the base setup, and from the saved sort and filter at that
        // moment.
        soldierList = GetSoldierList();
    }

    public static PreloadCommand GetPrelaodCommand()
    {
        return preloadCommand = new PreloadCommand();
    }

    /// <summary>
    /// The indices are stored for `CellAt` and `OnSubButtonClick`, which pass them on to cells or
    /// use them to look up the slot again.
    /// </summary>
    public void Setup(int deckIndex, int memberIndex, IHeroSoldier heroSoldier)
    {
        this.deckIndex = deckIndex;
        this.memberIndex = memberIndex;
        this.heroSoldier = heroSoldier;

        var composition = Model.Instance.D;

        currentSoldier = composition.DeckService.GetDecks()[deckIndex].GetHeroSoldiers()[memberIndex].GetSoldier();

        // For example, 12 soldiers in a city holding 40 gives "12 / 40".
        InformationValueLabel.text = string.Format("{0} / {1}", composition.City.SoldierCount, composition.City.SoldierCapacity);

        DisposeAllTweenEffects();
        TweenChain = SetBlinkAnimation(alphaBlink);
    }

    public override MultipleSelectedColumn[] CreateSortDialogContents()
    {
        return SoldierListContentBase.SortColumnSetting;
    }

    public override void OnSortContentDecide(SortDialog.SelectedResult result)
    {
        // Only the first selected index of each column is used; the sort order is stored as its
        // int value.
        Model.Instance.D.PersonData.SoldierListSortIndex = result.Column1Indexes[0];
        Model.Instance.D.PersonData.SoldierListSortOrder = (int)result.Column1SortOrder;
        Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex = result.Column2Indexes[0];

        soldierList = GetSoldierList();
        startIndex = 0;

        // `startIndex` is cleared before `SetupListView`, so the rebuilt list opens at its first
        // cell.
        SetupListView();
    }

    public override void OnSubButtonClick()
    {
        // Each click toggles the view; the flag is also what `CellAt` passes to cells built later.
        isDifferenceView = !isDifferenceView;

        var composition = Model.Instance.D;

        currentSoldier = composition.DeckService.GetDecks()[deckIndex].GetHeroSoldiers()[memberIndex].GetSoldier();

        // Only cells that already exist under `ListView` are switched here; cells created
        // afterwards get the flag through `CellAt`.
        foreach (var item in ListView.GetComponentsInChildren<DeckListItemStatus>())
        {
            item.SwitchInfo(currentSoldier, isDifferenceView);
        }
    }

    public override void HiddenScreen()
    {
        // Cells set up after this are built in the basic view; cells already built are not
        // switched back here.
        isDifferenceView = false;
    }

    public override void Destroy()
    {
        base.Destroy();
        DisposeAllTweenEffects();
    }

    private IList<ISoldier> GetSoldierList()
    {
        var sortType = GetSortType(
            Model.Instance.D.PersonData.SoldierListSortIndex,
            (SortDialog.SortOrder)Model.Instance.D.PersonData.SoldierListSortOrder);

        // Filter index 0 is the "all" entry and passes a null group. Any other index is shifted
        // down by one, so index 3 becomes `SoldierGroupType` value 2.
        if (Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex == 0)
        {
            // すべて
            return Model.Instance.D.DeckService.GetSelectableSoldiers(sortType, null, SoldierType.none, false);
        }
        else
        {
            var filer = Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex - 1;
            var soldierGroupType = (SoldierGroupType)filer;
            return Model.Instance.D.DeckService.GetSelectableSoldiers(sortType, soldierGroupType, SoldierType.none, false);
        }
    }

    private SoldierSortType GetSortType(int sort, SortDialog.SortOrder order)
    {
        // Case numbers are the positions of the entries in SoldierListContentBase.SortColumnSetting
        // plus one, as in SoldierListContentBase.GetSortType; any unknown index falls back to
        // SortAsc.
        switch (sort + 1)
        {
            case 1:
                // The ascending choice maps to `SortAsc`, while the descending choice maps to
                // `IDDesc`.
                return order == SortDialog.SortOrder.Asc
                     ? SoldierSortType.SortAsc
                     : SoldierSortType.IDDesc;

            case 2:
                return order == SortDialog.SortOrder.Asc
                     ? SoldierSortType.HPAsc
                     : SoldierSortType.HPDesc;

            case 3:
                return order == SortDialog.SortOrder.Asc
                     ? SoldierSortType.AttackAsc
                     : SoldierSortType.AttackDesc;

            case 4:
                return order == SortDialog.SortOrder.Asc
                     ? SoldierSortType.DefenceAsc
                     : SoldierSortType.DefenceDesc;

            case 5:
                return order == SortDialog.SortOrder.Asc
                     ? SoldierSortType.RangeDefenceAsc
                     : SoldierSortType.RangeDefenceDesc;

            case 6:
                return order == SortDialog.SortOrder.Asc
                     ? SoldierSortType.MoveSpeedAsc
                     : SoldierSortType.MoveSpeedDesc;

            case 7:
                return order == SortDialog.SortOrder.Asc
                     ? SoldierSortType.MaxAttackRangeAsc
                     : SoldierSortType.MaxAttackRangeDesc;

            case 8:
                return order == SortDialog.SortOrder.Asc
                     ? SoldierSortType.AttackSpeedAsc
                     : SoldierSortType.AttackSpeedDesc;

            default:
                return SoldierSortType.SortAsc;
        }
    }

    /// <summary>
    /// Searches the list for the soldier's `ID` one item at a time. If the ID is not found,
    /// `startIndex` falls back to 0; for example, a match at position 5 sets it to 5.
    /// </summary>
    private void DetailCall(int soldierId)
    {
        var index = 0;
        for(var i=0; i< soldierList.Count; i++)
        {
            if (soldierList[i].ID != soldierId) continue;
            index = i;
            break;
        }
        startIndex = index;
    }

    /// <summary>
    /// Column 0 of the dialog holds the sort entries and column 1 the filters. `GetCells(2, 1, 0)`
    /// returns the third sort entry rebuilt with order value 1, the first filter entry as stored,
    /// and a null third slot.
    /// </summary>
    private SortDialog.SortCellParam[] GetCells(int sortIndex, int sortOrder, int soldierFilterIndex)
    {
        var columns = CreateSortDialogContents();
        var sortCell = columns[0].Conditions[sortIndex];
        var sortOrderEnum = (SortDialog.SortOrder)sortOrder;
        var sortCellParam = new SortDialog.SortCellParam(sortCell.Label, sortCell.IconType, sortOrderEnum);

        var filterCell = columns[1].Conditions[soldierFilterIndex];

        return new[]
        {
            sortCellParam,
            filterCell,
            null,
        };
    }

    protected override void CellAt(int index, GameObject cell)
    {
        var listItem = cell.GetComponent<DeckListItemStatus>();
        // Every cell gets the same slot indices, current soldier, view flag and shared
        // `alphaBlink`, so each cell can compare its soldier with the one in the slot.
        listItem.Setup(soldierList[index], deckIndex, memberIndex, currentSoldier, isDifferenceView, ShowResourceUI, heroSoldier, this.alphaBlink);
        // This needs the preload to have finished, since `UnitAtlas` stays unset until the bundle
        // is loaded.
        listItem.SetAtlas(preloadCommand.UnitAtlas);
        listItem.OnDetailButtonClick = DetailCall;
    }

    /// <summary>
    /// Builds a new list through `GetSoldierList` rather than returning the cached `soldierList`.
    /// </summary>
    public override object GetGuideTarget()
    {
        return new List<object> {
            this,
            ListView,
            GetSoldierList(),
        };
    }

}
