/*
 * Drives a progress widget: UpdateProgress turns elapsed and total seconds into a remaining-time
 * label and a gauge fill, and subclasses override ProgressType to tell the kinds of progress
 * apart. The UIWidget is fetched on first access to Widget and cached; RequireComponent keeps one
 * on the same object.
 */
using UnityEngine;
using System;

/// <summary>
/// 建造物生成時トグル切り替え対象プレハブの制御クラス.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class BuildingProgressCtrl : MonoBehaviour
{
    /// <summary>
    /// 進捗に表示するラベル種別
    /// </summary>
    public enum Type : int
    {
        Normal,
        Train,
        AgeEvolve,
    }

    [SerializeField] protected UILabel       remainingTimeLabel;
    [SerializeField] protected UIProgressBar progressGauge;
    /// <summary>
    /// Floor for the gauge value; any smaller fill is raised to it.
    /// </summary>
    [SerializeField] private   float         progressMinValue;

    private UIWidget widget;

    /// <summary>
    /// ウィジェットを取得.
    /// </summary>
    /// <value>The widget.</value>
    public UIWidget Widget
    {
        get
        {
            if (this.widget == null)
            {
                this.widget = this.GetComponent<UIWidget>();
            }
            return this.widget;
        }
    }

    /// <summary>
    /// 進捗タイプを取得.
    /// </summary>
    /// <value>進捗タイプ.</value>
    public virtual Type ProgressType
    {
        get
        {
            return Type.Normal;
        }
    }

    /// <summary>
    /// 表示情報を更新
    /// </summary>
    /// <param name="progressTime">今まで経過した時間.</param>
    /// <param name="totalTime">ターゲットの全体時間.</param>
    public void UpdateProgress(float progressTime, float totalTime)
    {
        // ラベル更新.
        if (this.remainingTimeLabel != null)
        {
            // Rounded up, so 9.2 seconds left shows as 10, and the label reaches 0 only once
            // progressTime reaches totalTime.
            int remainingTime = Mathf.CeilToInt(totalTime - progressTime);
            this.remainingTimeLabel.text = TimeFormat.BuildingTime(remainingTime);
        }

        // バー更新.
        if (this.progressGauge != null)
        {
            // Fraction done, floored at progressMinValue: 30 of 120 seconds gives 0.25.
            this.progressGauge.value = Mathf.Max(progressTime / totalTime, this.progressMinValue);
        }
    }
}
