/*
 * Builds a deployable battle building from its master records and folds civilization and
 * technology strengthen effects into per-parameter factors. The constructor keeps a rate
 * accumulator and a fixed-value accumulator for each ability. It feeds every civ effect and then
 * every tech effect through one dispatch lambda, and finally hands each pair to SetFactor. Attack
 * speed, cost and build time are lower-is-better values, so their rates pass through
 * ExchangePositiveIsLowerRate and their fixed values are negated before SetFactor.
 */
using System;
using Sisters;
using System.Collections.Generic;

namespace DataModel
{
    /// <summary>
    /// 配置可能兵舎データ
    /// </summary>
    public class BattleBuildingDeployable : BattleBuildingBasic 
    {
        /// <summary>
        /// Set to 0 at the end of the constructor, and nothing here sets it otherwise.
        /// </summary>
        public int OverrideHp;

        public BattleBuildingDeployable (
            BattleBuildingMaster master,
            BattleBuildingLevelMaster lvMaster,
            BattleBuildingGraphicMaster graphicMaster,
            BattleBuildingUnderlayGraphicMaster underlayGraphicMaster,
            IEnumerable<CivilizationBattleBuildingStrengthenMaster> civEffects,
            IEnumerable<TechnologyBattleBuildingStrengthenMaster> techEffects,
            ITechnology requiredTechnology 
            )
            : base(master, lvMaster, graphicMaster, underlayGraphicMaster, requiredTechnology)
        {
            //補正値初期化
            int attackRate = Permillion.MILLION;
            // Higher-is-better rates start at Permillion.MILLION, the neutral multiplier, and
            // fixed values start at 0.
            int attackFixValue = 0;

            // Lower-is-better rates start at 0 rather than MILLION, and their accumulated value is
            // converted by ExchangePositiveIsLowerRate before it is applied.
            int attackSpeedRate = 0;
            int attackSpeedFixValue = 0;

            int hpRate = Permillion.MILLION;
            int hpFixValue = 0;

            int maxAttackRangeRate = Permillion.MILLION;
            int maxAttackRangeFixValue = 0;

            int fieldViewRate = Permillion.MILLION;
            int fieldViewFixValue = 0;

            int defenceRate = Permillion.MILLION;
            int defenceFixValue = 0;

            int rangeDefenceRate = Permillion.MILLION;
            int rangeDefenceFixValue = 0;

            int costRate = 0;
            int costFixValue = 0;

            int buildTimeRate = 0;
            int buildTimeFixValue = 0;

            // Routes one effect to the accumulator pair of its ability. The captured locals are
            // passed by ref so SetFactorValue updates them in place, and ability types without a
            // case are ignored.
            Action<BattleBuildingAbilityType, bool, int> setEffect = (type, isRate, value) =>
            {
                switch (type)
                {
                case BattleBuildingAbilityType.attack_power:
                    SetFactorValue(isRate, value, ref attackRate, ref attackFixValue);
                    break;
                case BattleBuildingAbilityType.attack_speed:
                    SetFactorValue(isRate, value, ref attackSpeedRate, ref attackSpeedFixValue);
                    break;
                case BattleBuildingAbilityType.hp:
                    SetFactorValue(isRate, value, ref hpRate, ref hpFixValue);
                    break;
                case BattleBuildingAbilityType.max_attack_range:
                    SetFactorValue(isRate, value, ref maxAttackRangeRate, ref maxAttackRangeFixValue);
                    break;
                case BattleBuildingAbilityType.field_view:
                    SetFactorValue(isRate, value, ref fieldViewRate, ref fieldViewFixValue);
                    break;
                case BattleBuildingAbilityType.defense_power:
                    SetFactorValue(isRate, value, ref defenceRate, ref defenceFixValue);
                    break;
                case BattleBuildingAbilityType.range_defense_power:
                    SetFactorValue(isRate, value, ref rangeDefenceRate, ref rangeDefenceFixValue);
                    break;
                case BattleBuildingAbilityType.battle_build_cost:
                    SetFactorValue(isRate, value, ref costRate, ref costFixValue);
                    break;
                case BattleBuildingAbilityType.build_time:
                    SetFactorValue(isRate, value, ref buildTimeRate, ref buildTimeFixValue);
                    break;
                }
            };

            //文明の影響
            foreach (var strengthenMaster in civEffects)
            {
                setEffect(strengthenMaster.ability_type, strengthenMaster.IsRateValue, strengthenMaster.EffectValue);
            }

            //「低いほど良い」の補正を反転してからかけあわせ、「低いほど良い」で戻す
            double civAttackSpeedRate = Permillion.ToRate(ExchangePositiveIsLowerRate(attackSpeedRate));
            // Clearing the rate lets the tech loop build its own attack speed rate, which is then
            // multiplied with the civ rate instead of added to it. For example, if the two stages
            // convert to 1.1 and 1.2, the combined rate is 1.32, stored as 1,320,000 after
            // multiplying by MILLION. The fixed value is not cleared and keeps summing across both
            // loops.
            attackSpeedRate = 0;

            //技術の影響
            foreach (var strengthenMaster in techEffects)
            {
                setEffect(strengthenMaster.ability_type, strengthenMaster.IsRateValue, strengthenMaster.EffectValue);
            }
            //「低いほど良い」の補正を反転してからかけあわせ、「低いほど良い」で戻す
            attackSpeedRate = (int)(Permillion.ToRate(ExchangePositiveIsLowerRate(attackSpeedRate)) * civAttackSpeedRate * Permillion.MILLION); 

            SetFactor(ParamType.AttackPower, attackRate, attackFixValue);
            //「低いほど良い」はRateもFixもかけた後で反転
            SetFactor(ParamType.AttackSpeed, attackSpeedRate, -attackSpeedFixValue);
            SetFactor(ParamType.Hp, hpRate, hpFixValue);
            SetFactor(ParamType.MaxAttackRange, maxAttackRangeRate, maxAttackRangeFixValue);
            SetFactor(ParamType.FieldView, fieldViewRate, fieldViewFixValue);
            SetFactor(ParamType.DefencePower, defenceRate, defenceFixValue);
            SetFactor(ParamType.RangeDefenecPower, rangeDefenceRate, rangeDefenceFixValue);
            //「低いほど良い」はRateもFixもかけた後で反転
            SetFactor(ParamType.Cost, ExchangePositiveIsLowerRate(costRate), -costFixValue);
            SetFactor(ParamType.ProductTime, ExchangePositiveIsLowerRate(buildTimeRate), -buildTimeFixValue);

            OverrideHp = 0;
        }
    }
}
