namespace DataModel
{
    /// <summary>
    /// 武将兵種IF
    /// </summary>
    public interface IHeroSoldier
    {
        /// <summary>
        /// 武将の取得
        /// </summary>
        IHero GetHero();

        /// <summary>
        /// 兵士の取得
        /// </summary>
        ISoldier GetSoldier();

        /// <summary>
        /// 兵士の人数
        /// </summary>
        int SoldierCount { get; }

        /// <summary>
        /// 兵士の最大人数
        /// </summary>
        int SoldierMaxCount { get; }

        /// <summary>
        /// 武将効果が有効であるか
        /// </summary>
        bool IsHeroBonusEffect { get; }

        /// <summary>
        /// HP(武将による効果処理込み値)
        /// </summary>
        double Health { get; }

        /// <summary>
        /// HP武将補正値
        /// </summary>
        double HealthHeroFactor { get; }

        /// <summary>
        /// HP研究補正値モデル
        /// </summary>
        ParamFactorModel HealthTechnologyFactor { get; }

        /// <summary>
        /// 攻撃力(武将による効果処理込み値)
        /// </summary>
        double Attack { get; }

        /// <summary>
        /// 攻撃力武将補正値
        /// </summary>
        double AttackHeroFactor { get; }

        /// <summary>
        /// 攻撃力研究補正値モデル
        /// </summary>
        ParamFactorModel AttackTechnologyFactor { get; }

        /// <summary>
        /// 防御力(武将による効果処理込み値)
        /// </summary>
        double Defense { get; }

        /// <summary>
        /// 防御力武将補正値
        /// </summary>
        double DefenseHeroFactor { get; }

        /// <summary>
        /// 防御力研究補正値モデル
        /// </summary>
        ParamFactorModel DefenseTechnologyFactor { get; }

        /// <summary>
        /// 遠距離防御力(武将による効果処理込み値)
        /// </summary>
        double RangeDefense { get; }

        /// <summary>
        /// 遠距離防御力武将補正値
        /// </summary>
        double RangeDefenseHeroFactor { get; }

        /// <summary>
        /// 遠距離防御力研究補正値モデル
        /// </summary>
        ParamFactorModel RangeDefenseTechnologyFactor { get; }

        /// <summary>
        ///  移動速度(武将による効果処理込み値)
        /// </summary>
        double MoveSpeed { get; }

        /// <summary>
        ///  移動速度武将補正値
        /// </summary>
        double MoveSpeedHeroFactor { get; }

        /// <summary>
        /// 移動速度研究補正値モデル
        /// </summary>
        ParamFactorModel MoveSpeedTechnologyFactor { get; }

        /// <summary>
        ///  索敵範囲(武将による効果処理込み値)
        /// </summary>
        double MaxAttackRange { get; }

        /// <summary>
        ///  索敵範囲武将補正値
        /// </summary>
        double MaxAttackRangeHeroFactor { get; }

        /// <summary>
        /// 索敵範囲研究補正値モデル
        /// </summary>
        ParamFactorModel MaxAttackRangeTechnologyFactor { get; }

        /// <summary>
        ///  攻撃速度(武将による効果処理込み値)
        /// </summary>
        double AttackSpeed { get; }

        /// <summary>
        ///  攻撃速度武将補正値
        /// </summary>
        double AttackSpeedHeroFactor { get; }

        /// <summary>
        /// 攻撃速度研究補正値モデル
        /// </summary>
        ParamFactorModel AttackSpeedTechnologyFactor { get; }

        /// <summary>
        /// 消費食料(武将による効果処理込み値)
        /// </summary>
        double Cost { get; }

        /// <summary>
        /// 消費食料武将補正値
        /// </summary>
        double CostHeroFactor { get; }

        /// <summary>
        /// 消費食料研究補正値モデル
        /// </summary>
        ParamFactorModel CostTechnologyFactor { get; }

        /// <summary>
        /// 編成時間
        /// </summary>
        double SortieTime { get; }
    }
}
