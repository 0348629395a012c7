using UnityEngine;

/// <summary>
/// 報酬バルーン
/// </summary>
public class RewardBalloon : BalloonBase
{
    /// <summary>
    /// This label shows the given text unchanged, with no formatting or localisation applied.
    /// </summary>
    [SerializeField] private UILabel textLabel;

    /// <summary>
    /// バルーンをセットアップ
    /// </summary>
    /// <param name="text">Text.</param>
    public void Setup(string text)
    {
        this.textLabel.text = text;
    }
}
