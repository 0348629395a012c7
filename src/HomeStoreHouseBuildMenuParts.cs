/*
 * Build menu for a storage building. Shortening picks construction or level-up shortening from the
 * building status, and level-up and detail clicks open the storehouse detail parts. The building
 * and raising-level states install a countdown handler before the base layout runs.
 */
using System.Collections.Generic;
using Home;
using Sisters;
using UnityEngine;

public class HomeStoreHouseBuildMenuParts : HomeBuildMenuPartsBase
{
	[SerializeField] private UIButtonAOE levelUpButton;

	protected override string BuildingInfoTitleLocalizeKey
	{
		get
		{
			return "CITY_BUILDING_MENU_BUILD_TIME";
		}
	}

	protected override string NormalInfoTitleLocalizeKey
	{
		get
		{
			return "CITY_BUILDING_MENU_STOREHOUSE_CONTENT_POOL_RESOURCE_CAPACITY";
		}
	}

	protected override string RaisingLevelInfoTitleLocalizeKey
	{
		get
		{
			return "CITY_BUILDING_MENU_LV_UP_TIME";
		}
	}

	public void OnShortenClick()
	{
		// Any status other than UNDER_CONSTRUCTION shortens a level-up.
		ExecShorten((TargetObject.BuildData.Status != BuildingStatus.UNDER_CONSTRUCTION) ? ShortenType.RasingLevel : ShortenType.Building);
	}

	public void OnLevelUpClick()
	{
		OnCommonLevelUpClick<HomeStoreHouseDetailParts>();
	}

	public override void OnDetailClick()
	{
		OpenDetailWindow<HomeStoreHouseDetailParts>(false);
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
		base.InitializeNormal();
		CtrlLevelUpButton(levelUpButton);
	}

	protected override void InitializeRaisingLevel()
	{
		UpdateHandler = CreateUpdateTimeLabelHandler(BuildingStatus.RAISING_LEVEL);
		base.InitializeRaisingLevel();
	}

	public override object GetGuideTarget()
	{
		// Holds only the first normal button; the second slot is always null.
		return new List<object>
		{
			(NormalButtons.Count != 0) ? NormalButtons[0] : null,
			null
		};
	}

	public override object GetTarget()
	{
		// Same five-slot order as the other menus, with the last two slots always null.
		return new List<object>
		{
			(BuildingButtons.Count != 0) ? BuildingButtons[0] : null,
			(NormalButtons.Count != 0) ? NormalButtons[0] : null,
			(RaisingLevelButtons.Count != 0) ? RaisingLevelButtons[0] : null,
			null,
			null
		};
	}
}
