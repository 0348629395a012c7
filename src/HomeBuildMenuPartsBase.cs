/*
 * Base for a building's menu parts. It keeps four serialized button lists, one per building
 * status, and shows only the set matching the target building's current status. Setup stores the
 * building, merges the lists into one deduplicated list and calls SetupCore. SetupCore raises
 * RaiseSetupCommon, deactivates every merged button and runs Initialize: InitializeCommon, then
 * the status initializer, then a grid reposition. Update runs any installed UpdateHandler each
 * frame; handlers from CreateUpdateTimeLabelHandler call ObservedMenuState, which rebuilds on a
 * status change or raises RaiseClose on REMOVED.
 */
using DataModel;
using Home;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 建物メニュー内のパーツ操作に関する基礎動作を提供するクラス.
/// </summary>
public class HomeBuildMenuPartsBase : MonoBehaviour
{
  public delegate void RaiseCloseEvent();
  public delegate void RaiseSetupCommonEvent();

  public event RaiseSetupCommonEvent RaiseSetupCommon;
  public event RaiseCloseEvent RaiseClose;

  /// <summary>
  /// 建設中建物メニュー用のボタン郡.
  /// </summary>
  [SerializeField]
  protected List<UIButtonAOE> BuildingButtons;

  /// <summary>
  /// 通常建物メニュー用のボタン郡.
  /// </summary>
  [SerializeField]
  protected List<UIButtonAOE> NormalButtons;

  /// <summary>
  /// レベルアップ中建物メニュー用のボタン郡.
  /// </summary>
  [SerializeField]
  protected List<UIButtonAOE> RaisingLevelButtons;

  /// <summary>
  /// 撤去中建物メニュー用のボタン郡.
  /// </summary>
  [SerializeField]
  protected List<UIButtonAOE> RemovingButtons;

  /// <summary>
  /// グリッドリポジション更新用.
  /// </summary>
  [SerializeField]
  private UISmartGrid buttonGrid;

  protected readonly string NormalButtonImage = "btn-bottom-menu";

  protected readonly string PositiveButtonImage = "btn-bottom-menu-posi";

  /// <summary>
  /// Union of the four lists, built by Setup. DisableAllButton walks it, so it must be non-null
  /// whenever SetupCore runs.
  /// </summary>
  private List<UIButtonAOE> buttons;

  /// <summary>
  /// 同盟に加盟しているか.
  /// </summary>
  public bool IsJoinedAlliance
  {
    get;
    set;
  }

  /// <summary>
  /// シートモードか.
  /// </summary>
  public virtual bool PlaneMode
  {
    get { return false; }
  }

  /// <summary>
  /// メニューの対象となる建物データ.
  /// </summary>
  protected BuildingObject TargetObject
  {
    get;
    private set;
  }

  /// <summary>
  /// 一つ前の建物ステータス.
  /// </summary>
  protected Sisters.BuildingStatus OldTargetStatus
  {
    get;
    private set;
  }

  /// <summary>
  /// 継続動作を管理.
  /// </summary>
  protected Action UpdateHandler
  {
    // Update runs this once per frame while it is non-null; ObservedMenuState and the handlers
    // clear it before rebuilding.
    get;
    set;
  }

  /// <summary>
  /// 建設中のメニュー表示で使用するタイトルローカライズキー.
  /// </summary>
  protected virtual string BuildingInfoTitleLocalizeKey
  {
    get { return string.Empty; }
  }

  /// <summary>
  /// 通常のメニュー表示で使用するタイトルローカライズキー.
  /// </summary>
  protected virtual string NormalInfoTitleLocalizeKey
  {
    get { return string.Empty; }
  }

  /// <summary>
  /// レベルアップ中のメニュー表示で使用するタイトルローカライズキー.
  /// </summary>
  protected virtual string RaisingLevelInfoTitleLocalizeKey
  {
    get { return string.Empty; }
  }

  /// <summary>
  /// 撤去中のメニュー表示で使用するタイトルローカライズキー.
  /// </summary>
  protected virtual string RemovingInfoTitleLocalizeKey
  {
    get { return string.Empty; }
  }

