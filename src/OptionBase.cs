/*
 * Runs the options screen: sound switches, the Facebook option, the platform game service link,
 * and buttons that open the language, push-notification and graphics dialogs. OnShowing calls
 * Setup, which sets every switch from DeviceInfo or the current link state and plays its tween to
 * match. Toggle handlers act only while Status is Active; sound changes are written straight to
 * DeviceInfo and SoundManager. Link changes run through ChangePlatformServiceLink, and
 * isPlatformServiceChanging blocks new requests until OnPlatformServiceChangeCallback re-reads the
 * real link state and resyncs the switch and achievement button.
 */
using System;
using Daughters;
using Jackpot.Social.GameService;
using UnityEngine;

public class OptionBase : UISceneNode {
  [SerializeField]
  private UIToggle bgmToggle;
  [SerializeField]
  private UIPlayTween bgmTween;
  [SerializeField]
  private UIToggle seToggle;
  [SerializeField]
  private UIPlayTween seTween;
  [SerializeField]
  private UIToggle voiceToggle;
  [SerializeField]
  private UIPlayTween voiceTween;
  [SerializeField]
  private UIToggle facebookToggle;
  [SerializeField]
  private UIPlayTween facebookTween;
  [SerializeField]
  private GameObject googlePlayArea;
  [SerializeField]
  private UIToggle googlePlayToggle;
  [SerializeField]
  private UIPlayTween googlePlayTween;
  [SerializeField]
  private UIButtonAOE googlePlayAchievementBtn;
  [SerializeField]
  private GameObject gameCenterArea;
  [SerializeField]
  private GameObject gameCenterAchievementBtn;
  [SerializeField]
  private GameObject gameCenterCoopBtn;

  public override string Name {
    get { return "OPTION_MAIN_TITLE"; }
  }

  public override UISceneAttributes Attributes {
    get { return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot; }
  }

  protected override void OnShowing () {
    base.OnShowing ();

    Setup ();
  }

  private void Setup () {
    this.SetupToggle (this.bgmToggle, this.bgmTween, DeviceInfo.Instance.CanPlayBgm);
    this.SetupToggle (this.seToggle, this.seTween, DeviceInfo.Instance.CanPlaySe);
    this.SetupToggle (this.voiceToggle, this.voiceTween, DeviceInfo.Instance.CanPlayVoice);
    // The Google Play area is always shown here; its switch and achievement button both follow
    // IsPersonDataLinked.
    this.googlePlayArea.SetActive (true);
    bool isGooglePlayConnected = SocialServiceManager.PlatformGameService.IsPersonDataLinked;
    this.SetupToggle (this.googlePlayToggle, this.googlePlayTween, isGooglePlayConnected);
    this.googlePlayAchievementBtn.isEnabled = isGooglePlayConnected;
    this.googlePlayAchievementBtn.SetBrightnessImmediate (isGooglePlayConnected);
  }

  /// <summary>
  /// The tween runs Forward for on and Reverse for off, then is left on Toggle so later taps flip
  /// it from whichever end it reached.
  /// </summary>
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

  public void OnBgmChange () {
    // The Active check makes value changes outside the active state, such as those made while the
    // screen is shown, play no sound and save nothing.
    if (this.Status == BasicUIState.Active) {
      SoundManager.Instance.PlaySE ("Play_UI_TOGGLE");
      // The flag is saved, then volume goes to 100 or 0; there are no levels in between.
      DeviceInfo.Instance.CanPlayBgm = this.bgmToggle.value;
      if (this.bgmToggle.value) {
        SoundManager.Instance.SetBGMVolume (100);
      } else {
        SoundManager.Instance.SetBGMVolume (0);
      }
    }
  }

  public void OnSeChange () {
    if (this.Status == BasicUIState.Active) {
      SoundManager.Instance.PlaySE ("Play_UI_TOGGLE");
      DeviceInfo.Instance.CanPlaySe = this.seToggle.value;
      if (seToggle.value) {
        SoundManager.Instance.SetSEVolume (100);
      } else {
        SoundManager.Instance.SetSEVolume (0);
      }
    }
  }

  public void OnVoiceChange () {
    if (this.Status == BasicUIState.Active) {
      SoundManager.Instance.PlaySE ("Play_UI_TOGGLE");
      DeviceInfo.Instance.CanPlayVoice = this.voiceToggle.value;
      if (this.voiceToggle.value) {
        SoundManager.Instance.SetVoiceVolume (100);
      } else {
        SoundManager.Instance.SetVoiceVolume (0);
      }
    }
  }

