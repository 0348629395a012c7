/*
 * Describes a deck passive effect: the ability it changes, the soldier category or single soldier
 * type it targets, its rate and where it came from. The abstract base stores these through a
 * private constructor that both public ones call, and the type-targeted one also resolves the
 * type's category from the unit master repository. Civilization effects take a sort id from the
 * caller, while technology effects derive theirs from target and ability. Both sort ascending by
 * that id and expose the base values through explicit IDeckPassiveEffect members.
 */
using System;

using DataModel;

namespace DataModelImplements
{
    using System;
    using Sisters;

    public abstract class DeckPassiveEffectBase
    {
        /// <summary>
        /// Category-targeted form: the type is set to SoldierType.none, which makes
        /// IsEffectTargetSoldierType false.
        /// </summary>
        public DeckPassiveEffectBase(DataModel.DeckPassiveSource source, SoldierAbilityType ability, SoldierCategory category, double rate)
            : this(source, ability, category, SoldierType.none, rate)
        { }
        

        /// <summary>
        /// Type-targeted form: the category is looked up from the type, so the effect still carries
        /// a category.
        /// </summary>
        public DeckPassiveEffectBase(DataModel.DeckPassiveSource source, SoldierAbilityType ability, SoldierType type, double rate)
            : this(source, ability, GetCategory(type), type, rate)
        { }

        


        private static SoldierCategory GetCategory(SoldierType type)
        {
            // Falls back to SoldierCategory.none when no category master is found for the type.
            BattleSoldierCategoryMaster master = G.unitMRepos.GetBattleSoldierCategoryMaster(type);
            if(master != null)
            {
                return master.soldier_category;
            }
            return SoldierCategory.none;
        }

        private DeckPassiveEffectBase(DataModel.DeckPassiveSource source, SoldierAbilityType ability, SoldierCategory category, SoldierType type, double rate)
        {
            this.Source = source;
            this.AbilityType = ability;
            this.SoldierCategory = category;
            this.SoldierType = type;
            // True exactly when a specific soldier type was given, which tells category-wide
            // effects apart from type-specific ones.
            this.IsEffectTargetSoldierType = (type != SoldierType.none);
            // The rate is stored as given, and nothing in these classes combines or rescales it.
            this.TotalEffectRate = rate;
        }

        public DataModel.DeckPassiveSource Source
        {
            get;
            private set;
        }

        public SoldierAbilityType AbilityType
        {
            get;
            private set;
        }

        public SoldierCategory SoldierCategory
        {
            get;
            private set;
        }

        public SoldierType SoldierType
        {
            get;
            private set;
        }

        /// <summary>
        /// 補正倍率
        /// </summary>
        public double TotalEffectRate
        {
            get;
            private set;
        }

        /// <summary>
        /// 兵科指定からの加算か兵種指定からの加算か
        /// </summary>
        public bool IsEffectTargetSoldierType
        {
            get;
            private set;
        }          
    }

    public class DeckCivPassiveEffect : DeckPassiveEffectBase, IDeckPassiveEffect, IComparable<DeckCivPassiveEffect>
    {
        /// <summary>
        /// The sort id comes from the caller here, unlike the technology variant, which computes
        /// it.
        /// </summary>
        public DeckCivPassiveEffect(int sortId, DataModel.DeckPassiveSource source, SoldierAbilityType ability, SoldierCategory category, double rate)
            : base(source, ability, category, rate)
        {
            this.SortId = sortId;
        }

        public DeckCivPassiveEffect(int sortId, DataModel.DeckPassiveSource source, SoldierAbilityType ability, SoldierType type, double rate)
            : base(source, ability, type, rate)
        {
            this.SortId = sortId;
        }

        public int SortId
        {
            get;
            private set;
        }

        public int CompareTo(DeckCivPassiveEffect e)
        {
            // Orders ascending by SortId, so List.Sort puts lower ids first; comparing with a null
            // effect throws NullReferenceException.
            return SortId.CompareTo(e.SortId);
        }

        #region IDeckPassiveEffect Members

        /// <summary>
        /// Explicit interface members only forward to the base class properties, so the values seen
        /// through IDeckPassiveEffect match those seen through the class.
        /// </summary>
        DataModel.DeckPassiveSource IDeckPassiveEffect.Source
        {
            get { return this.Source; }
        }

        SoldierAbilityType IDeckPassiveEffect.AbilityType
        {
            get { return this.AbilityType; }
        }

        SoldierCategory IDeckPassiveEffect.SoldierCategory
        {
            get { return this.SoldierCategory; }
        }

        SoldierType IDeckPassiveEffect.SoldierType
        {
            get { return this.SoldierType; }
        }

