/*
 * Wraps one siege weapon master row, plus its optional graphic row, as the stats a battle or city
 * screen reads. The constructor copies the fixed master fields and the graphic names once. Each
 * stat property, by contrast, reads the master value on every call and passes it through its
 * factor from ParameterModelBase, so a change to a factor shows at once in the stats. Time values
 * are stored in permillion seconds and are converted before their factor applies, so the factor
 * scales seconds.
 */
using Sisters;
using DataModelImplements;

namespace DataModel
{
    /// <summary>
    /// 攻城兵器データ。master values with the current factors applied; the factors stay neutral
    /// here and are set by WeaponSiegeDeployable.
    /// </summary>
    public class WeaponSiegeBasic : ParameterModelBase<BattleWeaponSiegeMaster, BattleWeaponSiegeGraphicMaster>
    {
        public readonly int BattleWeaponSiegeMId;
        public readonly WeaponSiegeType WeaponSiegeType;
        public readonly WeaponSiegeCategory WeaponSiegeCategory;
        public readonly int BaseBattlePower;
        /// <summary>
        /// Read from the master's battle_cap column.
        /// </summary>
        public readonly int SiegeCountCap;
        public readonly int Level;
        public readonly int Sort;
        public readonly string Description;
        public readonly string Graphic;
        public readonly string Graphic2D;
        public readonly string ThumbnailGraphic;
        public readonly string TextureName;

        /// <summary>
        /// The required technology goes unchanged to ParameterModelBase, which also keeps the
        /// master and the graphic master for the properties below.
        /// </summary>
        public WeaponSiegeBasic(BattleWeaponSiegeMaster master, BattleWeaponSiegeGraphicMaster graphicMaster, ITechnology requiredTechnology) : base(master, graphicMaster, requiredTechnology)
        {
            BattleWeaponSiegeMId = master.battle_weapon_siege_m_id;
            WeaponSiegeType = master.weapon_siege_type;
            WeaponSiegeCategory = master.weapon_siege_category;
            BaseBattlePower = master.base_battle_power;
            SiegeCountCap = master.battle_cap;
            Level = master.level;
            Sort = master.sort;
            Description = master.Description;
            // The graphic master is per civilization and may be missing; the names are null then.
            Graphic = graphicMaster == null ? null : graphicMaster.graphic;
            Graphic2D = graphicMaster == null ? null : graphicMaster.graphic_2d;
            ThumbnailGraphic = graphicMaster == null ? null : graphicMaster.battle_thumbnail_graphic;
            TextureName = graphicMaster == null ? null : graphicMaster.texture;
        }

        public override string Name
        {
            get { return Master.Name; }
        }

        /// <summary>
        /// モーション情報。looked up for the weapon and the civilization of its graphic.
        /// </summary>
        public IMotionData MotionData
        {
            // Null when there is no graphic master, because the motion data is keyed by the
            // graphic's civilization_m_id as well as the weapon id.
            get { return GraphicMaster == null ? null : G.motionEventMRepos.GetWeaponMotionEventData(BattleWeaponSiegeMId, GraphicMaster.civilization_m_id); }
        }

        public double Hp
        {
            // Returns a double; callers round it if they need a whole value.
            get { return HpFactor.CalcParam(Master.hp); }
        }

        public double AttackPower
        {
            get { return AttackPowerFactor.CalcParam(Master.attack_power); }
        }

        public double AttackSpeed
        {
            // Attack speed and production time are stored in per-million seconds.
            get { return AttackSpeedFactor.CalcParam(Permillion.ToRate(Master.attack_speed)); }
        }

        public double DefencePower
        {
            get { return DefencePowerFactor.CalcParam(Master.defense_power); }
        }

        public double RangeDefencePower
        {
            get { return RangeDefencePowerFactor.CalcParam(Master.range_defense_power); }
        }

        public double MoveSpeed
        {
            get { return MoveSpeedFactor.CalcParam(Master.move_speed); }
        }

        public double MaxAttackRange
        {
            get { return MaxAttackRangeFactor.CalcParam(Master.max_attack_range); }
        }

        public double FieldView
        {
            get { return FieldViewFactor.CalcParam(Master.field_view); }
        }

        public double PeriodProduceSec
        {
            // Uses ProductTimeFactor, the factor named for production time, on the converted
            // seconds.
            get { return ProductTimeFactor.CalcParam(Permillion.ToRate(Master.period_produce_sec)); }
        }

        /// <summary>
        /// 生産コスト。rounded down after the factor, like the building cost.
        /// </summary>
        public virtual int Cost
        {
            // The factor's result is cast to float and then floored, so a result of 142.5 gives a
            // cost of 142. Being virtual, Cost may be replaced by a subclass.
            get { return FloorToInt((float)CostFactor.CalcParam(Master.cost)); }
        }
    }
}
