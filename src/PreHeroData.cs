using System;
using DataModel;
using DataModelImplements;
using Sisters;

public class PreHeroData : IHero
{
    private int hero_m_id;

    public PreHeroData(int hero_m_id)
    {
        this.hero_m_id = hero_m_id;
    }

    public int HeroMId { get { return this.hero_m_id; } }

    /// <summary>
    /// Looked up on every access; every member based on it does a repository read.
    /// </summary>
    public HeroMaster HeroMaster { get { return DataModelImplements.G.unitMRepos.GetHeroMaster(this.hero_m_id); } }

    /// <summary>
    /// Level 1 row, matching the fixed Level of 1.
    /// </summary>
    public HeroLevelMaster levelMaster { get { return DataModelImplements.G.unitMRepos.GetHeroLevelMaster(hero_m_id, 1); } }

    /// <summary>
    /// The name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get { return this.HeroMaster.Name; } }

    /// <summary>
    /// Gets the max enchant count.
    /// </summary>
    /// <value>The max enchant count.</value>
    [Obsolete("Omit")]
    public int MaxEnchantCount { get { return 10; } }

    /// <summary>
    /// Gets the enchant count.
    /// </summary>
    /// <value>The enchant count.</value>
    [Obsolete("Omit")]
    public int EnchantCount { get { return 0; } }

    /// <summary>
    /// The rarity.
    /// </summary>
    /// <value>The rarity.</value>
    public int Rarity { get { return this.HeroMaster.Rarity; } }

    /// <summary>
    /// The level.
    /// </summary>
    /// <value>The level.</value>
    public int Level { get { return 1; } }

    /// <summary>
    /// Gets the created at.
    /// </summary>
    /// <value>The created at.</value>
    public long CreatedAt { get { return 0; ; } }

    /// <summary>
    /// Gets the cap of the current level.
    /// </summary>
    /// <value>The cap of the current level.</value>
    public int CurrentLevelCap
    {
        get
        {
            // Uses the level cap for this rarity with LevelCapUpCount fixed at 0.
            return DataModelImplements.G.unitMRepos.GetHeroLevelCapMaster(this.Rarity, this.LevelCapUpCount).level_cap;
        }
    }

    /// <summary>
    /// Gets the max cap of the level.
    /// </summary>
    /// <value>The max cap of the level.</value>
    public int MaxLevelCap
    {
        get
        {
            return DataModelImplements.G.unitMRepos.GetHeroMaxLevelCapCount(this.Rarity);
        }
    }

    /// <summary>
    /// The exp.
    /// </summary>
    /// <value>The exp.</value>
    public int Exp { get { return 0; } }

    /// <summary>
    /// The total exp.
    /// </summary>
    /// <value>The total exp.</value>
    public int TotalExp { get { return 0; } }

    /// <summary>
    /// Gets the next level exp.
    /// </summary>
    /// <value>The next level exp.</value>
    public int NextLevelExp { get { return this.levelMaster.level_exp; } }

    /// <summary>
    /// Gets the health.
    /// </summary>
    /// <value>The health.</value>
    [Obsolete("Omit")]
    public int Health { get { return 0; } }

    /// <summary>
    /// Gets the attack.
    /// </summary>
    /// <value>The attack.</value>
    [Obsolete("Omit")]
    public int Attack { get { return 0; } }

    /// <summary>
    /// Gets the defense.
    /// </summary>
    /// <value>The defense.</value>
    [Obsolete("Omit")]
    public int Defense { get { return 0; } }

    /// <summary>
    /// Gets the range defense.
    /// </summary>
    /// <value>The range defense.</value>
    [Obsolete("Omit")]
    public int RangeDefense { get { return 0; } }

    /// <summary>
    /// Gets the bonus target icon.
    /// </summary>
    /// <value>The bonus target icon.</value>
    public string BonusTargetIcon { get { return string.Empty; } }

    /// <summary>
    /// Gets the parameter1_rate.
    /// </summary>
    /// <value>The parameter1_rate.</value>
    public double? Parameter1Rate { get { return -10; } }

    /// <summary>
    /// Gets the parameter2_rate.
    /// </summary>
    /// <value>The parameter2_rate.</value>
    public double? Parameter2Rate { get { return 20; } }

    /// <summary>
    /// Gets the parameter3_rate.
    /// </summary>
    /// <value>The parameter3_rate.</value>
    public double? Parameter3Rate { get { return 0; } }

    /// <summary>
    /// Gets the arameter1_add_rate.
    /// </summary>
    /// <value>The arameter1_add_rate.</value>
    public double? Parameter1AddRate { get { return -10; } }

