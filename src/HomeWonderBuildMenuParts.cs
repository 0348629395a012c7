/*
 * Build menu for a wonder. Shortening always uses construction shortening whatever the status, and
 * level-up and detail open the wonder detail parts. The building and raising-level states install
 * a countdown handler before the base layout.
 */
using Home;
using Sisters;
using UnityEngine;

public class HomeWonderBuildMenuParts : HomeBuildMenuPartsBase
{
	[SerializeField] private UIButtonAOE levelUpButton;

	public void OnShortenClick()
	{
		// The type is fixed at construction, even during a level-up.
		ExecShorten(ShortenType.Building);
	}

	public void OnLevelUpClick()
	{
		OnCommonLevelUpClick<HomeWonderDetailParts>();
	}

	public override void OnDetailClick()
	{
		OpenDetailWindow<HomeWonderDetailParts>(false);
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
}
