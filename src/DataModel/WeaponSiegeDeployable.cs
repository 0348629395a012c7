using System;
using Sisters;
using System.Collections.Generic;
using DataModelImplements;

namespace DataModel
{
    /// <summary>
    /// 配置可能攻城兵器データ。the civilization and technology effects set the factors; in battle
    /// it also counts how often the weapon was destroyed, which makes the next sortie dearer.
    /// </summary>
    public class WeaponSiegeDeployable : WeaponSiegeBasic
    {
        private int spawnCount;

        public WeaponSiegeDeployable(
            BattleWeaponSiegeMaster master,
            BattleWeaponSiegeGraphicMaster graphicMaster,
            IEnumerable<CivilizationBattleWeaponStrengthenMaster> civEffects,
            IEnumerable<TechnologyBattleWeaponStrengthenMaster> techEffects,
            ITechnology requiredTechnology
            )
            : base(master, graphicMaster, requiredTechnology)
        {
            int attackRate = Permillion.MILLION;
            int attackFixValue = 0;
            // Attack speed, cost and production time are "lower is better": their rates start at
            // zero and are flipped before use, as in BattleBuildingDeployable.
            int attackSpeedRate = 0;
            int attackSpeedFixValue = 0;
            int hpRate = Permillion.MILLION;
            int hpFixValue = 0;
            int maxAttackRangeRate = Permillion.MILLION;
            int maxAttackRangeFixValue = 0;
            int fieldViewRate = Permillion.MILLION;
            int fieldViewFixValue = 0;
            int moveSpeedRate = Permillion.MILLION;
            int moveSpeedFixValue = 0;
            int defenceRate = Permillion.MILLION;
            int defenceFixValue = 0;
            int rangeDefenceRate = Permillion.MILLION;
            int rangeDefenceFixValue = 0;
            int costRate = 0;
            int costFixValue = 0;
            int produceTimeRate = 0;
            int produceTimeFixValue = 0;

            // Ability types not listed here do nothing for a weapon.
            Action<WeaponSiegeAbilityType, bool, int> setEffect = (type, isRate, value) =>
            {
                switch (type)
                {
                case WeaponSiegeAbilityType.attack_power:
                    SetFactorValue(isRate, value, ref attackRate, ref attackFixValue);
                    break;
                case WeaponSiegeAbilityType.attack_speed:
                    SetFactorValue(isRate, value, ref attackSpeedRate, ref attackSpeedFixValue);
                    break;
                case WeaponSiegeAbilityType.hp:
                    SetFactorValue(isRate, value, ref hpRate, ref hpFixValue);
                    break;
                case WeaponSiegeAbilityType.max_attack_range:
                    SetFactorValue(isRate, value, ref maxAttackRangeRate, ref maxAttackRangeFixValue);
                    break;
                case WeaponSiegeAbilityType.field_view:
                    SetFactorValue(isRate, value, ref fieldViewRate, ref fieldViewFixValue);
                    break;
                case WeaponSiegeAbilityType.move_speed:
                    SetFactorValue(isRate, value, ref moveSpeedRate, ref moveSpeedFixValue);
                    break;
                case WeaponSiegeAbilityType.defense_power:
                    SetFactorValue(isRate, value, ref defenceRate, ref defenceFixValue);
                    break;
                case WeaponSiegeAbilityType.range_defense_power:
                    SetFactorValue(isRate, value, ref rangeDefenceRate, ref rangeDefenceFixValue);
                    break;
                case WeaponSiegeAbilityType.all_defense_power:
                    SetFactorValue(isRate, value, ref defenceRate, ref defenceFixValue);
                    SetFactorValue(isRate, value, ref rangeDefenceRate, ref rangeDefenceFixValue);
                    break;
                case WeaponSiegeAbilityType.cost:
                    SetFactorValue(isRate, value, ref costRate, ref costFixValue);
                    break;
                case WeaponSiegeAbilityType.period_produce_sec:
                    SetFactorValue(isRate, value, ref produceTimeRate, ref produceTimeFixValue);
                    break;
                }
            };

            //文明の影響
            foreach (var strengthenMaster in civEffects)
            {
                setEffect(strengthenMaster.ability_type, strengthenMaster.IsRateValue, strengthenMaster.EffectValue);
            }

            // The civilization attack speed is flipped on its own and multiplied with the
            // technology one, as for buildings.
            double civAttackSpeedRate = Permillion.ToRate(ExchangePositiveIsLowerRate(attackSpeedRate));
            attackSpeedRate = 0;

            //技術の影響
            foreach (var strengthenMaster in techEffects)
            {
                setEffect(strengthenMaster.ability_type, strengthenMaster.IsRateValue, strengthenMaster.EffectValue);
            }
            attackSpeedRate = (int)(Permillion.ToRate(ExchangePositiveIsLowerRate(attackSpeedRate)) * civAttackSpeedRate * Permillion.MILLION);

            SetFactor(ParamType.AttackPower, attackRate, attackFixValue);
            SetFactor(ParamType.AttackSpeed, attackSpeedRate, -attackSpeedFixValue);
            SetFactor(ParamType.Hp, hpRate, hpFixValue);
            SetFactor(ParamType.MaxAttackRange, maxAttackRangeRate, maxAttackRangeFixValue);
            SetFactor(ParamType.FieldView, fieldViewRate, fieldViewFixValue);
            SetFactor(ParamType.MoveSpeed, moveSpeedRate, moveSpeedFixValue);
            SetFactor(ParamType.DefencePower, defenceRate, defenceFixValue);
            SetFactor(ParamType.RangeDefenecPower, rangeDefenceRate, rangeDefenceFixValue);
            SetFactor(ParamType.Cost, ExchangePositiveIsLowerRate(costRate), -costFixValue);
            SetFactor(ParamType.ProductTime, ExchangePositiveIsLowerRate(produceTimeRate), -produceTimeFixValue);

            spawnCount = 0;
        }

        /// <summary>
        /// 生産コスト。the first sortie of the battle costs the base cost; once the weapon has been
        /// destroyed, its next sortie is a recovery and the cost is scaled by
        /// BATTLE_RECOVERY_WEAPON_BR_RATE (per-million).
        /// </summary>
        public override int Cost
        {
            get
            {
                int cost = base.Cost;
                if (spawnCount == 0)
                {
                    return cost;
                }
                return FloorToInt((float)(cost * Permillion.ToRate(G.constant.BATTLE_RECOVERY_WEAPON_BR_RATE)));
            }
        }

        /// <summary>
        /// Called once per destruction of the weapon in battle.
        /// </summary>
        public void IncrementSpawnCount()
        {
            spawnCount++;
        }

        /// <summary>
        /// Called when a battle starts.
        /// </summary>
        public void ResetSpawnCount()
        {
            spawnCount = 0;
        }
    }
}