  /// <summary>
  /// 建物情報をセット＆ボタンセットアップ.
  /// </summary>
  /// <param name="buildingObj">建物情報.</param>
  public virtual void Setup(BuildingObject buildingObj)
  {
    TargetObject = buildingObj;

    // A button listed under several statuses is added once, at its first occurrence in the order
    // building, normal, raising-level, removing. A button in both NormalButtons and
    // RaisingLevelButtons therefore appears once, among the normal ones.
    buttons = new List<UIButtonAOE>();

    foreach (UIButtonAOE button in BuildingButtons)
    {
      buttons.Add(button);
    }

    foreach (UIButtonAOE button in NormalButtons)
    {
      if (!buttons.Contains(button))
      {
        buttons.Add(button);
      }
    }

    foreach (UIButtonAOE button in RaisingLevelButtons)
    {
      if (!buttons.Contains(button))
      {
        buttons.Add(button);
      }
    }

    foreach (UIButtonAOE button in RemovingButtons)
    {
      if (!buttons.Contains(button))
      {
        buttons.Add(button);
      }
    }

    // SetupCore needs both TargetObject and the merged list, which is why it comes last.
    SetupCore();
  }

  /// <summary>型ごとの詳細ボタン用処理.</summary>
  public virtual void OnDetailClick() {}

  public void Destory()
  {
    // After this, SetupCore would throw in DisableAllButton until Setup builds the list again.
    buttons.Clear();
    buttons = null;
  }

  protected virtual void InitializeCommon()
  {
  }

  protected virtual void InitializeBuilding()
  {
    // Each status initializer activates only its own list; SetupCore has just deactivated every
    // button.
    foreach (UIButtonAOE button in BuildingButtons)
    {
      button.gameObject.SetActive(true);
    }
  }

  protected virtual void InitializeNormal()
  {
    foreach (UIButtonAOE button in NormalButtons)
    {
      button.gameObject.SetActive(true);
    }
  }

  protected virtual void InitializeRaisingLevel()
  {
    foreach (UIButtonAOE button in RaisingLevelButtons)
    {
      button.gameObject.SetActive(true);
    }
  }

  protected virtual void InitializeRemoving()
  {
    foreach (UIButtonAOE button in RemovingButtons)
    {
      button.gameObject.SetActive(true);
    }
  }

  protected virtual void Update()
  {
    if (null != UpdateHandler)
    {
      UpdateHandler.Invoke();
    }
  }

  protected void ObservedMenuState()
  {
    Sisters.BuildingStatus buildingStatus = TargetObject.BuildData.Status;

    // An unchanged status returns early, so a handler calling this every frame does nothing until
    // the status moves. Setup never sets OldTargetStatus, so the first call after a setup can
    // trigger one rebuild.
    if (buildingStatus == OldTargetStatus)
    {
      return;
    }

    OldTargetStatus = buildingStatus;
    // The old handler is dropped before rebuilding; the new status's initializer may install
    // another.
    UpdateHandler = null;

    // REMOVED does not rebuild; the menu only asks its listeners to close.
    if (buildingStatus == Sisters.BuildingStatus.REMOVED)
    {
      if (RaiseClose != null)
      {
        RaiseClose();
      }
    }
    else
    {
      SetupCore();
    }
  }

  protected void SetupCore()
  {
    // Listeners of RaiseSetupCommon run before the buttons are reset on every rebuild.
    if (RaiseSetupCommon != null)
    {
      RaiseSetupCommon();
    }

    DisableAllButton();
    Initialize();
  }

  protected void SetInfoTitleLabel(Sisters.BuildingStatus buildingStatus)
  {
    string locStr = null;

    // Statuses outside these four cases leave locStr null.
    switch (buildingStatus)
    {
      case Sisters.BuildingStatus.UNDER_CONSTRUCTION:
        locStr = BuildingInfoTitleLocalizeKey;
        break;
      case Sisters.BuildingStatus.AVAILABLE:
        locStr = NormalInfoTitleLocalizeKey;
        break;
      case Sisters.BuildingStatus.RAISING_LEVEL:
        locStr = RaisingLevelInfoTitleLocalizeKey;
        break;
      case Sisters.BuildingStatus.REMOVING:
        locStr = RemovingInfoTitleLocalizeKey;
        break;
    }
  }

