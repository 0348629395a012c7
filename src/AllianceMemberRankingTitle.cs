/*
 * Describes a heading row in the alliance ranking list. Besides the base type and rank, it carries
 * which heading it is (total, main unit or sub unit) and the prefab name used to draw it, both
 * fixed in the constructor.
 */
using Sisters;
using DataModel;

/// <summary>
/// 同盟ランキングで使う見出しデータ
/// </summary>
public class AllianceMemberRankingTitle : RankingData
{
  public enum TitleType
  {
    Total, // 合計
    Main,  // 本隊
    Sub    // 分隊
  }

  /// <summary>見出しの種類</summary>
  TitleType titleType;
  /// <summary>使用するPrefab名</summary>
  string prefabName;

  /// <summary>コンストラクタ</summary>
  public AllianceMemberRankingTitle(int type, int rank, TitleType titleType, string prefabName) : base(type, rank)
  {
    this.titleType = titleType;
    this.prefabName = prefabName;
  }

  /// <summary>現在の見出しの種類</summary>
  public TitleType NowTitleType
  {
    get
    {
      return titleType;
    }
  }

  /// <summary>使用するPrefab名</summary>
  public string PrefabName
  {
    get
    {
      return prefabName;
    }
  }
}
