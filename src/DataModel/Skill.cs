/*
 * Builds display data for one hero skill from master tables: its target types, its charge-time
 * modifiers from civilization effects, and localized description text whose placeholders are
 * filled with formatted parameters. The constructor loads the skill master and target rows and
 * takes or builds the civilization effect list. The formatted parameters are computed once, on the
 * first description request, by SetPrivateSkillInfo, which reads status 1 for most of them. Every
 * description method then passes the same eleven cached values, or caller overrides of them, to
 * string.Format in a fixed slot order.
 */
using System.Collections.Generic;
using System;

using Sisters;
using System.Linq;

namespace DataModel
{

    public class Skill
    {
        bool isInitDescription = false; //説明文は生成コストが高いので使われてたら行う。
        /// <summary>
        /// These cached strings and nullable ints fill format slots {0} to {10} in declaration
        /// order, eyesight ratio last. A null value formats as an empty string, so a zero master
        /// value leaves its slot blank in the text.
        /// </summary>
        int? skillTime = null; //本来はdoubleだがintが見やすい
        int? skillEffectTime = null;//本来はdoubleだがintが見やすい
        string skill1EffectValue = null;
        string skill2EffectValue = null;
        string skill3EffectValue = null;
        string skillRate = null;
        int? skillRequiredResource = null; //BRの場合もあるので一応Intのパラメータで定義しておいた方がいい
        string variable_1 = null;
        string variable_2 = null;
        string variable_3 = null;
        string skillRequiredEyesightRatio = null;//本来はdoubleだが小数が見やすい

        /// <summary>
        /// Every public property reads from this master row. It is set only in the constructor.
        /// </summary>
        HeroSkillMaster skillMaster = null;
        /// <summary>
        /// Filled in the constructor from all target master rows that share the skill's target id.
        /// It is empty when none match.
        /// </summary>
        List<SkillTargetType> skillTargetTypes = null;
        /// <summary>
        /// Read only by SkillChargeTimeFactor. The constructor replaces null with an empty list, so
        /// that loop never meets null.
        /// </summary>
        List<CivilizationHeroSkillStrengthenMaster> civEffects = null;

        /// <summary>
        /// Looks up the civilization strengthen entries for the given civilization and age, copies
        /// them into a new list, and passes that list to the main constructor.
        /// </summary>
        public Skill(int skillMId, int civId, int age, int skillLevel = 1)
            : this(skillMId, new List<CivilizationHeroSkillStrengthenMaster>(DataModelImplements.G.technologyMRepos.GetCivilizationHeroSkillStrengthenMaster(civId, age)), skillLevel)
        {
        }

        public Skill(int skillMId, List<CivilizationHeroSkillStrengthenMaster> civEffects = null, int skillLevel = 1)
        {
            // The next lines read skillMaster.skill_target_id and skill_required_eyesight_rate at
            // once, so this lookup must return a master for the id.
            skillMaster = DataModelImplements.G.unitMRepos.GetSkillMaster(skillMId);

            skillTargetTypes = new List<SkillTargetType>();
            // Keeps every target row whose id matches, in repository order. Several matching rows
            // give several target types.
            var target = DataModelImplements.G.unitMRepos.GetSkillTargetMaster().Where((t) => { return t.id == skillMaster.skill_target_id; });
            foreach (var t in target)
            {
                skillTargetTypes.Add(t.target_type);
            }
            this.civEffects = civEffects == null ? new List<CivilizationHeroSkillStrengthenMaster>() : civEffects;
            // Computed eagerly as a float rate. The formatted percentage string for the same
            // master field is built later, in SetPrivateSkillInfo.
            this.ConditionsEyesightRatio = (float)Permillion.ToRate(skillMaster.skill_required_eyesight_rate);
        }

        public int ID
        {
            get { return this.skillMaster.id; }
        }

        public string Name
        {
            get { return this.skillMaster.Name; }
        }

