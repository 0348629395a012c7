/*
 * Shows one shared detail dialog whose body is a content prefab chosen by the content component
 * type. Each static Show method runs Preload for its content type, then SetupDetailItem opens the
 * dialog screen through UISceneManager. The screen callback calls Setup<T>, which spawns the
 * mapped prefab into InfoArea, resets the shared widgets and hands them to the content through
 * SetupBase, before the caller's lambda fills in the data. The content component kept in item then
 * drives Attributes, OnActive and GetTarget, and OnUnspawn releases it, so Setup must run before
 * those members are used.
 */
using UnityEngine;
using System;
using Daughters;
using DataModel;
using System.Collections.Generic;

/// <summary>
/// 詳細ダイアログ
/// </summary>
public class DetailDialog : UISceneNode
{
    /// <summary>
    /// Content component of the prefab spawned by Setup. It is null until then; Attributes checks
    /// for null, but OnUnspawn, OnActive and GetTarget dereference it directly.
    /// </summary>
    private DetailDialogItem item;
    /// <summary>
    /// Spawned content instance, kept so OnUnspawn can hand it back through
    /// ResourceManager.Unspawn.
    /// </summary>
    private GameObject itemObject;
    // 共通ヘッダー部分
    [SerializeField]
    private GameObject headArea;
    [SerializeField]
    private UISprite headCivIcon;
    [SerializeField]
    private UILabel headBuildNameLabel;
    [SerializeField]
    private GameObject headLevelArea;
    [SerializeField]
    private UILabel headLevelLabel;
    //共通インフォメーション部分
    [SerializeField]
    private GameObject infoBarArea;
    [SerializeField]
    private UILabel infoBarLabel;
    [SerializeField]
    private UILabel infoBarValueLabel;
    //共通アイコンサムネイル部分
    [SerializeField]
    private UISprite thumbnailSprite;
    [SerializeField]
    private UISprite thumbnailBgSprite;
    [SerializeField]
    private UISprite thumbnailLightSprite;
    // インフォメーション部分
    public UIWidget InfoArea;
    [SerializeField]
    private GameObject countInfoArea;
    [SerializeField]
    private UISprite countIcon;
    [SerializeField]
    private UILabel countLabel;
    [SerializeField]
    private UILabel maxCountLabel;
    [SerializeField]
    private UISprite siteAreaIcon;
    [SerializeField]
    private UILabel ageLabel;
    [SerializeField]
    private UISprite typeIcon;

    /// <summary>
    /// Margins for the four sides of a content item's buttonArea, read by
    /// DetailDialogItem.SetupBase.
    /// </summary>
    public ButtonAnchors ButtonAnchor;

    /// <summary>
    /// Title key returned by Name. Content items overwrite it through their HeadTitle setter, so
    /// this default applies only while no item sets one.
    /// </summary>
    public string HeadName = "GACHA_LIST_MAIN_TITLE";

    public override string Name
    {
        get
        {
            return HeadName;
        }
    }

    /// <summary>
    /// Fallback used only while item is null. Once Setup has run, the item's own set replaces it,
    /// and the base DetailDialogItem set omits SubRoot.
    /// </summary>
    private UISceneAttributes attr = UISceneAttributes.ButtonClose
                                     | UISceneAttributes.ResourcesUI
                                     | UISceneAttributes.WeakHeader
                                     | UISceneAttributes.WeakFrame
                                     | UISceneAttributes.SubRoot;
    public override UISceneAttributes Attributes
    {
        get
        {
            return item == null ? attr : item.Attributes;
        }
    }

