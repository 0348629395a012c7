/*
 * Shows a modal list of languages and, once confirmed, saves the chosen one and restarts the game.
 * Show loads the cell prefab if needed, then adds the screen, and Setup runs from the AddScreen
 * callback. Setup builds the language list and installs a LanguageListProtocol on the JIT list.
 * OnShowing populates the list from that protocol. Cell taps update the protocol's own selected
 * index and report back into selectedLanguage and selectedIndex. OK compares selectedLanguage with
 * the language captured in Setup; a change is confirmed, stored in DeviceInfo, sent to
 * PlayerService, and followed by a reload prompt that reboots.
 */
using System;
using System.Collections.Generic;
using Daughters;
using Sisters;
using UnityEngine;

public class LanguageSelectDialog : UISceneNode {
  [SerializeField]
  private UIJITContent jitContent;

  private LanguageCode currentLanguage;
  private LanguageCode selectedLanguage;
  private int selectedIndex;
  private List<LanguageCode> languageList = new List<LanguageCode> ();

  public override UISceneAttributes Attributes {
    get { return UISceneAttributes.StrongDialog; }
  }

  public override string Name {
    get { return "Language Select Dialog"; }
  }

  public static void Show () {
    // The cell prefab is requested synchronously only when ReserveIfContains returns false, so
    // CellAt can spawn it as soon as the list fills.
    if (!ResourceManager.ReserveIfContains ("Prefabs/Option/LanguageCell")) {
      ResourceManager.AddLoadRequest ("Prefabs/Option/LanguageCell", PriorityEnum.Synchronous);
    }

    UISceneManager.Instance.AddScreen ("Prefabs/Option/LanguageSelectDialog", new TransitionDialog (), CategoryEnum.Option, (GameObject go) => {
      go.GetComponent<LanguageSelectDialog> ().Setup ();
    }, false);
  }

  public override void OnBackKey () {
    UISceneManager.Instance.RemoveScreen ();
  }

  public void OnOKButtonClick () {
    // An unchanged language just closes the dialog; a new one is named through GetLanguageName in
    // the confirmation text.
    if (currentLanguage != selectedLanguage) {
      UICommonDialog.Show (string.Format (Model.Instance.D.UIDicMapping.Get ("OPTION_LANGUAGE_SELECT_CONFIRM"), GetLanguageName (selectedLanguage)), UICommonDialog.ButtonStyle.Negative, Model.Instance.D.UIDicMapping.Get ("OPTION_LANGUAGE_SELECT_NO"), UICommonDialog.ButtonStyle.Positive, Model.Instance.D.UIDicMapping.Get ("OPTION_LANGUAGE_SELECT_OK"), (int clicked) => {
        // Index 0 is the first button passed, the Negative NO button, so cancelling leaves this
        // dialog open with the selection kept.
        if (clicked == 0) {
          return;
        }

        // NOTE: Reboot after saving language.
        DeviceInfo.Instance.LanguageCode = selectedLanguage;
        // The reload prompt appears only after UpdateLanguage calls back; its single button
        // reboots whatever index it reports.
        UISceneManager.StartIndicator ();
        Model.Instance.D.PlayerService.UpdateLanguage (selectedLanguage, () => {
          UISceneManager.StopIndicator ();
          UICommonDialog.Show (Model.Instance.D.UIDicMapping.Get ("START_UP_GAME_RELOAD_CONFIRM"), UICommonDialog.ButtonStyle.Positive, Model.Instance.D.UIDicMapping.Get ("START_UP_GAME_RELOAD_OK"), (int okClicked) => {
            RebootController.Execute ();
          }, true);
        });
      });
    } else {
      UISceneManager.Instance.RemoveScreen ();
    }
  }

  /// <summary>
  /// OnOKButtonClick passes a language from Setup's list, which holds every enum value but
  /// Undefined, so each such value needs a case here; any other value throws.
  /// </summary>
  public static string GetLanguageName (LanguageCode language) {
    switch (language) {
      case LanguageCode.en:
        return Model.Instance.D.UIDicMapping.Get ("OPTION_LANGUAGE_SELECT_EN");
      case LanguageCode.ja:
        return Model.Instance.D.UIDicMapping.Get ("OPTION_LANGUAGE_SELECT_JP");
      case LanguageCode.ko:
        return Model.Instance.D.UIDicMapping.Get ("OPTION_LANGUAGE_SELECT_KO");
      case LanguageCode.zht:
        return Model.Instance.D.UIDicMapping.Get ("OPTION_LANGUAGE_SELECT_ZHT");
      default:
        throw new UnityException ("Unsupported language");
    }
  }

