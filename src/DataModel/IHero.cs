
namespace DataModel
{
    /// <summary>
    /// A hero owned by the player. Level, level cap and experience are per instance, while names,
    /// sprites, voices and bonus rates come from master data keyed by HeroMId.
    /// </summary>
    public interface IHero
    {
        /// <summary>
        /// Identifies this owned copy, so two copies of the same HeroMId can be told apart.
        /// </summary>
        long person_hero_id { get; }
        /// <summary>
        /// Level master row for the hero's current level.
        /// </summary>
        Sisters.HeroLevelMaster levelMaster { get; }

        /// <summary>
        /// 武将アセットベースの武将ID
        /// </summary>
        int HeroMId { get; }

        /// <summary>
        /// 武将の名前
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 武将の説明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 武将固有の文明ID
        /// </summary>
        int CivilizationMId { get; }

        /// <summary>
        /// 武将のレベル
        /// </summary>
        int Level { get; }

        /// <summary>
        /// 初登場時間
        /// </summary>
        long CreatedAt { get; }

        /// <summary>
        /// 武将レベルの初期キャップ
        /// </summary>
        int FirstLevelCap { get; }

        /// <summary>
        /// 現在の武将レベルのキャップ
        /// 
        /// ユーザレベルのキャップ変動はないという回答に対し、
        /// 今後のマップエリア拡充で何かが必要になることを期待して、前提を追加する。
        /// 
        /// asset_m_heroにあるlv_cap の値を取得して返す
        /// プロパティの値はユーザレベルのキャップ変動は無いので、キャラ作成時に引数をlv_capから取り出し固定する
        /// (アセットベースではlv_capはキャラ個別のキャップを返す動きのよう)
        /// </summary>
        int CurrentLevelCap { get; }

        /// <summary>
        /// 武将レベルの現在のキャップに至るまでの昇華数
        /// </summary>
        int LevelCapUpCount { get; }

        /// <summary>
        /// 武将レベルの最大キャップ
        /// </summary>
        int MaxLevelCap { get; }

        /// <summary>
        /// 武将の戦力値
        /// </summary>
        [System.Obsolete("Omit")]
        int BaseBattlePoint { get; }

        /// <summary>
        /// 武将のHP
        /// </summary>
        [System.Obsolete("Omit")]
        int Health { get; }

        /// <summary>
        /// 武将の攻撃力
        /// </summary>
        [System.Obsolete("Omit")]
        int Attack { get; }

        /// <summary>
        /// 武将の防御力
        /// </summary>
        [System.Obsolete("Omit")]
        int Defense { get; }

        /// <summary>
        /// 武将の遠距離防御力
        /// </summary>
        [System.Obsolete("Omit")]
        int RangeDefense { get; }

        /// <summary>
        /// 兵種補正表記部分のベースとなるスプライト名(sp0010-103x100)
        /// </summary>
        string BonusTargetIcon { get; }

        /// <summary>
        /// 武将の兵種カテゴリ
        /// </summary>
        Sisters.SoldierCategory SoldierCategory { get; }

        /// <summary>
        /// 武将の兵種タイプ
        /// </summary>
        Sisters.SoldierType SoldierType { get; }

        /// <summary>
        /// 伸びやすいパラメータのカテゴリ
        /// </summary>
        Sisters.HeroBonusParameterType BonusParameter1 { get; }

        /// <summary>
        /// ↑の補正率
        /// </summary>
        double? Parameter1Rate { get; }

        /// <summary>
        /// ↑の補正加算率
        /// </summary>
        double? Parameter1AddRate { get; }

        /// <summary>
        /// 伸びやすいパラメータのカテゴリ
        /// </summary>
        Sisters.HeroBonusParameterType BonusParameter2 { get; }

        /// <summary>
        /// ↑の補正率
        /// </summary>
        double? Parameter2Rate { get; }

        /// <summary>
        /// ↑の補正加算率
        /// </summary>
        double? Parameter2AddRate { get; }

        /// <summary>
        /// 伸びやすいパラメータのカテゴリ
        /// </summary>
        Sisters.HeroBonusParameterType BonusParameter3 { get; }

        /// <summary>
        /// ↑の補正率
        /// </summary>
        double? Parameter3Rate { get; }