    /// <summary>
    /// Maps each content component type to the prefab path that Setup&lt;T&gt; spawns. A T with no
    /// entry makes the lookup in Setup throw KeyNotFoundException, so a new content type needs an
    /// entry here.
    /// </summary>
    static IDictionary<Type, string> modeMaps = new Dictionary<Type, string> {
        { typeof(BattleBuildingDetailDialogItem), "Prefabs/SceneHome/UI/DetailDialog/BattleBuilding" },
        { typeof(WeaponDetailDialogItem), "Prefabs/SceneHome/UI/DetailDialog/Weapon" },
        { typeof(SoldierViewDetailDialogItem), "Prefabs/SceneHome/UI/DetailDialog/Soldier" },
        { typeof(ItemDetailItem), "Prefabs/SceneHome/UI/DetailDialog/ItemDetail" },
        { typeof(HomeTownCenterDetailParts), "Prefabs/SceneHome/UI/DetailDialog/Building/TownCenterDetail" },
        { typeof(HomeArmyHouseDetailParts), "Prefabs/SceneHome/UI/DetailDialog/Building/ArmyHouseDetail" },
        { typeof(HomeResourceDetailParts), "Prefabs/SceneHome/UI/DetailDialog/Building/ResourceDetail" },
        { typeof(HomeStoreHouseDetailParts), "Prefabs/SceneHome/UI/DetailDialog/Building/StoreHouseDetail" },
        { typeof(HomeSoldierTrainDetailParts), "Prefabs/SceneHome/UI/DetailDialog/Building/SoldierTrainDetail" },
        { typeof(HomeDecorationDetailParts), "Prefabs/SceneHome/UI/DetailDialog/Building/DecorationDetail" },
        { typeof(HomeWonderDetailParts), "Prefabs/SceneHome/UI/DetailDialog/Building/WonderDetail" },
        { typeof(ShopDetailItem), "Prefabs/SceneHome/UI/DetailDialog/ShopDetail" },
    };

    /// <summary>
    /// Optional per-type preload steps. Each one receives the continuation that opens the dialog,
    /// and Preload calls that continuation directly for types without an entry.
    /// </summary>
    static IDictionary<Type, Action<Action>> preloadFuncs = new Dictionary<Type, Action<Action>>();

    /// <summary>
    /// Every Show method has this shape: Preload for the content type, then open the dialog with a
    /// bottom transition under a screen category, where the lambda passes the caller's arguments to
    /// the new content's Setup. T must itself be a mapped type such as HomeTownCenterDetailParts,
    /// since modeMaps has no entry for the base class.
    /// </summary>
    public static void ShowBuilding<T>(IBuildingClassData building, Action<IBuildingClassData, bool, Action> onExecute)
        where T : HomeBuildingDetailPartsBase
    {
        Preload<T>(() =>
        {
            SetupDetailItem<T>(
                (parts) =>
                {
                    parts.Setup(building, onExecute);
                },
                new TransitionBottom(),
                CategoryEnum.Home
            );
        });
    }

    public static void ShowBuilding<T>(Home.BuildingObject building, bool isLevelUp)
        where T : HomeBuildingDetailPartsBase
    {
        Preload<T>(() =>
        {
            SetupDetailItem<T>(
                (parts) =>
                {
                    parts.Setup(building, isLevelUp);
                },
                new TransitionBottom(),
                CategoryEnum.Home
            );
        });
    }

    public static void ShowItem(IMyItemBase item)
    {
        Preload<ItemDetailItem>(() =>
        {
            SetupDetailItem<ItemDetailItem>(
                (parts) =>
                {
                    parts.Setup(item);
                },
                new TransitionBottom(),
                CategoryEnum.Item
            );
        });
    }

    /// <summary>
    /// Shop details open under CategoryEnum.Shop, and the arguments pass unchanged to
    /// ShopDetailItem.Setup.
    /// </summary>
    public static void ShowShop(IMerchandise param, int previewCost, System.Action itemExpirationReturnCallback)
    {
        Preload<ShopDetailItem>(() =>
        {
            SetupDetailItem<ShopDetailItem>(
                (parts) =>
                {
                    parts.Setup(param, previewCost, itemExpirationReturnCallback);
                },
                new TransitionBottom(),
                CategoryEnum.Shop
            );
        });
    }

