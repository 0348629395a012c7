/*
 * Routes to the civilization select, technology tree and age evolution screens. InitializeNormal
 * switches to the raising-level layout while the current civilization's age is increasing.
 * ObservedTownCenterMenuState then polls on each update; when the evolution ends it clears itself
 * and rebuilds the menu through SetupCore.
 */
using Sisters;
using UnityEngine;

/// <summary>
/// Build menu for the town center; its raising-level layout shows its own level-up or, while its
/// status is normal, an age evolution in progress for the current civilization.
/// </summary>
public class HomeTownCenterBuildMenuParts : HomeBuildMenuPartsBase
{
	[SerializeField] private UISprite evolveSprite;
	[SerializeField] private UISprite evolveIcon;
	[SerializeField] private GameObject tutorialBadge;
	[SerializeField] private GameObject technologyUnlockableIcon;
	[SerializeField] private UIButtonAOE civilizationButton;
	[SerializeField] private UIButtonAOE evolveButton;

	private readonly string BuildingEvolveAgeAvailableImage = "icon-building-evolve-age-available";

	private readonly string BuildingEvolveAgeImage = "icon-building-evolve-age";

	protected override string NormalInfoTitleLocalizeKey
	{
		get
		{
			return "CITY_BUILDING_MENU_TOWN_CENTER_CONTENT_POOL_RESOURCE_NUMBER";
		}
	}

	protected override string RaisingLevelInfoTitleLocalizeKey
	{
		get
		{
			return "CITY_BUILDING_MENU_EVOLVE_AGE_TIME";
		}
	}

	public void OnCivilizationClick()
	{
		UISceneManager.Instance.RemoveScreen(false);
		CivilizationSelectScreen.Show(CivilizationUIHelper.Trigger.InGame, new TransitionBottom(), Daughters.CategoryEnum.Civilization);
	}

	public void OnTechnologyClick()
	{
		UISceneManager.Instance.RemoveScreen(false);
		TechnologyTreeScreen.Show(new TransitionBottom());
	}

	public void OnEvolveClick()
	{
		// At maximum age only an error dialog is shown; otherwise the evolve dialog's callback
		// releases the building through HomeCtrl.
		if (Home.Util.IsMaxAgeCurrentCiv())
		{
			CivilizationUIHelper.ShowMaxAgeErrorDialog();
		}
		else
		{
			EvolveAgeDialog.Show(delegate
			{
				Home.HomeCtrl.Instance.ReleaseBuliding();
			});
		}
	}

	public void OnShortenClick()
	{
		// Any status other than RAISING_LEVEL, including a normal status during age evolution,
		// shortens the age evolution.
		ExecShorten((TargetObject.BuildData.Status == BuildingStatus.RAISING_LEVEL) ? Home.ShortenType.RasingLevel : Home.ShortenType.AgeEvolve);
	}

	public override void OnDetailClick()
	{
		OpenDetailWindow<HomeTownCenterDetailParts>(false);
	}

	protected override void InitializeCommon()
	{
		tutorialBadge.SetActive(false);
		technologyUnlockableIcon.SetActive(false);
	}

	protected override void InitializeNormal()
	{
		// During age evolution the normal layout is skipped entirely.
		if (Home.Util.IsAgeIncreasingCurrentCiv())
		{
			InitializeRaisingLevel();
			return;
		}
		DisplayTutorialBadge();
		DisplayTechnologyUnlockableIcon();
		base.InitializeNormal();
		// Dimmed at maximum age, where OnEvolveClick shows the max-age error.
		evolveButton.SetBrightnessImmediate(!Home.Util.IsMaxAgeCurrentCiv());
		evolveSprite.spriteName = (Home.Util.CanEvolveCurrentCiv() ? PositiveButtonImage : NormalButtonImage);
		evolveIcon.spriteName = (Home.Util.CanEvolveCurrentCiv() ? BuildingEvolveAgeAvailableImage : BuildingEvolveAgeImage);
	}

	protected override void InitializeRaisingLevel()
	{
		// The raising-level title is set explicitly because this layout is also reached from the
		// normal status.
		SetInfoTitleLabel(BuildingStatus.RAISING_LEVEL);
		DisplayTutorialBadge();
		DisplayTechnologyUnlockableIcon();
		UpdateHandler = ObservedTownCenterMenuState;
		base.InitializeRaisingLevel();
	}

	private void ObservedTownCenterMenuState()
	{
		if (!Home.Util.IsAgeIncreasingCurrentCiv())
		{
			UpdateHandler = null;
			SetupCore();
		}
	}

	private void DisplayTutorialBadge()
	{
		bool showBadge = Model.Instance.D.TutorialService.IsNotClearTechnology;
		// Toggled only when the wanted state differs from the current one.
		if (showBadge != tutorialBadge.activeSelf)
		{
			tutorialBadge.SetActive(showBadge);
		}
	}

	private void DisplayTechnologyUnlockableIcon()
	{
		technologyUnlockableIcon.SetActive(Model.Instance.D.City.TechnologyTree.HasAnyUnlockableTechnology());
	}

	public override object GetGuideTarget()
	{
		return evolveButton;
	}
}
