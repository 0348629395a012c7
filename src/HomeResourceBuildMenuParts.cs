/*
 * Menu parts for resource-producing buildings. In the normal state they show the stored amount
 * with an icon chosen by category, and refresh it through UpdateHandler until storage reaches
 * capacity. The construction and level-raising states use time-label handlers instead. Collect
 * checks for empty storage, full-storage status and CanHarvest before harvesting, then plays the
 * effect and schedules the resource notification again.
 */
using System.Collections.Generic;
using UnityEngine;
using Sisters;
using DataModel;
using Home;

public class HomeResourceBuildMenuParts : HomeBuildMenuPartsBase
{
    [SerializeField]
    UnityEngine.GameObject resourceNode;

    [SerializeField]
    UISprite resourceIconSprite;

    [SerializeField]
    UILabel numLabel;

    [SerializeField]
    UIButtonAOE levelUpButton;

    [SerializeField]
    UIButtonAOE collectButton;


    protected override string BuildingInfoTitleLocalizeKey
    {
        get { return "CITY_BUILDING_MENU_BUILD_TIME"; }
    }

    protected override string NormalInfoTitleLocalizeKey
    {
        get { return "CITY_BUILDING_MENU_RESOURCE_CONTENT_GAIN_RESOURCE_NUMBER"; }
    }

    protected override string RaisingLevelInfoTitleLocalizeKey
    {
        get { return "CITY_BUILDING_MENU_LV_UP_TIME"; }
    }

    public void OnShortenClick()
    {
        // Buildings under construction shorten the build time; any other status shortens level
        // raising.
        var tmp = TargetObject.BuildData.Status == BuildingStatus.UNDER_CONSTRUCTION ?
            ShortenType.Building : ShortenType.RasingLevel;
        ExecShorten(tmp);
    }

    public void OnLevelUpClick()
    {
        OnCommonLevelUpClick<HomeResourceDetailParts>();
    }

    public void OnCollectClick()
    {
        var building = TargetObject.BuildData;
        // Zero or negative storage gets an error dialog, and nothing is harvested.
        if (building.Storage <= 0)
        {
            // 収集数0のエラーダイアログ
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("CITY_ERROR_RESOURCE_ZERO_DES"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("CITY_ERROR_RESOURCE_ZERO_OK"));
            return;
        }

        if (building.GetStatusHarvest() == HarvestStatus.STORAGE_FULL)
        {
            // 収集物の貯蔵限界エラーダイアログ
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("CITY_ERROR_RESOURCE_LIMIT_DES"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("CITY_ERROR_RESOURCE_LIMIT_OK"));
            return;
        }

        if (!building.CanHarvest())
        {
            return;
        }

        // The harvested value drives the harvest effect on the building's ResourceObject.
        DataModel.BuildingClasses.ResultHarvest harvest = building.Harvest();
        var resourceObj = TargetObject.GetComponent<ResourceObject>();
        resourceObj.PlayHarvestEffect(harvest.Value);

        //通知を出す
        LocalPushService.Cancel(LocalPushService.Category.Resource);
        LocalPushService.PostResource(Model.Instance.D.City.GetBuildingPeriodFillStorageEnd());

        // Reinstated because OnResourceUpdate clears the handler once storage reaches capacity,
        // and storage has just been emptied.
        UpdateHandler = OnResourceUpdate;
    }

    public override void OnDetailClick()
    {
        OpenDetailWindow<HomeResourceDetailParts>();
    }

    protected override void InitializeCommon()
    {
        resourceNode.SetActive(false);
    }

    protected override void InitializeBuilding()
    {
        UpdateHandler = CreateUpdateTimeLabelHandler(BuildingStatus.UNDER_CONSTRUCTION);

        base.InitializeBuilding();
    }

    protected override void InitializeNormal()
    {
        // Food is the fallback; for example produce_resource_stone selects stone, and any unlisted
        // category stays food.
        GameElementType resourceType = GameElementType.food;
        switch (TargetObject.BuildData.BuildingCategory)
        {
            case BuildingCategory.produce_resource_wood:
                resourceType = GameElementType.wood;
                break;
            case BuildingCategory.produce_resource_stone:
                resourceType = GameElementType.stone;
                break;
            case BuildingCategory.produce_resource_gold:
                resourceType = GameElementType.gold;
                break;
        }
        resourceIconSprite.spriteName = DMUtility.GetSmallResourceIconByGameElementType(resourceType);

        // Set before base initialization, and OnResourceUpdate is called directly at the end so
        // the label is correct right away.
        UpdateHandler = OnResourceUpdate;

        base.InitializeNormal();

        resourceNode.SetActive(true);
        CtrlLevelUpButton(levelUpButton);

        OnResourceUpdate();
    }

    protected override void InitializeRaisingLevel()
    {
        UpdateHandler = CreateUpdateTimeLabelHandler(BuildingStatus.RAISING_LEVEL);

        base.InitializeRaisingLevel();
    }

    private void OnResourceUpdate()
    {
        IBuilding building = TargetObject.BuildData;
        // D2 pads to at least two digits: 5 shows as "05" and 123 as "123".
        numLabel.text = string.Format("{0:D2}", building.Storage);

        // The collect button is bright only when something is stored and harvesting is currently
        // allowed.
        collectButton.bright = building.Storage > 0 && building.CanHarvest();

        // Refreshing stops once storage equals capacity; harvesting reinstates the handler.
        if (building.Storage == building.StorageCapacity)
        {
            UpdateHandler = null;
        }
    }

    public override object GetGuideTarget()
    {
        // The guide points at the first normal-state button, or null when there is none.
        return new List<object>
        {
            NormalButtons.Count > 0 ? NormalButtons[0] : null,
            null,
        };
    }

    public override object GetTarget()
    {
        // Slots hold the first construction, normal and level-raising buttons in that order, with
        // the last two always null.
        return new List<object>
        {
            BuildingButtons.Count > 0 ? BuildingButtons[0] : null,
            NormalButtons.Count > 0 ? NormalButtons[0] : null,
            RaisingLevelButtons.Count > 0 ? RaisingLevelButtons[0] : null,
            null,
            null,
        };
    }
}