    /// <summary>
    /// soldierTypeId1LVDown defaults to -1, the same value that the building-based overload below
    /// passes.
    /// </summary>
    public static void ShowSoldier(int soldierTypeId, SoldierDetailDialogItem.Mode mode, bool showBasicParam = false, int soldierTypeId1LVDown = -1)
    {
        Preload<SoldierViewDetailDialogItem>(() =>
        {
            SetupDetailItem<SoldierViewDetailDialogItem>(
                (parts) =>
                {
                    parts.Setup(soldierTypeId, mode, showBasicParam, soldierTypeId1LVDown);
                },
                new TransitionBottom(),
                CategoryEnum.Home
            );
        });
    }

    public static void ShowSoldier(IProduceSoldierBuilding building, int soldierId, SoldierDetailDialogItem.Mode mode, bool showBasicParam = false)
    {
        Preload<SoldierViewDetailDialogItem>(() =>
        {
            SetupDetailItem<SoldierViewDetailDialogItem>(
                (parts) =>
                {
                    parts.Setup(building, soldierId, mode, showBasicParam, -1);
                },
                new TransitionBottom(),
                CategoryEnum.Home
            );
        });
    }

    public static void ShowBattleBuilding(BattleBuildingBasic battleBuilding, BattleBuildingBasic building1LVDown)
    {
        Preload<BattleBuildingDetailDialogItem>(() =>
        {
            SetupDetailItem<BattleBuildingDetailDialogItem>(
                (parts) =>
                {
                    parts.Setup(battleBuilding, building1LVDown);
                },
                new TransitionBottom(),
                CategoryEnum.Home
            );
        });
    }

    public static void ShowWeapon(WeaponSiegeBasic weaponSiege, WeaponSiegeBasic weapon1LVDown)
    {
        Preload<WeaponDetailDialogItem>(() =>
        {
            SetupDetailItem<WeaponDetailDialogItem>(
                (parts) =>
                {
                    parts.Setup(weaponSiege, weapon1LVDown);
                },
                new TransitionBottom(),
                CategoryEnum.Home
            );
        });
    }

    /// <summary>
    /// Copies every mapped prefab path into a new list, so callers can change the list without
    /// touching modeMaps.
    /// </summary>
    public static List<string> GetPartsPrefabPathList()
    {
        var prefabPaths = new string[modeMaps.Values.Count];
        modeMaps.Values.CopyTo(prefabPaths, 0);
        return new List<string>(prefabPaths);
    }

    /// <summary>
    /// The lookup uses the exact type, so an entry for a base type does not cover its subclasses.
    /// </summary>
    public static void Preload<T>(Action callback) where T: DetailDialogItem
    {
        var type = typeof(T);
        if (preloadFuncs.ContainsKey(type))
        {
            preloadFuncs[type](callback);
        }
        else
        {
            callback();
        }
    }

    public T Setup<T>(bool showResourceUI = true) where T : DetailDialogItem
    {
        string path = modeMaps[typeof(T)];

        // When ReserveIfContains returns false, the prefab is requested at synchronous priority
        // before the Spawn call that follows, with a lifetime that ends at level change.
        if (!ResourceManager.ReserveIfContains(path))
        {
            ResourceManager.AddLoadRequest(
                loadPath: path,
                loadPriority: PriorityEnum.Synchronous,
                lifeTime: LifeTimeEnum.OnLevelChange
                );
        }

        itemObject = ResourceManager.Spawn(path, this.InfoArea.transform, enabled: true);
        // Zero offsets on every side stretch the content widget to fill InfoArea.
        itemObject.GetComponent<UIWidget>().SetAnchor(InfoArea.gameObject, 0, 0, 0, 0);
        item = itemObject.GetComponent<T>();
        // Optional widgets start hidden on every Setup. Only content that calls SetCountLabel,
        // DisplayTechnologyAge or SetCategoryIconSpriteName shows them again.
        countInfoArea.SetActive(false);
        siteAreaIcon.gameObject.SetActive(false);
        ageLabel.gameObject.SetActive(false);
        typeIcon.gameObject.SetActive(false);
        item.SetupBase(this, headArea, headCivIcon, headBuildNameLabel, headLevelArea, headLevelLabel, thumbnailSprite, thumbnailBgSprite, thumbnailLightSprite, infoBarArea, infoBarLabel, infoBarValueLabel, countInfoArea, countIcon, countLabel, maxCountLabel, siteAreaIcon, showResourceUI);

        // Added on each Setup and removed once in OnUnspawn, so the two calls must alternate or
        // the dialog collects extra copies.
        gameObject.AddComponent<UIAutoAdjustDepth>();

        // GetComponent<T> already returned a T, so this cast only narrows the field's static type.
        return item as T;
    }

