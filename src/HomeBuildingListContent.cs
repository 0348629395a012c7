/*
 * Lists the building classes the player can build, filtered by a category index saved in
 * `Model.Instance.D.PersonData`, and runs the build flow from each cell's execute and detail
 * buttons. The static `PreloadCommand` loads the common and civilization atlases, the cell prefab
 * and an effect loader. `Setup` copies the atlases and then clears the command, so a new preload
 * must finish before each `Setup`. An execute click checks the discount and build status, then
 * either starts construction through `HomeCtrl` or opens an error or purchase dialog. Those
 * dialogs store a follow-up in `returnDialogCallback`, which `ActiveScreen` runs once when this
 * screen becomes active again. A started build is remembered in static `lastSelectedBuilding`, so
 * `Setup(true)` can reopen the list at that building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Sisters;
using Home;
using DataModel;
using DataModel.BuildingClasses;

public class HomeBuildingListContent : HomeHorizontalListContentBase
{

    /// <summary>
    /// Holds one effect path. `PreloadCommand.Process` loads it, and `CellAt` passes the resource
    /// for entry 0 to every cell.
    /// </summary>
    public static List<string> EfPaths = new List<string>() { "Tmp/effect/ValueAnim/CampaignBelt" };
    /// <summary>
    /// Static, and set by the effect-load callback; the preload's `isDone` waits for it to be
    /// loaded, and `Destroy` disposes it and sets it back to null.
    /// </summary>
    public static UIEffectLoader EfLoader;

    /// <summary>
    /// `buildingList` is the filtered list that cells show; `buildingListAll` is unfiltered and is
    /// used only so that `HiddenScreen` can mark new buildings as read.
    /// </summary>
    private IList<IBuildingClassData> buildingList;
    private IList<IBuildingClassData> buildingListAll;
    private UIAtlas commonBuildingAtlas;
    private UIAtlas civilizationAtlas;
    /// <summary>
    /// Starts at -1, so the first `Update` differs from any real count and writes the label.
    /// </summary>
    private int prevBuildingNum = -1;
    /// <summary>
    /// -1 means no selection; any other value makes `CellAt` gray out every cell except that
    /// building.
    /// </summary>
    private int selectBuildingId = -1;

    private static PreloadCommand preloadCommand;

    /// <summary>
    /// Static, so it outlives this instance. It is set when a build starts, then read and reset to
    /// -1 by the next `Setup`.
    /// </summary>
    private static int lastSelectedBuilding = -1;

    /// <summary>
    /// A deferred action that `ActiveScreen` runs once and then clears; the purchase and confirm
    /// dialogs set it.
    /// </summary>
    private Action returnDialogCallback;

    private int startIndex;

    /// <summary>
    /// Static, so its initial filter index is read from person data once, when the class is first
    /// set up. Row i of this column is cast straight to `BuildingFilterType` value i in
    /// `GetBuildingList`.
    /// </summary>
    private static MultipleSelectedColumn[] sortColumnSetting = new MultipleSelectedColumn[]
    {
        new SingleSelectedColumn(
            "SEARCH_TITLE_BUILDING_CATEGORY",
            new List<SortDialog.SortCellParam>
            {
                SortDialog.CreateParam("SEARCH_BUILDING_ALL", SortDialog.IconType.None, false),
                SortDialog.CreateParam("SEARCH_BUILDING_BUILDABLE", SortDialog.IconType.BuildableAll, false),
                SortDialog.CreateParam("SEARCH_BUILDING_RESOURCE", SortDialog.IconType.Resource, false),
                SortDialog.CreateParam("SEARCH_BUILDING_SOLDIER", SortDialog.IconType.Soldier, false),
                SortDialog.CreateParam("SEARCH_BUILDING_DECORATION", SortDialog.IconType.Decoration, false),
                SortDialog.CreateParam("SEARCH_BUILDING_OTHER", SortDialog.IconType.CityOther),
            },
            true,
            Model.Instance.D.PersonData.HomeBuildingListFilteringIndex)
    };

    public override UISceneAttributes Attributes
    {
        get
        {
            var attributes = UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
            // Resources UI is added only when `ShowResourceUI` is on; the other three flags are
            // always set.
            if (this.ShowResourceUI)
            {
                attributes |= UISceneAttributes.ResourcesUI;
            }
            return attributes;
        }
    }

    public override string Name
    {
        get { return "CITY_LIST_BUILDING_TITLE"; }
    }

    public override string InformationLabelKey
    {
        get { return "CITY_LIST_BUILDING_BUILD_NUMBER"; }
    }

    public override string InformationIconName
    {
        get { return "icon-construction-limit"; }
    }

    public override string SortButtonKey
    {
        get { return "CITY_LIST_BUILDING_SORT"; }
    }

    protected override string ListEmptyKey
    {
        get { return "CITY_ERROR_BUILDING_LIST_BLANK"; }
    }

    public override string CellPrefabPath
    {
        get { return "Prefabs/SceneHome/UI/BuildingListCell"; }
    }

    public override int Len
    {
        get { return buildingList.Count; }
    }

    public override int StartIndex
    {
        get { return startIndex; }
    }

    public override HomeHorizontalListUI.SortType SortType
    {
        get { return HomeHorizontalListUI.SortType.Filter; }
    }

    public int SelectBuildingId
    {
        get { return selectBuildingId; }
        set { selectBuildingId = value; }
    }

    public override SortDialog.SortCellParam[] SelectedCells
    {
        // Shows the one saved filter entry; `DefaultCells` uses entry 0.
        get { return GetCells(Model.Instance.D.PersonData.HomeBuildingListFilteringIndex); }
    }

    public override SortDialog.SortCellParam[] DefaultCells
    {
        get { return GetCells(0); }
    }

    public static PreloadCommand GetPrelaodCommand()
    {
        return preloadCommand = new PreloadCommand();
    }

    /// <summary>
    /// Order matters: `buildingList` must be built before `GetTargetIndex` searches it, and the
    /// atlases must be copied before the command is dropped. For example, with `isReterunBuilding`
    /// true and building 12 at position 3, `startIndex` becomes 3. If that building is not in the
    /// filtered list, `FindIndex` gives -1.
    /// </summary>
    public void Setup(bool isReterunBuilding = false)
    {
        selectBuildingId = -1;
        buildingListAll = Model.Instance.D.City.GetAvailableBuildingClassData();
        buildingList = GetBuildingList();

        commonBuildingAtlas = preloadCommand.CommonBuildingAtlas;
        civilizationAtlas = preloadCommand.CivilizationAtlas;
        preloadCommand = null;

        startIndex = !isReterunBuilding ? 0 : GetTargetIndex(lastSelectedBuilding);
        lastSelectedBuilding = -1;
    }

    /// <summary>
    /// `CellAt` adds the handlers with `+=` each time a cell is reused, so they are removed here;
    /// without that, one click would fire the handler once per earlier use of the cell.
    /// </summary>
    public override void Retire(UIWidget cell)
    {
        var building = cell.GetComponent<BuildingListCell>();
        building.OnExecuteCallback -= OnExecuteClick;
        building.OnDetailCallback -= OnDetailClick;
        building.Retire();

        base.Retire(cell);
    }

    public override void ActiveScreen()
    {
        if (returnDialogCallback != null)
        {
            // The callback is cleared right after it runs, so a later activation does not repeat
            // the build or the retry.
            returnDialogCallback();
            returnDialogCallback = null;
        }
    }

    public override MultipleSelectedColumn[] CreateSortDialogContents()
    {
        return sortColumnSetting;
    }

    public override void OnSortContentDecide(SortDialog.SelectedResult result)
    {
        // The filter is saved before the list is rebuilt, because `GetBuildingList` reads it back
        // from person data.
        Model.Instance.D.PersonData.HomeBuildingListFilteringIndex = result.Column1Indexes[0];
        buildingList = GetBuildingList();
        startIndex = 0;

        SetupListView();
    }

    public override void HiddenScreen()
    {
        // Uses the unfiltered list, so buildings hidden by the current filter are also marked as
        // read.
        foreach (var building in buildingListAll)
        {
            if (building.IsNew)
            {
                building.MarkAsReadBuildingList();
            }
        }
    }

    public override void Update()
    {
        var city = Model.Instance.D.City;

        // Returns early while the building count is unchanged, so the label and grid are touched
        // only when the count moves.
        if (city.BuildingNum == prevBuildingNum)
        {
            return;
        }

        // For example, 2 buildings under way with a limit of 3 gives "2 / 3".
        InformationValueLabel.text = string.Format("{0} / {1}", city.BuildingNum, city.SameTimeBuildNum);
        InformationValueLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.DarkBrown;
        InformationGrid.Reposition();
        prevBuildingNum = city.BuildingNum;
    }

    public override void Destroy()
    {
        base.Destroy();
        // `EfLoader` is static, so it is disposed and cleared here so that the next preload starts
        // from null.
        if (EfLoader != null)
        {
            EfLoader.Dispose();
            EfLoader = null;
        }
    }

    /// <summary>
    /// Finds the building's position in `buildingList` and then grays every visible cell whose
    /// `Index` differs from it. If the ID is not in the list, `cellIndex` stays 0, and the cell at
    /// position 0 stays ungrayed.
    /// </summary>
    public void SelectedCell(int buildingId)
    {
        selectBuildingId = buildingId;
        var cellIndex = 0;
        var cellCount = buildingList.Count;

        for (var i = 0; i < cellCount; i++)
        {
            if (buildingList[i].BuildingClassID == buildingId)
            {
                cellIndex = i;
                break;
            }
        }

        foreach (var cell in this.ListView.Cells)
        {
            var building = cell.GetComponent<BuildingListCell>();
            if (building == null) continue;
            var isGray = building.Index != cellIndex;
            building.GrayoutImmediate(isGray);
        }
    }

    protected override void CellAt(int index, GameObject cell)
    {
        var building = buildingList[index];
        var buildingCell = cell.GetComponent<BuildingListCell>();
        // Relies on `EfLoader` having loaded, which the preload's `isDone` waits for.
        buildingCell.SetBuildingList(building, GetAtlas(building), EfLoader.GetResource(EfPaths[0]));
        buildingCell.OnExecuteCallback += OnExecuteClick;
        buildingCell.OnDetailCallback += OnDetailClick;

        // With no selection (-1) nothing is grayed; otherwise every building but the selected one
        // is grayed.
        var grayout = false;
        if (SelectBuildingId > -1)
        {
            grayout = building.BuildingClassID != SelectBuildingId;
        }
        buildingCell.GrayoutImmediate(grayout);
    }

    private IList<IBuildingClassData> GetBuildingList()
    {
        // The saved filter index is cast straight to the enum, matching the row order of
        // `sortColumnSetting`.
        var bFilterType = (BuildingFilterType)Model.Instance.D.PersonData.HomeBuildingListFilteringIndex;
        return Model.Instance.D.City.GetAvailableFilteringBuildingClassData(bFilterType);
    }

    private UIAtlas GetAtlas(IBuildingClassData building)
    {
        var currentCivilizationAge = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Age;

        // The building is checked against the current civilization age; buildings that
        // `IsCommonBuilding` accepts use the common atlas, and all others use the civilization
        // atlas.
        return DMUtility.IsCommonBuilding(building.BuildingClassID, currentCivilizationAge)
               ? commonBuildingAtlas
               : civilizationAtlas;
    }

    /// <summary>
    /// `isInitDiscounted` tells whether the cell was built while the building was discounted. If
    /// the sale has ended since then, the build stops, a notice is shown, and the list is rebuilt
    /// when the notice is closed.
    /// </summary>
    private void OnExecuteClick(IBuildingClassData building, bool isInitDiscounted, Action customCallback = null)
    {
        if (isInitDiscounted && !building.IsDiscounted)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_SALE_EVENT_END_DES"), UICommonDialog.ButtonType.Positive, (type) =>
            {
                SetupListView();
            });
            return;
        }

        var id = building.BuildingClassID;
        var status = Model.Instance.D.City.GetStatusBuild(id);

        if (status == BuildStatus.AVAILABLE)
        {
            // Recorded before the build starts, so a later `Setup(true)` can reopen the list at
            // this building.
            lastSelectedBuilding = building.BuildingClassID;
            ExecuteBuild(building, customCallback);
        }
        else
        {
            BuildingErrorHandler(building, status, isInitDiscounted, customCallback);
        }
    }

    /// <summary>
    /// Sets `startIndex` first, so the list reopens at this building. It then opens the detail
    /// dialog with a part type chosen by category, and passes `OnExecuteClick` so the dialog's
    /// build button goes through the same checks.
    /// </summary>
    private void OnDetailClick(IBuildingClassData building)
    {
        startIndex = GetTargetIndex(building.BuildingClassID);

        UISceneManager.Instance.AddScreen(
            "Prefabs/SceneHome/UI/DetailDialog/DetailDialog",
            new TransitionBottom(),
            Daughters.CategoryEnum.Home,
            go =>
            {
                var detail = go.GetComponent<DetailDialog>();
                HomeBuildingDetailPartsBase parts = null;

                switch (building.BuildingCategory)
                {
                    case BuildingCategory.pool_soldier:
                        parts = detail.Setup<HomeArmyHouseDetailParts>();
                        break;
                    case BuildingCategory.pool_resource:
                        parts = detail.Setup<HomeStoreHouseDetailParts>();
                        break;
                    case BuildingCategory.produce_resource_food:
                    case BuildingCategory.produce_resource_wood:
                    case BuildingCategory.produce_resource_stone:
                    case BuildingCategory.produce_resource_gold:
                        parts = detail.Setup<HomeResourceDetailParts>();
                        break;
                    case BuildingCategory.produce_soldier_militia:
                    case BuildingCategory.produce_soldier_spearman:
                    case BuildingCategory.produce_soldier_cavalry:
                    case BuildingCategory.produce_soldier_archer:
                        parts = detail.Setup<HomeSoldierTrainDetailParts>();
                        break;
                    case BuildingCategory.embassy:
                    case BuildingCategory.marketplace:
                    case BuildingCategory.decoration:
                        parts = detail.Setup<HomeDecorationDetailParts>();
                        break;
                    case BuildingCategory.wonder:
                        parts = detail.Setup<HomeWonderDetailParts>();
                        break;
                }

                parts.Setup(building, OnExecuteClick);
            });
    }

    /// <summary>
    /// For a charged building, confirming with `customCallback` set starts construction at once and
    /// calls the callback. Without `customCallback`, construction and closing the screen are stored
    /// in `returnDialogCallback` and run later by `ActiveScreen`. The other path builds at once.
    /// </summary>
    private void ExecuteBuild(IBuildingClassData building, Action customCallback)
    {
        if (building.IsCharged)
        {
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_GEM_BUILDING_DES"),
                DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_GEM_BUILDING_OK"),
                DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_GEM_BUILDING_NO"),
                null,
                UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
                (type) =>
                {
                    if (type == UICommonDialog.ButtonType.Positive)
                    {
                        if (customCallback != null)
                        {
                            HomeCtrl.Instance.OnConstructionCallback(new List<object> { building });
                            customCallback();
                        }
                        else
                        {
                            returnDialogCallback = () =>
                            {
                                HomeCtrl.Instance.OnConstructionCallback(new List<object> { building });
                                UISceneManager.Instance.RemoveScreen();
                            };
                        }
                    }
                });
        }
        else
        {
            var pos = Model.Instance.TutorialModel.FirstBuildPosition;
            // When the tutorial supplies a first build position, its two entries are added after
            // the building in the argument list.
            if (pos != null)
            {
                HomeCtrl.Instance.OnConstructionCallback(new List<object> { building, pos[0], pos[1] });
            }
            else
            {
                HomeCtrl.Instance.OnConstructionCallback(new List<object> { building });
            }
            // A caller-supplied callback replaces the default step of closing this screen.
            if (customCallback != null)
            {
                customCallback();
            }
            else
            {
                UISceneManager.Instance.RemoveScreen();
            }
        }
    }

    /// <summary>
    /// Each purchase or shortening dialog, on success, stores a retry of `OnExecuteClick` with the
    /// same arguments. The build is then checked again when this screen becomes active, rather than
    /// being assumed to succeed.
    /// </summary>
    private void BuildingErrorHandler(IBuildingClassData building, BuildStatus status, bool isInitDiscounted, Action customCallback)
    {
        switch (status)
        {
            // 施工限界数オーバー
            case BuildStatus.MAX_SAME_TIME_BUILD_NUM:

                // If resources are also short, a dialog that gets both the cheapest building to
                // shorten and this build cost is opened; otherwise only the shortening dialog is
                // shown.
                if (!Model.Instance.D.City.IsBuildCostEnough(building.BuildingClassID))
                {
                    Home.Util.OpenBuildShortenResBuyDialog(
                        Model.Instance.D.City.GetLowShortenCostBuilding(),
                        building.CostBuild,
                        () =>
                        {
                            returnDialogCallback = () =>
                            {
                                OnExecuteClick(building, isInitDiscounted, customCallback);
                            };
                        });
                }
                else
                {
                    Home.Util.OpenMaxSameTimeBuildShortenDialog(
                        Model.Instance.D.City.GetLowShortenCostBuilding(),
                        () =>
                        {
                            returnDialogCallback = () =>
                            {
                                OnExecuteClick(building, isInitDiscounted, customCallback);
                            };
                        });
                }
                break;
       
            // 施工リソース足りない
            case BuildStatus.RESOURCE_NOT_ENOUGH:
                if (building.IsCharged)
                {
                    // Saved so the list reopens at this building when the retry runs.
                    startIndex = GetTargetIndex(building.BuildingClassID);
                    SimpleBuyingDialog.ShowVirtualMoney(building.CostVirtualMoneyBuild, () =>
                    {
                        returnDialogCallback = () =>
                        {
                            OnExecuteClick(building, isInitDiscounted, customCallback);
                        };
                    });
                }
                else
                {
                    Home.Util.OpenSimpleBuyingResourceDialog(
                        Home.Util.ResourceBuyingMode.Building,
                        building.CostBuild,
                        () =>
                        {
                            returnDialogCallback = () =>
                            {
                                OnExecuteClick(building, isInitDiscounted, customCallback);
                            };
                        });
                }
                break;

            // 施工上限数オーバー
            case BuildStatus.MAX_NUMBER_BUILT:
                var limit = building.LimitOpenNextLevel;
                // A null limit shows the final-limit message; otherwise the limit value is
                // formatted into the level message.
                if (limit == null)
                {
                    UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_LIMIT_BUILDING_END_DES"),
                                            UICommonDialog.ButtonStyle.Positive,
                                            DMUtility.GetDicMappedString("CITY_ERROR_LIMIT_BUILDING_END_OK"));
                }
                else
                {
                    UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("CITY_ERROR_LIMIT_BUILDING_LV_DES"), limit),
                                            UICommonDialog.ButtonStyle.Positive,
                                            DMUtility.GetDicMappedString("CITY_ERROR_LIMIT_BUILDING_LV_OK"));
                }
                break;

            // レベル足りない
            case BuildStatus.INSUFFICIENT_LEVEL:
                UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_DES"),
                                        UICommonDialog.ButtonStyle.Positive,
                                        DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_OK"));
                break;

            default:
                //予期しないエラー
                UICommonDialog.Show("Unexpected Error [BuildingList#Build]::" + status, UICommonDialog.ButtonType.Positive);
                break;
        }
    }

    private int GetTargetIndex(int buildingClassId)
    {
        // `FindIndex` returns -1 when the class ID is not in the filtered list.
        return (buildingList as List<IBuildingClassData>).FindIndex(b => b.BuildingClassID == buildingClassId);
    }

    private SortDialog.SortCellParam[] GetCells(int filteringIndex)
    {
        // There is only one dialog column here, so the second and third slots are null.
        var columns = CreateSortDialogContents();

        return new[]
        {
            columns[0].Conditions[filteringIndex],
            null,
            null,
        };
    }

    public override object GetGuideTarget()
    {
        // Builds a new filtered list from person data each time rather than returning
        // `buildingList`; `GetTarget` below returns the same three items.
        return new List<object>{
            this,
            ListView,
            GetBuildingList()
        };
    }

    public override object GetTarget()
    {
        return new List<object> {
            this,
            ListView,
            GetBuildingList()
        };
    }

    /// <summary>
    /// The constructor works out the two bundle names and requests the cell prefab synchronously
    /// when it is not already reserved. `Process` then requests whichever atlases are not cached
    /// and starts the effect load.
    /// </summary>
    public class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required = 0;
        private int done = 0;

        private readonly string commonBuildingABName;
        private readonly string civilizationABName;

        /// <summary>
        /// True only when every atlas request has called back and `EfLoader` exists and reports
        /// loaded; with both atlases cached, this waits on the effect alone.
        /// </summary>
        public bool isDone { get { return done == required && EfLoader != null && EfLoader.IsLoaded; } }

        public UIAtlas CommonBuildingAtlas { get; private set; }

        public UIAtlas CivilizationAtlas { get; private set; }

        public PreloadCommand()
        {
            commonBuildingABName = Utility.ConvAssetBundleName("ui-civilization-common", "buildings-common");

            var civilizationId = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            var civilizationABName = DMUtility.GetBuildingAssetBundleName(civilizationId);
            var civilizationAtlasName = DMUtility.GetBuildingAtlasName(civilizationId);
            // The civilization bundle path comes from the player's current civilization ID, so a
            // new command is needed whenever that ID changes.
            this.civilizationABName = DMUtility.AssetBundlePathOf(civilizationABName, civilizationAtlasName);

            if(!ResourceManager.ReserveIfContains("Prefabs/SceneHome/UI/BuildingListCell"))
            {
                ResourceManager.AddLoadRequest("Prefabs/SceneHome/UI/BuildingListCell", PriorityEnum.Synchronous, LifeTimeEnum.Medium);
            }
        }

        public void Process()
        {
            if (ResourceManager.ReserveIfContains(commonBuildingABName))
            {
                this.CommonBuildingAtlas = ResourceManager.Get<GameObject>(commonBuildingABName, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
            }
            else
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>(commonBuildingABName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            if (ResourceManager.ReserveIfContains(civilizationABName))
            {
                this.CivilizationAtlas = ResourceManager.Get<GameObject>(civilizationABName, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
            }
            else
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>(civilizationABName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            // The loader is stored in the static `EfLoader` only when the callback arrives, so
            // `isDone` stays false until then.
            EffectManager.Instance.Load(EfPaths, CategoryEnum.Home, loader =>
            {
                EfLoader = loader;
            });
        }

        private void LoadComplete(Type type, string name)
        {
            // One handler serves both requests. For example, a callback for the civilization
            // bundle fills `CivilizationAtlas`, and callbacks with any other name change nothing.
            if (name != commonBuildingABName && name != civilizationABName) return;

            var atlas = ResourceManager.Get<GameObject>(name, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
            if (name == commonBuildingABName)
            {
                this.CommonBuildingAtlas = atlas;
            }
            else
            {
                this.CivilizationAtlas = atlas;
            }

            done++;
        }
    }
}
