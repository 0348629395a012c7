/*
 * Applies the same targeting as HeroTargetManager to the group's weapons, which are fetched by
 * group id on each GetUnits call. It passes a short-range angle of 30 and true as the last base
 * argument, where the hero version passes false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// ユニットの位置から敵のターゲットとなる位置を決定するヘルパクラス
    /// </summary>
    public class WeaponTargetManager : TargetManagerBase<BattleModel.BattleWeaponModel>
    {
        /// <summary>
        /// 初期化（リストは不変）
        /// </summary>
		public WeaponTargetManager(int groupId) : base(groupId, weaponShortRangeAdjustAngle,
            weaponLongRangeAdjustAngle, weaponResetAngle, true)
        {
        }

        /// <summary>
        /// ターゲット決定角度
        /// </summary>
        private static readonly float weaponShortRangeAdjustAngle = 30F;
        /// <summary>
        /// Read when the type is initialized, so they are set before the base constructor uses
        /// them.
        /// </summary>
        private static readonly float weaponLongRangeAdjustAngle = 15F;
        private static readonly float weaponResetAngle = 10F;

        /// <summary>
        /// 遠距離とみなす敵との距離
        /// </summary>
        protected override float LongRangeUnitValue { get { return 100F; } }

        /// <summary>
        /// グループID指定
        /// </summary>
        protected override List<BattleModel.BattleWeaponModel> GetUnits(int groupId)
        {
            return BattleModel.BattleWeaponModel.GetWeapons(groupId);
        }
    }
}
