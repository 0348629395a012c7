using System.Collections.Generic;

namespace DataModel
{
    /// <summary>
    /// A campaign scenario is also a world-map pin, so the same object can be placed and focused on
    /// the map.
    /// </summary>
    public interface ICampaignScenario : IWorldMapPin
    {

        /// <summary>
        /// キャンペーンシナリオID
        /// </summary>
        int CampaignScenarioID { get; }

        /// <summary>
        /// キャンペーンカテゴリーID
        /// </summary>
        int CategoryId { get; }

        /// <summary>
        /// キャンペーンカテゴリー
        /// </summary>
        ICampaignCategory Category { get; }

        /// <summary>
        /// シナリオ名
        /// </summary>
        string Subject { get; }

        /// <summary>
        /// シナリオ名のキー
        /// </summary>
        string SubjectKey { get; }

        /// <summary>
        /// シナリオの説明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// シナリオの難易度
        /// </summary>
        Sisters.CampaignDifficulty? Status { get; }

        /// <summary>
        /// シナリオに登場するライバルPerson
        /// </summary>
        List<IWorldMapRival> RivalPersons { get; }

        /// <summary>
        /// シナリオのマップ
        /// </summary>
        Sisters.BattleMapMaster Map { get; }

        /// <summary>
        /// 指定した難易度のシナリオ
        /// </summary>
        ICampaignLevel GetCampaignLevel(Sisters.CampaignDifficulty difficulty);

        /// <summary>
        /// イージーのシナリオ
        /// </summary>
        ICampaignLevel Easy { get; }

        /// <summary>
        /// ノーマルのシナリオ
        /// </summary>
        ICampaignLevel Normal { get; }

        /// <summary>
        /// ハードのシナリオ
        /// </summary>
        ICampaignLevel Hard { get; }
        /// <summary>
        /// Scenario and difficulty are held separately. Pick a level through GetCampaignLevel or
        /// Easy, Normal and Hard rather than reading Status.
        /// </summary>
        bool IsBlinking { get; }
        List<IWorldMapTreasure> PersonWorldMapTreasures { get; }
    }
}