        void SetPrivateSkillInfo()
        {
            // The flag makes the work run at most once. Nothing resets it, so later descriptions
            // reuse the values from the first call.
            if (this.skillMaster == null || isInitDescription)
            {
                return;
            }

            // Set before the values are computed, so the guard above stops any repeat even if a
            // later step throws.
            isInitDescription = true;

            // A zero skill_time leaves skillTime null and its slot blank. Otherwise the converted
            // SkillTime is rounded to a whole number.
            if (this.skillMaster.skill_time != 0)
            {
                skillTime = (int)System.Math.Round(SkillTime);
            }

            // Status 1 is fetched once and reused for effect time, effect value, rate and
            // variables. Statuses 2 and 3 add only their effect values.
            var skill1Status = DataModelImplements.G.unitMRepos.GetSkillStateChangeMaster(SkillAddStatus1);

            skillEffectTime = this.GetSkillEffectTime(skill1Status);
            skill1EffectValue = this.GetSkillEffectValue(skill1Status);
            skill2EffectValue = this.GetSkillEffectValue(DataModelImplements.G.unitMRepos.GetSkillStateChangeMaster(SkillAddStatus2));
            skill3EffectValue = this.GetSkillEffectValue(DataModelImplements.G.unitMRepos.GetSkillStateChangeMaster(SkillAddStatus3));
            skillRate = this.GetSkillRate(skill1Status);

            // Zero cost leaves the slot blank, while CostBR still returns 0 for the same field.
            if (this.skillMaster.skill_required_resource != 0)
            {
                skillRequiredResource = skillMaster.skill_required_resource;
            }

            // The variables always come from status 1, even though statuses 2 and 3 also feed
            // effect values. If status 1 is missing, the variables stay null, as the effect
            // helpers return null.
            if (skill1Status != null)
            {
                variable_1 = GetSkillVariable(skill1Status, skill1Status.variable1);
                variable_2 = GetSkillVariable(skill1Status, skill1Status.variable2);
                variable_3 = GetSkillVariable(skill1Status, skill1Status.variable3);
            }
            // Always formatted with two decimals, even when the master rate is zero, unlike the
            // other slots.
            skillRequiredEyesightRatio = string.Format("{0:0.00}", Permillion.ToEffectPercenRate(this.skillMaster.skill_required_eyesight_rate));
        }

        /// <summary>
        /// Returns null for a missing status or a zero effect value. Otherwise the effect target
        /// picks the format: a percentage, a raw integer, a multiplier, or an absolute relative
        /// percentage.
        /// </summary>
        string GetSkillEffectValue(SkillStateChangeMaster skillStateChange)
        {
            if (skillStateChange == null)
            {
                return null;
            }

            if (0 == skillStateChange.effect_value)
            {
                return null;
            }

            switch (skillStateChange.effect_target)
            {
                // Has no statement of its own, so it falls through to the percentage formatting
                // shared with the four cases below.
                case SkillStateChangeTarget.repair_hp:

                case SkillStateChangeTarget.poison:
                case SkillStateChangeTarget.repair_garrison:
                case SkillStateChangeTarget.regenerating:
                case SkillStateChangeTarget.surrender_soldier:
                    return string.Format("{0:0.00}", Permillion.ToEffectPercenRate(skillStateChange.effect_value));
                // Falls through to kill_br: both print effect_value unchanged as an integer.
                case SkillStateChangeTarget.br:

                case SkillStateChangeTarget.kill_br:
                    return skillStateChange.effect_value.ToString();
                case SkillStateChangeTarget.final_strike:
                    // Shown as a multiplier, one plus the converted rate, with two decimals.
                    return string.Format("{0:0.00}", 1 + Permillion.ToRate(skillStateChange.effect_value));
                default:
                    // Math.Abs drops the sign, so a negative effect and a positive one of the same
                    // size print the same text.
                    return string.Format("{0:0.00}", System.Math.Abs(Permillion.ToEffectPercenRateRelativeMillion(skillStateChange.effect_value)));
            }
        }