        double IDeckPassiveEffect.TotalEffectRate
        {
            get { return this.TotalEffectRate; }
        }

        bool IDeckPassiveEffect.IsEffectTargetSoldierType
        {
            get { return this.IsEffectTargetSoldierType; }
        }

        #endregion
    }

    /// <summary>
    /// Technology effects compute SortId at construction from target and ability, so effects for
    /// the same category or type stay next to each other when sorted.
    /// </summary>
    public class DeckTechPassiveEffect : DeckPassiveEffectBase, IDeckPassiveEffect, IComparable<DeckTechPassiveEffect>
    {
        public DeckTechPassiveEffect(DataModel.DeckPassiveSource source, SoldierAbilityType ability, SoldierCategory category, double rate)
            : base(source, ability, category, rate)
        {
            // Picks the category overload of GetDeckTechEffectSortId, while the type constructor
            // below picks the type overload, so the id scheme depends only on which constructor
            // was called.
            this.SortId = GetDeckTechEffectSortId(category, ability);
        }

        public DeckTechPassiveEffect(DataModel.DeckPassiveSource source, SoldierAbilityType ability, SoldierType type, double rate)
            : base(source, ability, type, rate)
        {
            this.SortId = GetDeckTechEffectSortId(type, ability);
        }

        public int SortId
        {
            get;
            private set;
        }

        public int CompareTo(DeckTechPassiveEffect e)
        {
            return SortId.CompareTo(e.SortId);
        }

        //この数値が小さいほど一覧画面で優先表示される
        private int GetDeckTechEffectSortId(SoldierCategory category, SoldierAbilityType ability)
        {
            int id = 0;
            switch (category)
            {
                case SoldierCategory.militia:
                    id += 10;
                    break;
                case SoldierCategory.spear_man:
                    id += 20;
                    break;
                case SoldierCategory.archer:
                    id += 30;
                    break;
                case SoldierCategory.cavalry:
                    id += 40;
                    break;                                        
                
                default:
                    id += 50;
                    break;
            }
            switch (ability)
            {
                case SoldierAbilityType.attack_power:
                    id += 1;
                    break;
                case SoldierAbilityType.defense_power:
                    id += 2;
                    break;
                case SoldierAbilityType.range_defense_power:
                    id += 3;
                    break;
                case SoldierAbilityType.hp:
                    id += 4;
                    break;
                case SoldierAbilityType.move_speed:
                    id += 5;
                    break;
                case SoldierAbilityType.max_attack_range:
                    id += 6;
                    break;
                case SoldierAbilityType.attack_speed:
                    id += 7;
                    break;
                case SoldierAbilityType.attack_anti_weapon_siege_damage_rate:
                    id += 8;
                    break;
                default:
                    id += 9;
                    break;
            }
            return id;
        }

        private int GetDeckTechEffectSortId(SoldierType type, SoldierAbilityType ability)
        {
            // The tens come from the enum value of the type itself, so a type with value 3 and
            // attack_speed gives 37. Type values 1 to 5 land in the same 10 to 59 range as the
            // category ids and interleave with them when sorted.
            int id = ((int)type) * 10;

            // Uses the same ability digits as the category overload, so both id kinds order
            // abilities the same way within a group.
            switch (ability)
            {
                case SoldierAbilityType.attack_power:
                    id += 1;
                    break;
                case SoldierAbilityType.defense_power:
                    id += 2;
                    break;
                case SoldierAbilityType.range_defense_power:
                    id += 3;
                    break;
                case SoldierAbilityType.hp:
                    id += 4;
                    break;
                case SoldierAbilityType.move_speed:
                    id += 5;
                    break;
                case SoldierAbilityType.max_attack_range:
                    id += 6;
                    break;
                case SoldierAbilityType.attack_speed:
                    id += 7;
                    break;
                case SoldierAbilityType.attack_anti_weapon_siege_damage_rate:
                    id += 8;
                    break;
                default:
                    id += 9;
                    break;
            }

            return id;
        }

        #region IDeckPassiveEffect Members

        DataModel.DeckPassiveSource IDeckPassiveEffect.Source
        {
            get { return this.Source; }
        }

        SoldierAbilityType IDeckPassiveEffect.AbilityType
        {
            get { return this.AbilityType; }
        }

        SoldierCategory IDeckPassiveEffect.SoldierCategory
        {
            get { return this.SoldierCategory; }
        }

        SoldierType IDeckPassiveEffect.SoldierType
        {
            get { return this.SoldierType; }
        }

        double IDeckPassiveEffect.TotalEffectRate
        {
            get { return this.TotalEffectRate; }
        }

        bool IDeckPassiveEffect.IsEffectTargetSoldierType
        {
            get { return this.IsEffectTargetSoldierType; }
        }
        #endregion



    }
}
