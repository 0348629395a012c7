/*
 * Menu parts for decorations: shortening uses the Building type, the detail button opens
 * HomeDecorationDetailParts, and during construction a time-label update handler is set before
 * base initialization runs.
 */
using System.Collections.Generic;
using Home;
using Sisters;

public class HomeDecorationBuildMenuParts : HomeBuildMenuPartsBase
{
    protected override string BuildingInfoTitleLocalizeKey
    {
        get { return "CITY_BUILDING_MENU_BUILD_TIME"; }
    }

    public void OnShortenClick()
    {
        ExecShorten(ShortenType.Building);
    }

    public override void OnDetailClick()
    {
        OpenDetailWindow<HomeDecorationDetailParts>();
    }

    protected override void InitializeCommon()
    {
    }

    protected override void InitializeBuilding()
    {
        UpdateHandler = CreateUpdateTimeLabelHandler(BuildingStatus.UNDER_CONSTRUCTION);

        base.InitializeBuilding();
    }

    protected override void InitializeNormal()
    {
    }

    public override object GetTarget()
    {
        // Five target slots with only the first filled, and it is null when there are no building
        // buttons.
        return new List<object>
        {
            BuildingButtons.Count > 0 ? BuildingButtons[0] : null,
            null,
            null,
            null,
            null
        };
    }
}
