/*
 * Loads campaign_reward_m into immutable reward rows and exposes them through ICampaignReward.
 * Each row names a scenario, difficulty, first-clear flag, game element type and ID, amount and
 * rate. LoadAll appends an optional WHERE condition and yields rows lazily, casting difficulty and
 * element type to their enums. The typed properties resolve element_m_id through the global
 * repositories on DataModelImplements.G, each returning null when game_element_type is another
 * kind. Only Hero keeps its result, building it once on first access and reusing it afterwards.
 */
using System.Collections.Generic;
using DataModel;

namespace Sisters
{
    /// <summary>
    /// キャンペーンの報酬に関するマスター
    /// 戦場のあとには、武将・アイテム獲得演出があるので、そのトリガーとなる
    /// リソースの報酬は持っていないので注意(戦場データに持たせる余力がなかった)
    /// </summary>
    public class CampaignRewardMaster : DataModel.ICampaignReward
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT = "SELECT id, campaign_scenario_id, difficulty, is_first, game_element_type, element_m_id, amount, rate"
            + " FROM campaign_reward_m";

        // ========================================
        // Public Field.
        // ========================================
        /// <summary>Campaign報酬 ID </summary>
        public readonly int id;
        /// <summary>Campaignシナリオレベル ID </summary>
        public readonly int campaign_scenario_id;
        /// <summary>難易度 </summary>
        public readonly CampaignDifficulty difficulty;
        /// <summary>初回報酬？追加報酬？のフラグ(0 初回 1 通常) </summary>
        public readonly int is_first;
        /// <summary>報酬の種類 </summary>
        public readonly GameElementType game_element_type;
        /// <summary>物ID </summary>
        public readonly int element_m_id;
        /// <summary>数量 </summary>
        public readonly int amount;
        /// <summary>配出率 </summary>
        public readonly int rate;

        // ========================================
        // Private Field.
        // ========================================
        private DataModel.IHero hero;

        // ========================================
        // Constructor.
        // ========================================
        public CampaignRewardMaster(int id, int campaign_scenario_id, CampaignDifficulty difficulty, int is_first, GameElementType game_element_type, int element_m_id, int amount, int rate)
        {
            this.id = id;
            this.campaign_scenario_id = campaign_scenario_id;
            this.difficulty = difficulty;
            this.is_first = is_first;
            this.game_element_type = game_element_type;
            this.element_m_id = element_m_id;
            this.amount = amount;
            this.rate = rate;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<CampaignRewardMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // Rewards for one stage can be selected with "campaign_scenario_id = 12 AND difficulty
            // = 1", which is appended after WHERE unchanged. The empty default loads every reward.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // Execution waits for enumeration, and the reader is disposed when iteration completes
            // or stops early.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // difficulty at ordinal 2 and game_element_type at ordinal 4 are cast from
                    // integers without validation, so an undefined number is kept as that raw enum
                    // value.
                    yield return new CampaignRewardMaster(
                        reader.GetInt32(0), reader.GetInt32(1), (CampaignDifficulty)reader.GetInt32(2), reader.GetInt32(3), (GameElementType)reader.GetInt32(4), reader.GetInt32(5), reader.GetInt32(6), reader.GetInt32(7));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            return "CampaignRewardMaster(id=" + id + ", campaign_scenario_id=" + campaign_scenario_id + ", difficulty=" + difficulty + ", is_first=" + is_first + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", amount=" + amount + ", rate=" + rate + ")";
        }

        // ========================================
        // Public Property.
        // ========================================
        public int ID => this.id;
        /// <summary>
        /// Thin wrappers that return the stored fields unchanged.
        /// </summary>
        public GameElementType ElementType => this.game_element_type;
        public int Amount => this.amount;
        public int Rate => this.rate;

        /// <summary>
        /// Name and SpriteName query gameElementDictionary with both the element type and
        /// element_m_id on every read, so the same ID under a different type gives a different
        /// lookup.
        /// </summary>
        public string Name => DataModelImplements.G.gameElementDictionary.GetName(this.game_element_type, this.element_m_id);
        public string SpriteName => DataModelImplements.G.gameElementDictionary.GetGraphic(this.game_element_type, this.element_m_id);

        /// <summary>
        /// Each typed lookup checks game_element_type first and queries its repository again on
        /// every access. For example, a row with type item and element_m_id 40 returns ItemMaster
        /// via GetItemMaster(40), while EmblemMaster, Building and the others return null.
        /// </summary>
        public AllianceEmblemMaster EmblemMaster { get { return (game_element_type == GameElementType.alliance_emblem) ? DataModelImplements.G.allianceMRepos.GetAllianceEmblemMaster(this.element_m_id) : null; } }
        public ItemMaster ItemMaster { get { return (game_element_type == GameElementType.item) ? DataModelImplements.G.itemMRepos.GetItemMaster(this.element_m_id) : null; } }
        public DataModel.IHero Hero
        {
            get
            {
                // The cache test comes first: while hero is null and the type is not hero, every
                // read returns null without building anything.
                if (hero == null){
                    if (game_element_type != GameElementType.hero) return null;
                    // Built once from element_m_id and then cached in hero, so later reads return
                    // the same instance.
                    hero = new DataModelImplements.Hero(this.element_m_id, 0L, null, null);
                }
                return hero;
            }
        }
        public PersonTitleMaster TitleMaster { get { if (game_element_type == GameElementType.person_title) throw new System.NotImplementedException("[CampaignRewardMaster] TitleMaster query not yet implemented!"); return null; } }
        /// <summary>
        /// Returns the list for element_m_id when the type is shop_pack, and null otherwise rather
        /// than an empty list.
        /// </summary>
        public IList<ShopPackSetMaster> ShopPackSet { get { return (game_element_type == GameElementType.shop_pack) ? DataModelImplements.G.shopMRepos.GetShopPackSetMasters(this.element_m_id) : null; } }
        public BuildingMaster Building { get { return (game_element_type == GameElementType.building) ? DataModelImplements.G.buildingMRepos.GetBuildingClassMaster(this.element_m_id) : null; } }
        public TechnologyMaster Technology { get { return (game_element_type == GameElementType.technology) ? DataModelImplements.G.technologyMRepos.GetTechnologyMaster(this.element_m_id) : null; } }
    }
}
