/*
 * Backs the horizontal soldier list on the home screen by keeping the rows in SoldierList and the
 * cells on screen in Lists, and by storing the player's sort and filter choices in PersonData.
 * Subclasses supply the rows through GetSoldierList and handle row clicks, while this class
 * handles sorting, the count label, selection and cell cleanup. SetupHomeHorizontalListContent
 * must run before anything touches Lists or SoldierList, because it creates them. ActiveScreen
 * then reloads the rows. SelectedCell, Retire and Destroy all read the cells recorded in Lists.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;
using DataModel.TroopsClasses;


/// <summary>
/// Subclasses fill Lists in CellAt and subscribe OnExecuteClick and OnDetailClick to each cell, and
/// Retire and Destroy remove those same handlers.
/// </summary>
public abstract class SoldierListContentBase : HomeHorizontalListContentBase
{
    /// <summary>
    /// 各兵士の表示状態指定用
    /// </summary>
    public enum SoldierShowType
    {
        /// <summary>
        /// 基本状態
        /// </summary>
        BasicInfo,

        /// <summary>
        /// 上昇したステータスを表示する
        /// </summary>
        StatueInfo,
    }

    /// <summary>
    /// 兵士データ
    /// </summary>
    public class SoldierData
    {
        public int soldierID;
        public Sisters.SoldierType soldierType;
        public ISoldierTypeData soldierTypeData;
        public IProduceSoldierBuilding building;
    }

    /// <summary>
    /// The values are set explicitly, so cells receive stable integers.
    /// </summary>
    public enum SoldierListInfoType
    {
        ALL = 0,
        TRANING = 1,
        OWNER = 2,
    }

    /// <summary>
    /// Replaced by ActiveScreen and subclass refreshes, and Len reports its Count to the list view.
    /// </summary>
    protected IList<SoldierData> SoldierList;

    /// <summary>
    /// Keyed by cell index, as the subclass's CellAt stores it, so it holds only cells that have
    /// been laid out.
    /// </summary>
    protected Dictionary<int, SoldierListItem> Lists;

    /// <summary>
    /// Reported through StartIndex so the list view can reopen at a remembered row, and reset to 0
    /// by Setup.
    /// </summary>
    protected int CurrentStartIndex;

    /// <summary>
    /// 編成ウィンドウの政策のIDを保持
    /// </summary>
    protected int SelectSoldierId;
    //編成ウィンドウからの遷移の場合のみ
    public class PreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// Counts load requests issued by Process, while done counts completions, and the command
        /// reports finished when the two are equal.
        /// </summary>
        private int required ;
        private int done ;

        #region ILoadingIndicatorCommand implementation

        /// <summary>
        /// When the bundle was already reserved, no request is made and 0 == 0, so the command
        /// reports done at once.
        /// </summary>
        public bool isDone {
            get {
                return this.done==this.required;
            }
        }
        #endregion

        public void Process ()
        {
            // Only a missing bundle adds to required, so each call that finds nothing reserved
            // issues one more asynchronous load.
            if (!ResourceManager.ReserveIfContains ("ui-units.unity3d|units"))
            {
                this.required++;
                ResourceManager.AddLoadRequest<UnityEngine.GameObject>
                   ("ui-units.unity3d|units" , Daughters.PriorityEnum.Asynchronous,
                                Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
                }
        }
        /// <summary>
        /// Invoked by ResourceManager when the requested asset finishes loading, which moves done
        /// toward required.
        /// </summary>
        private void LoadComplete(Type type, string name)
        {
            done++;
        }
    }

    private static PreloadCommand preloadCommand = null; 
    /// <summary>
    /// Each call creates a new command and overwrites the static field, so callers get a fresh
    /// counter every time.
    /// </summary>
    public static SoldierListContentBase.PreloadCommand GetPrelaodCommand()
    {
        return preloadCommand = new PreloadCommand ();
    }

    private UILabelAOE cachedInformationValueLabelAOE;
    /// <summary>
    /// Looks up the UILabelAOE on InformationValueLabel on first access and reuses it afterwards,
    /// so Update does not call GetComponent every frame.
    /// </summary>
    protected UILabelAOE InformationValueLabelAOE
    {
        get{
            if(this.cachedInformationValueLabelAOE == null){
                this.cachedInformationValueLabelAOE = this.InformationValueLabel.GetComponent<UILabelAOE>();
            }
            return this.cachedInformationValueLabelAOE;
        }
    }

    /// <summary>
    /// Runs the base setup, then starts with empty collections and no selection (-1).
    /// </summary>
    public override void SetupHomeHorizontalListContent(UIJITContent listView, UILabel informationValueLabel, UISmartGrid informationGrid, bool showResourceUI)
    {
        base.SetupHomeHorizontalListContent(listView, informationValueLabel, informationGrid, showResourceUI);

        Lists = new Dictionary<int, SoldierListItem>();
        SoldierList = new List<SoldierData>();

        this.SelectSoldierId = -1;
    }

    /// <summary>
    /// Makes the list open at its first row and drops the static preload command.
    /// </summary>
    public virtual void Setup()
    {
        this.CurrentStartIndex = 0;
        preloadCommand = null;
    }

    public override UISceneAttributes Attributes
    {
        get
        {
            // The resource bar flag is added only when the content was set up with showResourceUI
            // true.
            UISceneAttributes attr = UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
            if (this.ShowResourceUI)
            {
                attr |= UISceneAttributes.ResourcesUI;
            }
            return attr;
        }
    }

    /// <summary>
    /// Static and readonly, so the saved sort index, order and filter index are read from
    /// PersonData once, when the static field is initialized, not each time the dialog opens.
    /// </summary>
    public static readonly MultipleSelectedColumn[] SortColumnSetting = new MultipleSelectedColumn[]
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
            }, true, Model.Instance.D.PersonData.SoldierListSortIndex,
            (SortDialog.SortOrder)Model.Instance.D.PersonData.SoldierListSortOrder),

        new SingleSelectedColumn(
            "SEARCH_TITLE_SOLDIER_CATEGORY",
            new List<SortDialog.SortCellParam>()
            {
                SortDialog.CreateParam("SEARCH_SOLDIER_ALL",SortDialog.IconType.None, false),
                SortDialog.CreateParam("SEARCH_SOLDIER_SWORDSMAN", SortDialog.IconType.SoldierSwordsman),
                SortDialog.CreateParam("SEARCH_SOLDIER_SPEARMAN",   SortDialog.IconType.SoldierSpearman),
                SortDialog.CreateParam("SEARCH_SOLDIER_CAVALRY",    SortDialog.IconType.SoldierCavalry),
                SortDialog.CreateParam("SEARCH_SOLDIER_ARCHER",     SortDialog.IconType.SoldierArcher),
                SortDialog.CreateParam("SEARCH_SOLDIER_UNIQUE_UNIT", SortDialog.IconType.SoldierUniqueUnit, false),
            }, true, Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex)
    };

    /// <summary>
    /// Virtual, so GetCells sees whatever columns a subclass returns.
    /// </summary>
    public override MultipleSelectedColumn[] CreateSortDialogContents()
    {
        return SortColumnSetting;
    }

    /// <summary>
    /// Only saves the choices and does not reload SoldierList, so the new order shows after the
    /// next ActiveScreen or a subclass refresh.
    /// </summary>
    public override void OnSortContentDecide(SortDialog.SelectedResult result)
    {
        // 結果をモデルに反映する
        Model.Instance.D.PersonData.SoldierListSortIndex = result.Column1Indexes[0];
        // The order is stored as an int, and GetCells casts it back to SortDialog.SortOrder.
        Model.Instance.D.PersonData.SoldierListSortOrder = (int)result.Column1SortOrder;
        Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex = result.Column2Indexes[0];
    }

    public override string InformationLabelKey
    {
        get { return "CITY_LIST_POOL_SOLDIER_POOL_ONE_SOLDIER_NUMBER"; }
    }


    /// <summary>
    /// Starting at -1 ensures the first Update always writes the label, since a real count or
    /// capacity never matches.
    /// </summary>
    private int prevSoldierCount = -1;
    private int prevSoldierCap = -1;
    /// <summary>
    /// Rewrites the "count / capacity" label only when either number has changed since the last
    /// write.
    /// </summary>
    public override void Update()
    {
        // An empty key means no information label, so no work is done.
        if (string.IsNullOrEmpty(this.InformationLabelKey))
        {
            return;
        }

        ICity city = Model.Instance.D.City;

        int currentCapacity = city.SoldierCapacity;
        int currentCount = city.SoldierCount;

        if (currentCapacity == this.prevSoldierCap && currentCount == this.prevSoldierCount)
        {
            return;
        }

        this.InformationValueLabel.text = string.Format("{0} / {1}", currentCount, currentCapacity);
        // The label turns to warning colour once the city is full, for example 50 soldiers against
        // a capacity of 50.
        this.InformationValueLabelAOE.FontColor = currentCount >= currentCapacity ?
                                                    UILabelAOE.FontColorType.Warning :
                                                    UILabelAOE.FontColorType.DarkBrown;

        // The grid is laid out again because the new text can change the label's width.
        this.InformationGrid.Reposition();

        // The values are cached only after a successful write, so the next frame skips the work
        // unless they change again.
        this.prevSoldierCap = currentCapacity;
        this.prevSoldierCount = currentCount;
    }

    public override string SortButtonKey
    {
        get { return "CITY_LIST_BUTTON_FILTER"; }
    }

    public override string SubButtonKey
    {
        get{ return "CITY_LIST_BUTTON_STATUS_INFO"; }
    }

    public override string SubButtonIconName { get { return "icon-switch-info";} }

    public override HomeHorizontalListUI.ButtonType SubButtonType { get{ return HomeHorizontalListUI.ButtonType.Switch; } }

    public override HomeHorizontalListUI.ButtonSize SubButtonSize { get { return HomeHorizontalListUI.ButtonSize.Medium;} }

    public override string CellPrefabPath
    {
        get { return "Prefabs/SceneHome/UI/SoldierListItem"; }
    }
    /// <summary>
    /// Length comes from the current rows, so it changes only when SoldierList is reassigned.
    /// </summary>
    public override int Len
    {
        get { return this.SoldierList.Count; }
    }
    public override int StartIndex
    {
        get { return CurrentStartIndex; }
    }

    /// <summary>
    /// Case numbers are positions in the status column plus one. Index 0, the "SORT_ID" cell,
    /// matches case 1, which is labelled soldier and returns an ID sort.
    /// </summary>
    protected DataModel.TroopsClasses.SoldierSortType GetSortType(int sort, SortDialog.SortOrder order)
    {
        switch (sort + 1)
        {
            // With Asc this returns SortAsc, and with any other order it returns IDDesc.
            case 1: //ソート:兵士
                return order == SortDialog.SortOrder.Asc ?
                    DataModel.TroopsClasses.SoldierSortType.SortAsc : DataModel.TroopsClasses.SoldierSortType.IDDesc;
            case 2: //ソート:体力
                return order == SortDialog.SortOrder.Asc ?
                    DataModel.TroopsClasses.SoldierSortType.HPAsc : DataModel.TroopsClasses.SoldierSortType.HPDesc;
                case 3: //ソート:攻撃力
                    return order == SortDialog.SortOrder.Asc ?
                        DataModel.TroopsClasses.SoldierSortType.AttackAsc : DataModel.TroopsClasses.SoldierSortType.AttackDesc;
                case 4: //ソート:近接防御
                    return order == SortDialog.SortOrder.Asc ?
                        DataModel.TroopsClasses.SoldierSortType.DefenceAsc : DataModel.TroopsClasses.SoldierSortType.DefenceDesc;
                case 5: //ソート:遠隔防御
                    return order == SortDialog.SortOrder.Asc ?
                        DataModel.TroopsClasses.SoldierSortType.RangeDefenceAsc : DataModel.TroopsClasses.SoldierSortType.RangeDefenceDesc;
                case 6: //ソート:移動速度
                    return order == SortDialog.SortOrder.Asc ?
                        DataModel.TroopsClasses.SoldierSortType.MoveSpeedAsc : DataModel.TroopsClasses.SoldierSortType.MoveSpeedDesc;
                case 7: //ソート:射程
                    return order == SortDialog.SortOrder.Asc ?
                        DataModel.TroopsClasses.SoldierSortType.MaxAttackRangeAsc : DataModel.TroopsClasses.SoldierSortType.MaxAttackRangeDesc;
                case 8: //ソート:攻撃速度
                    return order == SortDialog.SortOrder.Asc ?
                        DataModel.TroopsClasses.SoldierSortType.AttackSpeedAsc : DataModel.TroopsClasses.SoldierSortType.AttackSpeedDesc;
            // Any other index falls here, for example sort 8 makes case 9 and returns SortAsc.
            default:
                return DataModel.TroopsClasses.SoldierSortType.SortAsc;
        }
    }

    // ソートの指定からソート条件を作成する
    private SortDialog.SortCellParam[] GetCells(int sortIndex, int sortOrder, int soldierFilterIndex)
    {
        // columns[1] is read below, so a subclass that returns a single column must also override
        // SelectedCells and DefaultCells, as TrainingSoldierListContent does.
        MultipleSelectedColumn[] columns = CreateSortDialogContents();

        SortDialog.SortCellParam param0 = columns[0].Conditions[sortIndex];
        SortDialog.SortOrder order = (SortDialog.SortOrder)sortOrder;
        // The chosen status cell is rebuilt with the saved order so the dialog shows that order
        // rather than the cell's built-in one.
        param0 = new SortDialog.SortCellParam(param0.Label, param0.IconType, order); 

        SortDialog.SortCellParam param1 = columns[1].Conditions[soldierFilterIndex];
        // The third slot is null because this dialog has only a status column and a category
        // column.
        SortDialog.SortCellParam[] cells = new SortDialog.SortCellParam[] { param0, param1, null };
        return cells;
    }

    public override SortDialog.SortCellParam[] SelectedCells
    {
        get { return GetCells(Model.Instance.D.PersonData.SoldierListSortIndex, Model.Instance.D.PersonData.SoldierListSortOrder, Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex); }
    }

    /// <summary>
    /// Index 0 with order 0 selects the "SORT_ID" cell, and filter index 0 selects
    /// "SEARCH_SOLDIER_ALL".
    /// </summary>
    public override SortDialog.SortCellParam[] DefaultCells
    {
        get { return GetCells(0, 0, 0); }
    }

    public override HomeHorizontalListUI.IconSize SortIconSize { get { return HomeHorizontalListUI.IconSize.Soldier; } }

    public override void ActiveScreen()
    {
        // Rows are fetched again every time the screen becomes active, using the subclass's
        // current sort settings.
        this.SoldierList = this.GetSoldierList();
    }

    /// <summary>
    /// Unsubscribes before the cell is recycled, because CellAt subscribes again with += each time
    /// a cell is reused, and leftover handlers would fire twice.
    /// </summary>
    public override void Retire(UIWidget cell)
    {
        SoldierListItem item = cell.GetComponent<SoldierListItem>();
        item.OnExecuteCallback -= OnExecuteClick;
        item.OnDetailCallback -= OnDetailClick;
        item.Retire();
        base.Retire(cell);
    }

    public override void Destroy()
    {
        // The field is looked up on the runtime type with public, non-public, static and instance
        // flags, so a subclass's event backing field is found whatever its access.
        var backingField = this.GetType().GetField(
            "OnSubStuteChanged",
            System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Static |
            System.Reflection.BindingFlags.Instance);
        if (backingField != null)
        {
            object value = backingField.GetValue(this);
            // Only a delegate value that is actually stored is removed from the event of the same
            // name.
            if (value != null && value is Delegate)
            {
                this.GetType().GetEvent("OnSubStuteChanged").RemoveEventHandler(this, value as Delegate);
            }
        }

        // Every cell still held in Lists has its handlers removed before base.Destroy runs.
        foreach (SoldierListItem item in Lists.Values)
        {
            item.OnExecuteCallback -= OnExecuteClick;
            item.OnDetailCallback -= OnDetailClick;
            item.Retire();
        }
        base.Destroy();
    }

    /// <summary>
    /// Marks one soldier as selected (or clears the selection), scrolls its cell into full view if
    /// it is clipped, and grays out every other visible cell.
    /// </summary>
    public void SelectedCell(bool isSelected, int soldierId)
    {
        // SelectSoldierId is what CellAt reads, so cells created later pick up the same selection
        // state.
        this.SelectSoldierId = isSelected ? soldierId : -1;

        SoldierListItem selectedItem = null;
        List<SoldierListItem> otherItems = new List<SoldierListItem>();

        foreach (SoldierListItem item in Lists.Values)
        {
            if (item.SoliderID == soldierId)
            {
                selectedItem = item;
                break;
            }
        }

        if (isSelected && selectedItem != null)
        {
            UIWidget widget = selectedItem.GetComponent<UIWidget>();
            Transform trans = selectedItem.transform;
            float panelWidth = widget.panel.width;
            // Converts the cell's x to panel coordinates from the left edge: half the panel width
            // plus the cell's and its grandparent's local x. For example 1000 / 2 + 100 − 300
            // gives 300.
            float pos = panelWidth / 2 + trans.localPosition.x + trans.parent.parent.localPosition.x;
            // Half the widget width by a right shift, for example 200 >> 1 = 100, so the cell
            // spans 200 to 400 in that example.
            int halfWidth = widget.width >> 1;

            float panelLeft = pos - halfWidth;
            float panelRight = pos + halfWidth;

            // The list is repopulated from the selected cell only when part of the cell falls
            // outside 0 to panelWidth.
            if (panelLeft < 0 || panelRight > panelWidth)
            {
                ListView.Populate(selectedItem.CellIndex, 0, 0);
            }
        }

        // Lists is scanned again after Populate may have changed which cells are present, and the
        // selected item is split from the rest.
        foreach (SoldierListItem item in Lists.Values)
        {
            if (item.SoliderID == soldierId)
            {
                selectedItem = item;
                continue;
            }

            otherItems.Add(item);
        }

        // 表示されていない場合は処理をスキップ
        if (selectedItem != null) { selectedItem.Selected(isSelected); }

        // Other cells are grayed when selecting and ungrayed when clearing.
        otherItems.ForEach(s => s.GrayoutImmediate(isSelected));
    }

    protected abstract void OnExecuteClick(ISoldier soldier, Action onUpdate, Action onClose, IProduceSoldierBuilding building);

    protected abstract void OnDetailClick(ISoldier soldier);
    /// <summary>
    /// Returns the rows for this list in display order, and ActiveScreen stores them in
    /// SoldierList.
    /// </summary>
    protected abstract List<SoldierData> GetSoldierList();
}
