namespace DataModel
{
  /// <summary>
  /// One entry of a batch training step: which building trains which soldier, and how many.
  /// </summary>
  public interface IBatchTrainingPlan
  {
    /// <summary>
    /// 生産する建物。
    /// </summary>
    IProduceSoldierBuilding Building { get; }

    /// <summary>
    /// 生産する兵士ID=Building、Pack、TB の間で共有。
    /// </summary>
    int SoliderId { get; }

    /// <summary>
    /// 生産数。
    /// </summary>
    int DistributedAmount { get; }
  }
}
