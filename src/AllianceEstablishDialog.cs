/*
 * Dialog for founding an alliance. Show runs LoadingCommand to preload the background, then adds
 * the screen and calls Setup. Setup clears the inputs, sets the default country, play style and
 * stance, switches both toggles off and disables the establish button. Submitting the name or the
 * comment validates the text through the text service and sets a flag. The establish button is
 * enabled only when both flags are true. OnPosiClick asks for confirmation, and Establish sends
 * the request and opens the alliance profile one frame after success.
 */
using DataModel;
using Daughters;
using Sisters;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceEstablishDialog : BasicAllianceWidget
{
  private bool isAutoJoin;
  private bool isAllowJoin;
  private ICountry country;
  private AlliancePlayStyle playStyle;
  private AlliancePlayMotivation playStance;
  /// <summary>
  /// Holds the column currently open in the sort dialog so the decide callbacks can map the chosen
  /// index back to its label and sprite. Play style and stance share this field.
  /// </summary>
  private SingleSelectedColumn column;
  /// <summary>
  /// The last accepted name, restored when a submitted name contains a banned word.
  /// </summary>
  private string beforeName;
  /// <summary>
  /// These flags record whether the name and the comment passed validation. SetEstablishButton
  /// requires both.
  /// </summary>
  private bool nameCheckFlg;
  private bool commentCheckFlg;
  [SerializeField]
  private UIInputAOE nameInput;
  [SerializeField]
  private UILabel nameLabel;
  [SerializeField]
  private UIButtonAOE establishButton;
  [SerializeField]
  private UIInputAOE commentInput;
  [SerializeField]
  private UILabel commentLabel;
  [SerializeField]
  private UISprite countryFlagSprite;
  [SerializeField]
  private UILabel frequencyLabel;
  [SerializeField]
  private UISprite frequencyIcon;
  [SerializeField]
  private UILabel playStanceLabel;
  [SerializeField]
  private UISprite playStanceIcon;
  [SerializeField]
  private UIToggle autoJoinToggle;
  [SerializeField]
  private UIToggle recruitToggle;

  public override string Name
  {
    get
    {
      return "ALLIANCE_FOUND_ALLIANCE_MAIN_TITLE";
    }
  }

  public override UISceneAttributes Attributes
  {
    get
    {
      return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot;
    }
  }

  public static void Show()
  {
    UISceneManager.Instance.ProcessLoadingIndicatorCommand(new AllianceEstablishDialog.LoadingCommand(), () => UISceneManager.Instance.AddScreen("Prefabs/Alliance/AllianceEstablishDialog", CategoryEnum.Alliance, go => go.GetComponent<AllianceEstablishDialog>().Setup()), true);
  }

  public void Setup()
  {
    this.beforeName = string.Empty;
    this.nameInput.value = string.Empty;
    this.commentInput.value = string.Empty;
    // The comment length limit comes from the text service for the recruit-comment text type.
    this.commentInput.characterLimit = Model.Instance.D.TextService.GetMaxTextLength(TextType.ALLIANCE_RECRUIT_COMMENT);
    this.country = Model.Instance.D.AllianceService.GetDefaultCountry();
    this.playStyle = AlliancePlayStyle.casual;
    this.playStance = AlliancePlayMotivation.casual_play;
    this.countryFlagSprite.spriteName = this.country.SymbolGraphic;
    this.frequencyLabel.text = DMUtility.GetDicMappedString("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_STYLE_LOW");
    this.playStanceLabel.text = DMUtility.GetDicMappedString("SORT_ALLIANCE_SEARCH_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY");
    this.frequencyIcon.spriteName = "icon-stance-carefree";
    this.playStanceIcon.spriteName = "icon-motivation-chillin";
    // The button stays disabled until both name and comment have been accepted.
    this.establishButton.isEnabled = false;
    this.establishButton.SetBrightnessImmediate(false);
    // Each toggle is reset only if it is on, and its tween is played backward so the visuals match
    // the off state.
    if (this.recruitToggle.value)
    {
      this.recruitToggle.value = false;
      this.recruitToggle.gameObject.GetComponent<UIPlayTween>().Play(false);
    }
    if (this.autoJoinToggle.value)
    {
      this.autoJoinToggle.value = false;
      this.autoJoinToggle.gameObject.GetComponent<UIPlayTween>().Play(false);
    }
    this.textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", CategoryEnum.Alliance);
    this.nameCheckFlg = false;
    this.commentCheckFlg = false;
    this.SetEstablishButton();
  }

  public void OnSelectName()
  {
  }

  public void OnSubmitName()
  {
    // The service's FinalText replaces the input before the status is handled.
    ITextStatusResult namingStatus = Model.Instance.D.TextService.GetNamingStatus(this.nameInput.value);
    this.nameInput.value = namingStatus.FinalText;
    switch (namingStatus.Status)
    {
      // A short name clears the flag but keeps the typed text.
      case TextStatus.SHORT:
        this.nameCheckFlg = false;
        break;
      // After a banned-word dialog the name reverts to the last accepted one and the flag is left
      // unchanged. A first rejected submission therefore keeps the button disabled.
      case TextStatus.NGWORD:
        string includedNgWord = namingStatus.IncludedNgWord;
        UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_DES"), includedNgWord), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_OK"), null, true, null);
        this.nameInput.value = this.beforeName;
        break;
      default:
        // An overflowing name is cut to the text the label actually displays, and that cut text is
        // then accepted.
        if (this.nameInput.IsOverflow)
        {
          UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"), null, true, null);
          this.nameInput.value = this.nameInput.label.processedText;
        }
        this.beforeName = this.nameInput.value;
        this.nameCheckFlg = true;
        break;
    }
    this.SetEstablishButton();
  }

  public void OnSelectComment()
  {
  }

  public void OnSubmitComment()
  {
    ITextStatusResult textingStatus = Model.Instance.D.TextService.GetTextingStatus(this.commentInput.value, TextType.ALLIANCE_RECRUIT_COMMENT);
    this.commentInput.value = textingStatus.FinalText;
    switch (textingStatus.Status)
    {
      case TextStatus.SHORT:
        this.commentCheckFlg = false;
        break;
      // An over-long comment shows a warning but still counts as accepted.
      case TextStatus.LONG:
        UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"), null, true, null);
        this.commentCheckFlg = true;
        break;
      case TextStatus.AVAILABLE:
        this.commentCheckFlg = true;
        // Any other status leaves commentCheckFlg as it was.
        break;
    }
    this.SetEstablishButton();
  }

  private void SetEstablishButton()
  {
    bool canEstablish = this.commentCheckFlg && this.nameCheckFlg;
    this.establishButton.isEnabled = canEstablish;
    this.establishButton.SetBrightnessImmediate(canEstablish);
  }

  public void OnPosiClick()
  {
    // CanEstablish is checked before the dialog opens and again when it is confirmed. Only a click
    // value of 1 proceeds.
    if (!this.CheckFunction(this.CanEstablish))
      return;
    UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_DES"), UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_NO"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_MAKE_ALLIANCE_OK"), clicked =>
    {
      if (clicked != 1 || !this.CheckFunction(this.CanEstablish))
        return;
      this.Establish();
    }, true, null, null, false);
  }

  private void Establish()
  {
    UISceneManager.StartIndicator(true);
    // The recruit comment is read from commentLabel.text and the leader's board comment is a fixed
    // dictionary string. The toggles are read directly, not through isAutoJoin or isAllowJoin. The
    // last callback re-runs the CanEstablish check.
    Model.Instance.D.AllianceService.EstablishAlliance(this.nameInput.value, DMUtility.GetDicMappedString("ALLIANCE_BBS_LEADER_COMMENT_TEXT"), this.commentLabel.text, this.playStyle, this.playStance, this.autoJoinToggle.value, this.recruitToggle.value, this.country.Id, (alliance, members) =>
    {
      UISceneManager.StopIndicator();
      this.StartCoroutine(this.AllianceProfileCtrlShow());
    }, () => UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_ALREADY_APPROVE_DES"), UICommonDialog.ButtonType.Positive, buttonType =>
    {
      Model.Instance.D.AllianceService.ClearAllianceCache();
      UISceneManager.Instance.RemoveUntilRoot(true, false);
    }, true, null), () => this.CheckFunction(this.CanEstablish));
  }

  private IEnumerator AllianceProfileCtrlShow()
  {
    // Waits one frame before showing the profile screen.
    yield return null;
    AllianceProfileCtrl.Show(null, true, false);
  }

  public void OnCountryFlagClick()
  {
    CountryListDialog.Show(this.country, c =>
    {
      this.country = c;
      this.countryFlagSprite.spriteName = c.SymbolGraphic;
    });
  }

  public void OnFrequencyClick()
  {
    List<SortDialog.SortCellParam> sortCellParamList = new List<SortDialog.SortCellParam>();
    sortCellParamList.Add(SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_HIGH", SortDialog.IconType.StanceActive, false));
    sortCellParamList.Add(SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_MIDDLE", SortDialog.IconType.StanceModestly, false));
    sortCellParamList.Add(SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_LOW", SortDialog.IconType.StanceCarefree, false));
    this.column = null;
    // The enum values are one higher than the column indexes. A stored value of 1 preselects row
    // 0, and choosing row 0 stores 1.
    this.column = new SingleSelectedColumn("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_TITLE", sortCellParamList, true, (int) this.playStyle - 1);
    SortDialog.Show1Column(new System.Action<SortDialog.SelectedResult>(this.OnPlayStyleDecide), this.column);
  }

  private void OnPlayStyleDecide(SortDialog.SelectedResult result)
  {
    // Reads this.column, so opening the stance dialog in the meantime would replace the column
    // used here.
    this.frequencyLabel.text = DMUtility.GetDicMappedString(this.column.Conditions[result.Column1Indexes[0]].Label);
    this.frequencyIcon.spriteName = this.column.Conditions[result.Column1Indexes[0]].SpriteName;
    this.playStyle = (AlliancePlayStyle) (result.Column1Indexes[0] + 1);
  }

  public void OnStanceClick()
  {
    List<SortDialog.SortCellParam> sortCellParamList = new List<SortDialog.SortCellParam>();
    sortCellParamList.Add(SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER", SortDialog.IconType.MotivationChampionShip, false));
    sortCellParamList.Add(SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD", SortDialog.IconType.MotivationProfit, false));
    sortCellParamList.Add(SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_FRIENDLY", SortDialog.IconType.MotivationFriendShip, false));
    sortCellParamList.Add(SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY", SortDialog.IconType.MotivationChillin, false));
    this.column = null;
    this.column = new SingleSelectedColumn("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_TITLE", sortCellParamList, true, (int) this.playStance - 1);
    SortDialog.Show1Column(new System.Action<SortDialog.SelectedResult>(this.OnPlayStanceDecide), this.column);
  }

  private void OnPlayStanceDecide(SortDialog.SelectedResult result)
  {
    // The same offset applies here: row index plus one gives the stored motivation value.
    this.playStance = (AlliancePlayMotivation) (result.Column1Indexes[0] + 1);
    this.playStanceLabel.text = DMUtility.GetDicMappedString(this.column.Conditions[result.Column1Indexes[0]].Label);
    this.playStanceIcon.spriteName = this.column.Conditions[result.Column1Indexes[0]].SpriteName;
  }

  public void OnRefreshAutoJoin()
  {
    this.isAutoJoin = this.autoJoinToggle.value;
    // The field is always updated, but the toggle sound plays only while the dialog is Active.
    if (this.Status != BasicUIState.Active)
      return;
    SoundManager.Instance.PlaySE("Play_UI_TOGGLE", null);
  }

  public void OnRefreshRecruitInfo()
  {
    this.isAllowJoin = this.recruitToggle.value;
    if (this.Status != BasicUIState.Active)
      return;
    SoundManager.Instance.PlaySE("Play_UI_TOGGLE", null);
  }

  private class LoadingCommand : ILoadingIndicatorCommand
  {
    private int required;
    private int done;

    public bool isDone
    {
      get
      {
        return this.done == this.required;
      }
    }

    public void Process()
    {
      // If the texture is already held, no request is issued, required stays 0 and isDone is
      // immediately true.
      if (ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-hero", new Daughters.LifeTimeEnum?()))
        return;
      ++this.required;
      // The completion callback increments done, which makes isDone true once the single request
      // finishes.
      ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) => ++this.done);
    }
  }
}