    /// <summary>
    /// Gets the arameter2_add_rate.
    /// </summary>
    /// <value>The arameter2_add_rate.</value>
    public double? Parameter2AddRate { get { return 20; } }

    /// <summary>
    /// Gets the arameter3_add_rate.
    /// </summary>
    /// <value>The arameter3_add_rate.</value>
    public double? Parameter3AddRate { get { return 0; } }

    /// <summary>
    /// Gets the hp effect percent.
    /// </summary>
    /// <value>The hp effect percent.</value>
    public double EffectHpValue { get { return 1; } }

    /// <summary>
    /// Gets the attack power effect percent.
    /// </summary>
    /// <value>The attack power effect percent.</value>
    public double EffectAttackPowerValue { get { return 1; } }

    /// <summary>
    /// Gets the defense power effect percent.
    /// </summary>
    /// <value>The defense power effect percent.</value>
    public double EffectDefensePowerValue { get { return 1; } }

    /// <summary>
    /// Gets the range defense power effect percent.
    /// </summary>
    /// <value>The range defense power effect percent.</value>
    public double EffectRangeDefensePowerValue { get { return 1; } }

    /// <summary>
    /// Gets the move speed effect percent.
    /// </summary>
    /// <value>The move speed effect percent.</value>
    public double EffectMoveSpeedValue { get { return 1; } }

    /// <summary>
    /// Gets the attack speed effect percent.
    /// </summary>
    /// <value>The attack speed effect percent.</value>
    public double EffectAttackSpeedValue { get { return 1; } }

    /// <summary>
    /// Gets the total bonus parameter percent.
    /// </summary>
    /// <value>The total bonus parameter percent.</value>
    public double TotalBonusParameterRate { get { return 1; } }

    /// <summary>
    /// Gets the type of the cavalry.
    /// </summary>
    /// <value>The type of the cavalry.</value>
    public SoldierCategory SoldierCategory { get { return DataModelImplements.G.unitMRepos.GetHeroLevelMaster(hero_m_id, 1).soldier_category; } }

    /// <summary>
    /// Gets the soldier type.
    /// </summary>
    /// <value>The soldier type.</value>
    public SoldierType SoldierType { get { return DataModelImplements.G.unitMRepos.GetHeroLevelMaster(hero_m_id, 1).soldier_type; } }

    /// <summary>
    /// Gets the type of the bonus parameter1.
    /// </summary>
    /// <value>The type of the bonus parameter1.</value>
    public HeroBonusParameterType BonusParameter1 { get { return DataModelImplements.G.unitMRepos.GetHeroLevelMaster(hero_m_id, 1).bonus_parameter1; } }

    /// <summary>
    /// Gets the type of the bonus parameter2.
    /// </summary>
    /// <value>The type of the bonus parameter2.</value>
    public HeroBonusParameterType BonusParameter2 { get { return DataModelImplements.G.unitMRepos.GetHeroLevelMaster(hero_m_id, 1).bonus_parameter2; } }

    /// <summary>
    /// Gets the type of the bonus parameter3.
    /// </summary>
    /// <value>The type of the bonus parameter3.</value>
    public HeroBonusParameterType BonusParameter3 { get { return DataModelImplements.G.unitMRepos.GetHeroLevelMaster(hero_m_id, 1).bonus_parameter3; } }

    /// <summary>
    /// Gets the animation_type.
    /// </summary>
    /// <value>The animation_type.</value>
    public string AnimationType { get { return this.HeroMaster.hero_animation; } }

    /// <summary>
    /// Gets the number of soldier.
    /// </summary>
    /// <value>The number of soldier.</value>
    public int NumberOfSoldier { get { return DataModelImplements.G.unitMRepos.GetHeroLevelMaster(hero_m_id, 1).MaxNumberOfSoldier; } }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description { get { return this.HeroMaster.Description; } }

    /// <summary>
    /// Gets the civilization_mid.
    /// </summary>
    /// <value>The civilization_mid.</value>
    public int CivilizationMId { get { return this.HeroMaster.civilization_m_id; } }

    /// <summary>
    /// Gets the main skill identifier.
    /// </summary>
    /// <value>The main skill identifier.</value>
    public int? MainSkillId { get { return this.HeroMaster.SkillID; } }

    /// <summary>
    /// Gets the main skill level.
    /// </summary>
    /// <value>The main skill level.</value>
    public int MainSkillLevel { get { return 1; } }

