/*
 * A world-map pin for one rival person that adds ID, icon, age and civilization fields, plus a
 * rank lookup for each award type.
 */
namespace DataModel
{
    // 列強攻略マップに配置されるピンのひとつ
    public interface IDominanceWorldMapRivalPin : IWorldMapPin
    {
        int PersonId { get; }
        
        // ライバル人物のパラメータ群
        string Name { get; }
        string IconGraphic { get; }
        int Age { get; }
        int CivilizationId { get; }
        string CivilizationName { get; }
        
        /// <summary>
        /// 指定した報酬タイプの順位を取得する
        /// </summary>
        int GetRank(Sisters.DominanceRankingAwardType award_type);
    }
}