  public void OnFacebookChange () {
    if (this.Status == BasicUIState.Active) {
      SoundManager.Instance.PlaySE ("Play_UI_TOGGLE");
      Model.Instance.D.OptionService.SetConnectFacebook (this.facebookToggle.value);
    }
  }

  private bool isPlatformServiceChanging;
  private bool openPlatformServiceWindow;

  public void OnPlatformServiceChange () {
    // isPlatformServiceChanging stops a second tap from starting another request while Unlink or
    // Authenticate is pending.
    if (this.Status == BasicUIState.Active && !this.isPlatformServiceChanging) {
      if (SocialServiceManager.PlatformGameService.IsPersonDataLinked) {
        // 連携解除の際は確認ダイアログを出す
        this.ShowPlatformServiceUnlinkConfirmDialog (this.ChangePlatformServiceLink);
      } else {
        this.ChangePlatformServiceLink ();
      }
    }
  }

  private void ChangePlatformServiceLink () {
    // This flag is cleared only in OnPlatformServiceChangeCallback, which both service calls
    // receive as their completion.
    this.isPlatformServiceChanging = true;
    SoundManager.Instance.PlaySE ("Play_UI_TOGGLE");
    if (SocialServiceManager.PlatformGameService.IsPersonDataLinked) {
      SocialServiceManager.PlatformGameService.Unlink (this.OnPlatformServiceChangeCallback);
    } else {
      SocialServiceManager.PlatformGameService.Authenticate (this.OnPlatformServiceChangeCallback, null, true);
    }
  }

  private void ShowPlatformServiceUnlinkConfirmDialog (Action callback) {
    // Index 0 is the Negative OK button and goes ahead with the unlink; the other button and the
    // final callback (which also closes the top screen) only resync the switch to the unchanged
    // link state.
    UICommonDialog.Show (DMUtility.GetDicMappedString ("TRANSFER_DATA_DIALOG_IMPORTANT_POINT"), UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString ("TRANSFER_DATA_DIALOG_IMPORTANT_POINT_OK"), UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString ("TRANSFER_DATA_DIALOG_IMPORTANT_POINT_NO"), (int index) => {
      if (index == 0) {
        callback ();
      } else {
        this.OnPlatformServiceChangeCallback ();
      }
    }, true, null, () => {
      UISceneManager.Instance.RemoveScreen ();
      this.OnPlatformServiceChangeCallback ();
    });
  }

  private void OnPlatformServiceChangeCallback () {
    Jackpot.Logger.Get<OptionBase> ().Debug (string.Format ("### {0}", SocialServiceManager.PlatformGameService.IsPersonDataLinked));
    // The state is read from the service, not from the toggle, so the switch snaps back when a
    // link or unlink did not take effect.
    bool isConnected = SocialServiceManager.PlatformGameService.IsPersonDataLinked;
    this.googlePlayToggle.value = isConnected;
    this.googlePlayTween.playDirection = isConnected ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
    this.googlePlayTween.Play (true);
    this.googlePlayAchievementBtn.isEnabled = isConnected;
    this.googlePlayAchievementBtn.bright = isConnected;
    this.isPlatformServiceChanging = false;
  }

  public void OnPlatformServiceAchievement () {
    // The flag tells OnApplicationPause that the next resume is a return from the achievements
    // window.
    this.openPlatformServiceWindow = true;
    PlatformGameService.Instance.ShowAchievements ();
  }

  public void OnPlatformServiceCoop () { }

  private void OnApplicationPause (bool pause) {
    // Unity sends pause false on resume; the switch is resynced only after the achievements window
    // was opened and only if no one is signed in.
    if (!pause && this.openPlatformServiceWindow) {
      this.openPlatformServiceWindow = false;
      if (!SocialServiceManager.PlatformGameService.IsSignedIn) {
        // 連携URL経由でのアプリ復帰時にサインインしていない場合はスイッチを戻す
        this.OnPlatformServiceChangeCallback ();
      }
    }
  }

  public void OnPushNotificationClick () {
    PushNotificationSettingDialog.Show ();
  }

  public void OnChangeLanguageClick () {
    LanguageSelectDialog.Show ();
  }

  public void OnGraphicsQualitySettingClick () {
    GraphicsQualitySettingDialog.Show (false);
  }
}