        /// <summary>
        /// ↑の補正加算率
        /// </summary>
        double? Parameter3AddRate { get; }

        /// <summary>
        /// 伸びやすのパラメータの合計 0.30 = +30%
        /// </summary>
        double TotalBonusParameterRate { get; }

        /// <summary>
        /// 編成時間
        /// </summary>
        int SortieTime { get; }

        /// <summary>
        /// スプライト名
        /// </summary>
        string SpriteName { get; }

        /// <summary>
        /// レア度
        /// </summary>
        int Rarity { get; }

        /// <summary>
        /// 次のレベルまでの残り経験値
        /// </summary>
        int Exp { get; }

        /// <summary>
        /// 現時点までの累積経験値
        /// </summary>
        int TotalExp { get; }

        /// <summary>
        /// 次のレベルあげるのに必要な経験値
        /// </summary>
        int NextLevelExp { get; }

        /// <summary>
        /// 装備しているスキルID
        /// </summary>
        int? MainSkillId { get; }

        /// <summary>
        /// アニメーションタイプ
        /// </summary>
        string AnimationType { get; }

        /// <summary>
        /// スキル情報
        /// </summary>
        Skill Skill { get; }

        /// <summary>
        /// 1部隊に最大編成できる兵の数
        /// </summary>
        int NumberOfSoldier { get; }

        /// <summary>
        /// Members marked obsolete stay in the contract so existing implementers still compile; new
        /// screens should not read them.
        /// </summary>
        [System.Obsolete("FIXME: omit")]
        /// <summary>
        /// 強化最大ポイント(進化数)
        /// </summary>
        int MaxEnchantCount { get; }

        /// <summary>
        /// Kept alongside MaxEnchantCount; the two are read as a pair, the count against its
        /// maximum.
        /// </summary>
        [System.Obsolete("FIXME: omit")]
        /// <summary>
        /// 強化ポイント(進化数)
        /// </summary>
        int EnchantCount { get; }

        /// <summary>
        /// ステータス補正値
        /// </summary>
        double StatusUpRate { get; }

        /// <summary>
        /// デッキに登録しているかどうか
        /// </summary>
        bool IsInDeck { get; }

        /// <summary>
        /// 編成デッキに登録しているかどうか(遠征デッキを除く)
        /// </summary>
        bool IsInActiveDeck { get; }

        /// <summary>
        /// 新規入手武将かどうか
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// 値段
        /// </summary>
        int Price { get; }

        /// <summary>
        /// 施設に与えるHPの効果値
        /// </summary>
        double EffectHpValue { get; }

        /// <summary>
        /// 施設に与える攻撃力の効果値
        /// </summary>
        double EffectAttackPowerValue { get; }

        /// <summary>
        /// 施設に与える防御力の効果値
        /// </summary>
        double EffectDefensePowerValue { get; }

        /// <summary>
        /// 施設に与える遠距離防御力の効果値
        /// </summary>
        double EffectRangeDefensePowerValue { get; }

        /// <summary>
        /// 施設に与える移動速度の効果値
        /// </summary>
        double EffectMoveSpeedValue { get; }

        /// <summary>
        /// 施設に与える攻撃速度の効果値
        /// </summary>
        double EffectAttackSpeedValue { get; }

        /// <summary>
        /// 効果対象が全兵種であるかどうか
        /// </summary>
        bool IsEffectAllSoldierCategoty { get; }

        /// <summary>
        /// 馬種類
        /// </summary>
        Sisters.HorseModelType HorseModelType { get; }

        /// <summary>
        /// 馬テクスチャ種類
        /// </summary>
        Sisters.HorseTextureType HorseTextureType { get; }

        /// <summary>
        /// Voice asset names played on death, on each AI mode selection, on skill use and on tap.
        /// </summary>
        string DeadVoice { get; }
        string AISelectAttackVoice { get; }
        string AISelectDefenceVoice { get; }
        string AISelectOffVoice { get; }
        string AISelectSearchVoice { get; }
        string SkillVoice { get; }
        string TapVoice { get; }

        /// <summary>
        /// Mobフラグ
        /// </summary>
        bool IsMob { get; }
    }
}
