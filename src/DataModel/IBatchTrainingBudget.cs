using System.Collections.Generic;

namespace DataModel
{
  /// <summary>
  /// One production step in a batch training result. It pairs the total resource and time cost with
  /// the per-building distribution in Plan.
  /// </summary>
  public interface IBatchTrainingBudget
  {
    /// <summary>
    /// この工程で必要な資材。
    /// </summary>
    ResourceSet ResourceCost { get; }

    /// <summary>
    /// この工程で必要な時間（秒）。
    /// </summary>
    long TimeCost { get; }

    /// <summary>
    /// この工程でどれだけ生産するか、の計画。
    /// </summary>
    IList<IBatchTrainingPlan> Plan { get; }
  }
}
