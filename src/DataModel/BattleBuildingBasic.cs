/*
 * Builds a read-only model of one battle building at one level from four master records. The
 * building master gives type, id, footprint and sort order. The level master gives level, battle
 * power, cap, description and the raw combat numbers. The graphic master gives civilization id and
 * graphics, and the optional underlay graphic master gives a bundle name. Scalar values are copied
 * once in the constructor. The combat and cost properties are recomputed on every read by passing
 * level-master values through factor objects inherited from the base class, so they follow
 * whatever those factors hold at read time.
 */
using Sisters;
using DataModel;
using DataModelRemote;

namespace DataModel
{
    public class BattleBuildingBasic : ParameterModelBase<BattleBuildingMaster, BattleBuildingGraphicMaster>
    {
        public readonly BattleBuildingType BuildingType;
        /// <summary>
        /// Kept so the stat properties below can read the raw level values on each access instead
        /// of caching them.
        /// </summary>
        protected readonly BattleBuildingLevelMaster LevelMaster;
        /// <summary>
        /// Can be null; the constructor checks for that before reading its bundle name.
        /// </summary>
        protected readonly BattleBuildingUnderlayGraphicMaster UnderlayGraphicMaster;

        public readonly int BaseBattlePower;
        public readonly int BuildingCountCap;
        public readonly int BattleBuildingMId;
        public readonly int CivilizationID;
        public readonly int GridW;
        public readonly int GridH;
        public readonly int Level;
        public readonly int Sort;
        public readonly string Description;
        public readonly string Graphic;
        public readonly string ThumbnailGraphic;
        public readonly bool CommonBundle;
        public readonly string UnderlayBundleName;

        public BattleBuildingBasic(BattleBuildingMaster master, BattleBuildingLevelMaster lvMaster, BattleBuildingGraphicMaster graphicMaster, BattleBuildingUnderlayGraphicMaster underlayGraphicMaster, ITechnology requiredTechnology) : base(master, graphicMaster, requiredTechnology)
        {
            LevelMaster = lvMaster;
            UnderlayGraphicMaster = underlayGraphicMaster;
            // Building type, id, footprint size and sort come from the building master;
            // level-dependent numbers come from lvMaster.
            BuildingType = master.building_type;
            BaseBattlePower = lvMaster.base_battle_power;
            BuildingCountCap = lvMaster.battle_cap;
            BattleBuildingMId = master.battle_building_m_id;
            // The civilization id is read from the graphic master, not from the building master.
            CivilizationID = graphicMaster.civilization_m_id;
            GridW = master.size_x;
            GridH = master.size_y;
            Level = lvMaster.level;
            Sort = master.sort;
            Description = lvMaster.Description;
            Graphic = graphicMaster.graphic;
            ThumbnailGraphic = graphicMaster.battle_thumbnail_graphic;
            CommonBundle = graphicMaster.common_bundle;
            // With no underlay master, UnderlayBundleName stays null rather than throwing.
            UnderlayBundleName = underlayGraphicMaster == null ? null : underlayGraphicMaster.bundle_name;
        }

        public override string Name
        {
            get { return Master.Name; }
        }

        public double Hp
        {
            // Each stat getter looks up its raw value in LevelMaster and runs it through the
            // matching inherited factor, so repeated reads repeat the calculation.
            get { return HpFactor.CalcParam(LevelMaster.hp); }
        }

        public double AttackPower {
            get { return AttackPowerFactor.CalcParam(LevelMaster.attack_power); }
        }

        public double AttackSpeed {
            // The stored attack speed goes through Permillion.ToRate before the factor is applied,
            // unlike the plain stats above.
            get { return AttackSpeedFactor.CalcParam(Permillion.ToRate(LevelMaster.attack_speed)); }
        }

        public double FieldView {
            get { return FieldViewFactor.CalcParam(LevelMaster.field_view); }
        }

        public double MaxAttackRange {
            get { return MaxAttackRangeFactor.CalcParam(LevelMaster.max_attack_range); }
        }

        public double DefencePower {
            get { return DefencePowerFactor.CalcParam(LevelMaster.defense_power); }
        }

        public double RangeDefencePower {
            get { return RangeDefencePowerFactor.CalcParam(LevelMaster.range_defense_power); }
        }

        public int BattleBuildCost {
            // The factor result is narrowed to float and passed to FloorToInt, so the cost is
            // returned as an int.
            get { return FloorToInt((float)CostFactor.CalcParam(LevelMaster.battle_build_cost)); }
        }

        public double BuildTime {
            // Build time goes through the same Permillion.ToRate conversion as attack speed before
            // ProductTimeFactor is applied.
            get { return ProductTimeFactor.CalcParam(Permillion.ToRate(LevelMaster.build_time)); }
        }
    }
}
