/*
 * Computes the battle stats of a hero's soldier unit from a battle soldier master record, a
 * soldier count, hero bonuses, and technology and civilization strengthening. Construction
 * resolves the master and its context (unlocked technologies, civilization, age), falling back to
 * the global game state. When a master exists, HeroSoldierSetFactor sums strengthening effects
 * into the inherited factor table. Each stat getter multiplies the master value by a hero factor
 * and a count term, then passes the result through the matching ParamFactorModel. The hero factor
 * is 1 unless DeckService reports that the hero's bonus applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Sisters;
namespace DataModelImplements
{
    /// <summary>
    /// 英雄兵用モデル
    /// </summary>
    public class HeroSoldier : ParameterModelBase<BattleSoldierMaster, BattleSoldierGraphicMaster>, IHeroSoldier
    {
        private IHero hero;
        private int soldierNum = 0;

        /// <summary>
        /// Passes no master and a count of 0, so no factors are built and the getters that guard
        /// against a null master return 0.
        /// </summary>
        public HeroSoldier()
            : this(null, null, 0, G.city.TechnologyTree.UnlockedTechnologies, G.playerCivilization.CurrentCivilization.CivilizationID, G.playerCivilization.CurrentCivilization.Age)
        {
        }

        public HeroSoldier(IHero hero)
            : this(hero, null, 0, G.city.TechnologyTree.UnlockedTechnologies, G.playerCivilization.CurrentCivilization.CivilizationID, G.playerCivilization.CurrentCivilization.Age)
        {
        }

        /// <summary>
        /// The count comes from the hero's NumberOfSoldier, so hero must not be null here.
        /// </summary>
        public HeroSoldier(IHero hero, int soldierMId)
            : this(hero, G.unitMRepos.GetBattleSoldierMaster(soldierMId), hero.NumberOfSoldier, G.city.TechnologyTree.UnlockedTechnologies, G.playerCivilization.CurrentCivilization.CivilizationID, G.playerCivilization.CurrentCivilization.Age)
        {
        }

        public HeroSoldier(IHero hero, int soldierMId, int soldierNum)
            : this(hero, G.unitMRepos.GetBattleSoldierMaster(soldierMId), soldierNum, G.city.TechnologyTree.UnlockedTechnologies,G.playerCivilization.CurrentCivilization.CivilizationID, G.playerCivilization.CurrentCivilization.Age)
        {
        }
        /// <summary>
        /// Lets a caller supply technologies, civilization and age directly instead of reading them
        /// from the global state.
        /// </summary>
        public HeroSoldier(IHero hero, int soldierMId, int soldierNum, IList<int> techs, int civzn, int age)
            :this(hero, G.unitMRepos.GetBattleSoldierMaster(soldierMId), soldierNum, techs, civzn, age)
        {
        }

        public HeroSoldier(IHero hero, BattleSoldierMaster soldierM, int soldierNum, IList<int> techs, int civzn, int age)
            :base(soldierM, null, null)
        {

            this.hero = hero;
            this.soldierNum = soldierNum;

            this.Techs = techs;
            this.Civzn = civzn;
            this.Age = age;

            // SoldierType and the factors are set only when a master was found; otherwise every
            // slot keeps the neutral value set by the base constructor.
            if (null != Master)
            {
                SoldierType = Master.soldier_type;
                HeroSoldierSetFactor();
            }
        }

        #region IParameterModelBase プロパティ
        public override string Name
        {
            get
            {
                return Master.Name;
            }
        }

        /// <summary>
        /// Null when no master was given, which also makes HeroSoldierSetFactor return early.
        /// </summary>
        public SoldierType? SoldierType { get; private set; }
        private IList<int> Techs { get; set; }
        private int Civzn { get; set; }
        private int Age { get; set; }

        #endregion

        public IHero GetHero()
        {
            return hero;
        }

        public ISoldier GetSoldier()
        {
            // Builds a new Soldier from the master id on every call.
            return new Soldier(Master.id);
        }

        public int SoldierCount
        {
            get { return soldierNum; }
        }

        public int SoldierMaxCount
        {
            // The maximum comes from the hero, not from the master record.
            get { return hero.NumberOfSoldier; }
        }

        public int BaseDamage
        {
            get
            {
                if (null == Master)
                {
                    return 0;
                }
                return Master.base_battle_power;
            }
        }

        public bool IsHeroBonusEffect
        {
            get
            {
                // Evaluated on every call, so each hero-factor getter queries DeckService again.
                return DeckService.IsEffectHeroSoldier(hero, this.Master);
            }
        }

        public double Cost
        {
            get
            {
                return Master.cost;
            }
        }

        public double AttackAntiSoldierDamageRate
        {
            get
            {
                return GetAttackAntiDamageRate(BattleObjectGroupType.soldier);

            }
        }

        /// <summary>
        /// Only the Rate part of each factor is used and its fixed value is ignored; group types
        /// other than weapon and soldier get 1.
        /// </summary>
        public double GetAttackAntiDamageRate(BattleObjectGroupType battleObjectGroupType)
        {
            if (battleObjectGroupType == BattleObjectGroupType.weapon)
            {
                return AttackAntiWeaponSiegeDamageFactor.Rate;
            }
            if (battleObjectGroupType == BattleObjectGroupType.soldier)
            {
                return AttackAntiSoldierDamageFactor.Rate;
            }
            return 1;
        }

        #region ISoldierParameter プロパティ

        public double Health //HP
        {
            get
            {
                // Linear in soldier count: 10 soldiers with Hp 50 and a hero factor of 1.2 pass
                // 600 to the HP factor.
                return HpFactor.CalcParam(Master.Hp * HealthHeroFactor * soldierNum);
            }
        }

        public double Attack
        {
            get
            {
                return GetAttack(soldierNum);
            }
        }

        /// <summary>
        /// Takes the count as an argument so callers can evaluate other counts; because of the
        /// square root, 4 soldiers give twice the single-soldier attack before the factor, and 9
        /// give three times.
        /// </summary>
        public double GetAttack(int soldierNum)
        {
            if (null == Master)
            {
                return 0;
            }

            return AttackPowerFactor.CalcParam(Master.attack_power * AttackHeroFactor * Math.Sqrt(soldierNum));
        }

        public double Defense
        {
            get
            {
                return GetDefense(soldierNum);
            }
        }

        public double GetDefense(int soldierNum)
        {
            if (null == Master)
            {
                return 0;
            }
            // Same square-root scaling by count as GetAttack.
            return DefencePowerFactor.CalcParam(Master.defense_power * DefenseHeroFactor * Math.Sqrt(soldierNum));
        }

        public double RangeDefense
        {
            get
            {
                return GetRangeDefense(soldierNum);
            }
        }

        public double GetRangeDefense(int soldierNum)
        {
            if (null == Master)
            {
                return 0;
            }
            return RangeDefencePowerFactor.CalcParam(Master.range_defense_power * RangeDefenseHeroFactor * Math.Sqrt(soldierNum));

        }

        public double SortieTime//出撃時間
        {
            get
            {
                if (null == Master)
                {
                    return 0;
                }
                // The master period is converted with Permillion.ToRate and then adjusted by the
                // ProductTime factor, which HeroSoldierSetFactor builds as a reducing rate, so
                // sortie-time bonuses shorten it.
                return ProductTimeFactor.CalcParam(Permillion.ToRate(Master.period_produce_sec));
            }
        }

        public double RespawnWaitTime
        {
            get
            {
                if (null == Master)
                {
                    return 0;
                }
                // Same base time as SortieTime, but with no technology or civilization factor.
                return Permillion.ToRate(Master.period_produce_sec);
            }
        }

        public double MoveSpeed//1秒間の移動距離、単位 m/s
        {
            get
            {
                if (null == Master)
                {
                    return 0;
                }
                return MoveSpeedFactor.CalcParam(Master.move_speed * MoveSpeedHeroFactor);
            }
        }

        public double MaxAttackRange
        {
            get
            {
                if (null == Master)
                {
                    return 0;
                }
                // Uses no hero factor; MaxAttackRangeHeroFactor is fixed at 1.
                return MaxAttackRangeFactor.CalcParam(Master.max_attack_range);
            }
        }

        public double AttackSpeed
        {
            get
            {
                // The AttackSpeed factor is built as a reducing rate, so attack-speed bonuses
                // lower this value.
                return AttackSpeedFactor.CalcParam(Permillion.ToRate(Master.attack_speed) * AttackSpeedHeroFactor);
            }
        }
        /// <summary>
        /// Each hero factor returns the matching hero effect value only while the bonus applies,
        /// and 1 otherwise, which leaves the stat unchanged.
        /// </summary>
        public double HealthHeroFactor
        {
            get
            {
                if (IsHeroBonusEffect)
                {

                    return hero.EffectHpValue;
                }
                return 1;
            }
        }
        public double AttackHeroFactor
        {
            get
            {
                if (IsHeroBonusEffect)
                {

                    return hero.EffectAttackPowerValue;
                }
                return 1;
            }
        }
        public double DefenseHeroFactor
        {
            get
            {
                if (IsHeroBonusEffect)
                {

                    return hero.EffectDefensePowerValue;
                }
                return 1;
            }
        }
        public double RangeDefenseHeroFactor
        {
            get
            {
                if (IsHeroBonusEffect)
                {

                    return hero.EffectRangeDefensePowerValue;
                }
                return 1;
            }
        }
        public double MoveSpeedHeroFactor
        {
            get
            {
                if (IsHeroBonusEffect)
                {

                    return hero.EffectMoveSpeedValue;
                }
                return 1;
            }
        }
        /// <summary>
        /// Range and cost never receive a hero bonus.
        /// </summary>
        public double MaxAttackRangeHeroFactor
        {
            get { return 1; }
        }
        public double AttackSpeedHeroFactor
        {
            get
            {
                if (IsHeroBonusEffect)
                {
                    return hero.EffectAttackSpeedValue;
                }
                return 1;
            }
        }
        public double CostHeroFactor
        {
            get { return 1; }
        }

        /// <summary>
        /// Hold the technology-only factors taken in HeroSoldierSetFactor before civilization
        /// effects are added; they stay null when no master was found.
        /// </summary>
        public ParamFactorModel HealthTechnologyFactor { get; private set; }
        public ParamFactorModel AttackTechnologyFactor { get; private set; }
        public ParamFactorModel DefenseTechnologyFactor { get; private set; }
        public ParamFactorModel RangeDefenseTechnologyFactor { get; private set; }
        public ParamFactorModel MoveSpeedTechnologyFactor { get; private set; }
        public ParamFactorModel MaxAttackRangeTechnologyFactor { get; private set; }
        public ParamFactorModel AttackSpeedTechnologyFactor { get; private set; }
        public ParamFactorModel CostTechnologyFactor { get; private set; }

        #endregion

        /// <summary>
        /// Builds the factors in two passes. Technology effects are applied first and captured in
        /// the TechnologyFactor properties. Civilization effects are then added on top and every
        /// slot is written again.
        /// </summary>
        private void HeroSoldierSetFactor()
        {
            if (!SoldierType.HasValue)
            {
                return;
            }

            // Additive stats start at MILLION; attack speed and sortie time start at 0 because
            // their totals are later flipped by ExchangePositiveIsLowerRate, which maps 0 back to
            // MILLION.
            int attackRate = Permillion.MILLION;
            int attackFixValue = 0;
            int attackSpeedRate = 0;
            int attackSpeedFixValue = 0;
            int hpRate = Permillion.MILLION;
            int hpFixValue = 0;
            int maxAttackRangeRate = Permillion.MILLION;
            int maxAttackRangeFixValue = 0;
            int moveSpeedRate = Permillion.MILLION;
            int moveSpeedFixValue = 0;
            int defenceRate = Permillion.MILLION;
            int defenceFixValue = 0;
            int rangeDefenceRate = Permillion.MILLION;
            int rangeDefenceFixValue = 0;
            int sortieTimeRate = 0;
            int sortieTimeFixValue = 0;
            int attackAntiSoldierDamageRate = Permillion.MILLION;
            int attackAntiSoldierDamageFixValue = 0;
            int attackAntiWeaponSiegeDamageRate = Permillion.MILLION;
            int attackAntiWeaponSiegeDamageFixValue = 0;

            // The lambda captures the local totals, so each call adds into the running sums;
            // ability types not listed in the switch are ignored, so CostFactor is never changed
            // here.
            Action<SoldierAbilityType, bool, int> SetParameter = (type, isRate, value) =>
            {
                switch (type)
                {
                    case SoldierAbilityType.attack_power:
                        SetFactorValue(isRate, value, ref attackRate, ref attackFixValue);
                        break;
                    case SoldierAbilityType.attack_speed:
                        SetFactorValue(isRate, value, ref attackSpeedRate, ref attackSpeedFixValue);
                        break;
                    case SoldierAbilityType.defense_power:
                        SetFactorValue(isRate, value, ref defenceRate, ref defenceFixValue);
                        break;
                    case SoldierAbilityType.hp:
                        SetFactorValue(isRate, value, ref hpRate, ref hpFixValue);
                        break;
                    case SoldierAbilityType.max_attack_range:
                        SetFactorValue(isRate, value, ref maxAttackRangeRate, ref maxAttackRangeFixValue);
                        break;
                    case SoldierAbilityType.move_speed:
                        SetFactorValue(isRate, value, ref moveSpeedRate, ref moveSpeedFixValue);
                        break;
                    case SoldierAbilityType.range_defense_power:
                        SetFactorValue(isRate, value, ref rangeDefenceRate, ref rangeDefenceFixValue);
                        break;
                    case SoldierAbilityType.sortie_time:
                        SetFactorValue(isRate, value, ref sortieTimeRate, ref sortieTimeFixValue);
                        break;
                    case SoldierAbilityType.attack_anti_soldier_damage_rate:
                        SetFactorValue(isRate, value, ref attackAntiSoldierDamageRate, ref attackAntiSoldierDamageFixValue);
                        break;
                    case SoldierAbilityType.attack_anti_weapon_siege_damage_rate:
                        SetFactorValue(isRate, value, ref attackAntiWeaponSiegeDamageRate, ref attackAntiWeaponSiegeDamageFixValue);
                        break;
                }
            };


            // Both technology tables for the unlocked technologies and this soldier type feed the
            // same totals, so their effects simply add.
            var Parameters = G.technologyMRepos.GetTechnologyBattleSoldierStrengthenMaster(Techs, SoldierType.Value);
            foreach (var param in Parameters)
            {
                SetParameter(param.ability_type, param.IsRateValue, param.EffectValue);
            }
            var BattleSoldierTypeStrengthenMaster = G.technologyMRepos.GetTechnologyBattleSoldierTypeStrengthenMaster(Techs, SoldierType.Value);
            foreach (var type in BattleSoldierTypeStrengthenMaster)
            {
                SetParameter(type.ability_type, type.IsRateValue, type.EffectValue);
            }
            SetFactor(ParamType.AttackPower, attackRate, attackFixValue);
            // Attack-speed and sortie-time bonuses become reducing rates with negated fixed
            // values: a 100000 attack-speed bonus gives rate 900000, and a fixed bonus of 5
            // becomes -5.
            SetFactor(ParamType.AttackSpeed, ExchangePositiveIsLowerRate(attackSpeedRate),-attackSpeedFixValue);
            SetFactor(ParamType.DefencePower, defenceRate, defenceFixValue);
            SetFactor(ParamType.Hp, hpRate, hpFixValue);
            SetFactor(ParamType.MaxAttackRange, maxAttackRangeRate, maxAttackRangeFixValue);
            SetFactor(ParamType.MoveSpeed, moveSpeedRate, moveSpeedFixValue);
            SetFactor(ParamType.RangeDefenecPower, rangeDefenceRate, rangeDefenceFixValue);
            SetFactor(ParamType.ProductTime, ExchangePositiveIsLowerRate(sortieTimeRate), -sortieTimeFixValue);

            // These properties take the objects now in the slots; the later SetFactor calls store
            // new objects, so the properties keep the technology-only values.
            AttackTechnologyFactor = AttackPowerFactor;
            AttackSpeedTechnologyFactor = AttackSpeedFactor;
            CostTechnologyFactor = CostFactor;
            DefenseTechnologyFactor = DefencePowerFactor;
            HealthTechnologyFactor = HpFactor;
            MaxAttackRangeTechnologyFactor = MaxAttackRangeFactor;
            MoveSpeedTechnologyFactor = MoveSpeedFactor;
            RangeDefenseTechnologyFactor = RangeDefencePowerFactor;

            // Civilization effects depend on civilization, age and the category mapped from the
            // soldier type, not on the unlocked technologies.
            var civilizationParameters = G.technologyMRepos.GetCivilizationBattleSoldierStrengthenMaster(Civzn, Age, G.technologyMRepos.getBattleSoldierCategory()[SoldierType.Value]);
            // Only the attack-speed rate is reset, so its civilization part can be combined
            // multiplicatively below. Every other total keeps its technology sum and adds the
            // civilization effects, including the attack-speed fixed value and both sortie-time
            // totals.
            attackSpeedRate = 0;
            foreach (var param in civilizationParameters)
            {
                SetParameter(param.ability_type, param.IsRateValue, param.EffectValue);
            }

            // Flips the civilization attack-speed total, multiplies it by the technology rate, and
            // scales the result back to an integer rate. For example, civilization 200000 and
            // technology 100000 give 800000 and 900000, which combine to 720000, truncated by the
            // cast.
            attackSpeedRate = (int)(Permillion.ToRate(ExchangePositiveIsLowerRate(attackSpeedRate)) * AttackSpeedTechnologyFactor.Rate * Permillion.MILLION);

            // Rewrites every slot with the technology plus civilization totals; the
            // TechnologyFactor properties still hold the earlier objects.
            SetFactor(ParamType.AttackPower, attackRate, attackFixValue);
            SetFactor(ParamType.AttackSpeed, attackSpeedRate, -attackSpeedFixValue);
            SetFactor(ParamType.DefencePower, defenceRate, defenceFixValue);
            SetFactor(ParamType.Hp, hpRate, hpFixValue);
            SetFactor(ParamType.MaxAttackRange, maxAttackRangeRate, maxAttackRangeFixValue);
            SetFactor(ParamType.MoveSpeed, moveSpeedRate, moveSpeedFixValue);
            SetFactor(ParamType.RangeDefenecPower, rangeDefenceRate, rangeDefenceFixValue);
            SetFactor(ParamType.ProductTime, ExchangePositiveIsLowerRate(sortieTimeRate), -sortieTimeFixValue);

            // The anti-damage factors are set only here, from the combined totals, and have no
            // technology-only counterpart.
            SetFactor(ParamType.AttackAntiSoldierDamage, attackAntiSoldierDamageRate, attackAntiSoldierDamageFixValue);
            SetFactor(ParamType.AttackAntiWeaponSiegeDamage, attackAntiWeaponSiegeDamageRate, attackAntiWeaponSiegeDamageFixValue);
        }
    }
}
