namespace DataModel
{
  /// <summary>
  /// キャンペーンの勝利条件/敗北条件
  /// </summary>
  public interface ICampaignCondition
  {
    /// <summary>
    /// 勝利条件もしくは敗北条件の行動タイプ
    /// </summary>
    Sisters.CampaignActionType ActionType { get; }

    /// <summary>
    /// ターゲットタイプ(勢力番号)
    /// </summary>
    Sisters.CampaignTargetType TargetType { get; }

    /// <summary>
    /// ターゲットのid
    /// </summary>
    int TargetId { get; }

    /// <summary>
    /// Required count for the action against the target, such as how many targets must be affected
    /// to meet the condition.
    /// </summary>
    int TargetQuantity { get; }

    /// <summary>
    /// タイトル
    /// </summary>
    string Title { get; }

    /// <summary>
    /// 条件の説明
    /// </summary>
    string Description { get; }

    /// <summary>
    /// 勝利条件かどうか
    /// </summary>
    bool IsWinCondition { get; set; }

    /// <summary>
    /// AIが指示する優先度
    /// </summary>
    int AiPriority { get; }

    /// <summary>
    /// AIが指示できるアクションID
    /// </summary>
    int AiActionId { get; }
  }
}
