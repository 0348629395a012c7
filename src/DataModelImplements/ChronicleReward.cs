/*
 * Wraps one reward master row of a chronicle scenario together with the amount the scenario worked
 * out for it. Each typed property looks up its master through the global repositories only when
 * the row's game_element_type matches that property, and returns null for every other type.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// A reward of a chronicle scenario, with the amount it gives after the age penalty.
    /// </summary>
    public class ChronicleReward : ICampaignReward
    {
        private readonly ChronicleRewardMaster master;
        /// <summary>
        /// Built on the first read of Hero and kept, so later reads return the same instance.
        /// </summary>
        private IHero hero;

        public ChronicleReward(ChronicleRewardMaster master, int amount)
        {
            this.master = master;
            // Amount comes from the caller, which may already have scaled it, and not from the
            // master row.
            Amount = amount;
        }

        public int ID { get { return master.id; } }
        public GameElementType ElementType { get { return master.game_element_type; } }
        public int Amount { get; private set; }
        public int Rate { get { return master.rate; } }
        public string Name { get { return G.gameElementDictionary.GetName(master.game_element_type, master.element_m_id); } }
        public string SpriteName { get { return G.gameElementDictionary.GetGraphic(master.game_element_type, master.element_m_id); } }
        public AllianceEmblemMaster EmblemMaster { get { return Is(GameElementType.alliance_emblem) ? G.allianceMRepos.GetAllianceEmblemMaster(master.element_m_id) : null; } }
        public ItemMaster ItemMaster { get { return Is(GameElementType.item) ? G.itemMRepos.GetItemMaster(master.element_m_id) : null; } }

        public IHero Hero
        {
            get
            {
                if (hero == null && Is(GameElementType.hero))
                {
                    // Only a hero reward builds one; for any other type hero stays null, so each
                    // read checks the type again and returns null.
                    hero = new Hero(master.element_m_id, 0L, null, null);
                }
                return hero;
            }
        }

        public PersonTitleMaster TitleMaster { get { return Is(GameElementType.person_title) ? G.playerMRepos.GetPersonTitleMaster(master.element_m_id) : null; } }
        public IList<ShopPackSetMaster> ShopPackSet { get { return Is(GameElementType.shop_pack) ? G.shopMRepos.GetShopPackSetMasters(master.element_m_id) : null; } }
        public BuildingMaster Building { get { return Is(GameElementType.building) ? G.buildingMRepos.GetBuildingClassMaster(master.element_m_id) : null; } }
        public TechnologyMaster Technology { get { return Is(GameElementType.technology) ? G.technologyMRepos.GetTechnologyMaster(master.element_m_id) : null; } }

        private bool Is(GameElementType type)
        {
            return master.game_element_type == type;
        }
    }
}
