using System.Collections.Generic;
using Sisters;

namespace DataModel
{
  /// <summary>
  /// 戦闘用のカテゴリで所持アイテムを分ける際に使われる。
  /// </summary>
  public interface IBattleBoostItemCategory
  {
    /// <summary>
    /// カテゴリ表示名。
    /// </summary>
    string Title { get; }

    /// <summary>
    /// 説明。
    /// </summary>
    IList<IMyItem> Items { get; }
    /// <summary>
    /// 効果種類。
    /// </summary>
    ItemEffectType Category { get; }

    /// <summary>
    /// 使用状態。
    /// </summary>
    BoostItemUseStatus UseStatus { get; }
  }
}
