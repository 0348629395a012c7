/*
 * Builds a soldier's displayed stats from its battle soldier master row. The base class receives
 * the master, the graphic master for the player's current civilization and the technology that
 * unlocks the type, and each stat getter runs the master value through its factor. With factors
 * applied, SetFactors sums technology and civilization effects per ability into a per-million rate
 * and a fixed addition, then hands both to SetFactor for each stat. With applyFactors false, no
 * SetFactor call is made here, so the factors stay as the base class leaves them.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// 兵士データ。built from a soldier type id (battle_soldier_m); the factors come from the
    /// unlocked technologies and the current civilization and age, as HeroSoldier sets them, or
    /// stay neutral for the basic view.
    /// </summary>
    public class Soldier : ParameterModelBase<BattleSoldierMaster, BattleSoldierGraphicMaster>, ISoldier
    {
        /// <summary>
        /// Applies factors by default.
        /// </summary>
        public Soldier(int soldierTypeId) : this(soldierTypeId, true)
        {
        }

        public Soldier(int soldierTypeId, bool applyFactors)
            : base(G.unitMRepos.GetBattleSoldierMaster(soldierTypeId),
                   G.unitMRepos.GetBattleSoldierGraphicMaster(soldierTypeId, G.playerCivilization.CurrentCivilization.CivilizationID),
                   GetRequiredTechnology(soldierTypeId))
        {
            // Factors use the same current civilization as the graphic, plus that civilization's
            // age and the unlocked technologies.
            if (applyFactors)
            {
                ICivilization civ = G.playerCivilization.CurrentCivilization;
                SetFactors(G.technologyTree.UnlockedTechnologies, civ.CivilizationID, civ.Age);
            }
        }

        private static ITechnology GetRequiredTechnology(int soldierTypeId)
        {
            BattleSoldierMaster m = G.unitMRepos.GetBattleSoldierMaster(soldierTypeId);
            // Returns null for a missing master or a required technology id of 0.
            return m != null && m.required_technology_m_id != 0 ? G.technologyTree.GetTechnology(m.required_technology_m_id) : null;
        }

        public int ID { get { return Master.id; } }
        public override string Name { get { return Master.Name; } }
        /// <summary>
        /// Null when no graphic master exists for this soldier type and civilization.
        /// </summary>
        public string Graphic2d { get { return GraphicMaster == null ? null : GraphicMaster.Graphic2D; } }
        public string Description { get { return Master.Description; } }
        public string ShortDescription { get { return Master.ShortDescription; } }
        public SoldierType SoldierType { get { return Master.soldier_type; } }
        public SoldierCategory SoldierCategory
        {
            get
            {
                SoldierCategory category;
                // Types missing from DeckService.BattleSoldierCategory get SoldierCategory.none,
                // which also skips the civilization effects in SetFactors.
                return DeckService.BattleSoldierCategory.TryGetValue(Master.soldier_type, out category) ? category : SoldierCategory.none;
            }
        }
        public BattleSoldierMaster SoldierMaster { get { return Master; } }
        public ITechnology Technology { get { return RequiredTechnology; } }

        /// <summary>
        /// Each stat passes its raw master value through the factor set for that parameter.
        /// </summary>
        public double Health { get { return HpFactor.CalcParam(Master.hp); } }
        public double Attack { get { return AttackPowerFactor.CalcParam(Master.attack_power); } }
        public double Defense { get { return DefencePowerFactor.CalcParam(Master.defense_power); } }
        public double RangeDefense { get { return RangeDefencePowerFactor.CalcParam(Master.range_defense_power); } }
        public double ProductionCost { get { return CostFactor.CalcParam(Master.cost); } }
        public double MoveSpeed { get { return MoveSpeedFactor.CalcParam(Master.move_speed); } }
        public double MaxAttackRange { get { return MaxAttackRangeFactor.CalcParam(Master.max_attack_range); } }
        // Attack speed is stored in per-million seconds, like the production period.
        public double AttackSpeed { get { return AttackSpeedFactor.CalcParam(Permillion.ToRate(Master.attack_speed)); } }

        /// <summary>
        /// Sums the technology effects for the soldier type and the civilization effects for its
        /// category; attack speed and production time count a positive effect as shorter.
        /// </summary>
        private void SetFactors(IList<int> techs, int civilizationId, int age)
        {
            // rates collects per-million rate effects and fixes collects flat additions, each
            // keyed by ability type.
            var rates = new Dictionary<SoldierAbilityType, int>();
            var fixes = new Dictionary<SoldierAbilityType, int>();
            System.Action<SoldierAbilityType, bool, int> add = (type, isRate, value) =>
            {
                var target = isRate ? rates : fixes;
                int v;
                // TryGetValue leaves v at 0 for a new key, so the first effect starts the sum from
                // zero.
                target.TryGetValue(type, out v);
                target[type] = v + value;
            };
            // Two sets of technology strengthen rows, both selected by the unlocked technologies
            // and this soldier type, are summed into the same dictionaries.
            foreach (var m in G.technologyMRepos.GetTechnologyBattleSoldierStrengthenMaster(techs, Master.soldier_type))
                add(m.ability_type, m.IsRateValue, m.EffectValue);
            foreach (var m in G.technologyMRepos.GetTechnologyBattleSoldierTypeStrengthenMaster(techs, Master.soldier_type))
                add(m.ability_type, m.IsRateValue, m.EffectValue);
            SoldierCategory category = SoldierCategory;
            // Civilization effects apply only when the type maps to a category.
            if (category != SoldierCategory.none)
            {
                foreach (var m in G.technologyMRepos.GetCivilizationBattleSoldierStrengthenMaster(civilizationId, age, category))
                    add(m.ability_type, m.IsRateValue, m.EffectValue);
            }

            // Abilities with no effect count as zero.
            System.Func<SoldierAbilityType, Dictionary<SoldierAbilityType, int>, int> get = (type, d) =>
            {
                int v;
                return d.TryGetValue(type, out v) ? v : 0;
            };
            // Rates are added to Permillion.MILLION, so no effect leaves the rate at MILLION; for
            // example, effects of 50000 and 30000 give MILLION + 80000.
            SetFactor(ParamType.Hp, Permillion.MILLION + get(SoldierAbilityType.hp, rates), get(SoldierAbilityType.hp, fixes));
            SetFactor(ParamType.AttackPower, Permillion.MILLION + get(SoldierAbilityType.attack_power, rates), get(SoldierAbilityType.attack_power, fixes));
            SetFactor(ParamType.DefencePower, Permillion.MILLION + get(SoldierAbilityType.defense_power, rates), get(SoldierAbilityType.defense_power, fixes));
            SetFactor(ParamType.RangeDefenecPower, Permillion.MILLION + get(SoldierAbilityType.range_defense_power, rates), get(SoldierAbilityType.range_defense_power, fixes));
            SetFactor(ParamType.MoveSpeed, Permillion.MILLION + get(SoldierAbilityType.move_speed, rates), get(SoldierAbilityType.move_speed, fixes));
            SetFactor(ParamType.MaxAttackRange, Permillion.MILLION + get(SoldierAbilityType.max_attack_range, rates), get(SoldierAbilityType.max_attack_range, fixes));
            // For attack speed and production time, the fixed sum is negated, so a positive effect
            // subtracts, and the rate goes through ExchangePositiveIsLowerRate instead of being
            // added to MILLION.
            SetFactor(ParamType.AttackSpeed, ExchangePositiveIsLowerRate(get(SoldierAbilityType.attack_speed, rates)), -get(SoldierAbilityType.attack_speed, fixes));
            // Production time takes its effects from the sortie_time ability.
            SetFactor(ParamType.ProductTime, ExchangePositiveIsLowerRate(get(SoldierAbilityType.sortie_time, rates)), -get(SoldierAbilityType.sortie_time, fixes));
            SetFactor(ParamType.AttackAntiSoldierDamage, Permillion.MILLION + get(SoldierAbilityType.attack_anti_soldier_damage_rate, rates), get(SoldierAbilityType.attack_anti_soldier_damage_rate, fixes));
            SetFactor(ParamType.AttackAntiWeaponSiegeDamage, Permillion.MILLION + get(SoldierAbilityType.attack_anti_weapon_siege_damage_rate, rates), get(SoldierAbilityType.attack_anti_weapon_siege_damage_rate, fixes));
        }
    }
}
