/*
 * Headquarters building for one group, kept in a static map keyed by group id so Get can find it.
 * In a non-campaign tutorial the constructor makes the player's garrison invincible. For an enemy
 * garrison with a timeout win condition, it flags the building so damage cannot destroy it and
 * registers its position with the battalion. Damaged applies those rules, logs the hit and passes
 * it to the base. Heal restores HP, resets HP-threshold logs and raises OnHealed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BattleModel
{
    public class BattleGarrisonModel : BattleBuildingModel
    {
        public BattleGarrisonModel(int aGroupId, int aMasterId, Vector3 buildPosition, string modelKey = null)
            : base(aGroupId, aMasterId, buildPosition, true, modelKey)
        {
            if (DataModel.BattleCondition.IsTutorial && !DataModel.BattleCondition.IsCampaignBattleType &&
                IsPlayerGroup()) {
                isInvincible = true;
            }

            // 敵の本拠地なら
            if (IsEnemyGroup()) {
                var winConditions = BattleWinLoseConditionModel.WinConditions;
                // 倒さなくても勝てる条件(時間切れ判定)がマスターにあるか
                foreach (BattleWinLoseCondition winCondition in winConditions) {
                    if (winCondition.TargetType == Sisters.CampaignTargetType.none &&
                        winCondition.ActionType == Sisters.CampaignActionType.timeout) {
                        isTimeUpWinBattle = true;
                        BattleBattalionModel enemyBattalion = BattleBattalionModel.Get(GroupId);
                        enemyBattalion.RegisterGarrisonPosition(Position, CenterPosition);
                    }
                }
            }
            // Dictionary.Add throws on a duplicate key, so each group can register only one
            // garrison at a time.
            garrisons.Add(aGroupId, this);
        }

        public event System.Action<int, int, int, Sisters.SkillEffectType> OnHealed;

        private bool isInvincible = false;
        private bool isTimeUpWinBattle = false;

        private static Dictionary<int, BattleGarrisonModel> garrisons = new Dictionary<int, BattleGarrisonModel>();
        public static Dictionary<int, BattleGarrisonModel> Garrisons { get { return garrisons; } }

        /// <summary>
        /// HPPercent scaled by Permillion.MILLION and capped at that value; the cast truncates
        /// toward zero.
        /// </summary>
        public int DamageRatio { get { return Math.Min((int)(HPPercent * DataModel.Permillion.MILLION), DataModel.Permillion.MILLION); } }

        public int[] EyesightPos { set; get; }

        public static void Initialize()
        {
            garrisons.Clear();
        }

        public static BattleGarrisonModel Get(int aGroupId)
        {
            BattleGarrisonModel model = null;
            garrisons.TryGetValue(aGroupId, out model);
            return model;
        }

        // 常に複数攻撃可能
        public override bool IsMultipleAttack()
        {
            return true;
        }

        public override void Damaged(BattleBasicModel attacker, int damage)
        {
            if (this.isInvincible) { return; }

            // Clamps a lethal hit to leave 1 HP. Example: HP 500 and damage 800 become damage 499,
            // and the clamped value is also what gets logged.
            if (this.isTimeUpWinBattle && damage >= ParameterModel.HP) {
                damage = ParameterModel.HP - 1;
            }

            // 本拠地が攻撃された（味方に通知する）
            if (attacker != null && Battle.Log.BaseLogManager.Instance != null) {
                Battle.Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.GarrisonDamage,
                    new object[]{BattleTimer.elapsedTime, attacker.GroupId, damage, attacker});
            }

            base.Damaged(attacker, damage);
        }

        // 本拠地回復
        public void Heal(double repairRate, Sisters.SkillEffectType effectType)
        {
            // HP before healing, used to report the amount gained.
            int curHP = BuildingParameter.HP;

            // 回復前の残りHP 本拠地回復スキルの回復対象分岐
            int prevRemainHpRate = (int)(HPPercent*100d);

            // 建物属性の本拠地回復
            BuildingParameter.Healed(repairRate);

            //HP50%以下から回復したらHP割合のログをリセットする
            if (prevRemainHpRate < 51) {
                // Runs only when the truncated percentage before healing was 50 or less. Each
                // threshold log is reset once HP is back at or above it. Example: 40 before and 60
                // after resets both the 25 and 50 logs.
                int remainHpRate = (int)(HPPercent*100d);
                if (remainHpRate >= 25) ResetBattleLog(BattleLogModel.LogType.GarrisonHPRate25);
                if (remainHpRate >= 50) ResetBattleLog(BattleLogModel.LogType.GarrisonHPRate50);
            }
            // 本拠地回復イベント実行
            if (OnHealed != null) {
                // Passes group id, HP actually gained, the pre-heal percentage and the effect
                // type.
                OnHealed.Invoke(GroupId, BuildingParameter.HP - curHP, prevRemainHpRate, effectType);
            }
        }

        protected override void Step(float elapsedTime)
        {
            base.Step(elapsedTime);
            // 建物の稼働状況を更新
            ChangeWorkshopStatus();
        }

        protected override void RemoveModels()
        {
            // Unregisters before the base removal so Get stops returning this model.
            garrisons.Remove(GroupId);
            base.RemoveModels();
        }
    }
}
