/*
 * Training progress display that reports Type.Train and writes a count to one extra label through
 * RemainingNumberUpdate.
 */
using UnityEngine;
using System;

/// <summary>
/// 建造物生成時プログレス制御クラス.
/// </summary>
public class TrainingProgressCtrl : BuildingProgressCtrl
{
    [SerializeField] private UILabel remainingNumberLabel;

    public override Type ProgressType
    {
        get
        {
            return Type.Train;
        }
    }

    public void RemainingNumberUpdate(int remainingNumber)
    {
        // ラベル更新.
        if (this.remainingNumberLabel != null)
        {
            // Prefixed with x, so 5 shows as x5.
            this.remainingNumberLabel.text = "x" + remainingNumber;
        }
    }
}
