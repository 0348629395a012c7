using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using DataModelImplements;

namespace DataModel
{
    /// <summary>
    /// 出陣部隊。one side of a battle: the hero slots of its deck, the buildings and siege weapons
    /// that its civilization, age and technologies allow, and the army-wide effects of those.
    /// Slot i is deck position i; a position without a hero stays as an invalid slot.
    /// </summary>
    public class ActiveArmy
    {
        private readonly Slot[] slots;

        public readonly long PersonId;
        public readonly long DeckId;
        public readonly int Civ;
        public readonly int Age;
        public readonly IList<int> Techs;
        public readonly string Name;
        public readonly int Level;
        /// <summary>
        /// Icon graphic of the player (the hero thumbnail shown beside the name); empty where the
        /// caller has none.
        /// </summary>
        public readonly string AvatarGraphic;

        public readonly WeaponSlotDeck WeaponDeck;
        public readonly BuildingSlotDeck BuildingDeck;

        /// <summary>
        /// Army-wide building effects (BattleBuildingAbilityType worker_move_speed, start_br,
        /// get_br_amount and reduce_soldier_cost_only_once).
        /// </summary>
        public readonly double WorkerMoveSpeedFactor;
        public readonly int StartBRAddValue;
        public readonly double GetBRAmountFactor;
        public readonly ParamFactorModel SoldierBRReduceOnlyOnceFactor;

        /// <summary>
        /// Heroes, soldier types and soldier counts are read by deck position; null or 0 leaves
        /// that position empty.
        /// </summary>
        public ActiveArmy(long personId, long deckId, int civ, int age, IList<int> technologies, IList<IHero> heroes, IList<int> soldierTypeIds, IList<int> numOfSoldiers, string name, int level, string rivalName)
        {
            PersonId = personId;
            DeckId = deckId;
            Civ = civ;
            Age = age;
            Techs = technologies ?? new List<int>();
            Name = name;
            Level = level;
            AvatarGraphic = rivalName;

            slots = new Slot[heroes.Count];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = new Slot(heroes[i], soldierTypeIds[i], numOfSoldiers[i], Techs, civ, age);
            }

            WeaponDeck = new WeaponSlotDeck(G.battleSrvc.GetAvailableWeaponSieges(Techs, civ, age));
            BuildingDeck = new BuildingSlotDeck(G.battleSrvc.GetAvailableBattleBuildings(Techs, civ, age));

            // The army-wide effects come from the strengthen rows of the garrison and of all
            // buildings; rates are per-million sums around 1.0 and fixed values plain sums.
            int workerMoveSpeedRate = Permillion.MILLION, workerMoveSpeedFix = 0;
            int startBRRate = Permillion.MILLION, startBRFix = 0;
            int brAmountRate = Permillion.MILLION, brAmountFix = 0;
            int reduceRate = 0, reduceFix = 0;
            Action<BattleBuildingAbilityType, bool, int> setEffect = (type, isRate, value) =>
            {
                switch (type)
                {
                case BattleBuildingAbilityType.worker_move_speed:
                    AddEffect(isRate, value, ref workerMoveSpeedRate, ref workerMoveSpeedFix);
                    break;
                case BattleBuildingAbilityType.start_br:
                    AddEffect(isRate, value, ref startBRRate, ref startBRFix);
                    break;
                case BattleBuildingAbilityType.get_br_amount:
                    AddEffect(isRate, value, ref brAmountRate, ref brAmountFix);
                    break;
                case BattleBuildingAbilityType.reduce_soldier_cost_only_once:
                    AddEffect(isRate, value, ref reduceRate, ref reduceFix);
                    break;
                }
            };
            foreach (var m in G.technologyMRepos.GetCivilizationBattleBuildingStrengthenMaster(civ, age, BattleBuildingType.garrison))
            {
                setEffect(m.ability_type, m.IsRateValue, m.EffectValue);
            }
            foreach (var m in G.technologyMRepos.GetTechnologyBattleBuildingStrengthenMaster(Techs, BattleBuildingType.garrison)
                         .Concat(G.technologyMRepos.GetTechnologyBattleBuildingStrengthenMaster(Techs, BattleBuildingType.all)))
            {
                setEffect(m.ability_type, m.IsRateValue, m.EffectValue);
            }
            WorkerMoveSpeedFactor = Permillion.ToRate(workerMoveSpeedRate);
            StartBRAddValue = startBRFix;
            GetBRAmountFactor = Permillion.ToRate(brAmountRate);
            // A reduction: the summed rate is turned into a multiplier below 1 (a reduction above
            // 100% gives 0) and the fixed value is the amount taken off the cost.
            SoldierBRReduceOnlyOnceFactor = new ParamFactorModel(reduceRate > Permillion.MILLION ? 0 : Permillion.MILLION - reduceRate, reduceFix);
        }

