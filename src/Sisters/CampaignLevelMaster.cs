/*
 * Loads campaign_level_m into immutable objects describing the enemy side of a battlefield and its
 * battle settings. LoadAll builds the query from a fixed list of nineteen columns plus an optional
 * WHERE condition, and reads each row by ordinal position. It converts difficulty to the
 * CampaignDifficulty enum, two columns to bool and the tutorial ID to a nullable int. The
 * condition pack, deck and technology pack IDs are stored as plain integers for other code to
 * resolve, and this class performs no lookups of its own.
 */
using System.Collections.Generic;

/// <summary>
/// campaign_level_mに対するRepository
/// </summary>
namespace Sisters
{
    /// <summary>
    /// キャンペーンの戦場と、戦場の敵側情報のマスター
    /// キャンペーンの筆頭にあたるので、Campaignをクラス名に冠する
    /// Campaignと単体で置くと検索しにくいのでQuestと冠する
    /// Questのみでは、名称的にアイテムクエストも含んでしまうのでCampaign
    /// </summary>
    public class CampaignLevelMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT = "SELECT campaign_scenario_id, difficulty, player_level, win_condition_pack_id, lose_condition_pack_id, enemy_civ, enemy_age, enemy_technology_pack_id, enemy_deck_id, reinforcement_deck_id, time_limit_sec, enemy_un_revivable, fog_enable, battle_tutorial_id, enemy_ai, enemy_ai_setting, battle_resource_get_base, battle_resource_add_interval, battle_resource_start_value"
            + " FROM campaign_level_m";

        // ========================================
        // Public Field.
        // ========================================
        /// <summary>Campaignシナリオレベル ID </summary>
        public readonly int campaign_scenario_id;
        /// <summary>難易度 </summary>
        public readonly CampaignDifficulty difficulty;
        /// <summary>プレイヤーレベル ID </summary>
        public readonly int player_level;
        /// <summary>Campaign勝利条件パック ID </summary>
        public readonly int win_condition_pack_id;
        /// <summary> Campaign敗北条件パック ID</summary>
        public readonly int lose_condition_pack_id;
        /// <summary> 相手文明(7:化け物?) ID </summary>
        public readonly int enemy_civ;
        /// <summary> 相手時代 ID </summary>
        public readonly int enemy_age;
        /// <summary> 相手技術パック ID </summary>
        public readonly int enemy_technology_pack_id;
        /// <summary> 相手配置デッキ ID </summary>
        public readonly int enemy_deck_id;
        /// <summary> 相手追加デッキ ID </summary>
        public readonly int reinforcement_deck_id;
        /// <summary> ゲーム時間制限(秒) ID </summary>
        public readonly int time_limit_sec;
        /// <summary> 相手のキャラの再配置の制限（TRUE : 再配置無し FALSE : 再配置あり) </summary>
        public readonly bool enemy_un_revivable;
        /// <summary> フォグ機能ON/OFF </summary>
        public readonly bool fog_enable;
        /// <summary> バトルチュートリアルID(NULL) </summary>
        public readonly int? battle_tutorial_id;
        /// <summary> 相手役のAI(0:To Be Confirmed) </summary>
        public readonly int enemy_ai;
        /// <summary> 相手役のAI設定(0:To Be Confirmed) </summary>
        public readonly int enemy_ai_setting;
        // note: ここから、リソースの報酬が追加されたもの
        //      campaign_sceseventに持たせることも考えました
        //      全部持たせているのが「reward」カラムですが
        //      武将・兵士・金属・資源のリソースと
        //      アイテム・拠点・技術の報酬を同時に持たせるのは無理だったのでこうなりました
        /// <summary>[新規データ]リソース獲得基礎量 </summary>
        public readonly int battle_resource_get_base;
        /// <summary>[新規データ]報酬:リソース増加間隔（秒） </summary>
        public readonly int battle_resource_add_interval;
        /// <summary>[新規データ]報酬:バトル開始時点のリソース量 </summary>
        public readonly int battle_resource_start_value;

