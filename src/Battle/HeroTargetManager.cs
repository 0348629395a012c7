/*
 * Picks target positions against this group's heroes using the shared logic in TargetManagerBase.
 * It passes a short-range angle of 60, where the weapon version passes 30. The hero list comes
 * from the battalion model, which is cached per group id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// ユニットの位置から敵のターゲットとなる位置を決定するヘルパクラス
    /// </summary>
    public class HeroTargetManager : TargetManagerBase<BattleModel.BattleHeroModel>
    {
        /// <summary>
        /// ヒーローリストを取得
        /// </summary>
        private BattleModel.BattleBattalionModel battalion;
        
        /// <summary>
        /// 初期化（配列ポインタ設定 or 新規作成
        /// </summary>
		public HeroTargetManager(int groupId) : base(groupId, heroShortRangeAdjustAngle,
            heroLongRangeAdjustAngle, heroResetAngle, false)
        {
            this.battalion = BattleModel.BattleBattalionModel.Get(groupId);
        }

        /// <summary>
        /// ターゲット決定角度
        /// </summary>
        private static readonly float heroShortRangeAdjustAngle = 60F;
        /// <summary>
        /// These static readonly values are set when the type is initialized, before any
        /// constructor runs, so the base constructor receives 60, 15 and 10 even though they are
        /// declared below it.
        /// </summary>
        private static readonly float heroLongRangeAdjustAngle = 15F;
        private static readonly float heroResetAngle = 10F;

        /// <summary>
        /// 遠距離とみなす敵との距離
        /// </summary>
        protected override float LongRangeUnitValue { get { return 100F; } }

        /// <summary>
        /// クリア
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            // The battalion model is looked up again after clearing, so GetUnits reads the current
            // model for the group.
            this.battalion = BattleModel.BattleBattalionModel.Get(GroupId);
        }

        
        /// <summary>
        /// グループID指定
        /// </summary>
        protected override List<BattleModel.BattleHeroModel> GetUnits(int groupId)
        {
            // The groupId argument is not used; heroes come from the cached battalion model.
            return this.battalion.GetHeroes(true);
        }
    }
}