        private static void AddEffect(bool isRate, int value, ref int rate, ref int fix)
        {
            if (isRate)
            {
                rate += value;
            }
            else
            {
                fix += value;
            }
        }

        /// <summary>
        /// Side of the battle this army fights for; set by the service that builds the battle.
        /// </summary>
        public int GroupID { get; set; }

        public int Length
        {
            get { return slots.Length; }
        }

        public Slot this[int index]
        {
            get { return slots[index]; }
        }

        public int ValidCount
        {
            get { return slots.Count(s => s.isValid); }
        }

        public BattleBuildingDeployable GarrisonBuilding
        {
            get { return BuildingDeck.Garrison; }
        }

        public bool ExistRangeSkillHero
        {
            get { return slots.Any(s => s.isValid && s.skill != null && s.skill.SkillRange > 0); }
        }

        /// <summary>
        /// One deck position: a hero with the soldiers it leads, and their state in battle.
        /// </summary>
        public class Slot
        {
            public readonly bool isValid;
            public readonly IHero hero;
            public readonly Skill skill;
            public readonly int? skill_m_id;
            public readonly List<SkillStateChangeMaster> skillStateChangeMaster;
            public readonly int hero_m_id;
            public readonly int level;
            public readonly string h_Name;
            public readonly string h_graphic;
            public readonly int s_battle_soldier_m_id;
            public readonly int s_num;
            public readonly string s_Name;
            public readonly SoldierType s_soldier_type;
            public readonly bool s_range_attack_flag;
            public readonly string s_graphic;
            public readonly string s_graphic2D;
            public readonly string s_tex_name;
            public readonly HorseModelType s_horse_model_type;
            public readonly HorseTextureType s_horse_texture_type;
            public readonly SoldierCategory SoldierCategory;
            public readonly BattleObjectType battleObjectType;
            public readonly BuffStatus buffStatus = new BuffStatus();
            public readonly AddEffectSkillStatus addEffectSkillStatus = new AddEffectSkillStatus();

            private readonly HeroSoldier heroSoldier;
            private readonly ITechnology soldierTechnology;

            public Slot(IHero hero, int soldierTypeId, int numOfSoldier, IList<int> techs, int civ, int age)
            {
                BattleSoldierMaster soldierMaster = soldierTypeId > 0 ? G.unitMRepos.GetBattleSoldierMaster(soldierTypeId) : null;
                this.isValid = hero != null && soldierMaster != null;
                this.hero = hero;
                this.s_battle_soldier_m_id = soldierTypeId;
                this.s_num = numOfSoldier;
                this.spawnCount = 1;
                this.skillStateChangeMaster = new List<SkillStateChangeMaster>();
                if (hero != null)
                {
                    this.skill = hero.Skill;
                    this.skill_m_id = hero.MainSkillId;
                    this.hero_m_id = hero.HeroMId;
                    this.level = hero.Level;
                    this.h_Name = hero.Name;
                    this.h_graphic = hero.SpriteName;
                }
                if (this.skill != null)
                {
                    foreach (int status in new[] { skill.SkillAddStatus1, skill.SkillAddStatus2, skill.SkillAddStatus3 })
                    {
                        SkillStateChangeMaster state = G.unitMRepos.GetSkillStateChangeMaster(status);
                        if (state != null)
                        {
                            this.skillStateChangeMaster.Add(state);
                        }
                    }
                }
                if (soldierMaster == null)
                {
                    return;
                }
                this.s_Name = soldierMaster.Name;
                this.s_soldier_type = soldierMaster.soldier_type;
                this.s_range_attack_flag = soldierMaster.range_attack_flag;
                // Soldier and battle object types share their values.
                this.battleObjectType = (BattleObjectType)(int)soldierMaster.soldier_type;
                SoldierCategory category;
                this.SoldierCategory = G.technologyMRepos.getBattleSoldierCategory().TryGetValue(soldierMaster.soldier_type, out category) ? category : SoldierCategory.none;
                BattleSoldierGraphicMaster graphic = G.unitMRepos.GetBattleSoldierGraphicMaster(soldierTypeId, civ);
                if (graphic != null)
                {
                    this.s_graphic = graphic.Graphic;
                    this.s_graphic2D = graphic.Graphic2D;
                    this.s_tex_name = graphic.SoldierTexture;
                    this.s_horse_model_type = graphic.HorseModelType;
                    this.s_horse_texture_type = graphic.HorseTextureType;
                }
                this.soldierTechnology = soldierMaster.required_technology_m_id > 0 ? G.technologyMRepos.GetTechnologyMaster(soldierMaster.required_technology_m_id) : null;
                if (hero != null)
                {
                    this.heroSoldier = new HeroSoldier(hero, soldierMaster, numOfSoldier, techs, civ, age);
                }
            }

