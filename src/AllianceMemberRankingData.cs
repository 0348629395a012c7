/*
 * Holds one member's row for the alliance member ranking. It extends the person ranking row with
 * three values: whether the member is in the main unit, the aggregated point copied from the
 * record's calc_point, and the sub-unit coefficient. All three are set once in the constructor and
 * are exposed read-only.
 */
using DataModel;
using Sisters;

/// <summary>
/// 同盟メンバーランキングで使うデータ
/// </summary>
public class AllianceMemberRankingData : PersonRankingData
{
  /// <summary>本隊メンバーかどうか</summary>
  bool isMainMember;
  /// <summary>集計値</summary>
  int calcPoint;
  /// <summary>分隊係数</summary>
  int subPointCoefficient;

  /// <summary>コンストラクタ</summary>
  public AllianceMemberRankingData(DominanceMemberRanking rankingData, int type, int rank, bool isMainMember, int subPointCoefficient) : base(rankingData, type, rank)
  {
    this.isMainMember = isMainMember;
    // calc_point is an int, so its value is copied here, and later changes to the record do not
    // show up in CalcPoint.
    calcPoint = rankingData.calc_point;
    this.subPointCoefficient = subPointCoefficient;
  }

  /// <summary>本隊メンバーかどうか</summary>
  public bool IsMainMember
  {
    get
    {
      return isMainMember;
    }
  }

  /// <summary>集計値</summary>
  public int CalcPoint
  {
    get
    {
      return calcPoint;
    }
  }

  /// <summary>分隊係数</summary>
  public int SubPointCoefficient
  {
    get
    {
      return subPointCoefficient;
    }
  }
}
