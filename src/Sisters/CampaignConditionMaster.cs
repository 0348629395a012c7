/*
 * Loads campaign_condition_m into immutable condition objects. Each holds a title, description,
 * target type, target ID and quantity, an action type, and AI priority and action IDs. LoadAll
 * appends an optional WHERE condition to a fixed SELECT, casts two integer columns to the
 * CampaignTargetType and CampaignActionType enums, and yields the objects lazily. The Title and
 * Description properties pass the stored text through Localizer.Translate on each read, while the
 * public fields and ToString keep the untranslated text.
 */
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// CampaignCondition (従来の scenario_condition) のマスターです。
    /// 
    ///  ・勝利条件は「全ての条件」を満たすことで満たされます
    ///  ・敗北条件は「いずれかの条件」を満たすことで満たされます
    /// </summary>
    public class CampaignConditionMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT = "SELECT id, title, description, target_type, target_id, target_quantity, action_type, ai_priority, ai_action_id"
            + " FROM campaign_condition_m";

        // ========================================
        // Public Field.
        // ========================================
        /// <summary>CampaignConditionID</summary>
        public readonly int id;
        /// <summary>CampaignConditionタイトル</summary>
        public readonly string title;
        /// <summary>CampaignCondition説明</summary>
        public readonly string description;
        /// <summary>CampaignCondition目的対象タイプ(0未定義,1文明,2ターン,3戦場)</summary>
        public readonly CampaignTargetType target_type;
        /// <summary>CampaignCondition目的対象の内容ID(target_type=0→"-1":固定),(target_type=1→"999":固定),(target_type=2→"0":固定),(target_type=3→戦場ということで"0")</summary>
        public readonly int target_id;
        /// <summary>
        /// CampaignCondition目的対象の数量(target_type=0→"1-":未定義,1-:文明ID?),(target_type=1→"-1":固定,-1:ターン制限),(target_type=2→"1-":ターン数)
        /// 
        /// target_valueから変更:ゲームデータ内にある数値型データ　効果量等。使用例:target_type=1→target_quantity=ターン制限の増減量
        /// </summary>
        public readonly int target_quantity;
        /// <summary>果(0未定義,1勝利,2敗北)</summary>
        public readonly CampaignActionType action_type;
        /// <summary>AI反応の優先度(例)攻撃命令を受けたが攻撃対象優先度(高,低)隣接して来たが攻撃対象優先度(高,低)⇒優先値(攻撃命令:高,隣接:低)優先度(小さい値ほど優先高)</summary>
        public readonly int ai_priority;
        /// <summary>AI反応時の敵/味方ユニットの行動(例)攻撃対象⇒攻撃命令を受けた時行動一覧⇒AI_ACT_MのID</summary>
        public readonly int ai_action_id;

        // ========================================
        // Constructor.
        // ========================================
        public CampaignConditionMaster(int id, string title, string description, CampaignTargetType target_type, int target_id, int target_quantity, CampaignActionType action_type, int ai_priority, int ai_action_id)
        {
            this.id = id;
            this.title = title;
            this.description = description;
            this.target_type = target_type;
            this.target_id = target_id;
            this.target_quantity = target_quantity;
            this.action_type = action_type;
            this.ai_priority = ai_priority;
            this.ai_action_id = ai_action_id;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<CampaignConditionMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // Empty text selects all conditions. The condition "action_type = 1" is appended as
            // "WHERE action_type = 1", which filters on the stored integer rather than the enum
            // name.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // Reading is deferred until enumeration. The reader stays open across yields and is
            // disposed by the using block when iteration ends or is cut short.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // The enum casts do not validate: an integer with no matching
                    // CampaignTargetType or CampaignActionType member is kept as that numeric
                    // value instead of throwing. Ordinals follow the SELECT list, with target_type
                    // at 3 and action_type at 6.
                    yield return new CampaignConditionMaster(
                        reader.GetInt32(0), reader.GetString(1), reader.GetString(2), (CampaignTargetType)reader.GetInt32(3), reader.GetInt32(4), reader.GetInt32(5), (CampaignActionType)reader.GetInt32(6), reader.GetInt32(7), reader.GetInt32(8));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            // Enum fields print through their ToString, so a defined value shows its member name
            // and an undefined one shows the number.
            return "CampaignConditionMaster(id=" + id + ", title=" + title + ", description=" + description + ", target_type=" + target_type + ", target_id=" + target_id + ", target_quantity=" + target_quantity + ", action_type=" + action_type + ", ai_priority=" + ai_priority + ", ai_action_id=" + ai_action_id + ")";
        }

        // ========================================
        // Public Property.
        // ========================================
        public string Title => Localizer.Translate(this.title);
        /// <summary>
        /// Like Title, this translates on every access rather than caching, so each read reflects
        /// what Localizer.Translate returns at that moment for the stored key text.
        /// </summary>
        public string Description => Localizer.Translate(this.description);
    }
}