            /// <summary>
            /// How often this position has been sent out: 1 for the first sortie, raised by one on
            /// each annihilation.
            /// </summary>
            public int spawnCount { get; private set; }

            public IMotionData h_motion_data
            {
                get { return hero == null ? null : G.motionEventMRepos.GetHeroMotionEventData(hero_m_id); }
            }

            public IMotionData s_motion_event
            {
                get { return isValid ? G.motionEventMRepos.GetSoldierMotionEventData(s_battle_soldier_m_id) : null; }
            }

            public string SoldierTypeIcon
            {
                get { return SoldierCategory.ToSpriteIconName(); }
            }

            public int RequiredTechnologyLevel
            {
                get { return soldierTechnology == null ? 1 : soldierTechnology.Level; }
            }

            public int RequiredTechnologyAge
            {
                get { return soldierTechnology == null ? 1 : soldierTechnology.Age; }
            }

            public bool IsHeroBonusEffect
            {
                get { return heroSoldier != null && heroSoldier.IsHeroBonusEffect; }
            }

            /// <summary>
            /// HP of the whole unit at full strength.
            /// </summary>
            public double Hp
            {
                get { return heroSoldier.Health; }
            }

            public double Cost
            {
                get { return heroSoldier.Cost; }
            }

            public double SortieTime
            {
                get { return heroSoldier.SortieTime; }
            }

            public double RespawnWaitTime
            {
                get { return heroSoldier.RespawnWaitTime; }
            }

            public double AttackAntiSoldierDamageRate
            {
                get { return heroSoldier.AttackAntiSoldierDamageRate; }
            }

            public double GetAttackAntiFactor(BattleObjectGroupType defenceObjectGroup)
            {
                return heroSoldier.GetAttackAntiDamageRate(defenceObjectGroup);
            }

            /// <summary>
            /// Seconds between attacks; an attack_speed buff above 1.0 slows the unit down.
            /// </summary>
            public double AttackSpeed()
            {
                return heroSoldier.AttackSpeed * Permillion.ToRate(buffStatus.GetBuffValue(SkillStateChangeTarget.attack_speed));
            }

            public double MaxAttackRange()
            {
                return heroSoldier.MaxAttackRange;
            }

            /// <summary>
            /// Speed with the move_speed and slow buffs applied. The master data holds no speed per
            /// terrain, so every field moves at the plain speed.
            /// </summary>
            public double MoveSpeed(FieldState field)
            {
                return heroSoldier.MoveSpeed
                    * Permillion.ToRate(buffStatus.GetBuffValue(SkillStateChangeTarget.move_speed))
                    * Permillion.ToRate(buffStatus.GetBuffValue(SkillStateChangeTarget.slow));
            }

            public double OurDamageSource()
            {
                return heroSoldier.BaseDamage;
            }

            public double OurAttackScore(int soldierNum)
            {
                return heroSoldier.GetAttack(soldierNum);
            }

            /// <summary>
            /// Against short-range attacks the soldier count does not count (the defence of the
            /// full unit); against ranged attacks it scales with the soldiers left.
            /// </summary>
            public double OurDefenseScore(int soldierNum, bool shortRangeFlag)
            {
                return shortRangeFlag ? heroSoldier.Defense : heroSoldier.GetRangeDefense(soldierNum);
            }

            public double OurAttackSkillFactor()
            {
                return Permillion.ToRate(buffStatus.GetBuffValue(SkillStateChangeTarget.attack_power));
            }

            public double OurDefenseSkillFactor()
            {
                return Permillion.ToRate(buffStatus.GetBuffValue(SkillStateChangeTarget.defence));
            }

            /// <summary>
            /// Eyesight added by skills: the largest active extension, so repeated use does not
            /// widen it further.
            /// </summary>
            public int OurEyesightExtentFactor()
            {
                return buffStatus.GetMaxEffectValue(SkillStateChangeTarget.eyesight_extent);
            }