        // ========================================
        // Constructor.
        // ========================================
        public CampaignLevelMaster(int campaign_scenario_id, CampaignDifficulty difficulty, int player_level, int win_condition_pack_id, int lose_condition_pack_id, int enemy_civ, int enemy_age, int enemy_technology_pack_id, int enemy_deck_id, int reinforcement_deck_id, int time_limit_sec, bool enemy_un_revivable, bool fog_enable, int? battle_tutorial_id, int enemy_ai, int enemy_ai_setting, int battle_resource_get_base, int battle_resource_add_interval, int battle_resource_start_value)
        {
            // Parameters are assigned in the same order as the SELECT columns, which is also the
            // ordinal order LoadAll passes. Adding a column therefore means extending the SELECT
            // list, this signature and the reader call together.
            this.campaign_scenario_id = campaign_scenario_id;
            this.difficulty = difficulty;
            this.player_level = player_level;
            this.win_condition_pack_id = win_condition_pack_id;
            this.lose_condition_pack_id = lose_condition_pack_id;
            this.enemy_civ = enemy_civ;
            this.enemy_age = enemy_age;
            this.enemy_technology_pack_id = enemy_technology_pack_id;
            this.enemy_deck_id = enemy_deck_id;
            this.reinforcement_deck_id = reinforcement_deck_id;
            this.time_limit_sec = time_limit_sec;
            this.enemy_un_revivable = enemy_un_revivable;
            this.fog_enable = fog_enable;
            // Null here means the row had NULL in battle_tutorial_id. It stays distinct from every
            // integer ID, including 0.
            this.battle_tutorial_id = battle_tutorial_id;
            this.enemy_ai = enemy_ai;
            this.enemy_ai_setting = enemy_ai_setting;
            // The last three values are stored as raw integers with no check, so, for example, a
            // zero battle_resource_add_interval is kept as zero here.
            this.battle_resource_get_base = battle_resource_get_base;
            this.battle_resource_add_interval = battle_resource_add_interval;
            this.battle_resource_start_value = battle_resource_start_value;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<CampaignLevelMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // Empty text returns every level. The condition "campaign_scenario_id = 101 AND
            // difficulty = 2" is appended after WHERE as written, comparing difficulty by its
            // stored integer.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // Because LoadAll is an iterator, the query runs on first enumeration. The reader is
            // disposed when the loop finishes or the caller stops early.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Ordinals 0 to 18 follow the SELECT list. Difficulty at 1 is cast to
                    // CampaignDifficulty without validation, and enemy_un_revivable at 11 and
                    // fog_enable at 12 use GetBoolean. Only battle_tutorial_id at 13 is checked
                    // with IsDBNull, becoming null instead of an integer. Ordinals 16 to 18 are
                    // the battle resource base, add interval and start value.
                    yield return new CampaignLevelMaster(
                        reader.GetInt32(0), (CampaignDifficulty)reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), reader.GetInt32(5), reader.GetInt32(6), reader.GetInt32(7), reader.GetInt32(8), reader.GetInt32(9), reader.GetInt32(10), reader.GetBoolean(11), reader.GetBoolean(12), reader.IsDBNull(13) ? (int?)null : reader.GetInt32(13), reader.GetInt32(14), reader.GetInt32(15), reader.GetInt32(16), reader.GetInt32(17), reader.GetInt32(18));
                }
            }
        }


        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            // A null battle_tutorial_id concatenates as an empty string, so the output shows
            // "battle_tutorial_id=," with nothing in between. The difficulty enum prints by member
            // name when the value is defined.
            return "CampaignLevelMaster(campaign_scenario_id=" + campaign_scenario_id + ", difficulty=" + difficulty + ", player_level=" + player_level + ", win_condition_pack_id=" + win_condition_pack_id + ", lose_condition_pack_id=" + lose_condition_pack_id + ", enemy_civ=" + enemy_civ + ", enemy_age=" + enemy_age + ", enemy_technology_pack_id=" + enemy_technology_pack_id + ", enemy_deck_id=" + enemy_deck_id + ", reinforcement_deck_id=" + reinforcement_deck_id + ", time_limit_sec=" + time_limit_sec + ", enemy_un_revivable=" + enemy_un_revivable + ", fog_enable=" + fog_enable + ", battle_tutorial_id=" + battle_tutorial_id + ", enemy_ai=" + enemy_ai + ", enemy_ai_setting=" + enemy_ai_setting + ", battle_resource_get_base=" + battle_resource_get_base + ", battle_resource_add_interval=" + battle_resource_add_interval + ", battle_resource_start_value=" + battle_resource_start_value + ")";
        }
    }
}