  protected void OpenDetailWindow<T>(bool isLevelUp = false) where T : HomeBuildingDetailPartsBase
  {
    // The menu screen is removed before the detail dialog opens.
    UISceneManager.Instance.RemoveScreen();
    DetailDialog.ShowBuilding<T>(TargetObject, isLevelUp);
  }

  protected void ExecShorten(ShortenType type)
  {
    IBuilding targetData = TargetObject.BuildData;
    ICivilization current_civ = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;

    // The cost stays 0 until the tutorial is cleared. AgeEvolve then takes the civilization's
    // cost, and the other types take the building's cost.
    int buildCost = 0;
    // 時短価格に海外アイテム一時表示対策が必要な為、ミッション開始確認実施後算出
    if (Model.Instance.D.PlayerService.IsTutorialClear)
    {
      buildCost = (type == ShortenType.AgeEvolve) ? current_civ.CostShortenTime : targetData.CostShortenTime;
    }

    UISceneManager.Instance.AddScreen(
      "Prefabs/SceneHome/UI/ShorteningConfirmDialog",
      new TransitionDialog(),
      Daughters.CategoryEnum.Common,
      setup: (go) =>
      {
        var dialog = go.GetComponent<ShorteningConfirmDialog>();
        dialog.Init((IOtherBuilding)targetData, buildCost, Model.Instance.D.PlayerService.VirtualMoney, () =>
        {
          // The status is checked again when the user confirms, because it can change while the
          // dialog is open; a mismatch skips shortening entirely.
          bool isValid = false;
          switch (type)
          {
          case ShortenType.Building:
            isValid = (targetData.Status == Sisters.BuildingStatus.UNDER_CONSTRUCTION);
            break;
          case ShortenType.RasingLevel:
            isValid = (targetData.Status == Sisters.BuildingStatus.RAISING_LEVEL);
            break;
          case ShortenType.AgeEvolve:
            // アップグレード中じゃない場合は不正なので弾く
            isValid = Util.IsAgeIncreasingCurrentCiv();
            break;
          }
          if (isValid)
          {
            if (type == ShortenType.AgeEvolve)
            {
              // アップグレードの時短
              Model.Instance.D.City.PlayerCivilization.CivilizationShortenTime();
              // 通知を削除
              LocalPushService.Cancel(Model.Instance.D.City.PlayerCivilization.CurrentCivilization);
            }
            else
            {
              targetData.ShortenTime();
            }
            // Both paths then notify the building object, refresh the resource labels and release
            // the building.
            TargetObject.OnShortenTime(type);
            UISceneManager.Instance.ResourcesUI.RefreshLabels();
            HomeCtrl.Instance.ReleaseBuliding();
          }
        }, true, false);
      }
    );
  }

  protected Action CreateUpdateTimeLabelHandler(Sisters.BuildingStatus targetStatus)
  {
    var handler = new Action(() =>
    {
      // True when every bit set in the current status is also set in targetStatus, which always
      // holds when the two are equal; ObservedMenuState then decides. Otherwise the handler is
      // dropped and the menu rebuilt for the new status, and OldTargetStatus is left unchanged.
      if ((targetStatus & TargetObject.BuildData.Status) == TargetObject.BuildData.Status)
      {
        ObservedMenuState();
      }
      else
      {
        UpdateHandler = null;
        SetupCore();
      }
    });

    return handler;
  }