            /// <summary>
            /// Soldiers left at the given HP: each soldier carries an equal share of the full HP,
            /// and a started share still counts as a soldier.
            /// </summary>
            public int SoldierCount(int hp)
            {
                if (hp <= 0 || s_num <= 0)
                {
                    return 0;
                }
                double hpPerSoldier = Hp / s_num;
                if (hpPerSoldier <= 0)
                {
                    return s_num;
                }
                return Math.Min(s_num, (int)Math.Ceiling(hp / hpPerSoldier));
            }

            public void Update(float elapsedTime)
            {
                buffStatus.Update(elapsedTime);
                addEffectSkillStatus.Update(elapsedTime);
            }

            public void IncrementSpawnCount()
            {
                spawnCount++;
            }
        }

        /// <summary>
        /// A position of the weapon ring menu; invalid when the weapon is not available.
        /// </summary>
        public class WeaponSlot
        {
            public readonly WeaponSiegeDeployable Model;

            public WeaponSlot(WeaponSiegeDeployable model)
            {
                Model = model;
            }

            public bool isValid
            {
                get { return Model != null; }
            }
        }

        /// <summary>
        /// A position of the build ring menu; invalid when the building is not available.
        /// </summary>
        public class BuildingSlot
        {
            public readonly BattleBuildingDeployable Model;

            public BuildingSlot(BattleBuildingDeployable model)
            {
                Model = model;
            }

            public bool isValid
            {
                get { return Model != null; }
            }
        }

        /// <summary>
        /// Siege weapons of the army, one position per weapon type in the order of the enum.
        /// </summary>
        public class WeaponSlotDeck
        {
            public readonly List<WeaponSlot> Slots = new List<WeaponSlot>();
            public readonly List<WeaponSlot> ValidSlots;

            public WeaponSlotDeck(IList<WeaponSiegeDeployable> available)
            {
                foreach (WeaponSiegeType type in Enum.GetValues(typeof(WeaponSiegeType)))
                {
                    Slots.Add(new WeaponSlot(available.FirstOrDefault(w => w.WeaponSiegeType == type)));
                }
                ValidSlots = Slots.Where(s => s.isValid).ToList();
            }
        }

        /// <summary>
        /// Buildings of the army: the garrison, and one position per other building type in the
        /// order of the enum.
        /// </summary>
        public class BuildingSlotDeck
        {
            public readonly BattleBuildingDeployable Garrison;
            public readonly List<BuildingSlot> ExceptGarrisonSlots = new List<BuildingSlot>();
            public readonly List<BuildingSlot> BuildableSlots;
            public readonly List<BuildingSlot> ValidSlots;

            public BuildingSlotDeck(AvailableBattleBuildingsSet available)
            {
                var buildings = available.AvailableBattleBuildings.Values;
                // Of several buildings of one type the highest level is used.
                Garrison = buildings.Where(b => b.BuildingType == BattleBuildingType.garrison).OrderByDescending(b => b.Level).FirstOrDefault();
                foreach (BattleBuildingType type in Enum.GetValues(typeof(BattleBuildingType)))
                {
                    if (type == BattleBuildingType.garrison || type == BattleBuildingType.all)
                    {
                        continue;
                    }
                    ExceptGarrisonSlots.Add(new BuildingSlot(buildings.Where(b => b.BuildingType == type && available.BuildableBuildings.Contains(b.BattleBuildingMId)).OrderByDescending(b => b.Level).FirstOrDefault()));
                }
                BuildableSlots = ExceptGarrisonSlots.Where(s => s.isValid).ToList();
                ValidSlots = new List<BuildingSlot>();
                if (Garrison != null)
                {
                    ValidSlots.Add(new BuildingSlot(Garrison));
                }
                ValidSlots.AddRange(BuildableSlots);
            }

            /// <summary>
            /// The deployable of the given type, or null when the army has none.
            /// </summary>
            public BattleBuildingDeployable SearchBuildingType(BattleBuildingType type)
            {
                var slot = ValidSlots.FirstOrDefault(s => s.Model.BuildingType == type);
                return slot == null ? null : slot.Model;
            }

            public BattleBuildingDeployable SearchBuildingMasterId(int battleBuildingMId)
            {
                var slot = ValidSlots.FirstOrDefault(s => s.Model.BattleBuildingMId == battleBuildingMId);
                return slot == null ? null : slot.Model;
            }
        }
    }
}
