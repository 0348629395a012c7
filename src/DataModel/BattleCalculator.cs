/*
 * Static damage formulas for battle. DamageCalculation multiplies the attacker's damage source by
 * the attack-to-defence score ratio, the skill factor ratio and an anti-unit rate.
 * FinalStrikeDamageCalculation adds a bonus for the soldier count. The anti rate comes from a
 * master table lookup, scaled by the attacker's anti factor unless both sides are buildings, and
 * by its anti-soldier rate on a successful anti attack. Initialize must run first so the success
 * threshold is loaded from G.constant; until then the threshold is 0.
 */
using System;
using DataModelImplements;
using Sisters;

namespace DataModel
{
    public static class BattleCalculator
    {
        /// <summary>
        /// Returned by GetAntiInfo so callers get the final anti rate together with whether the
        /// anti-soldier bonus applied.
        /// </summary>
        public struct AntiInfo
        {
            public double AntiRate;
            public bool IsSuccessAntiAttack;

            public AntiInfo(double antiRate, bool isSuccessAntiAttack)
            {
                this.AntiRate = antiRate;
                this.IsSuccessAntiAttack = isSuccessAntiAttack;
            }
        }

        private static double unitAntiRateThreshod;


        public static void Initialize()
        {
            unitAntiRateThreshod = Permillion.ToRate(G.constant.UNIT_ANTI_RATE_THRESHOLD);
        }


        public static double DamageCalculation(BattleCalculationResourceBasic attacker, BattleCalculationResourceBasic defender)
        {
            var damageSource = attacker.DamageSource();

            var unitAntiRate = GetAntiUnitRate(attacker, defender);

            // The attacker's range type decides which defence score the defender reports.
            var defensePower = defender.DefenseScore(attacker.ShortRangeAttackFlag());

            return  damageSource
                    * (attacker.AttackScore() / defensePower)
                    * (attacker.AttackSkillFactor() / defender.DefenseSkillFactor())
                    * unitAntiRate;
        }

        /**
         * とどめ（部隊るべんじ）計算用
         */
        public static double FinalStrikeDamageCalculation(BattleCalculationResourceBasic attacker, BattleCalculationResourceBasic defender, int attackerSoldierNum, int attackerMaxSoldierNum, double adjustmentRate)
        {
            var damageSource = attacker.DamageSource();

            //  部隊は短射程の場合、兵数補正は入らないため、短射程として防御力を取得する。
            var defensePower = defender.DefenseScore(true);

            var unitAntiRate = GetAntiUnitRate(attacker, defender);

            // A full unit adds the whole adjustmentRate. For example, with 30 of 60 soldiers and
            // adjustmentRate 0.4, soldierRate is 1 + 0.5 * 0.4 = 1.2, which raises the attack
            // score by 20%.
            var soldierRate = 1.0 + ((double)attackerSoldierNum / (double)attackerMaxSoldierNum * adjustmentRate);

            return  damageSource
                    * ((attacker.AttackScore() * soldierRate) / defensePower)
                    * (attacker.AttackSkillFactor() / defender.DefenseSkillFactor())
                    * unitAntiRate;
        }

        public static double GetAntiUnitRate(BattleCalculationResourceBasic attacker, BattleCalculationResourceBasic defender)
        {
            var baseRate = GetAnitUnitBaseRate(attacker.ObjectType(), defender.ObjectType());

            // The anti factor applies unless both sides are buildings, so a building against a
            // soldier, or any pair of units, gets it.
            if (attacker.ObjectType().GetGroupType() != BattleObjectGroupType.building
                || defender.ObjectType().GetGroupType() != BattleObjectGroupType.building)
            {
                baseRate *= attacker.AttackAntiFactor(defender.ObjectType().GetGroupType());
            }

            // The success test runs after the factor is applied, so the factor can lift the rate
            // over the threshold.
            if (IsSuccessAntiAttack(baseRate, attacker, defender))
            {
                baseRate *= attacker.AttackAntiSoldierDamageRate();
            }

            return baseRate;
        }

        public static double GetAnitUnitBaseRate(BattleObjectType attackerObjectType, BattleObjectType defenderObjectType)
        {
            return G.battleMRepos.AntiUnitRate(attackerObjectType, defenderObjectType);
        }

        /// <summary>
        /// Repeats GetAntiUnitRate step for step but also reports whether the anti attack
        /// succeeded.
        /// </summary>
        public static AntiInfo GetAntiInfo(BattleCalculationResourceBasic attacker, BattleCalculationResourceBasic defender)
        {
            var baseRate = GetAnitUnitBaseRate(attacker.ObjectType(), defender.ObjectType());

            if (attacker.ObjectType().GetGroupType() != BattleObjectGroupType.building
                || defender.ObjectType().GetGroupType() != BattleObjectGroupType.building)
            {
                baseRate *= attacker.AttackAntiFactor(defender.ObjectType().GetGroupType());
            }

            var isSuccesAntiAttack = IsSuccessAntiAttack(baseRate, attacker, defender);
            if (isSuccesAntiAttack)
            {
                baseRate *= attacker.AttackAntiSoldierDamageRate();
            }

            return new AntiInfo(baseRate, isSuccesAntiAttack);
        }

        public static int GetRespawnPowerUpValue(ActiveArmy.Slot slot)
        {
            // Zero signals missing slot data, whereas a slot with no respawn_power_up entry gets
            // MILLION below.
            if (slot.skillStateChangeMaster == null || slot.skill == null)
            {
                return 0;
            }

            SkillStateChangeMaster mst = null;
            for (int i = 0; i < slot.skillStateChangeMaster.Count; ++i)
            {
                if (slot.skillStateChangeMaster[i].effect_target == SkillStateChangeTarget.respawn_power_up)
                {
                    mst = slot.skillStateChangeMaster[i];
                    break;
                }
            }

            if (mst == null)
            {
                return Permillion.MILLION;
            }

            // The spawn count is capped at one above the skill's limit.
            int count = Math.Min(slot.spawnCount, slot.skill.SkillCountLimit + 1);
            double increment = Permillion.ToRate(mst.variable1);
            double valueRate = Permillion.ToRate(mst.variable2);

            //! 補正％ = (部隊召喚回数 - 1) ^ (Varitable1) * (Variable2)
            int addValue = (int)Math.Ceiling((double)Math.Pow(count - 1, (double)(increment)) * valueRate);
            //! 部隊の攻防率 = 100％ + 補正％
            int power = (int)Math.Round((double)(Permillion.MILLION * (1f + addValue / 100f)));
            // Worked through: if increment is 1.0 and valueRate is 5.0 with count 3, addValue is
            // ceil(2^1 * 5) = 10 and power is about MILLION * 1.1. At count 1, a positive
            // increment gives 0^increment = 0, so power is MILLION.
            return power;
        }

        /// <summary>
        /// True only when a building hits a soldier and the rate is strictly above the threshold
        /// set by Initialize.
        /// </summary>
        static bool IsSuccessAntiAttack(double baseRate, BattleCalculationResourceBasic attacker, BattleCalculationResourceBasic defender)
        {
            return baseRate > unitAntiRateThreshod
                 && attacker.ObjectType().GetGroupType() == BattleObjectGroupType.building
                 && defender.ObjectType().GetGroupType() == BattleObjectGroupType.soldier;
        }
    }
}