        /// <summary>
        /// Gives the status's effect time as a whole number after conversion and rounding. A null
        /// status or a zero effect_time gives null, which leaves slot {1} blank.
        /// </summary>
        int? GetSkillEffectTime(SkillStateChangeMaster skillStateChange)
        {
            if (skillStateChange == null)
            {
                return null;
            }

            if (0 == skillStateChange.effect_time)
            {
                return null;
            }

            return (int)System.Math.Round(Permillion.ToRate(skillStateChange.effect_time));
        }

        /// <summary>
        /// Null status or zero rate gives null. Otherwise the rate is formatted as a two-decimal
        /// percentage for slot {5}.
        /// </summary>
        string GetSkillRate(SkillStateChangeMaster skillStateChange)
        {
            if (skillStateChange == null)
            {
                return null;
            }
            if (0 == skillStateChange.rate)
            {
                return null;
            }
            return string.Format("{0:0.00}", Permillion.ToEffectPercenRate(skillStateChange.rate));
        }

        /// <summary>
        /// The caller must pass a non-null status: SetPrivateSkillInfo calls this only inside its
        /// null check. A zero variable, or an effect target not listed below, gives null even when
        /// the variable is non-zero.
        /// </summary>
        string GetSkillVariable(SkillStateChangeMaster skillStateChange, int variable)
        {
            if (variable == 0)
            {
                return null;
            }

            string resultVariable = null;

            switch (skillStateChange.effect_target)
            {
                // respawn_power_up and regenerating fall through to down_monitoring: all three
                // show the converted rate, not a percentage.
                case SkillStateChangeTarget.respawn_power_up:

                case SkillStateChangeTarget.regenerating:

                case SkillStateChangeTarget.down_monitoring:
                    resultVariable = string.Format("{0:0.00}", Permillion.ToRate(variable));
                    break;
                case SkillStateChangeTarget.br_status_up:
                    resultVariable = variable.ToString();
                    break;
                case SkillStateChangeTarget.advantage_offensive:
                    resultVariable = string.Format("{0:0.00}", Permillion.ToEffectPercenRate(variable));
                    break;
            }

            return resultVariable;
        }

        /// <summary>
        /// Fills the cache first, so the text never shows the initial nulls. A template that uses
        /// an index above 10 makes string.Format throw FormatException.
        /// </summary>
        string GetDescription(string baseSentence)
        {
            SetPrivateSkillInfo();

            return string.Format(baseSentence, skillTime, skillEffectTime, skill1EffectValue, skill2EffectValue, skill3EffectValue, skillRate, skillRequiredResource, variable_1, variable_2, variable_3, skillRequiredEyesightRatio);
        }

        /// <summary>
        /// Nullable ints fall back to the cached value only when they have no value. Strings fall
        /// back when they are null or empty, so a caller cannot force a blank slot with "".
        /// Example: overwriteSkillRate "" and overwriteSkillTime 5 give the cached rate and the
        /// time 5.
        /// </summary>
        string GetOverwriteParameterDescription(string baseSentence, int? overwriteSkillTime, int? overwriteSkillEffectTime, string overwriteSkill1EffectValue, string overwriteSkill2EffectValue, string overwriteSkill3EffectValue, string overwriteSkillRate, int? overwriteSkillRequiredResource, string overwriteVariable1, string overwriteVariable2, string overwriteVariable3, string overwriteRequiredEyesightRatio)
        {
            SetPrivateSkillInfo();
            return string.Format(baseSentence, overwriteSkillTime.HasValue ? overwriteSkillTime : skillTime,
                                               overwriteSkillEffectTime.HasValue ? overwriteSkillEffectTime : skillEffectTime,
                                               !string.IsNullOrEmpty(overwriteSkill1EffectValue) ? overwriteSkill1EffectValue : skill1EffectValue,
                                               !string.IsNullOrEmpty(overwriteSkill2EffectValue) ? overwriteSkill2EffectValue : skill2EffectValue,
                                               !string.IsNullOrEmpty(overwriteSkill3EffectValue) ? overwriteSkill3EffectValue : skill3EffectValue,
                                               !string.IsNullOrEmpty(overwriteSkillRate) ? overwriteSkillRate : skillRate,
                                               overwriteSkillRequiredResource.HasValue ? overwriteSkillRequiredResource : skillRequiredResource,
                                               !string.IsNullOrEmpty(overwriteVariable1) ? overwriteVariable1 : variable_1,
                                               !string.IsNullOrEmpty(overwriteVariable2) ? overwriteVariable2 : variable_2,
                                               !string.IsNullOrEmpty(overwriteVariable3) ? overwriteVariable3 : variable_3,
                                               !string.IsNullOrEmpty(overwriteRequiredEyesightRatio) ? overwriteRequiredEyesightRatio : skillRequiredEyesightRatio);
        }

