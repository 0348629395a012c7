using Sisters;
using System.Collections.Generic;

namespace DataModel
{
    /// <summary>
    /// モーションサービス
    /// (Unityに依存しないメソッドで定義する)
    /// </summary>
    public interface IMotionService
    {
        /// <summary>
        /// 武将用情報の取得
        /// </summary>
        IMotionData GetHeroMotionEventData(int hero_m_id);

        /// <summary>
        /// 兵士用情報の取得
        /// </summary>
        IMotionData GetSoldierMotionEventData(int battle_soldier_m_id);

        /// <summary>
        /// 兵器用情報の取得
        /// </summary>
        IMotionData GetWeaponMotionEventData(int battle_weapon_siege_m_id, int civilization_m_id);

        /// <summary>
        /// 工兵用情報の取得
        /// </summary>
        IMotionData GetWorkerMotionEventData(int civilization_m_id, bool is_man, bool has_hammer);

        /// <summary>
        /// 文明用の情報
        /// </summary>
        IEnumerable<CivilizationMaster> GetCivilization();
    }
}
