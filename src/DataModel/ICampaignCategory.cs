using System.Collections.Generic;
using Sisters;

namespace DataModel
{
  /// <summary>
  /// キャンペーンの章
  /// </summary>
  public interface ICampaignCategory : IWorldMapPin
  {
    /// <summary>
    /// キャンペーンの章ID
    /// </summary>
    int CampaignCategoryID { get; }

    /// <summary>
    /// 章の題名
    /// </summary>
    string CategorySubject { get; }

    /// <summary>
    /// WorldMap上で使用される章のステータス
    /// </summary>
    CampaignCategoryStatus Status { get; }

    /// <summary>
    /// 各キャンペーンのリストを取得
    /// </summary>
    IList<ICampaignScenario> CampaignScenarios { get; }

    /// <summary>
    /// ワールドマップネームドライバルの一覧を返す
    /// </summary>
    List<IWorldMapRival> RivalPersons { get; }

    /// <summary>
    /// キャンペーン達成
    /// </summary>
    bool IsCompleted { get; }

    /// <summary>
    /// キャンペーン開放
    /// </summary>
    bool IsUnlocked { get; }

    /// <summary>
    /// 次に戦うシナリオが点滅しているかどうかを返す
    /// </summary>
    bool IsBlinking { get; }

    /// <summary>
    /// ワールドマップ宝箱一覧取得
    /// </summary>
    List<IWorldMapTreasure> PersonWorldMapTreasures { get; }

    /// <summary>
    /// 霧エフェクトのエセットバンドル
    /// </summary>
    string FogAssetBundle { get; }

    /// <summary>
    /// 点滅しているシナリオ
    /// </summary>
    ICampaignScenario BlinkingCampaignScenario { get; }
  }
}
