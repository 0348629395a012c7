/*
 * Shared base for the hero list controllers. It defines the sort dialog's three columns: sort,
 * soldier-category filter and skill filter. It turns the choices saved in PersonData into the
 * HeroSortType, SoldierCategory and skill filter passed to DeckService.GetOwnHeroes. Subclasses
 * build heroListInfo in SetUp, after the base SetUp has loaded the skill filters. Every member
 * that reads skillFilters depends on that step. OnSortContentDecide saves new choices and refills
 * the select info.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using DataModel.TroopsClasses;

/// <summary>
/// UIウィンドウ　表示　↔　非表示オブジェクト管理クラス
/// </summary>
public abstract class HeroListCtrlBase : IDisposable
{
    public abstract string Name { get; }

    protected UICircularPlate circularPlate;
    /// <summary>
    /// Built by each subclass's SetUp. Dispose calls Dispose on it, so disposing a controller whose
    /// SetUp never ran throws.
    /// </summary>
    protected HeroSelectCtrl heroListInfo;
    /// <summary>
    /// Loaded in SetUp. Its order sets the cell indexes of the skill column, and the dialog's third
    /// column index is mapped back through this list to a skill id.
    /// </summary>
    protected IList<HeroListSkillFilteringMaster> skillFilters;
    private UIWidget emptyRoot;
    private EmptyListNotification emptyNotification;

    /// <summary>
    /// Column order and cell order matter. The sort index saved in PersonData selects a cell here,
    /// and selectedHeroSortType maps indexes 1 to 3 to rarity, level and army, with anything else
    /// falling back to the creation order (SORT_HERO_NEW).
    /// </summary>
    protected readonly SortColumn sortParam = new SortColumn("SORT_TITLE_HERO_STATUS", new List<SortDialog.SortCellParam>()
    {
        SortDialog.CreateParam("SORT_HERO_NEW"),
        SortDialog.CreateParam("SORT_RARITY_UP", SortDialog.IconType.Rarity),
        SortDialog.CreateParam("SORT_LV_UP", SortDialog.IconType.Lv),
        SortDialog.CreateParam("SORT_SOLDIER_NUMBER_UP", SortDialog.IconType.ArmyLimit),
    }, true, Model.Instance.D.PersonData.HeroListSortIndex, (SortDialog.SortOrder)Model.Instance.D.PersonData.HeroListSortOrder);

    /// <summary>
    /// The cell order must match selectedSoldierCategory: index 0 means no filter, and indexes 1 to
    /// 4 map to militia, spear_man, cavalry and archer. The initial selection is read from
    /// PersonData when the controller is constructed.
    /// </summary>
    protected readonly SingleSelectedColumn sellFilterParam = new SingleSelectedColumn("SORT_TITLE_SPECIALTY_SOLDIER", new List<SortDialog.SortCellParam>()
    {
        SortDialog.CreateParam("SEARCH_SOLDIER_ALL"),
        SortDialog.CreateParam("SEARCH_SOLDIER_SWORDSMAN", SortDialog.IconType.SoldierSwordsman),
        SortDialog.CreateParam("SEARCH_SOLDIER_SPEARMAN", SortDialog.IconType.SoldierSpearman),
        SortDialog.CreateParam("SEARCH_SOLDIER_CAVALRY", SortDialog.IconType.SoldierCavalry),
        SortDialog.CreateParam("SEARCH_SOLDIER_ARCHER", SortDialog.IconType.SoldierArcher),
    }, true, Model.Instance.D.PersonData.HeroListFilteringSoldierCategoryIndex);

    #region 仮想関数

    /// <summary>
    /// The field initializers above run before this body and read PersonData, so the dialog's
    /// starting selections are the saved values at construction time.
    /// </summary>
    protected HeroListCtrlBase() { }

    public virtual UISceneAttributes Attributes
    {
        get { return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot; }
    }

    public virtual string BackgroundPath
    {
        get
        { return "ui-background.unity3d|bg-window-hero"; }
    }

    public virtual string BlankListKey
    {
        get { return "HERO_LIST_ERROR_FILTER_BLANK"; }
    }

    public virtual bool IsStatusShow { get { return false; } }
    public virtual bool IsHeroCountShow { get { return false; } }

    public virtual bool IsSellMode { get { return false; } }

    public abstract void OnCellClick(HeroListCell cellItem);

    public virtual string CenterTitleText
    {
        get { return string.Empty; }
    }

    public virtual string SortButtonKey
    {
        get { return "HERO_LIST_SORT"; }
    }

    public virtual string SortButtonIconName
    {
        get { return "icon-filter-none"; }
    }

    public virtual string LeftButtonKey
    {
        get { return string.Empty; }
    }

    public virtual string LeftButtonSpriteName
    {
        get { return "icon-footer-hero"; }
    }

    public virtual HeroListScreen.AtlasType LeftButtonAtlas
    {
        get { return HeroListScreen.AtlasType.Common; }
    }

    public virtual bool LeftButtonEnable
    {
        get { return false; }
    }

    public virtual string RightButtonKey
    {
        get { return string.Empty; }
    }

    public virtual string RightButtonSpriteName
    {
        get { return "icon-footer-decision"; }
    }

    public virtual HeroListScreen.AtlasType RightButtonAtlas
    {
        get { return HeroListScreen.AtlasType.Common; }
    }

    public virtual bool RightButtonEnable
    {
        get { return false; }
    }

    public virtual bool HasDetailFooterButton
    {
        get { return false; }
    }
    #endregion

    /// <summary>
    /// Null until a subclass's SetUp builds it, and null again after Dispose.
    /// </summary>
    public HeroSelectCtrl SelectInfo
    {
        get
        {
            return heroListInfo;
        }
    }

    /// <summary>
    /// Goes through GetCells with the four saved values, so SetUp must have loaded skillFilters and
    /// the saved sort index must be 0 to 3.
    /// </summary>
    public virtual SortDialog.SortCellParam[] SelectedCells
    {
        // NOTE:現状選択中の条件は保存されているので、そちらを使う
        get
        {
            return this.GetCells(
                Model.Instance.D.PersonData.HeroListSortIndex,
                Model.Instance.D.PersonData.HeroListSortOrder,
                Model.Instance.D.PersonData.HeroListFilteringSoldierCategoryIndex,
                Model.Instance.D.PersonData.HeroListFilteringSkillId
            );
        }
    }

    public virtual SortDialog.SortCellParam[] DefaultCells
    {
        get
        {
            // The defaults are the first sort cell (creation order), sort order value 0, all
            // soldiers, and the skill filter whose id is 1. The skill cell is null when no filter
            // has that id.
            return this.GetCells(0, 0, 0, 1);
        }
    }

    /// <summary>
    /// Rebuilt on each read. The selected index falls back to 0 when the saved skill id matches no
    /// filter, and with duplicate ids the last match wins.
    /// </summary>
    private SingleSelectedColumn skillFilterParam
    {
        get
        {
            List<SortDialog.SortCellParam> list = new List<SortDialog.SortCellParam>();
            int index = 0;
            int id = Model.Instance.D.PersonData.HeroListFilteringSkillId;
            for (int i = 0, max = skillFilters.Count; i < max; i++)
            {
                list.Add(new SortDialog.SortCellParam(skillFilters[i]));
                if (id == skillFilters[i].id)
                {
                    index = i;
                }
            }
            return new SingleSelectedColumn("SORT_TITLE_SKILL", list, true, index);
        }
    }

    protected HeroSortType selectedHeroSortType
    {
        get
        {
            // Any saved order other than Asc picks the descending variant.
            SortDialog.SortOrder o = (SortDialog.SortOrder)Model.Instance.D.PersonData.HeroListSortOrder;

            // Example: index 2 with Asc gives LevelAsc. Index 0, or an unknown value such as 7,
            // falls back to CreatedAt.
            switch (Model.Instance.D.PersonData.HeroListSortIndex)
            {
                case 1:
                    return o == SortDialog.SortOrder.Asc ? HeroSortType.RarityAsc : HeroSortType.RarityDesc;
                case 2:
                    return o == SortDialog.SortOrder.Asc ? HeroSortType.LevelAsc : HeroSortType.LevelDesc;
                case 3:
                    return o == SortDialog.SortOrder.Asc ? HeroSortType.NumberOfSoldierAsc : HeroSortType.NumberOfSoldierDesc;
                default:
                    return o == SortDialog.SortOrder.Asc ? HeroSortType.CreatedAtAsc : HeroSortType.CreatedAtDesc;
            }
        }
    }

    protected SoldierCategory? selectedSoldierCategory
    {
        get
        {
            // Index 0 or any value outside 1 to 4 gives null, which means no category filter is
            // passed to GetOwnHeroes.
            switch (Model.Instance.D.PersonData.HeroListFilteringSoldierCategoryIndex)
            {
                case 1: return SoldierCategory.militia;
                case 2: return SoldierCategory.spear_man;
                case 3: return SoldierCategory.cavalry;
                case 4: return SoldierCategory.archer;
                default: return null;
            }
        }
    }

    protected HeroListSkillFilteringMaster selectedHeroListSkillFilteringMaster
    {
        get
        {
            // Returns null when no loaded filter has the saved id. Requires SetUp to have filled
            // skillFilters.
            for (int i = 0, max = skillFilters.Count; i < max; i++)
            {
                if (skillFilters[i].id == Model.Instance.D.PersonData.HeroListFilteringSkillId)
                {
                    return skillFilters[i];
                }
            }
            return null;
        }
    }

    public virtual void SetUp(EmptyListNotification emptyNotification, UIWidget emptyRoot)
    {
        this.emptyNotification = emptyNotification;
        this.emptyRoot = emptyRoot;

        // Fetched fresh on every SetUp and kept until the next one.
        skillFilters = Model.Instance.D.DeckService.GetHeroListSkillFilters();
    }

    /// <summary>
    /// Not cached here: each call queries the deck service again with the current saved choices.
    /// </summary>
    public virtual IList<IHero> GetHeroes()
    {

        HeroSortType sortType = this.selectedHeroSortType;
        SoldierCategory? selectedSoldierCategory = this.selectedSoldierCategory;
        HeroListSkillFilteringMaster skillFilter = this.selectedHeroListSkillFilteringMaster;

        return Model.Instance.D.DeckService.GetOwnHeroes(sortType, selectedSoldierCategory, skillFilter);
    }

    /// <summary>
    /// By default there is no base hero and no in-deck set. The deck, avatar and enchant screens
    /// override these as needed.
    /// </summary>
    public virtual IHero GetBaseHero()
    {
        return null;
    }

    public virtual HashSet<long> GetCurrentInDecksHeroes()
    {
        return null;
    }

    public virtual void OpenHeroList()
    {
    }

    public virtual void CloseHeroList()
    {
        // Closing the list calls DeckService.ReadNewHeroes, while OpenHeroList does nothing by
        // default.
        Model.Instance.D.DeckService.ReadNewHeroes();
    }

    /// <summary>
    /// Built once per controller on the first call, then the same array is returned. The skill
    /// column therefore keeps the filters and selection from that first call.
    /// </summary>
    private MultipleSelectedColumn[] overviewModeColumnInfo = null;
    public virtual MultipleSelectedColumn[] CreateSortDialogContents()
    {
        if (overviewModeColumnInfo == null)
        {
            overviewModeColumnInfo = new MultipleSelectedColumn[]{
                this.sortParam, this.sellFilterParam, this.skillFilterParam
                            };
        }
        return overviewModeColumnInfo;
    }

    /// <summary>
    /// Queries the heroes only to count them, and does not refresh SelectInfo. When no empty
    /// notification was passed to SetUp, nothing is shown either way.
    /// </summary>
    public void UpdateHeroList()
    {
        var heroList = this.GetHeroes();

        if (null != emptyNotification)
        {
            if (heroList.Count == 0)
            {
                emptyNotification.AdjustPositionAndDepth(emptyRoot, BlankListKey);
                emptyNotification.gameObject.SetActive(true);
            }
            else
            {
                emptyNotification.gameObject.SetActive(false);
            }
        }
    }

    public virtual void Dispose()
    {
        heroListInfo.Dispose();
        heroListInfo = null;
    }

    public virtual void OnCoverFlowCenter(UICircularList.IndexRange range)
    {
    }

    /// <summary>
    /// When all four values already match the saved ones, it returns early, with no PersonData
    /// writes and no new query. Column3Indexes[0] is an index into skillFilters and is stored as
    /// that filter's id.
    /// </summary>
    public virtual void OnSortContentDecide(SortDialog.SelectedResult result)
    {
        if (Model.Instance.D.PersonData.HeroListSortIndex == result.Column1Indexes[0]
            && Model.Instance.D.PersonData.HeroListSortOrder == (int)result.Column1SortOrder
            && Model.Instance.D.PersonData.HeroListFilteringSoldierCategoryIndex == result.Column2Indexes[0]
            && Model.Instance.D.PersonData.HeroListFilteringSkillId == this.skillFilters[result.Column3Indexes[0]].id
           )
        {
            return;
        }

        // Example: a result of sort 2, Asc, category 0 and skill index 3 saves HeroListSortIndex
        // 2, Asc, category 0 and skillFilters[3].id.
        Model.Instance.D.PersonData.HeroListSortIndex = result.Column1Indexes[0];
        Model.Instance.D.PersonData.HeroListSortOrder = (int)result.Column1SortOrder;
        Model.Instance.D.PersonData.HeroListFilteringSoldierCategoryIndex = result.Column2Indexes[0];
        Model.Instance.D.PersonData.HeroListFilteringSkillId = this.skillFilters[result.Column3Indexes[0]].id;

        // GetHeroes sees the values just saved because the selected* properties read PersonData on
        // every call.
        SelectInfo.UpdateHeroData(GetHeroes());
    }

    public virtual void OnLeftButtonClick()
    {
    }

    public virtual void OnRightButtonClick()
    {
    }

    #region Privates
    private SortDialog.SortCellParam[] GetCells(
        int sortIndex, int sortOrder,
        int soldierFilterIndex, int skillFilterId
        )
    {
        // The sort cell is rebuilt so it carries the requested order. sortIndex must be 0 to 3 and
        // soldierFilterIndex 0 to 4, or the lookups throw.
        var sortParam = this.sortParam.Conditions[sortIndex];
        var sortOrderValue = (SortDialog.SortOrder)sortOrder;
        sortParam = new SortDialog.SortCellParam(sortParam.Label, sortParam.IconType, sortOrderValue);

        var solderParam = this.sellFilterParam.Conditions[soldierFilterIndex];

        // Stays null when no loaded filter has skillFilterId, so the returned array can hold a
        // null third cell.
        SortDialog.SortCellParam skillParam = null;
        for (int i = 0, max = this.skillFilters.Count; i < max; i++)
        {
            if (this.skillFilters[i].id == skillFilterId)
            {
                skillParam = new SortDialog.SortCellParam(this.skillFilters[i]);
                break;
            }
        }
        return new SortDialog.SortCellParam[]{
                sortParam, solderParam, skillParam,
            };
    }
    #endregion
}
