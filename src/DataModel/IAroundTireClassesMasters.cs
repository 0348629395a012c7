using Sisters;

namespace DataModel
{
  /// <summary>
  /// ビーコンバトルの階級報酬情報を表示するためのクラス
  /// </summary>
  public interface IAroundTireClassesMasters
  {
    /// <summary>
    /// 基準とした階級より一つ下の階級情報を参照する必要があり、そのための参照
    /// </summary>
    TierClassesMaster lower { get; }

    /// <summary>
    /// 基準とした階級より一つ上の階級情報を参照する必要があり、そのための参照
    /// </summary>
    TierClassesMaster higher { get; }
  }
}
