/*
 * Shows a before value and, when afterLabel is present, an arrow and an after value colored by
 * which way the value changed. A comparison below zero gets the positive color and one above zero
 * gets the negative color. isReverse swaps these, and isNegative false turns any negative color
 * back to the default. With hidesSameValueCase set, an unchanged value hides the arrow and after
 * value, and the table is then asked to re-layout.
 */
using UnityEngine;

/// <summary>
/// ステータス比較UI コンポーネント
/// </summary>
public class StatusChangeCtrl : MonoBehaviour
{
    [SerializeField] UITable table;

    [SerializeField] UILabelAOE beforeLabel;
    [SerializeField] UISprite arrowSprite;
    [SerializeField] UILabelAOE afterLabel;

    [SerializeField] UILabelAOE.FontColorType defaultColor;
    [SerializeField] UILabelAOE.FontColorType positiveColor;
    [SerializeField] UILabelAOE.FontColorType negativeColor;

    /// <summary>
    /// 値が同じ場合に、矢印とafterLabel（比較されたラベル）を非表示にするかどうか
    /// </summary>
    [SerializeField] bool hidesSameValueCase;

    /// <summary>
    /// 比較データのセットアップ
    /// </summary>
    /// <param name="beforeText"> beforeLabel に設定するテキスト</param>
    /// <param name="afterText"> afterLabel に設定するテキスト</param>
    /// <param name="comparison"> 値の比較結果( -1:小さい 0:同じ 1:大きい)</param>
    /// <param name="isNegative"> 比較対象が常にマイナスを伴うものなら色を注入する</param>
    /// <param name="isReverse"> 値が大きい時も色を入れる</param>
    public void Setup(string beforeText, string afterText = null, int comparison = 0,bool isNegative = true, bool isReverse = false)
    {
        beforeLabel.Label.text = beforeText;

        if (afterLabel != null)
        {
            afterLabel.Label.text = afterText;

            // 表示ラベルの色を切り替える
            if (comparison < 0)
            {
                // By default a smaller after value is good news; isReverse is for stats where a
                // larger value is the improvement.
                afterLabel.FontColor = isReverse ? negativeColor : positiveColor;
            }
            else if (comparison > 0)
            {
                afterLabel.FontColor = isReverse ? positiveColor : negativeColor;
            }
            else
            {
                afterLabel.FontColor = defaultColor;
            }

            // Example: comparison 1, isReverse false and isNegative false first pick
            // negativeColor, then fall back to defaultColor here.
            if (isNegative == false && afterLabel.FontColor == negativeColor)
            {
                afterLabel.FontColor = defaultColor;
            }

            // 値が同じときに矢印と afterLabel を非表示にする
            bool isActiveRight = !(hidesSameValueCase && comparison == 0);
            // The arrow and the after value are hidden or shown together; they are hidden only
            // when both hidesSameValueCase is set and comparison is 0.
            arrowSprite.gameObject.SetActive(isActiveRight);
            afterLabel.gameObject.SetActive(isActiveRight);
        }

        if (table != null)
        {
            // Asks the table to reposition its children, since text changes and hidden elements
            // change how wide each one is.
            table.repositionNow = true;
        }
    }
}