    public override void OnUnspawn()
    {
        // Releases the item before returning its instance to ResourceManager, then removes the
        // depth adjuster that Setup added.
        base.OnUnspawn();
        item.OnUnspawn();
        ResourceManager.Unspawn(itemObject);
        Destroy(this.GetComponent<UIAutoAdjustDepth>());
    }

    public void DisplayTechnologyAge(int technologyAge)
    {
        // Ages below 1 leave the label hidden as Setup left it. For age 3, the text is the
        // localized COMMON_AGE string, a space, and the result of AgeToRomanNum(3).
        if (technologyAge < 1) return;
        ageLabel.gameObject.SetActive(true);
        ageLabel.text = DMUtility.GetDicMappedString("COMMON_AGE") + " " + DMUtility.AgeToRomanNum(technologyAge);
    }

    /// <summary>
    /// Shows the type icon that Setup hid; content reaches it through
    /// DetailDialogItem.SetCategoryIconSpriteName.
    /// </summary>
    public void SetCategoryIconSpriteName(string spriteName)
    {
        typeIcon.spriteName = spriteName;
        typeIcon.gameObject.SetActive(true);
    }

    protected override void OnActive()
    {
        base.OnActive();
        item.ActiveScreen();
    }

    /// <summary>
    /// 詳細ダイアログ表示メソッド
    /// </summary>
    /// <typeparam name="T"></typeparam>
    private static void SetupDetailItem<T>(Action<T> executeSetup, Transition transition, CategoryEnum category) where T : DetailDialogItem
    {
        // Every detail uses this one dialog prefab. Setup<T> is called with showResourceUI left at
        // true, so on these paths the base item Attributes include ResourcesUI.
        UISceneManager.Instance.AddScreen(
            "Prefabs/SceneHome/UI/DetailDialog/DetailDialog",
            transition,
            category,
            (go) =>
            {
                var parts = go.GetComponent<DetailDialog>().Setup<T>();
                executeSetup(parts);
            });
    }

    /// <summary>
    /// Anchor targets and margins that can be edited in the inspector. Left keeps the enum's
    /// default value and a zero margin; the other sides start with the values given.
    /// </summary>
    [Serializable]
    public class ButtonAnchors{
        [Serializable]
        public class ButtonAnchor
        {
            public NGUIToolsAOE.AnchorValue AnchorTarget;
            public int Mergin;
        }
        public ButtonAnchor Left = new ButtonAnchor();
        public ButtonAnchor Right = new ButtonAnchor() { AnchorTarget = NGUIToolsAOE.AnchorValue.Right, Mergin = -24 };
        public ButtonAnchor Bottom = new ButtonAnchor() { AnchorTarget = NGUIToolsAOE.AnchorValue.Bottom, Mergin = 74 };
        public ButtonAnchor Top = new ButtonAnchor() { AnchorTarget = NGUIToolsAOE.AnchorValue.Bottom, Mergin = 24 };
    }

    public override object GetTarget()
    {
        // Delegates to the content; the base item returns null.
        return item.GetTarget();
    }
}
