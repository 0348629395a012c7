/*
 * Supplies one building type's menu parts: three title localization keys, the click handlers its
 * buttons call, and extensions to the base class's status initializers. Under construction and
 * while raising level it installs a per-frame handler that watches the building status. In the
 * available state it dims or brightens the level-up button. A badge is hidden on every setup and
 * shown again in the available and raising-level states while the tutorial service reports
 * IsNotClearDeck.
 */
using DataModel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeArmyHouseBuildMenuParts : HomeBuildMenuPartsBase
{
  [SerializeField]
  private UIButtonAOE levelUpButton = null;

  [SerializeField]
  private GameObject tutorialBadge = null;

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
      return "CITY_BUILDING_MENU_ARMY_HOUSING_CONTENT_POOL_SOLDIER_NUMBER";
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
    // Any status other than UNDER_CONSTRUCTION is treated as a level raise here; ExecShorten
    // checks the status again before shortening.
    ExecShorten(TargetObject.BuildData.Status == Sisters.BuildingStatus.UNDER_CONSTRUCTION ? Home.ShortenType.Building : Home.ShortenType.RasingLevel);
  }

  public void OnLevelUpClick()
  {
    OnCommonLevelUpClick<HomeArmyHouseDetailParts>();
  }

  public void OnDeckClick()
  {
    // The current menu screen is removed before the next screen is shown.
    UISceneManager.Instance.RemoveScreen();
    DeckScreen.Show(new TransitionBottom(), DeckScreen.DeckScenarioType.Orgnize);
  }

  public void OnUnitListClick()
  {
    UISceneManager.Instance.RemoveScreen();
    HomeHorizontalListUI.ShowOwnerSoldierList();
  }

  public void OnBatchTrainingClick()
  {

    BatchTrainingSoldierDialog.Show(() =>
    {
      // The wait coroutine runs on this component once the dialog's callback fires.
      StartCoroutine(WaitCurrentBuildMenu());
    });
  }

  private IEnumerator WaitCurrentBuildMenu()
  {
    // Checks once per frame end until the build menu screen is current again, then releases the
    // selected building.
    while (!Utility.IsCurrentScreen<HomeBuildMenuUI>())
    {
      yield return new WaitForEndOfFrame();
    }

    Home.HomeCtrl.Instance.ReleaseBuliding();
  }

  public override void OnDetailClick()
  {
    OpenDetailWindow<HomeArmyHouseDetailParts>();
  }

  protected override void InitializeCommon()
  {
    tutorialBadge.SetActive(false);
  }

  protected override void InitializeBuilding()
  {
    // The handler is set before base activates the buttons; Update then invokes it every frame.
    UpdateHandler = CreateUpdateTimeLabelHandler(Sisters.BuildingStatus.UNDER_CONSTRUCTION);
    base.InitializeBuilding();
  }

  protected override void InitializeNormal()
  {
    DisplayTutorialBadge();
    base.InitializeNormal();
    // Called after base activation, so the level-up button is already active when its brightness
    // is set.
    CtrlLevelUpButton(levelUpButton);
  }

  protected override void InitializeRaisingLevel()
  {
    DisplayTutorialBadge();
    UpdateHandler = CreateUpdateTimeLabelHandler(Sisters.BuildingStatus.RAISING_LEVEL);
    base.InitializeRaisingLevel();
  }

  private void DisplayTutorialBadge()
  {
    bool is_show = Model.Instance.D.TutorialService.IsNotClearDeck;
    // SetActive is called only when the wanted state differs from the current one.
    if (is_show != tutorialBadge.activeSelf)
    {
      tutorialBadge.SetActive(is_show);
    }
  }
  public virtual object GetGuideTarget()
  {
    // Declared without override, so it hides the base GetGuideTarget. Slot 0 holds the first
    // normal button, or null when that list is empty.
    return new List<object> {
      NormalButtons.Count > 0 ? NormalButtons[0] : null,
      null /* アップグレードボタン */
    };
  }
  public override object GetTarget()
  {
    // The list has five fixed slots, each filled only when its source list is long enough; slot 3
    // needs at least four normal buttons.
    return new List<object> {
      BuildingButtons.Count > 0 ? BuildingButtons[0] : null,
      NormalButtons.Count > 0 ? NormalButtons[0] : null,
      RaisingLevelButtons.Count > 0 ? RaisingLevelButtons[0] : null,
      NormalButtons.Count > 3 ? NormalButtons[3] : null,
      null /* アップグレードボタン */
    };
  }
}
