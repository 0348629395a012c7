using UnityEngine;

/// <summary>
/// ラベルの表示状態を変更する.
/// </summary>
public interface ILevelUpDisplaySupport
{
}

/// <summary>
/// ラベルの表示状態を変更する.
/// </summary>
public static class LevelUpDisplaySupport
{
  #region public method

  /// <summary>
  /// ラベルにテキストを設定する.
  /// </summary>
  /// <param name="obj"></param>
  /// <param name="level"></param>
  /// <param name="beforeLabel"></param>
  /// <param name="afterLabel"></param>
  public static void SetLabelNumbers(
    this ILevelUpDisplaySupport obj, LevelUp.IntPair level, UILabel beforeLabel, UILabel afterLabel)
  {
    // This overload unpacks an IntPair into before and after values.
    SetLabelNumbers(obj, level.Before, level.After, beforeLabel, afterLabel);
  }

  /// <summary>
  /// ラベルにテキストを設定する.
  /// </summary>
  /// <param name="before"></param>
  /// <param name="after"></param>
  public static void SetLabelNumbers(
    this ILevelUpDisplaySupport obj, int before, int after, UILabel beforeLabel, UILabel afterLabel)
  {
    beforeLabel.text = before.ToString();
    afterLabel.text = after.ToString();
  }

  /// <summary>
  /// ラベルの色を変更する.
  /// </summary>
  /// <param name="before"></param>
  /// <param name="after"></param>
  /// <param name="labelAOE">aoeラベル</param>
  public static void ChangeColorIfStatusUpped(
    this ILevelUpDisplaySupport obj, int before, int after, UILabelAOE labelAOE)
  {
    ChangeColorIfStatusUpped(obj, before, after, labelAOE, UILabelAOE.FontColorType.DarkBrown);
  }

  /// <summary>
  /// ラベルの色を変更する.
  /// </summary>
  /// <param name="before"></param>
  /// <param name="after"></param>
  /// <param name="labelAOE"></param>
  /// <param name="defaultColor"></param>
  public static void ChangeColorIfStatusUpped(
    this ILevelUpDisplaySupport obj, int before, int after, UILabelAOE labelAOE, UILabelAOE.FontColorType defaultColor)
  {
    // Only a strict increase gets the StatusUp colour. An equal or lower value gets defaultColor.
    if (after > before)
    {
      labelAOE.FontColor = UILabelAOE.FontColorType.StatusUp;
      return;
    }

    labelAOE.FontColor = defaultColor;
  }

  #endregion
}
