/*
 * Shows the menu for a building selected in the home scene. It chooses a content prefab from the
 * building's category, spawns it under contentsRoot, and wires that content's events back to this
 * screen. Preload must run before the screen is shown, because it sets the static alliance flag
 * and loads unit assets. Setup then hands that flag to the spawned parts and calls their Setup.
 * SetupCommon fills the shared header (name, level, civilization icon) whenever the parts raise
 * RaiseSetupCommon. OnClose unhooks those events and removes the screen, OnUnspawn destroys the
 * parts object, and guide and target lookups are passed on to the parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Sisters;
using DataModel.BuildingClasses;
using Home;
using DataModel;

public class HomeBuildMenuUI : UISceneNode, IGuideObjectiveNode
{
    /// <summary>
    /// PathRoot joined with one of the menu names below gives the resource path that Setup loads,
    /// for example a town_center building resolves to PathRoot + "TownCenterMenu".
    /// </summary>
    private const string PathRoot = "Prefabs/SceneHome/UI/BuildMenu/";
    private const string TownCenter = "TownCenterMenu";
    private const string ArmyHouse = "ArmyHouseMenu";
    private const string StoreHouse = "StoreHouseMenu";
    private const string Embassy = "EmbassyMenu";
    private const string Marketplace = "MarketplaceMenu";
    private const string ResourceBuilding = "ResourceMenu";
    private const string SoldierTraining = "SoldierTrainMenu";
    private const string Wonder = "WonderMenu";
    private const string Decoration = "DecorationMenu";
    private const string Expand = "ExpandMenu";

    [SerializeField]
    UILabel buildNameLabel;

    [SerializeField]
    UILabel buildLevelValueLabel;

    [SerializeField]
    UILabelAOE buildLevelValueLabelAOE;

    [SerializeField]
    UISprite civIconSprite;

    [SerializeField]
    GameObject buildLevelInfoArea;

    [SerializeField]
    GameObject[] planeObject;

    [SerializeField]
    Transform contentsRoot;

    [SerializeField]
    Transform seperateLine;

    [SerializeField]
    UISmartGrid centeringGrid;

    // 結局ルートもページコンポーネントと同じくらいの大きさになってしまった・・・。
    [SerializeField]
    GameObject whiteBackground;

    Home.BuildingObject targetObject;
    HomeBuildMenuPartsBase targetParts;
    /// <summary>
    /// Id of the civilization whose icon is currently on civIconSprite, so SetupCommon only
    /// reassigns the sprite name when the id changes; it starts at -1.
    /// </summary>
    int civilizationId = -1;
    
    /// <summary>
    /// Static because the static Preload writes it before any instance exists, and Setup later
    /// copies it into the parts; categories that Preload does not refresh keep the last written
    /// value.
    /// </summary>
    private static bool isJoinedAlliance = false;    //建物表示前にプリロードで書き換える

    // UISceneNodeから継承したメソッド ---------

    public override string Name
    {
        get { return "Build Menu"; }
    }

    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.ButtonClose | UISceneAttributes.SmallMenu; }
    }

    /// <summary>
    /// Unlike OnClose, this neither unhooks the parts events nor removes the screen itself.
    /// </summary>
    public override void OnBackKey()
    {
        // 選択解除処理だけ
        HomeCtrl.Instance.ReleaseBuliding();
    }

    /// <summary>
    /// 建物メニューを出す前に必要なアセットの事前読み込みを行う(prefab読み込みより前に呼ぶ)
    /// </summary>
    public static void Preload(BuildingCategory category, System.Action callback)
    {
        // Embassy and the four soldier training categories finish through a loading-indicator
        // command; every other category calls callback at once, and only this default branch
        // checks it for null.
        switch (category)
        {
            case BuildingCategory.embassy:
                //ロード中インジケータを出すコマンドを処理させる
                UISceneManager.Instance.ProcessLoadingIndicatorCommand(new AlliancePreloadCommand(), callback, true);
                break;
            case BuildingCategory.produce_soldier_militia:      //兵舎系
            case BuildingCategory.produce_soldier_archer:
            case BuildingCategory.produce_soldier_cavalry:
            case BuildingCategory.produce_soldier_spearman:
                //ロード中インジケータを出すコマンドを処理させる
                UISceneManager.Instance.ProcessLoadingIndicatorCommand(new SoldierPreloadCommand(), callback, true);
                break;
            default:
                if (callback != null) callback();
                break;
        }
    }

    //ロード中インジケータを出すためのコマンドクラス */
    class AlliancePreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// isDone turns true once loadCount reaches required, i.e. after the alliance service
        /// callback sets it to 1.
        /// </summary>
        private int loadCount = 0;
        private readonly int required = 1;

        //ロード中であるかどうかを返す処理を記述します
        public bool isDone { get { return required == loadCount; } }
        //ロード中の処理を記述します
        public void Process()
        {
            // Reset so the command reports not done until the callback runs again.
            loadCount = 0;
            Model.Instance.D.AllianceService.GetAllianceInfo((PrivateAlliance alliance, IList<AllianceMemberWithPersonInfo> memberInfo) =>
            {
                // Any non-null alliance counts as joined; the member list is not used.
                isJoinedAlliance = (alliance != null);
                loadCount = 1;
            });
        }
    }
    //ロード中インジケータを出すためのコマンドクラス */
    class SoldierPreloadCommand : ILoadingIndicatorCommand
    {
        private int loadCount = 0;
        private readonly int required = 1;

        //ロード中であるかどうかを返す処理を記述します
        public bool isDone { get { return required == loadCount; } }
        //ロード中の処理を記述します
        public void Process()
        {
            loadCount = 0;
            //戦闘ユニットのアセットロード(先にロードしておかないと訓練画面で全表示になる場合あり)
            const string assetId = "ui-units.unity3d|units";
            // An asset that is already reserved counts as loaded at once; otherwise completion is
            // marked in the async load callback.
            if (!ResourceManager.ReserveIfContains(assetId))
            {
                ResourceManager.AddLoadRequest<GameObject>(assetId, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (assetType, requestName) =>
                {
                    loadCount = 1;
                });
            }
            else
            {
                loadCount = 1;
            }
        }
    }

    public void Setup(Home.BuildingObject buildingObj)
    {
        // targetObject must be assigned before GetMenuContentsPath, which reads its building
        // category.
        targetObject = buildingObj;

        var path = GetMenuContentsPath();
        // Loaded synchronously so that Spawn on the next step can find the prefab.
        if (!ResourceManager.ReserveIfContains(path))
        {
            ResourceManager.AddLoadRequest(path, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
        }

        var item = ResourceManager.Spawn(path, contentsRoot);

        var widget = item.GetComponent<UIWidget>();

        var parts = item.GetComponent<HomeBuildMenuPartsBase>();
        // Expand contents hide the white background and separator, and zeroed anchors make them
        // fill contentsRoot.
        if (parts is HomeExpandBuildMenuParts)
        {
            // Expand専用
            whiteBackground.SetActive(false);
            seperateLine.gameObject.SetActive(false);

            widget.SetUnifiedAnchorsToZero(contentsRoot);
        }
        else
        {
            whiteBackground.SetActive(true);
            seperateLine.gameObject.SetActive(true);

            // テンプレートがずれていても、このUIの位置関係は崩したくないので
            // Anchorだけはここで正規化してあげる。
            List<NGUIToolsAOE.AnchorSetting> anchor = new List<NGUIToolsAOE.AnchorSetting>
            {
                new NGUIToolsAOE.AnchorSetting(seperateLine, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Right),
                new NGUIToolsAOE.AnchorSetting(contentsRoot, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right),
                new NGUIToolsAOE.AnchorSetting(contentsRoot, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom),
                new NGUIToolsAOE.AnchorSetting(contentsRoot, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top),
            };
            // Left edge follows the separator's right edge; right, top and bottom follow
            // contentsRoot.
            widget.SetAnchors(anchor);
        }


        // Events and IsJoinedAlliance are set before parts.Setup runs, so anything the parts raise
        // or read during their setup reaches this screen and sees the preloaded flag.
        parts.RaiseSetupCommon += SetupCommon;
        parts.RaiseClose += OnClose;
        parts.IsJoinedAlliance = isJoinedAlliance;
        parts.Setup(buildingObj);
        targetParts = parts;

        // Plane objects are hidden when the parts use plane mode; the expand parts always report
        // true.
        for (int i = 0, max = planeObject.Length; i < max; i ++)
        {
            planeObject[i].SetActive(!parts.PlaneMode);
        }

        // Repositioned after the plane objects are toggled, so the grid centers on the children
        // that remain active.
        centeringGrid.Reposition();
    }

    public void OnDetailClick()
    {
        targetParts.OnDetailClick();
    }

    public void OnMoveClick()
    {
        // Moving hands control to the building and removes the screen, without releasing the
        // selection the way OnClose does.
        targetObject.OnMoveStart();
        UISceneManager.Instance.RemoveScreen();
    }

    public void OnClose()
    {
        // Unsubscribed first so the parts no longer call into this screen once it is removed.
        targetParts.RaiseSetupCommon -= SetupCommon;
        targetParts.RaiseClose -= OnClose;
        targetObject.HideBuildingGuide();
        HomeCtrl.Instance.ReleaseBuliding();
        UISceneManager.Instance.RemoveScreen();
    }

    public override void OnUnspawn()
    {
        base.OnUnspawn();

        // Relies on Setup having assigned targetParts.
        targetParts.Destory();
        ResourceManager.Unspawn(targetParts.gameObject);
        targetParts = null;
    }

    public static bool IsShow()
    {
        return Utility.IsCurrentScreen<HomeBuildMenuUI>();
    }

    public static void Hide()
    {
        if (Utility.IsCurrentScreen<HomeBuildMenuUI>())
        {
            UISceneManager.Instance.RemoveScreen();
        }
    }

    // private --------------------------------
    protected override void OnShowing()
    {
        Status = BasicUIState.Active;
        // The close button is routed to OnClose so it also unhooks events, hides the guide and
        // deselects.
        buttonCloseOverride = OnClose;
    }

    string GetMenuContentsPath()
    {
        // Several categories share one prefab (the four resource and four soldier categories); a
        // category with no case yields null.
        switch (targetObject.BuildData.BuildingCategory)
        {
            case BuildingCategory.town_center:
                return PathRoot + TownCenter;

            case BuildingCategory.pool_soldier:
                return PathRoot + ArmyHouse;

            case BuildingCategory.pool_resource:
                return PathRoot + StoreHouse;

            case BuildingCategory.embassy:
                return PathRoot + Embassy;

            case BuildingCategory.marketplace:
                return PathRoot + Marketplace;

            case BuildingCategory.produce_resource_food:
            case BuildingCategory.produce_resource_wood:
            case BuildingCategory.produce_resource_stone:
            case BuildingCategory.produce_resource_gold:
                return PathRoot + ResourceBuilding;

            case BuildingCategory.produce_soldier_militia:
            case BuildingCategory.produce_soldier_spearman:
            case BuildingCategory.produce_soldier_cavalry:
            case BuildingCategory.produce_soldier_archer:
                return PathRoot + SoldierTraining;

            case BuildingCategory.wonder:
                return PathRoot + Wonder;

            case BuildingCategory.decoration:
                return PathRoot + Decoration;

            case BuildingCategory.expand_object:
                return PathRoot + Expand;
        }

        return null;
    }

    void SetupCommon()
    {
        var building = targetObject.BuildData;

        buildNameLabel.text = building.Name;

        // レベル表示
        var cat = targetObject.BuildData.BuildingCategory;
        // The level row is shown for every category except these five, for example for a resource
        // or soldier training building.
        if ((cat != BuildingCategory.town_center &&
             cat != BuildingCategory.embassy &&
             cat != BuildingCategory.marketplace &&
             cat != BuildingCategory.decoration &&
             cat != BuildingCategory.expand_object))
        {
            buildLevelInfoArea.SetActive(true);
            buildLevelValueLabel.text = String.Format("{0}", building.Level);

            RaiseLevelStatus raiseStatus = building.GetStatusRaiseLevel();
            // Warning color only when the level cannot be raised, the status is LOCKED or
            // MAX_LEVEL, and the building is AVAILABLE; a building that is still under
            // construction keeps the default color.
            bool locked = building.CanRaiseLevel() ? false
                : (raiseStatus == RaiseLevelStatus.LOCKED || raiseStatus == RaiseLevelStatus.MAX_LEVEL) &&
                  building.Status == BuildingStatus.AVAILABLE;
            
            buildLevelValueLabelAOE.FontColor = locked ? UILabelAOE.FontColorType.Warning : UILabelAOE.FontColorType.Default;
        }
        else
        {
            buildLevelInfoArea.SetActive(false);
        }

        // 文明アイコン
        if (!civIconSprite.gameObject.activeSelf) civIconSprite.gameObject.SetActive(true);
        // && binds tighter than ||, so the common-building test applies only to decorations;
        // embassy and expand objects always hide the icon.
        if (cat == BuildingCategory.embassy ||
            cat == BuildingCategory.expand_object ||
            cat == BuildingCategory.decoration && DMUtility.IsCommonBuilding(building.BuildingClassId, building.CivilizationAge))
        {
            civIconSprite.gameObject.SetActive(false);
        }
        else
        {
            if (cat == BuildingCategory.town_center)
            {
                // The town center shows the player's current civilization, while other buildings
                // use their own CivilizationGraphicId.
                int id = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
                if (id != civilizationId)
                {
                    civIconSprite.spriteName = DMUtility.CivilizationToIconName(id);
                    civilizationId = id;
                }
            }
            else
            {
                int id = targetObject.BuildData.CivilizationGraphicId;
                if (id != civilizationId)
                {
                    civIconSprite.spriteName = DMUtility.CivilizationToIconName(id);
                    civilizationId = id;
                }
            }
        }
    }

    public object GetGuideTarget()
    {
        return targetParts.GetGuideTarget();
    }

    public override object GetTarget()
    {
        return targetParts.GetTarget();
    }
}
