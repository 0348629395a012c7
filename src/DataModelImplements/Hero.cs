/*
 * Wraps one owned hero's saved state (ids, level, exp, cap-up count, creation time) and derives
 * everything else on demand from master data. Every constructor fills the core fields, then calls
 * UpdateReferenceToMaster to fetch the hero and per-level master records, then SetVoiceEventName
 * to build the voice event names. Most other properties read those two cached records, or query
 * the unit, deck, person-data and constant sources reached through G on each access. Bonus slot
 * rates stored as integers become multipliers, which feed the per-stat effect values and the sale
 * price.
 */
using System;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// Implements DataModel.IHero; apart from the private setters used by the constructors, an
    /// instance changes only when UpdateReferenceToMaster is called again.
    /// </summary>
    public class Hero : DataModel.IHero
    {
        /// <summary>
        /// Builds a hero from raw saved values; EnchantCount is not set here, so it keeps its
        /// default of 0.
        /// </summary>
        public Hero(long id, int hero_m_id, int level, int exp, int levelCapUpCount, long CreatedAt=0, int? personCurrentCivId = null, int? personCurrentCivAge = null)
        {
            person_hero_id = id;
            HeroMId = hero_m_id;
            Level = level;
            LevelCapUpCount = levelCapUpCount;
            TotalExp = exp;
            this.CreatedAt = CreatedAt;
            // The civilization override is all-or-nothing: if either id or age is missing, both
            // are cleared, so the properties below fall back to the player's current civilization
            // for both values.
            if (!personCurrentCivId.HasValue || !personCurrentCivAge.HasValue)
            {
                this.personCurrentCivId = null;
                this.personCurrentCivAge = null;
            }
            else
            {
                this.personCurrentCivId = personCurrentCivId.Value;
                this.personCurrentCivAge = personCurrentCivAge.Value;
            }
            // HeroMId and Level must be assigned before this call because the master lookups key
            // on them, and SetVoiceEventName must come after it because it reads heroMaster.
            UpdateReferenceToMaster();
            SetVoiceEventName();
        }

        /// <summary>
        /// Builds a fresh level-1 hero with no exp or cap-ups; person_hero_id is never assigned, so
        /// it stays 0, and the two civilization values are stored as given, even when only one is
        /// set.
        /// </summary>
        public Hero(int hero_m_id, long CreatedAt=0, int? personCurrentCivId = null, int? personCurrentCivAge = null)
        {
            HeroMId = hero_m_id;
            Level = 1;
            LevelCapUpCount = 0;
            TotalExp = 0;
            EnchantCount = 0;
            this.CreatedAt = CreatedAt;
            this.personCurrentCivId = personCurrentCivId;
            this.personCurrentCivAge = personCurrentCivAge;
            UpdateReferenceToMaster();
            SetVoiceEventName();
        }

        public Hero(PersonHero sister, int? personCurrentCivId = null, int? personCurrentCivAge = null)
        {
            person_hero_id = sister.id;
            // HeroMId and Level are taken from the level master record found for the saved id and
            // level, not copied straight from the saved row.
            var levelMaster = G.unitMRepos.GetHeroLevelMaster(sister.hero_m_id, sister.level);
            HeroMId = levelMaster.hero_m_id;
            Level = levelMaster.level;
            LevelCapUpCount = sister.level_cap_up_count;
            TotalExp = sister.exp;
            CreatedAt = sister.created_at;
            if (!personCurrentCivId.HasValue || !personCurrentCivAge.HasValue)
            {
                this.personCurrentCivId = null;
                this.personCurrentCivAge = null;
            }
            else
            {
                this.personCurrentCivId = personCurrentCivId.Value;
                this.personCurrentCivAge = personCurrentCivAge.Value;
            }
            UpdateReferenceToMaster();
            SetVoiceEventName();
        }

        /// <summary>
        /// Cached master records, refreshed only by UpdateReferenceToMaster, so they go stale if
        /// HeroMId or Level change without a call to it.
        /// </summary>
        public Sisters.HeroMaster heroMaster { get; private set; }
        public Sisters.HeroLevelMaster levelMaster { get; private set; }

        public long person_hero_id { get; private set; }  // マイデータの person_hero_id
        public int HeroMId { get; private set; } // マスタの person_hero_m_id
        public int Level { get; private set; }
        public long CreatedAt { get; private set; }
        public int LevelCapUpCount { get; private set; } // レベル上限の開放数
        /// <summary>
        /// Below the current cap, this is progress within the level, TotalExp minus that level's
        /// starting exp (e.g. 1250 - 1000 = 250). At the cap, it is instead
        /// levelMaster.NextLevelExp minus TotalExp.
        /// </summary>
        public int Exp
        {
            get
            {
                if (Level == CurrentLevelCap)
                    return levelMaster.NextLevelExp - TotalExp;
                return TotalExp - levelMaster.level_exp;
            }
        }
        public int TotalExp { get; private set; }   // その英雄の総数として持っている経験値
        public int NextLevelExp { get { return levelMaster.NextLevelExp - levelMaster.level_exp; } } // 次のレベルになるための経験値
        [Obsolete("FIXME: omit")] public int MaxEnchantCount { get { return 1; } } // 強化の回数の上限
        [Obsolete("FIXME: omit")] public int EnchantCount { get; private set; } // 強化した回数
        public double StatusUpRate { get { return 1.0; } }    // ステータス補正
        
        /// <summary>
        /// Null means no override; the public getters then read the player's live civilization on
        /// every access.
        /// </summary>
        private int? personCurrentCivId;
        private int? personCurrentCivAge;
        
        public int PersonCurrentCivId
        {
            get
            {
                return this.personCurrentCivId == null ? G.playerCivilization.CurrentCivilization.CivilizationID :
                    this.personCurrentCivId.Value;
            }
        }
        public int PersonCurrentCivAge
        {
            get
            {
                return this.personCurrentCivAge == null ? G.playerCivilization.CurrentCivilization.Age : this.personCurrentCivAge.Value;
            }
        }
        public bool IsMob { get { return this.HeroMId >= 100000; }} // MobIdが最小100000 

        // マスタの情報を更新する
        public void UpdateReferenceToMaster()
        {
            heroMaster = G.unitMRepos.GetHeroMaster(HeroMId);
            levelMaster = G.unitMRepos.GetHeroLevelMaster(HeroMId, Level);
        }

        /// <summary>
        /// voice eventを設定する
        /// </summary>
        private void SetVoiceEventName()
        {
            // With no hero master, every voice property stays null.
            if (heroMaster == null)
                return;

            String voiceSe = heroMaster.voice_se;
            if (voiceSe != null)
            {
                // voice_se must be a numeric string, or int.Parse throws FormatException; it is
                // zero-padded to four digits, so "7" becomes "0007" and the death event becomes
                // "Play_VO_HERO_DEATH_0007".
                voiceSe = String.Format("{0:D4}", int.Parse(voiceSe));
                DeadVoice = "Play_VO_HERO_DEATH_" + voiceSe;
                AISelectAttackVoice = "Play_VO_HERO_ATK_" + voiceSe;
                AISelectDefenceVoice = "Play_VO_HERO_DEF_" + voiceSe;
                AISelectOffVoice = "Play_VO_HERO_OFF_" + voiceSe;
                AISelectSearchVoice = "Play_VO_HERO_SEARCH_" + voiceSe;
                SkillVoice = "Play_VO_HERO_SKILL_" + voiceSe;
                TapVoice = "Play_VO_HERO_TOUCH_" + voiceSe;
            }
        }

        public string Name { get { return heroMaster.Name; } } // 名前
        public string Description { get { return heroMaster.Description; } }   // 説明
        public int CivilizationMId { get { return heroMaster.civilization_m_id; } } // 文明ID
        /// <summary>
        /// The cap table is indexed by rarity and cap-up count, so index 0 is the cap before any
        /// cap-ups; each read queries the repository again.
        /// </summary>
        public int FirstLevelCap { get { return G.unitMRepos.GetHeroLevelCapMaster(Rarity, 0).level_cap; } }    // 最初のレベル上限
        public int CurrentLevelCap { get { return G.unitMRepos.GetHeroLevelCapMaster(Rarity, LevelCapUpCount).level_cap; } }  // 現在のレベル上限
        public int MaxLevel { get { return G.unitMRepos.GetHeroMaxLevelCap(Rarity); } }   // 最大のレベル上限
        public int MaxLevelCap { get { return G.unitMRepos.GetHeroMaxLevelCapCount(Rarity); } }

        [Obsolete("Omit")] public int BaseBattlePoint { get { return 0; } }
        [Obsolete("Omit")] public int Health { get { return 0; } }
        [Obsolete("Omit")] public int HealthFactor { get { return 0; } }
        [Obsolete("Omit")] public int Attack { get { return 0; } }
        [Obsolete("Omit")] public int AttackFactor { get { return 0; } }
        [Obsolete("Omit")] public int Defense { get { return 0; } }
        [Obsolete("Omit")] public int DefenseFactor { get { return 0; } }
        [Obsolete("Omit")] public int RangeDefense { get { return 0; } }
        [Obsolete("Omit")] public int RangeDefenseFactor { get { return 0; } }
        public string BonusTargetIcon { get { return SoldierCategory.ToSpriteIconName(true); } }    // アイコンの名前
        public SoldierCategory SoldierCategory { get { return levelMaster.soldier_category; } }
        public SoldierType SoldierType { get { return levelMaster.soldier_type; } }
        public HeroBonusParameterType BonusParameter1 { get { return levelMaster.bonus_parameter1; } }
        /// <summary>
        /// The master stores the rate as an integer scaled by 0.000001, so 1200000 becomes 1.2; a
        /// missing rate stays null.
        /// </summary>
        public double? Parameter1Rate { get { var rate = levelMaster.parameter1_rate; return rate.HasValue ? rate.Value * 0.000001 : (double?)null; } }
        /// <summary>
        /// Nullable arithmetic keeps null as null; a rate of 1.2 gives an added rate of about 0.2.
        /// </summary>
        public double? Parameter1AddRate { get { return Parameter1Rate - 1.0; } }
        public HeroBonusParameterType BonusParameter2 { get { return levelMaster.bonus_parameter2; } }
        public double? Parameter2Rate { get { var rate = levelMaster.parameter2_rate; return rate.HasValue ? rate.Value * 0.000001 : (double?)null; } }
        public double? Parameter2AddRate { get { return Parameter2Rate - 1.0; } }
        public HeroBonusParameterType BonusParameter3 { get { return levelMaster.bonus_parameter3; } }
        public double? Parameter3Rate { get { var rate = levelMaster.parameter3_rate; return rate.HasValue ? rate.Value * 0.000001 : (double?)null; } }
        public double? Parameter3AddRate { get { return Parameter3Rate - 1.0; } }
        public bool IsEffectAllSoldierCategoty { get { return SoldierCategory == SoldierCategory.all; } }
        public HorseModelType HorseModelType { get { return heroMaster.horse_model_type; } }
        public HorseTextureType HorseTextureType { get { return heroMaster.horse_texture_type; } }

        /// <summary>
        /// Sums the three slot multipliers, counting an empty slot as 0, so 1.2 and 1.1 with no
        /// third slot give 2.3.
        /// </summary>
        public double TotalBonusParameterRate
        {
            get
            {
                var rate1 = Parameter1Rate.HasValue ? Parameter1Rate.Value : 0.0;
                var rate2 = Parameter2Rate.HasValue ? Parameter2Rate.Value : 0.0;
                var rate3 = Parameter3Rate.HasValue ? Parameter3Rate.Value : 0.0;
                return rate1 + rate2 + rate3;
            }
        }

        /// <summary>
        /// Returns the rate of the first of the three slots whose parameter type matches, and 1.0
        /// (no change) when none does. A matching slot is expected to have a rate, since .Value on
        /// a null rate throws InvalidOperationException. The five effect properties that follow use
        /// the same search for their own parameter type.
        /// </summary>
        public double EffectHpValue
        {
            get
            {
                if (BonusParameter1 == HeroBonusParameterType.hp)
                    return Parameter1Rate.Value;
                if (BonusParameter2 == HeroBonusParameterType.hp)
                    return Parameter2Rate.Value;
                if (BonusParameter3 == HeroBonusParameterType.hp)
                    return Parameter3Rate.Value;
                return 1.0;
            }
        }

        public double EffectAttackPowerValue
        {
            get
            {
                if (BonusParameter1 == HeroBonusParameterType.attack_power)
                    return Parameter1Rate.Value;
                if (BonusParameter2 == HeroBonusParameterType.attack_power)
                    return Parameter2Rate.Value;
                if (BonusParameter3 == HeroBonusParameterType.attack_power)
                    return Parameter3Rate.Value;
                return 1.0;
            }
        }

        public double EffectDefensePowerValue
        {
            get
            {
                if (BonusParameter1 == HeroBonusParameterType.defense_power)
                    return Parameter1Rate.Value;
                if (BonusParameter2 == HeroBonusParameterType.defense_power)
                    return Parameter2Rate.Value;
                if (BonusParameter3 == HeroBonusParameterType.defense_power)
                    return Parameter3Rate.Value;
                return 1.0;
            }
        }

        public double EffectRangeDefensePowerValue
        {
            get
            {
                if (BonusParameter1 == HeroBonusParameterType.range_defense_power)
                    return Parameter1Rate.Value;
                if (BonusParameter2 == HeroBonusParameterType.range_defense_power)
                    return Parameter2Rate.Value;
                if (BonusParameter3 == HeroBonusParameterType.range_defense_power)
                    return Parameter3Rate.Value;
                return 1.0;
            }
        }

        public double EffectMoveSpeedValue
        {
            get
            {
                if (BonusParameter1 == HeroBonusParameterType.move_speed)
                    return Parameter1Rate.Value;
                if (BonusParameter2 == HeroBonusParameterType.move_speed)
                    return Parameter2Rate.Value;
                if (BonusParameter3 == HeroBonusParameterType.move_speed)
                    return Parameter3Rate.Value;
                return 1.0;
            }
        }

        public double EffectAttackSpeedValue
        {
            get
            {
                if (BonusParameter1 == HeroBonusParameterType.attack_speed)
                    return Parameter1Rate.Value;
                if (BonusParameter2 == HeroBonusParameterType.attack_speed)
                    return Parameter2Rate.Value;
                if (BonusParameter3 == HeroBonusParameterType.attack_speed)
                    return Parameter3Rate.Value;
                return 1.0;
            }
        }

        public int SortieTime { get { return levelMaster.SortieTime; } }    // 出陣時間（秒）
        public string SpriteName { get { return heroMaster.graphic; } } // アタッチするスプライトの名前
        public int Rarity { get { return heroMaster.Rarity; } }  // レアリティ
        public int? MainSkillId { get { return heroMaster.SkillID; } }   // メインスキル
        public string AnimationType { get { return heroMaster.hero_animation; } }  // アニメーションの名称
        /// <summary>
        /// Creates a new Skill object on each read, passing the hero's effective civilization id
        /// and age, and returns null when the master has no skill id.
        /// </summary>
        public DataModel.Skill Skill { get { return MainSkillId.HasValue ? new DataModel.Skill(MainSkillId.Value, this.PersonCurrentCivId, this.PersonCurrentCivAge, 1) : null; } }  // メインスキル
        public int NumberOfSoldier { get { return levelMaster.MaxNumberOfSoldier; } } //武将が率いる兵隊の数
        /// <summary>
        /// Scans every deck's hero slots and matches on person_hero_id, so two Hero objects for the
        /// same saved hero count as the same.
        /// </summary>
        public bool IsInDeck
        {
            get
            {
                var decks = G.deckService.GetDecks();
                foreach (DataModel.IDeck d in decks)
                {
                    var heroes = d.GetHeroes();
                    foreach (DataModel.IHero h in heroes)
                    {
                        // Empty deck slots come back as null entries and are skipped.
                        if (h == null)
                            continue;
                        if (this.person_hero_id == h.person_hero_id)
                            return true;
                    }
                }
                return false;
            }
        }
       /// <summary>
       /// Same match by person_hero_id as IsInDeck, but only over the active deck.
       /// </summary>
       public bool IsInActiveDeck
       {
            get
            {
                
                var decks = G.deckService.ActiveDeck.GetHeroes();
                foreach (DataModel.IHero h in decks)
                {
                    if (h == null)
                        continue;
                    if (this.person_hero_id == h.person_hero_id)
                        return true;
                }
                return false;
            }
       }
       /// <summary>
       /// A null new-hero list means the hero is not new.
       /// </summary>
       public bool IsNew { get { var heroes = G.personDataService.NewHeroes; return heroes != null && heroes.Contains(this.person_hero_id); } }
       /// <summary>
       /// Each constant is scaled by 0.000001 before use.
       /// </summary>
       public int Price
       {
        	get 
        	{
                var rarity = Rarity;
                var b_power = G.constant.HERO_SELL_CALC_B * 0.000001;
                var a_power = G.constant.HERO_SELL_CALC_C * 0.000001;
                var level = Level;
                var max_level = MaxLevel;
                var immigrant_sell_d1_power = G.constant.HERO_SELL_CALC_F * 0.000001;
                var level_cap_up_count = LevelCapUpCount;
                var immigrant_sell_d2_power = G.constant.HERO_SELL_CALC_H * 0.000001;
                // With base = rarity^B × C, price = round(base × ((level−1)/(maxLevel−1))² × F +
                // base × (1 + capUps × H)). For example, rarity 3, B = 1.0, C = 100 gives base
                // 300; at level 1 with no cap-ups the first term is 0, so the price is 300.
                // Math.Round defaults to rounding halves to even.
                return (int)Math.Round(Math.Pow(rarity, b_power) * a_power * Math.Pow((level - 1.0) / (max_level - 1.0), 2.0) * immigrant_sell_d1_power + Math.Pow(rarity, b_power) * a_power * (1.0 + level_cap_up_count * immigrant_sell_d2_power));
       	    }
       }
       /// <summary>
       /// These event names are set only by SetVoiceEventName, during construction.
       /// </summary>
       public string DeadVoice { get; private set; }
       public string AISelectAttackVoice { get; private set; }
       public string AISelectDefenceVoice { get; private set; }
       public string AISelectOffVoice { get; private set; }
       public string AISelectSearchVoice { get; private set; }
       public string SkillVoice { get; private set; }
       public string TapVoice { get; private set; }
    }
}