        /// <summary>
        /// 英雄スキルの説明文を返します
        /// </summary>
        public string Description
        {
            // The first read of any description property triggers the one-time parameter
            // computation.
            get { return GetDescription(this.skillMaster.Description); }
        }

        /// <summary>
        /// 英雄スキルの短い説明文を返します
        /// </summary>
        public string ShortDescription
        {
            get { return GetDescription(this.skillMaster.ShortDescription); }
        }

        /// <summary>
        /// スキル演出プレハブパス
        /// </summary>
        public string Graphic
        {
            get
            {
                return skillMaster.graphic;
            }
        }

        /// <summary>
        /// 英雄スキルのエフェクトタイプ
        /// </summary>
        public SkillEffectType SkillEffectType
        {
            get { return this.skillMaster.skill_effect_type; }
        }

        /// <summary>
        /// 使用回数
        /// </summary>
        public int SkillCountLimit
        {
            get
            {
                return skillMaster.skill_count_limit;
            }
        }

        /// <summary>
        /// 英雄スキルの効果範囲。単位はタイル。
        /// </summary>
        public int SkillRange
        {
            get { return this.skillMaster.skill_range; }
        }

        /// <summary>
        /// スキルのコストBR（合計）
        /// </summary>
        public int CostBR
        {
            // Reads the same master field as slot {6}, but returns 0 as is instead of null.
            get
            {
                return skillMaster.skill_required_resource;
            }
        }

        //スキルの視界条件
        public float ConditionsEyesightRatio { get; private set; }

        public HeroSkillCategory HeroSkillCategory
        {
            get
            {
                return skillMaster.skill_category;
            }
        }

        public List<SkillTargetType> SkillTargetTypes
        {
            get
            {
                return skillTargetTypes;
            }
        }

