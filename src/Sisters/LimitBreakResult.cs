/*
 * Holds the outcome of a limit-break request: a result kind, two change records for the hero level
 * cap, and optional rewards and hero data. The dictionary constructor and Serialize use the same
 * keys, and result_type crosses as an int. The two Changes objects are handled as required.
 * rewards and person_hero are optional on both sides: a null value under their key gives a null
 * field, and a null field gives a null entry.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 限界突破リクエスト結果
    /// </summary>
    [Serializable]
    public class LimitBreakResult : IDLiteBase
    {
        /// <summary>
        /// 結果種別
        /// </summary>
        public LimitBreakResultType result_type;
        /// <summary>
        /// ヒーローレベル上限変化量
        /// </summary>
        public Changes hero_level_cap_changes;
        /// <summary>
        /// ヒーローレベル上限上昇回数上限変化量
        /// </summary>
        public Changes hero_level_cap_up_count_changes;
        /// <summary>
        /// 報酬
        /// </summary>
        public Rewards rewards;
        /// <summary>
        /// ヒーロー情報
        /// </summary>
        public PersonHero person_hero;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="result_type">結果種別</param>
        /// <param name="hero_level_cap_changes">ヒーローレベル上限変化量</param>
        /// <param name="hero_level_cap_up_count_changes">ヒーローレベル上限上昇回数上限変化量</param>
        /// <param name="rewards">報酬</param>
        /// <param name="person_hero">ヒーロー情報</param>
        public LimitBreakResult(
            LimitBreakResultType result_type,
            Changes hero_level_cap_changes,
            Changes hero_level_cap_up_count_changes,
            Rewards rewards,
            PersonHero person_hero)
        {
            // No argument is checked. A null for either Changes argument leaves an object whose
            // Serialize throws NullReferenceException, while null rewards or person_hero are
            // handled.
            this.result_type = result_type;
            this.hero_level_cap_changes = hero_level_cap_changes;
            this.hero_level_cap_up_count_changes = hero_level_cap_up_count_changes;
            this.rewards = rewards;
            this.person_hero = person_hero;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public LimitBreakResult(Dictionary<string, object> dict)
        {
            // The integer is cast to LimitBreakResultType without validation, so a number with no
            // matching enum member is stored as is rather than rejected.
            this.result_type = (LimitBreakResultType)ParseInt(GetItem(dict, "result_type"));
            // Both Changes members are constructed unconditionally, unlike rewards and person_hero
            // below, so their sub-dictionaries are handed to the Changes constructor whatever
            // GetItem returns.
            this.hero_level_cap_changes = new Changes((Dictionary<string, object>)GetItem(dict, "hero_level_cap_changes"));
            this.hero_level_cap_up_count_changes = new Changes((Dictionary<string, object>)GetItem(dict, "hero_level_cap_up_count_changes"));
            // GetItem is called twice for the same key, once to test for null and once to build
            // the object. A null value therefore gives a null field instead of a Rewards built
            // from null.
            this.rewards = GetItem(dict, "rewards") == null ? null : new Rewards((Dictionary<string, object>)GetItem(dict, "rewards"));
            this.person_hero = GetItem(dict, "person_hero") == null ? null : new PersonHero((Dictionary<string, object>)GetItem(dict, "person_hero"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // A null rewards or person_hero prints as empty text after its equals sign.
            return "LimitBreakResult(" +
                "result_type=" + this.result_type + ", " +
                "hero_level_cap_changes=" + this.hero_level_cap_changes + ", " +
                "hero_level_cap_up_count_changes=" + this.hero_level_cap_up_count_changes + ", " +
                "rewards=" + this.rewards + ", " +
                "person_hero=" + this.person_hero + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // result_type is written as its int value, which pairs with the enum cast in the
            // dictionary constructor. rewards and person_hero are null-guarded so they round-trip
            // as null, but the two Changes members are not guarded.
            return new Dictionary<string, object>
            {
                { "result_type", (int)this.result_type },
                { "hero_level_cap_changes", this.hero_level_cap_changes.Serialize() },
                { "hero_level_cap_up_count_changes", this.hero_level_cap_up_count_changes.Serialize() },
                { "rewards", (this.rewards == null) ? null : this.rewards.Serialize() },
                { "person_hero", (this.person_hero == null) ? null : this.person_hero.Serialize() }
            };
        }
    }
}
