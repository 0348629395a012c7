using System.Collections.Generic;
using Sisters;

namespace DataModel
{
  /// <summary>
  /// Sortie list shared by every battle-type service. Heroes are added by master ID, and
  /// SortieSoldiers exposes the resulting list.
  /// </summary>
  public interface IBattleSortiedSoldiersData
  {
    /// <summary>
    /// 出撃兵士を追加する
    /// </summary>
    void AddSortieHero(int heroMId);

    /// <summary>
    /// 出撃兵士のリストを返します。
    /// </summary>
    IList<SortieSoldier> SortieSoldiers { get; }
  }
}
