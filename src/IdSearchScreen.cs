/*
 * Player ID search screen. Setup shows the player's own ID in hyphen-separated groups of three,
 * which can be copied to the clipboard. The input accepts only digits and hyphens. A search turns
 * the digits into an int and opens that profile, with a dialog if no player is found.
 * isPlayerSearch keeps the typed ID when the screen is hidden because a search opened a profile.
 */
using UnityEngine;
using System.Text;
using System.Linq;

public class IdSearchScreen : UISceneNode {

  private int myPersonId;
  private bool isPlayerSearch;
  [SerializeField] private UILabel myPersonIdLabel;
  [SerializeField] private UIInput inputForm;

	public override string Name
	{
		get { return "PLAYER_SEARCH_MAIN_TITLE"; }
	}

	public override UISceneAttributes Attributes
	{
		get {
			return UISceneAttributes.ButtonClose |
						 UISceneAttributes.ResourcesUI |
						 UISceneAttributes.WeakHeader |
						 UISceneAttributes.WeakFrame |
						 UISceneAttributes.SubRoot;
		}
	}

  public static void Show() {
    UISceneManager.Instance.AddScreen(
      "Prefabs/Friend/IdSearch",
      Daughters.CategoryEnum.Friend,
      (go) => {
        go.GetComponent<IdSearchScreen>().Setup();
      }
    );
  }

  public void OnIdSearchClick() {
    if (inputForm.value.Length < 1) {
      return;
    }
    this.isPlayerSearch = true;
    // Hyphens in the input are ignored, since GetInputIntValue keeps only digits.
    Profile.Show(this.GetInputIntValue(), /*sendFriendResuest:*/ false, Profile.Mode.NORMAL,
      null, null, this.OnIdNotFound, -1, null);
  }

  public void OnMyPersonIdCopy() {
    Game.Instance.AoeClientObject.CopyClipboard(myPersonIdLabel.text);
    NotificationBanner.Show("PLAYER_SEARCH_ID_COPY_COMPLETION");
  }

  protected override void OnShowing() {
    // Added on showing and removed on hiding, so the validator is attached once for each showing.
    this.inputForm.onValidate += this.IntAndHyphen;
    this.isPlayerSearch = false;
    base.OnShowing();
  }

  protected override void OnHidden() {
    this.inputForm.onValidate -= this.IntAndHyphen;
    // The input is cleared on hiding unless a search opened a profile, so the ID is still there
    // when the player returns.
    if (!this.isPlayerSearch) {
      inputForm.value = string.Empty;
    }
    base.OnHidden();
  }

  private void Setup() {
    this.myPersonId = Model.Instance.D.PlayerService.ID;
    this.myPersonIdLabel.text = this.HyphenSeparate(this.myPersonId.ToString(), maxLen : -1);
    this.inputForm.value = string.Empty;
  }

  private void OnIdNotFound() {
    UICommonDialog.Show(
      mainText         : DMUtility.GetDicMappedString("PLAYER_SEARCH_ERROR_DIALOG_NO_ID_DES"),
      style0           : UICommonDialog.ButtonStyle.Positive,
      text0            : DMUtility.GetDicMappedString("PLAYER_SEARCH_ERROR_DIALOG_NO_ID_DES_OK"),
      callback         : null
    );
  }

  /// <summary>
  /// Under UIInput's onValidate rule, returning '\0' rejects the typed character.
  /// </summary>
  private char IntAndHyphen(string text, int charIndex, char addedChar) {
    if ('0' <= addedChar && addedChar <= '9' || addedChar == '-') {
      return addedChar;
    }
    return '\0';
  }

  /// <summary>
  /// Drops hyphens and leading zeros and puts a hyphen before every group of three digits after the
  /// first, counted from the left: "1234567" gives "123-456-7". Input made only of zeros or hyphens
  /// returns an empty string.
  /// </summary>
  private string HyphenSeparate(string personId, int maxLen = -1) {
    var builder = new StringBuilder();
    var count = 0;
    for (int i = 0, length = personId.Length; i < length; ++i) {
      var c = personId[i];
      if (c == '-') {
        continue;
      }
      if (c == '0' && builder.Length == 0) {
        continue;
      }
      if (count == 3) {
        builder.Append('-');
        count = 0;
      }
      builder.Append(c);
      ++count;
    }
    if (builder.Length == 0) {
      return string.Empty;
    }
    if (0 < maxLen) {
      return builder.ToString(0, Mathf.Min(11, builder.Length));
    }
    return builder.ToString();
  }

  /// <summary>
  /// Builds the number from the digit characters in order, skipping anything else: "123-456" gives
  /// 123456.
  /// </summary>
  private int GetInputIntValue() {
    var personId = 0;
    var inputStr = this.inputForm.value;
    for (int i = 0, length = inputStr.Length; i < length; ++i) {
      var c = inputStr[i];
      if ('0' <= c && c <= '9') {
        personId = personId * 10 + c - '0';
      }
    }
    return personId;
  }
}
