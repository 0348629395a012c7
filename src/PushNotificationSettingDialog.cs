/*
 * Edits two local-notification switches, city growth and production, backed by DeviceInfo flags.
 * SetUp (from the AddScreen callback) and OnShowing both load the switches, and OnShowing also
 * plays their tweens. Changes stay in the toggles until OK or the back key writes them, cancels
 * scheduled pushes for disabled categories, and closes the dialog.
 */
using Daughters;
using UnityEngine;

public class PushNotificationSettingDialog : UISceneNode {
  [SerializeField]
  private UIToggle cityGrowthToggle;
  [SerializeField]
  private UIPlayTween cityGrowthTween;
  [SerializeField]
  private UIToggle produceToggle;
  [SerializeField]
  private UIPlayTween produceTween;

  public override UISceneAttributes Attributes {
    get { return UISceneAttributes.StrongDialog; }
  }

  public static void Show () {
    UISceneManager.Instance.AddScreen ("Prefabs/Option/PushNoticeSettingDialog", new TransitionDialog (), CategoryEnum.Option, (GameObject go) => {
      go.GetComponent<PushNotificationSettingDialog> ().SetUp ();
    }, false);
  }

  private void SetUp () {
    this.cityGrowthToggle.value = DeviceInfo.Instance.CanNotificationCityGrowth;
    this.produceToggle.value = DeviceInfo.Instance.CanNotificationProduce;
  }

  public override void OnBackKey () {
    // Back saves just as OK does; there is no discard path.
    this.OKButtonClick ();
  }

  protected override void OnShowing () {
    base.OnShowing ();
    this.SetupToggle (this.cityGrowthToggle, this.cityGrowthTween, DeviceInfo.Instance.CanNotificationCityGrowth);
    this.SetupToggle (this.produceToggle, this.produceTween, DeviceInfo.Instance.CanNotificationProduce);
  }

  private void SetupToggle (UIToggle toggle, UIPlayTween tween, bool flg) {
    toggle.value = flg;
    if (toggle.value) {
      tween.playDirection = AnimationOrTween.Direction.Forward;
    } else {
      tween.playDirection = AnimationOrTween.Direction.Reverse;
    }

    tween.Play (true);
    tween.playDirection = AnimationOrTween.Direction.Toggle;
  }

  /// <summary>
  /// Only plays a sound; values are read at OK.
  /// </summary>
  public void OnChangeToggle () {
    SoundManager.Instance.PlaySE ("Play_UI_TOGGLE");
  }

  public void OKButtonClick () {
    DeviceInfo.Instance.CanNotificationCityGrowth = this.cityGrowthToggle.value;
    DeviceInfo.Instance.CanNotificationProduce = this.produceToggle.value;

    // Each switch covers two categories. Turning one off cancels both, and turning it on schedules
    // nothing here.
    if (!this.cityGrowthToggle.value) {
      LocalPushService.Cancel (LocalPushService.Category.CityAge);
      LocalPushService.Cancel (LocalPushService.Category.CityBuilding);
    }
    if (!this.produceToggle.value) {
      LocalPushService.Cancel (LocalPushService.Category.Solder);
      LocalPushService.Cancel (LocalPushService.Category.Resource);
    }

    UISceneManager.Instance.RemoveScreen ();
  }
}