    /// <summary>
    /// Gets the main skill.
    /// </summary>
    /// <value>The main skill.</value>
    public Skill Skill { get { return this.MainSkillId == null ? null : new DataModel.Skill(this.MainSkillId.Value, this.CivilizationMId, this.MainSkillLevel, 1); } }

    /// <summary>
    /// Gets the name of the sprite.
    /// </summary>
    /// <value>The name of the sprite.</value>
    public string SpriteName { get { return this.HeroMaster.SpriteName; } }

    /// <summary>
    /// Gets the level cap up max count.
    /// </summary>
    /// <value>The level cap up max count.</value>
    public int LevelCapUpCount { get { return 0; } }

    /// <summary>
    /// Gets the time of the sortie.
    /// </summary>
    /// <value>The time of the sortie.</value>
    public int SortieTime { get { return DataModelImplements.G.unitMRepos.GetHeroLevelMaster(hero_m_id, 1).SortieTime; } }

    /// <summary>
    /// Gets the person_hero_id.
    /// </summary>
    /// <value>The person_hero_id.</value>
    public long person_hero_id
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets the first level cap.
    /// </summary>
    /// <value>The first level cap.</value>
    public int FirstLevelCap
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets the ultimate level.
    /// </summary>
    /// <value>The ultimate level.</value>
    public int UltimateLevel
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets the base battle point.
    /// </summary>
    /// <value>The base battle point.</value>
    public int BaseBattlePoint
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets the status up rate.
    /// </summary>
    /// <value>The status up rate.</value>
    public double StatusUpRate
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is among the deck.
    /// </summary>
    /// <value><c>true</c> if this instance is among the deck; otherwise, <c>false</c>.</value>
    public bool IsInDeck
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is among the deck.
    /// </summary>
    /// <value><c>true</c> if this instance is among the active deck.</value>
    public bool IsInActiveDeck
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is among the deck.
    /// </summary>
    /// <value><c>true</c> if this instance is among the sub deck.</value>
    public bool IsInSubDeck
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets the price.
    /// </summary>
    /// <value>The price.</value>
    public int Price
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is effective for all soldiers. 
    /// </summary>
    /// <value><c>true</c> if this instance is affect for all; otherwise, <c>false</c>.</value>
    public bool IsEffectAllSoldierCategoty
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is new.
    /// </summary>
    /// <value><c>true</c> if this instance is new; otherwise, <c>false</c>.</value>
    public bool IsNew
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets the los model type.
    /// </summary>
    /// <value>The los model type.</value>
    public HorseModelType HorseModelType { get { return this.HeroMaster.horse_model_type; } }

    /// <summary>
    /// Gets the los texture type.
    /// </summary>
    /// <value>The los texture type.</value>
    public HorseTextureType HorseTextureType { get { return this.HeroMaster.horse_texture_type; } }

    /// <summary>
    /// Gets the dead voice.
    /// </summary>
    /// <value>The dead voice.</value>
    public string DeadVoice { get { return this.HeroMaster.voice_se; } }

    /// <summary>
    /// Gets the AIS elect attack voice.
    /// </summary>
    /// <value>The AIS elect attack voice.</value>
    public string AISelectAttackVoice { get { return this.HeroMaster.voice_se; } }

    /// <summary>
    /// Gets the AIS elect defence voice.
    /// </summary>
    /// <value>The AIS elect defence voice.</value>
    public string AISelectDefenceVoice { get { return this.HeroMaster.voice_se; } }

    /// <summary>
    /// Gets the AIS elect off voice.
    /// </summary>
    /// <value>The AIS elect off voice.</value>
    public string AISelectOffVoice { get { return this.HeroMaster.voice_se; } }

    /// <summary>
    /// Gets the AIS elect search voice.
    /// </summary>
    /// <value>The AIS elect search voice.</value>
    public string AISelectSearchVoice { get { return this.HeroMaster.voice_se; } }

    /// <summary>
    /// Gets the skill voice.
    /// </summary>
    /// <value>The skill voice.</value>
    public string SkillVoice { get { return this.HeroMaster.voice_se; } }

    /// <summary>
    /// Gets the tap voice.
    /// </summary>
    /// <value>The tap voice.</value>
    public string TapVoice { get { return this.HeroMaster.voice_se; } }
    /// <summary>
    /// Gets a value indicating whether this instance is mob.
    /// </summary>
    /// <value><c>true</c> if this instance is mob; otherwise, <c>false</c>.</value>
    public bool IsMob { get { return HeroMaster.hero_m_id >= 100000; } }
}
