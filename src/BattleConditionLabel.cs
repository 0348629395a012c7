using UnityEngine;

/// <summary>
/// Shows one battle condition as a label and an icon. The row is hidden when it gets a null
/// condition or an empty string. The model overload shows a check mark only for win conditions that
/// are achieved. The string overload always hides the check mark and resets the font colour, which
/// the model overload leaves unchanged.
/// </summary>
public class BattleConditionLabel : MonoBehaviour {

  [SerializeField]
  UISprite checkIcon;

  [SerializeField]
  UISprite conditionIcon;

  [SerializeField]
  UILabel label;

  [SerializeField]
  UILabelAOE labelAOE;

  [SerializeField]
  UILabelAOE noLabelAOE;

  public void Setup(BattleModel.BattleWinLoseCondition condition) {

    if (condition == null) {
      gameObject.SetActive(false);
      return;
    }

    gameObject.SetActive(true);

    conditionIcon.spriteName = DMUtility.GetConditionBackgroundName(condition.IsWinCondition, condition);
    label.text = condition.Description;


    // The check mark is hidden first, so lose conditions and unachieved win conditions never show
    // it.
    if (checkIcon != null) {
      checkIcon.gameObject.SetActive(false);
    }
    if (condition.IsWinCondition && checkIcon != null) {
        checkIcon.gameObject.SetActive(condition.IsAchieved);
    }
  }

  public void Setup(string condition,string iconName) {
    if (condition == string.Empty) {
      gameObject.SetActive(false);
      return;
    }

    if (checkIcon != null) {
      checkIcon.gameObject.SetActive(false);
    }
    gameObject.SetActive(true);

    label.text = condition;
    conditionIcon.spriteName = iconName;
    labelAOE.FontColor = UILabelAOE.FontColorType.Default;
  }
}
