using System.Collections.Generic;

namespace DataModel
{
  /// <summary>
  /// Outcome of planning a batch training run. When Error reports a failure, StartIndex, Budgets
  /// and DeckIndex carry no meaning and must not be read. StartIndex points into Budgets.
  /// </summary>
  public interface IBatchTrainingResult
  {
    /// <summary>
    /// エラー発生時のみエラーの種類が分かる。ほかの値はどれも意味が無い。
    /// </summary>
    BatchTrainingError Error { get; }

    /// <summary>
    /// このバッチの中での好適な生産開始インデックス。
    /// 「生産が滞ってたのを復旧する」という使われ方のつもり。
    /// </summary>
    int StartIndex { get; }

    /// <summary>
    /// 生産の工程一覧。
    /// </summary>
    IList<IBatchTrainingBudget> Budgets { get; }

    /// <summary>
    /// 一括出撃用の部隊番号。
    /// </summary>
    /// <returns></returns>
    int DeckIndex { get; }
  }
}