  public override void OnUnspawn () {
    this.jitContent.Empty ();

    base.OnUnspawn ();
  }

  protected override void OnShowing () {
    base.OnShowing ();
    // Populating from selectedIndex puts the current language's row in view; if it is the third
    // row, 2 is passed.
    this.jitContent.Populate (this.selectedIndex, 0f, 0f);
  }

  private void Setup () {
    this.languageList.Clear ();

    this.currentLanguage = DeviceInfo.Instance.LanguageCode;
    this.selectedLanguage = this.currentLanguage;
    // If the device language matches no row (for example Undefined), the first row is highlighted
    // while selectedLanguage still equals currentLanguage.
    this.selectedIndex = 0;
    // Rows follow enum declaration order; Undefined names no language and has no row.
    foreach (LanguageCode language in Enum.GetValues (typeof (LanguageCode))) {
      if (language == LanguageCode.Undefined) {
        continue;
      }
      this.languageList.Add (language);
      if (language == this.currentLanguage) {
        // Count - 1 is the index the language just took; the second non-Undefined enum value gets
        // index 1.
        this.selectedIndex = this.languageList.Count - 1;
      }
    }

    // The protocol holds the same List instance and its own copy of the index, which cell taps
    // keep current.
    this.jitContent.proto = new LanguageListProtocol (this.languageList, this.selectedIndex, this.OnLauguageCellSelected, this.jitContent);
  }

  /// <summary>
  /// Only records the choice; nothing is saved until OK is confirmed.
  /// </summary>
  private void OnLauguageCellSelected (LanguageCode language, int index) {
    this.selectedLanguage = language;
    this.selectedIndex = index;
  }

  private class LanguageListProtocol : JITContentProtocol {
    private System.Collections.Generic.IList<LanguageCode> languageList;
    private int selectedIndex;
    private System.Action<LanguageCode, int> onCellSelected;
    private UIJITContent jitContent;

    public LanguageListProtocol (System.Collections.Generic.IList<LanguageCode> languageList, int selectedIndex, System.Action<LanguageCode, int> onCellSelected, UIJITContent jitContent) {
      this.languageList = languageList;
      this.selectedIndex = selectedIndex;
      this.jitContent = jitContent;
      this.onCellSelected = onCellSelected;
    }

    public override int Len {
      get { return this.languageList.Count; }
    }

    public override UIWidget CellAt (int index) {
      if (index > this.languageList.Count - 1 || index < 0) {
        return null;
      }

      GameObject go = ResourceManager.Spawn ("Prefabs/Option/LanguageCell", this.jitContent.transform, CategoryEnum.Option);
      LanguageCell languageCell = go.GetComponent<LanguageCell> ();

      languageCell.Setup (this.languageList[index], index, this.OnContentCellSelected);
      // Selection comes from the protocol's index, not from the cell, so a recycled cell is
      // re-marked for its new row.
      if (this.selectedIndex == index) {
        languageCell.SelectCell ();
      } else {
        languageCell.UnselectCell ();
      }

      return go.GetComponent<UIWidget> ();
    }

    public override void Retire (UIWidget cell) {
      ResourceManager.Unspawn (cell.gameObject);
    }

    /// <summary>
    /// Only cells currently held by jitContent are walked; if none has index i, selectedIndex stays
    /// unchanged and the dialog is not notified.
    /// </summary>
    private void OnContentCellSelected (int i) {
      foreach (UIWidget widget in this.jitContent.Cells) {
        LanguageCell cell = widget.GetComponent<LanguageCell> ();
        if (cell.Index == i) {
          this.selectedIndex = i;
          cell.SelectCell ();
          if (this.onCellSelected != null) {
            this.onCellSelected (cell.Language, cell.Index);
          }
        } else {
          cell.UnselectCell ();
        }
      }
    }
  }
}