  protected void OnCommonLevelUpClick<T>() where T : HomeBuildingDetailPartsBase
  {
    var targetData = TargetObject.BuildData;
    // Only an AVAILABLE building can start a level-up; other statuses return silently.
    if (targetData.Status != Sisters.BuildingStatus.AVAILABLE)
    {
      return;
    }

    DataModel.BuildingClasses.RaiseLevelStatus statusRaiseLevel = targetData.GetStatusRaiseLevel();
    if (statusRaiseLevel == DataModel.BuildingClasses.RaiseLevelStatus.MAX_LEVEL)
    {
      UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_DES"),
        UICommonDialog.ButtonStyle.Positive,
        DMUtility.GetDicMappedString("CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_OK"),
        (index) => { }, true);
    }
    else if (statusRaiseLevel == DataModel.BuildingClasses.RaiseLevelStatus.LOCKED)
    {
      // LOCKED reports the next age: MaxAge 3 gives 4, which is passed through AgeToRomanNum into
      // the message.
      int nextMaxAge = (Model.Instance.D.City.PlayerCivilization.MaxAge) + 1;
      string message = string.Format(DMUtility.GetDicMappedString("CITY_ERROR_BUILDING_LV_LIMIT_AGE_DES"), DMUtility.AgeToRomanNum(nextMaxAge));
      UICommonDialog.Show(message,
        UICommonDialog.ButtonStyle.Positive,
        DMUtility.GetDicMappedString("CITY_ERROR_BUILDING_LV_LIMIT_AGE_OK"),
        (index) => { }, true);
    }
    else
    {
      // Any other raise status opens the detail dialog in level-up mode.
      OpenDetailWindow<T>(true);
    }
  }

  /// <summary>
  /// 施設レベルアップボタンの制御
  /// </summary>
  protected void CtrlLevelUpButton(UIButtonAOE levelUpButton)
  {
    var targetData = TargetObject.BuildData;
    if (targetData.Status != Sisters.BuildingStatus.AVAILABLE)
    {
      // Outside AVAILABLE the button is left as it is.
      return;
    }

    DataModel.BuildingClasses.RaiseLevelStatus statusRaiseLevel = TargetObject.BuildData.GetStatusRaiseLevel();

    // MAX_LEVEL and LOCKED dim the button and every other value brightens it. These are the same
    // two cases where OnCommonLevelUpClick shows an error instead of the detail dialog.
    switch (statusRaiseLevel)
    {
      case DataModel.BuildingClasses.RaiseLevelStatus.MAX_LEVEL:
      case DataModel.BuildingClasses.RaiseLevelStatus.LOCKED:
        levelUpButton.SetBrightnessImmediate(false);
        break;
      default:
        levelUpButton.SetBrightnessImmediate(true);
        break;
    }
  }

  protected void ButtonReposition()
  {
    buttonGrid.Reposition();
  }

  private void DisableAllButton()
  {
    foreach (UIButtonAOE button in buttons)
    {
      button.gameObject.SetActive(false);
    }
  }

  private void Initialize()
  {
    InitializeCommon();
    SetInfoTitleLabel(TargetObject.BuildData.Status);

    switch (TargetObject.BuildData.Status)
    {
      case Sisters.BuildingStatus.UNDER_CONSTRUCTION:
        InitializeBuilding();
        break;
      case Sisters.BuildingStatus.AVAILABLE:
        InitializeNormal();
        break;
      case Sisters.BuildingStatus.RAISING_LEVEL:
        InitializeRaisingLevel();
        break;
      case Sisters.BuildingStatus.REMOVING:
        InitializeRemoving();
        break;
    }

    // Repositioning runs after the status buttons are activated; a missing grid skips it.
    if (buttonGrid != null)
    {
      buttonGrid.Reposition();
    }
  }
  public virtual object GetGuideTarget()
  {
    // Two null slots here; a subclass can return its own list in their place.
    return new List<object> {
      null, /* ユニット編成ボタン */
      null  /* アップグレードボタン */
    };
  }
  public virtual object GetTarget()
  {
    return new List<object> {
      null, /* スピードアップボタン */
      null, /* ユニット編成ボタン */
      null, /* スピードアップボタン */
      null, /* ユニットリストボタン */
      null  /* アップグレードボタン */
    };
  }
}
