/*
 * Holds the result of a merge or enchant: a result kind, the updated hero and possession, the
 * experience and level changes, and mission count results. The dictionary constructor builds each
 * nested object from its own sub-dictionary and the list through GetList. Serialize writes the
 * same keys back, with the enum as an int. No member here is null-guarded, so every nested object
 * must be non-null when Serialize runs.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 合成・付与の結果
    /// </summary>
    [Serializable]
    public class MergeEnchantResponse : IDLiteBase
    {
        /// <summary>
        /// 結果種別
        /// </summary>
        public MergeResultType merge_result_type;
        /// <summary>
        /// 変化後のヒーローデータ
        /// </summary>
        public PersonHero person_hero;
        /// <summary>
        /// 変化後の所持品データ
        /// </summary>
        public PersonPossession possession;
        /// <summary>
        /// 経験値変化量
        /// </summary>
        public Changes exp_changes;
        /// <summary>
        /// レベル変化量
        /// </summary>
        public Changes level_changes;
        /// <summary>
        /// ミッションカウント結果
        /// </summary>
        public List<PersonObjectiveStatistic> objective_statistics;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="merge_result_type">結果種別</param>
        /// <param name="person_hero">変化後のヒーローデータ</param>
        /// <param name="possession">変化後の所持品データ</param>
        /// <param name="exp_changes">経験値変化量</param>
        /// <param name="level_changes">レベル変化量</param>
        /// <param name="objective_statistics">ミッションカウント結果</param>
        public MergeEnchantResponse(
            MergeResultType merge_result_type,
            PersonHero person_hero,
            PersonPossession possession,
            Changes exp_changes,
            Changes level_changes,
            List<PersonObjectiveStatistic> objective_statistics)
        {
            // No null checks are made. A null person_hero, possession, exp_changes or
            // level_changes makes Serialize throw NullReferenceException.
            this.merge_result_type = merge_result_type;
            this.person_hero = person_hero;
            this.possession = possession;
            this.exp_changes = exp_changes;
            this.level_changes = level_changes;
            this.objective_statistics = objective_statistics;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public MergeEnchantResponse(Dictionary<string, object> dict)
        {
            // This cast is unchecked, so an int outside MergeResultType's members is stored as is.
            this.merge_result_type = (MergeResultType)ParseInt(GetItem(dict, "merge_result_type"));
            // Each nested member is constructed from whatever GetItem returns, null included,
            // rather than leaving the field null when the key holds no value.
            this.person_hero = new PersonHero((Dictionary<string, object>)GetItem(dict, "person_hero"));
            this.possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
            this.exp_changes = new Changes((Dictionary<string, object>)GetItem(dict, "exp_changes"));
            this.level_changes = new Changes((Dictionary<string, object>)GetItem(dict, "level_changes"));
            // Each mission count element is cast to a dictionary and built into a
            // PersonObjectiveStatistic.
            this.objective_statistics = GetList<PersonObjectiveStatistic>(
                dict,
                "objective_statistics",
                o => new PersonObjectiveStatistic((Dictionary<string, object>)o));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // The objective_statistics list prints as its type name. The nested objects print
            // through their own ToString.
            return "MergeEnchantResponse(" +
                "merge_result_type=" + this.merge_result_type + ", " +
                "person_hero=" + this.person_hero + ", " +
                "possession=" + this.possession + ", " +
                "exp_changes=" + this.exp_changes + ", " +
                "level_changes=" + this.level_changes + ", " +
                "objective_statistics=" + this.objective_statistics + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // The (int) on merge_result_type pairs with the enum cast in the dictionary
            // constructor. Nested objects are serialized through their own Serialize and the list
            // through SerializeList.
            return new Dictionary<string, object>
            {
                { "merge_result_type", (int)this.merge_result_type },
                { "person_hero", this.person_hero.Serialize() },
                { "possession", this.possession.Serialize() },
                { "exp_changes", this.exp_changes.Serialize() },
                { "level_changes", this.level_changes.Serialize() },
                { "objective_statistics", SerializeList(this.objective_statistics) }
            };
        }
    }
}