        /// <summary>
        /// Returns true at the first all_* target type, for player or enemy battalions, buildings
        /// or weapons. Example: [X, all_enemy_weapon] gives true on the second entry. An empty list
        /// gives false.
        /// </summary>
        public bool ContainsAllTargetSkill
        {
            get
            {
                for (int i = 0; i < SkillTargetTypes.Count; i++)
                {
                    var type = SkillTargetTypes[i];
                    if (type == SkillTargetType.all_player_battalion
                    || type == SkillTargetType.all_player_building
                    || type == SkillTargetType.all_player_weapon
                    || type == SkillTargetType.all_enemy_battalion
                    || type == SkillTargetType.all_enemy_building
                    || type == SkillTargetType.all_enemy_weapon)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// スキル発動時間
        /// </summary>
        public double SkillChargeTime
        {
            get
            {
                // The master charge time is converted to a rate and then passed through the
                // civilization factor, so this value depends on the civEffects given at
                // construction.
                return SkillChargeTimeFactor.CalcParam(Permillion.ToRate(skillMaster.skill_charge_time));
            }
        }

        /// <summary>
        /// 発動時間に係る効果
        /// </summary>
        public ParamFactorModel SkillChargeTimeFactor
        {
            // Rebuilt on every read from charge_time entries only. Rate-valued entries subtract
            // from the multiplier, and the others subtract from the additive term. Example:
            // additive effects 5 and 3 give addRate -8.
            get
            {
                var addRate = 0;     //今寄りのバフが加算される。
                var multiRate = Permillion.MILLION; //古めのバフが乗算される
                foreach (var civ in civEffects)
                {
                    if (civ.ability_type == HeroSkillAbilityType.charge_time)
                    {
                        if (civ.IsRateValue)
                        {
                            multiRate -= civ.EffectValue;     //乗算のデバフ
                        }
                        else
                        {
                            addRate -= civ.EffectValue;   //加算のデバフ
                        }
                    }
                }
                // Only the multiplier is clamped. Effects summing past its starting value give 0,
                // while addRate may stay negative.
                if (multiRate < 0)
                {
                    multiRate = 0;
                }
                return new ParamFactorModel(multiRate, addRate);
            }
        }

        /// <summary>
        /// 効果が持続する時間
        /// </summary>
        public double SkillTime
        {
            get
            {
                // Converted on each read. SetPrivateSkillInfo rounds this value for slot {0} only
                // when skill_time is non-zero.
                return Permillion.ToRate(skillMaster.skill_time);
            }
        }

        /// <summary>
        /// 英雄スキルの効果タイプ
        /// </summary>
        public HeroSkillType SkillType
        {
            get { return this.skillMaster.skill_type; }
        }

        /// <summary>
        /// 効果中のステータス1
        /// </summary>
        public int SkillAddStatus1
        {
            get
            {
                return skillMaster.skill_add_status1;
            }
        }

        /// <summary>
        /// 効果中のステータス2
        /// </summary>
        public int SkillAddStatus2
        {
            get
            {
                return skillMaster.skill_add_status2;
            }
        }

        /// <summary>
        /// 効果中のステータス3
        /// </summary>
        public int SkillAddStatus3
        {
            get
            {
                return skillMaster.skill_add_status3;
            }
        }

        /// <summary>
        /// 対象のスキル説明文から説明文を返します
        /// </summary>
        public string CustomDescription(string key)
        {
            // The key is translated first, and the translated text is used as the format template
            // with the same cached parameters.
            return GetDescription(Sisters.Localizer.Translate(key));
        }

        /// <summary>
        /// 短い説明文のパラメータを上書きして返します
        /// </summary>
        public string OverwriteShortDescription(int? overwriteSkillTime, int? overwriteSkillEffectTime, string overwriteSkill1EffectValue, string overwriteSkill2EffectValue, string overwriteSkill3EffectValue, string overwriteSkillRate, int? overwriteSkillRequiredResource, string overwriteVariable1, string overwriteVariable2, string overwriteVariable3, string overwriteRequiredEyesightRatio)
        {
            // Uses the master's short template. Overrides follow the fallback rules in
            // GetOverwriteParameterDescription.
            return GetOverwriteParameterDescription(skillMaster.ShortDescription, overwriteSkillTime, overwriteSkillEffectTime, overwriteSkill1EffectValue, overwriteSkill2EffectValue, overwriteSkill3EffectValue, overwriteSkillRate, overwriteSkillRequiredResource, overwriteVariable1, overwriteVariable2, overwriteVariable3, overwriteRequiredEyesightRatio);
        }

        /// <summary>
        /// 対象のスキル説明文のパラメータを上書きして説明文を返します
        /// </summary>
        public string OverwriteCustomDescription(string key, int? overwriteSkillTime, int? overwriteSkillEffectTime, string overwriteSkill1EffectValue, string overwriteSkill2EffectValue, string overwriteSkill3EffectValue, string overwriteSkillRate, int? overwriteSkillRequiredResource, string overwriteVariable1, string overwriteVariable2, string overwriteVariable3, string overwriteRequiredEyesightRatio)
        {
            // Translates the key and uses the result as the template, with overrides falling back
            // to cached values when absent or empty.
            return GetOverwriteParameterDescription(Sisters.Localizer.Translate(key), overwriteSkillTime, overwriteSkillEffectTime, overwriteSkill1EffectValue, overwriteSkill2EffectValue, overwriteSkill3EffectValue, overwriteSkillRate, overwriteSkillRequiredResource, overwriteVariable1, overwriteVariable2, overwriteVariable3, overwriteRequiredEyesightRatio);
        }
    }
}
