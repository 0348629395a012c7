/*
 * Drives a numeric badge: setting Value or MaxValue refreshes the label text and shows or hides
 * the badge's GameObject. A count of zero hides the badge, and a count above the maximum is shown
 * in a capped form.
 */
using UnityEngine;

/// <summary>
/// BadgeUIコントローラー
/// </summary>
public class BadgeCtrl : MonoBehaviour
{
    /// <summary>BADGEに表示するLABEL</summary>
    public UILabel Label
    {
        get
        {
            return label;
        }
        set
        {
            if (value != label)
            {
                label = value;
            }
        }
    }

    /// <summary>Valueの最大値</summary>
    public int MaxValue
    {
        get
        {
            return maxValue;
        }
        set
        {
            if (value != this.maxValue)
            {
                this.maxValue = value;
            }
            UpdateValue();
        }
    }

    /// <summary>表示する数値</summary>
    public int Value
    {
        get
        {
            return value;
        }
        set
        {
            // Negative input is ignored, but the refresh below still runs, so a rejected value
            // re-renders the current count.
            if (value >= 0 && value != this.value)
            {
                this.value = value;
            }
            UpdateValue();
        }
    }

    /// <summary>カウント値</summary>
    private int value = 0;

    [SerializeField]
    private int maxValue = 0;
    [SerializeField]
    private UILabel label;

    /// <summary>
    /// 値を更新する。
    /// </summary>
    private void UpdateValue()
    {
        if (value > 0)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            // Above the cap the text becomes the cap followed by a plus sign: with maxValue 99 and
            // value 120 the label shows "99+".
            if (value <= maxValue)
            {
                label.text = value.ToString();
            }
            else
            {
                label.text = string.Format("{0}+", maxValue);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
