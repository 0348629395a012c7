/*
 * Shows a modal sort and filter dialog with one to three columns and reports the user's choices
 * through one callback. Callers pass MultipleSelectedColumn instances to Show, either directly or
 * through the Show1Column to Show3Column wrappers. Validate runs first, then the scene manager
 * loads the prefab whose name ends in the column count, and Setup stores the callback and columns
 * and fills each title label. OnShowing binds each column to its widget. Confirming or pressing
 * back gathers each column's selected indexes, icons, labels and sort order into a SelectedResult,
 * invokes the callback and removes the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ソート、絞り込み、並び替え共通ソートダイアログ<br /><br />
/// コールバックは、引数で取ったソートダイアログで保持しているCategoryLabelが Dictionaryのキーに登録されてる名前でないと表示されないので注意！！！！！<br /><br />
/// 基本的に、コールバックで返ってくれる値は idx(Linqを使って、idxのリストに変換できます) categoryKey string(Dictionaryのキー Linq Selectで全部返せます)<br /><br />
/// また、ソートダイアログの構成を変更したい時は、SortDialog2Columnを編集してください
/// </summary>
public class SortDialog : UISceneNode
{
    /// <summary>
    /// 利用側からはこの列数以下指定してください
    /// </summary>
    private const int MaxColumnCount = 3;
    /// <summary>
    /// ソートカラムそれぞれに表示するタイトルウィジェット
    /// </summary>
    [SerializeField]
    private List<UILabel> categoryLabel = null;
    /// <summary>
    /// スキル絞り込みダイアログの列
    /// </summary>
    [SerializeField]
    private List<UIJITContent> dialogColumns = null;
    /// <summary>
    /// 表示用データ
    /// </summary>
    private MultipleSelectedColumn[] columns;

    /// <summary>
    /// コールバック
    /// </summary>
    private Action<SelectedResult> callback;

    /// <summary>
    /// 絞込と、ソートのボタンの属性
    /// </summary>
    public override UISceneAttributes Attributes
    {
        get
        {
            // The value is fixed for every instance; nothing in this class changes it.
            return UISceneAttributes.StrongDialog;
        }
    }

    /// <summary>
    /// アイコンの種類
    /// </summary>
    public enum IconType
    {
        /// <summary>
        /// Each member is turned into a sprite name by SortCellParam.GetSpriteName, so a new member
        /// needs a case there to get its own sprite.
        /// </summary>
        None,
        /// <summary>
        /// On and Off resolve to the same sprites as AutoAppRovalOn and AutoAppRovalOff.
        /// </summary>
        On,                 //オートバトル
        Off,                //オートバトル
        Resource,           //建物分類資源
        Soldier,            //建物分類兵士
        Decoration,         //建物分類装飾
        CityOther,          //建物分類その他
        BuildableAll,       //建物生産キューに追加可
        Hp,                 //HP
        Attack,             //アタック
        MeleeResistance,    //白兵防御
        RangedResistance,   //遠隔防御
        Mobility,           //機動
        AttackRange,        //射程範囲
        AttackSpeed,        //攻撃速度
        DeploymentTime,     //出陣時間
        SoldierSwordsman,   //武将兵種歩兵
        SoldierSpearman,    //武将兵種槍兵
        SoldierCavalry,     //武将兵種騎兵
        SoldierArcher,      //武将兵種弓兵
        SoldierUniqueUnit,  //武将兵種特殊兵
        Rarity,             //武将レアリティ
        Lv,                 //武将レベル
        ArmyLimit,          //統率武将数
        Sell,               //売却
        StanceActive,       //武将戦法：積極的に
        StanceModestly,     //武将戦法：慎重に
        StanceCarefree,     //武将戦法：放任
        MotivationChampionShip,//返礼モード編成：敵武勲
        MotivationProfit,      //返礼モード編成：埋伏利益
        MotivationFriendShip,  //返礼モード編成：親密戦闘
        MotivationChillin,     //返礼モードの編成での休憩
        AutoAppRovalOn,        //連合自動承認ON
        AutoAppRovalOff,       //連合自動承認OFF
        Participate,           //連合の募集中・活動中馬スク
        LatestLoginTime,       //連合の最終ログイン時間
    }

    /// <summary>
    /// データクラス
    /// </summary>
    public class SortCellParam
    {
        /// <summary>
        /// All fields are readonly and set only through the constructors, so a cell cannot change
        /// after creation.
        /// </summary>
        public readonly string Label;
        public readonly IconType IconType;
        /// <summary>
        /// Resolved once at construction and never null.
        /// </summary>
        public readonly string SpriteName;
        public readonly bool IsReset;

        /// <summary>
        /// Only the two IconType constructors can set a fixed order; the master-data constructor
        /// always leaves it None.
        /// </summary>
        public readonly SortOrder FixedOrder;

        /// <summary>
        /// The chained private constructor runs first and fills label, sprite, reset flag and
        /// order; IconType is assigned afterwards.
        /// </summary>
        public SortCellParam(string label, IconType iconType, bool isReset = false, SortOrder fixedOrder = SortOrder.None)
            : this(label, GetSpriteName(iconType), isReset, fixedOrder)
        {
            IconType = iconType;
        }

        /// <summary>
        /// Same result as the first constructor with isReset forced to false, for callers that only
        /// want to fix the order.
        /// </summary>
        public SortCellParam(string label, IconType iconType, SortOrder fixedOrder)
            : this(label, GetSpriteName(iconType), false, fixedOrder)
        {
            IconType = iconType;
        }

        /// <summary>
        /// The master's name becomes the label and its graphic is used directly as the sprite name,
        /// so no IconType lookup happens and IconType stays None.
        /// </summary>
        public SortCellParam(Sisters.HeroListSkillFilteringMaster master)
            : this(master.name, master.graphic, false, SortOrder.None)
        {
            IconType = IconType.None;
        }

        private SortCellParam(string label, string spriteName, bool isReset, SortOrder fixedOrder)
        {
            Label      = label;
            // A null sprite name becomes an empty string, so readers of SpriteName never see null.
            SpriteName = string.IsNullOrEmpty(spriteName) ? string.Empty : spriteName;
            IsReset    = isReset;

            FixedOrder = fixedOrder;
        }

        /// <summary>
        /// Maps an icon type to a sprite name by a fixed switch; values without their own case take
        /// the default branch.
        /// </summary>
        private static string GetSpriteName(IconType iconType)
        {
            switch (iconType)
            {
                case IconType.None                 : return "icon-filter-none";
                case IconType.On                   : return "icon-auto-approval-on";
                case IconType.Off                  : return "icon-auto-approval-off";
                case IconType.Resource             : return "icon-building-type-resource";
                case IconType.Soldier              : return "icon-building-type-unit";
                case IconType.Decoration           : return "icon-building-type-etc";
                case IconType.CityOther            : return "icon-building-type-wonder";
                case IconType.BuildableAll         : return "icon-buildable";
                case IconType.Hp                   : return "icon-health";
                case IconType.Attack               : return "icon-attack";
                case IconType.MeleeResistance      : return "icon-resistance-hand";
                case IconType.RangedResistance     : return "icon-resistance-range";
                case IconType.Mobility             : return "icon-mobility";
                case IconType.AttackRange          : return "icon-attack-range";
                case IconType.AttackSpeed          : return "icon-attack-delay";
                case IconType.DeploymentTime       : return "icon-sortie-time";
                case IconType.SoldierSwordsman     : return "icon-military-militia";
                case IconType.SoldierSpearman      : return "icon-military-spearman";
                case IconType.SoldierCavalry       : return "icon-military-cavaly";
                case IconType.SoldierArcher        : return "icon-military-archer";
                case IconType.SoldierUniqueUnit    : return "icon-military-unique";
                case IconType.Rarity               : return "icon-rarity";
                case IconType.Lv                   : return "icon-level";
                case IconType.ArmyLimit            : return "icon-army-limit";
                case IconType.Sell                 : return "icon-sell";
                case IconType.StanceActive         : return "icon-stance-active";
                case IconType.StanceModestly       : return "icon-stance-modestly";
                case IconType.StanceCarefree       : return "icon-stance-carefree";
                case IconType.MotivationChampionShip:return "icon-motivation-championship";
                case IconType.MotivationProfit     : return "icon-motivation-profit";
                case IconType.MotivationFriendShip : return "icon-motivation-friendship";
                case IconType.MotivationChillin    : return "icon-motivation-chillin";                 
                case IconType.AutoAppRovalOn       : return "icon-auto-approval-on";
                case IconType.AutoAppRovalOff      : return "icon-auto-approval-off";      
                case IconType.Participate          : return "icon-participate";
                case IconType.LatestLoginTime      : return "icon-latest-login-time";
                default                            : return "icon-auto-approval-on";
            }
        }
    }

    /// <summary>
    /// ソート方法
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Default value, so result slots for columns that were not supplied report None.
        /// </summary>
        None,
        Desc,
        Asc
    }

    /// <summary>
    /// ソートダイアログ（1列）を表示<br />
    /// 配列にしてみたかったので、インスタンスを引数として受け取ります
    /// </summary>
    /// <param name="callback">決定ボタンを押したときのコールバック</param>
    /// <param name="column1">1列目</param>
    public static void Show1Column(Action<SelectedResult> callback, MultipleSelectedColumn column1)
    {
        // Wraps the column in an array so every overload goes through Show and its validation.
        Show(callback, new[] { column1 });
    }

    /// <summary>
    /// ソートダイアログ（2列）を表示<br />
    /// 配列にしてみたかったので、インスタンスを引数として受け取ります
    /// </summary>
    /// <param name="callback">決定ボタンを押したときのコールバック</param>
    /// <param name="column1">1列目</param>
    /// <param name="column2">2列目</param>
    public static void Show2Column(Action<SelectedResult> callback, MultipleSelectedColumn column1, MultipleSelectedColumn column2)
    {
        Show(callback, new[] { column1, column2 });
    }

    /// <summary>
    /// ソートダイアログ（3列）を表示<br />
    /// 配列にしてみたかったので、インスタンスを引数として受け取ります
    /// </summary>
    /// <param name="callback">決定ボタンを押したときのコールバック</param>
    /// <param name="column1">1列目</param>
    /// <param name="column2">2列目</param>
    /// <param name="column3">3列目</param>
    public static void Show3Column(Action<SelectedResult> callback, MultipleSelectedColumn column1, MultipleSelectedColumn column2, MultipleSelectedColumn column3)
    {
        Show(callback, new[] { column1, column2, column3 });
    }

    /// <summary>
    /// 可変長引数で引数を受け取ります
    /// </summary>
    /// <param name="callback">決定ボタンを押したときのコールバック</param>
    /// <param name="columns">各列</param>
    public static void Show(Action<SelectedResult> callback, params MultipleSelectedColumn[] columns)
    {
        // Validation throws UnityException before any prefab is requested, so a bad call adds no
        // screen.
        Validate(columns);

        // The prefab is picked by column count, for example two columns load SortDialog2. The
        // lambda calls Setup on the new object, giving it the callback and columns that OnShowing
        // later reads.
        UISceneManager.Instance.AddScreen(
            string.Format("Prefabs/Common/UI/SortDialog/SortDialog{0}", columns.Length),
            new TransitionDialog(),
            Daughters.CategoryEnum.Common,
            go => go.GetComponent<SortDialog>().Setup(callback, columns));
    }

    /// <summary>
    /// パラメータ作成のヘルパメソッド
    /// </summary>
    public static SortCellParam CreateParam(string label, IconType iconType = IconType.None, bool isReset = false)
    {
        // Builds a cell with no fixed order. IconType.None still resolves to its own sprite.
        return new SortCellParam(label, iconType, isReset, SortOrder.None);
    }

    /// <summary>
    /// 選択したタグを取得
    /// </summary>
    public struct SelectedResult
    {
        /// <summary>
        /// Lists for columns that were not supplied stay null. For example, a two-column dialog
        /// yields null Column3Indexes, Column3Icon and Column3CategoryKeys.
        /// </summary>
        public IList<int> Column1Indexes;
        public IList<string> Column1Icon;
        public IList<string> Column1CategoryKeys;
        public SortOrder Column1SortOrder;

        public IList<int> Column2Indexes;
        public IList<string> Column2Icon;
        public IList<string> Column2CategoryKeys;
        public SortOrder Column2SortOrder;

        public IList<int> Column3Indexes;
        public IList<string> Column3Icon;
        public IList<string> Column3CategoryKeys;
        public SortOrder Column3SortOrder;

        public SelectedResult(IList<int> column1Indexes, IList<string> column1Icon, IList<string> category1Keys, SortOrder column1SortOrder,
        IList<int> column2Indexes, IList<string> column2Icon, IList<string> category2Keys, SortOrder column2SortOrder,
        IList<int> column3Indexes, IList<string> column3Icon, IList<string> category3Keys, SortOrder column3SortOrder)
        {
            Column1Indexes = column1Indexes;
            Column1Icon = column1Icon;
            Column1CategoryKeys = category1Keys;
            Column1SortOrder = column1SortOrder;

            Column2Indexes = column2Indexes;
            Column2Icon = column2Icon;
            Column2CategoryKeys = category2Keys;
            Column2SortOrder = column2SortOrder;

            Column3Indexes = column3Indexes;
            Column3Icon = column3Icon;
            Column3CategoryKeys = category3Keys;
            Column3SortOrder = column3SortOrder;
        }
    }

    /// <summary>
    /// 選択肢決定
    /// </summary>
    public void OnSelectedClick()
    {
        //選択した項目のIndex
        var columnSelectedIndex = new List<int>[MaxColumnCount];
        //選択したカテゴリのキー
        var columnSelectedIcon = new List<string>[MaxColumnCount];
        // Filled from each column's SelectedLabels, which are the category keys the caller gets
        // back.
        var columnSelectedCategoryKeys = new List<string>[MaxColumnCount];
        //ソートダイアログの並びで変更した場合は、以下の配列を編集する
        var columnSortOrder = new SortOrder[MaxColumnCount];

        // Only the first columns.Length slots are written; the rest keep null lists and
        // SortOrder.None, which is why the fixed indexes 0 to 2 below are always valid.
        for (int i = 0, len = columns.Length; i < len; i++)
        {
            // Each column reports its own selection state; this method only copies the references
            // into the result.
            columnSelectedIndex[i] = columns[i].SelectedIndexes;
            columnSelectedIcon[i] = columns[i].SelectedIcons;
            columnSelectedCategoryKeys[i] = columns[i].SelectedLabels;
            columnSortOrder[i] = columns[i].SortOrder;
        }

        // The callback runs first and the dialog asks to be removed afterwards. A null callback
        // throws here before the removal.
        callback(
            new SelectedResult(
            columnSelectedIndex[0], 
            columnSelectedIcon[0], 
            columnSelectedCategoryKeys[0], 
            columnSortOrder[0],
            columnSelectedIndex[1], 
            columnSelectedIcon[1], 
            columnSelectedCategoryKeys[1],
            columnSortOrder[1],
            columnSelectedIndex[2], 
            columnSelectedIcon[2], 
            columnSelectedCategoryKeys[2], 
            columnSortOrder[2]));
        // OnBackKey also comes here, so backing out confirms the current selection instead of
        // discarding it.
        UISceneManager.Instance.RemoveScreen(false);
    }

    public override void OnUnspawn()
    {
        // Each column widget is emptied before the base unspawn, so no cells from this showing
        // stay on the widgets.
        foreach (var obj in dialogColumns)
        {
            obj.Empty();
        }

        base.OnUnspawn();
    }

    public override void OnBackKey()
    {
        // There is no cancel path: back delivers the same result as the confirm button.
        OnSelectedClick();
    }

    private static void Validate(MultipleSelectedColumn[] columns)
    {
        // More columns than MaxColumnCount would not fit the result arrays or the three serialized
        // widget slots.
        if (columns.Length > MaxColumnCount)
        {
            throw new UnityException("invalid parameter count!!");
        }
        // Zero columns pass validation. Each supplied column must have Conditions set.
        for (int i = 0, len = columns.Length; i < len; i++)
        {
            if (columns[i].Conditions == null)
            {
                throw new UnityException("find no setting row parameter!!");
            }
        }
    }

    private void Setup(Action<SelectedResult> callback, MultipleSelectedColumn[] columns)
    {
        this.callback = callback;
        this.columns = columns;
        for (int i = 0, len = columns.Length; i < len; i++)
        {
            // The title text is looked up in the UI dictionary by the column's CategoryKey, one
            // label per column index.
            categoryLabel[i].text = Model.Instance.D.UIDicMapping.Get(columns[i].CategoryKey);
        }
    }

    protected override void OnShowing()
    {
        base.OnShowing();

        for (int i = 0, len = columns.Length; i < len; i++)
        {
            // Columns are numbered from 1 (i + 1) and each one binds to the widget at its own
            // index.
            columns[i].Setup(i + 1, dialogColumns[i]);
        }
    }
}
