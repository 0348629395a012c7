/*
 * Menu parts for expansion objects. They show the gold and money costs of removing the object and
 * start removal with either currency. PlaneMode is always true, so HomeBuildMenuUI hides its plane
 * objects for this menu. Each demolish button checks the removal status first. A shortfall opens a
 * purchase dialog whose completion callback starts the removal, and removal ends by returning the
 * UI stack to its root.
 */
using UnityEngine;
using Home;
using DataModel;
using DataModel.BuildingClasses;
using Sisters;
using ResourceSet = DataModel.ResourceSet;
using ResourceType = DataModel.ResourceType;

public class HomeExpandBuildMenuParts : HomeBuildMenuPartsBase
{
    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private UILabel goldCost;

    [SerializeField]
    private UILabel moneyCost;

    [SerializeField]
    private UISmartGrid[] grid;

    public override bool PlaneMode
    {
        get
        {
            return true;
        }
    }

    protected override string BuildingInfoTitleLocalizeKey
    {
        get { return "CITY_BUILDING_MENU_BUILD_TIME"; }
    }

    public override void Setup(Home.BuildingObject buildingObj)
    {
        base.Setup(buildingObj);
    }

    public void ExecuteDemolishByGold()
    {
        // The flag selects the currency: false checks and spends gold, true spends money.
        if (RemovingErrorHandler(TargetObject.BuildData, false))
        {
            RemoveBuildingStart(false);
        }
    }

    public void ExecuteDemolishByMoney()
    {
        if (RemovingErrorHandler(TargetObject.BuildData, true))
        {
            RemoveBuildingStart(true);
        }
    }

    protected override void InitializeCommon()
    {
        base.InitializeCommon();

        descriptionLabel.gameObject.SetActive(false);
    }

    protected override void InitializeNormal()
    {
        goldCost.text = TargetObject.BuildData.RemoveGoldCost.ToString();
        moneyCost.text = TargetObject.BuildData.RemoveMoneyCost.ToString();

        // Grids are repositioned after the cost labels change width, so their layout matches the
        // new text.
        for (int i = 0, max = grid.Length; i < max; i++)
        {
            grid[i].Reposition();
        }

        descriptionLabel.text = DMUtility.GetDicMappedString("CITY_BUILDING_MENU_CONFIRM_EXPAND_DES");
        descriptionLabel.gameObject.SetActive(true);

        ButtonReposition();
    }
    
    private bool RemovingErrorHandler(IBuilding building, bool removeByMoney)
    {
        // The status comes from TargetObject.BuildData, while costs are read from the building
        // argument; both callers pass that same object.
        switch (TargetObject.BuildData.GetStatusRemoveExpand(removeByMoney))
        {
            case RemoveExpandStatus.AVAILABLE:
                return true;

            case RemoveExpandStatus.NOT_ENOUGH_RESOURCE:
                {
                    // ジェム不足
                    int resource = building.RemoveGoldCost - Model.Instance.D.PlayerService.Gold;
                    SimpleBuyingDialog.ShowResource(new ResourceSet(ResourceType.GOLD, resource), () =>
                    {
                        RemoveBuildingStart(removeByMoney);
                    });
                }
                break;

            case RemoveExpandStatus.NOT_ENOUGH_MONEY:
                // ベルカ不足
                SimpleBuyingDialog.ShowVirtualMoney(building.RemoveMoneyCost, () =>
                {
                    RemoveBuildingStart(removeByMoney);
                });
                break;

            case RemoveExpandStatus.IMPOSSIBLE:
                // 撤去出来ない
                throw new UnityException("this is not expand object.");
        }

        // Shortfall cases also return false; for them removal continues only through the dialog
        // callback.
        return false;
    }
    
    private void RemoveBuildingStart(bool removeByMoney)
    {
        (TargetObject as ExpandObject).OnRemoveExpandStart(removeByMoney);
        UISceneManager.Instance.RemoveUntilRoot();
    }
}
