using System.Collections.Generic;
using Sisters;

namespace DataModel
{
  /// <summary>
  /// One arena rank definition, giving its display name, its class type and the rewards granted at
  /// that rank.
  /// </summary>
  public interface IArenaClass
  {
    /// <summary>
    /// アリーナランクの名称
    /// </summary>
    string Name { get; }

    /// <summary>
    /// アリーナランクの種別
    /// </summary>
    /// <value>The type of the class.</value>
    ArenaClassType ClassType { get; }

    /// <summary>
    /// アリーナランク報酬一覧
    /// </summary>
    /// <returns>The rewards.</returns>
    IList<ISyncReward> GetRewards();
  }
}
