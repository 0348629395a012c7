/*
 * Wraps one battle-result participant record together with how the battle ended, and exposes the
 * person's fields as read-only properties. Title, icon sprite and army are looked up or built on
 * first read and then cached in private fields. Building the army reads PlayerID, CivilizationID,
 * Age, Name, Level and IconGraphic, so the first Army access also fills the icon cache. The army
 * is laid out slot by slot from the deck details, matched on order_id.
 */
using System.Linq;
using DataModel;
using Sisters;
using BattleFinishType = BattleModel.BattleFinishType;

namespace DataModelImplements
{
    public class SyncBattleResultPerson : ISyncBattleResultPerson
    {
        #region MEMBER
        // 戦のフィールド
        private SyncBattleResultPersonInfo info;
        /// <summary>
        /// Cache for Army; it stays null until the first read, and later reads reuse the same
        /// instance.
        /// </summary>
        private ActiveArmy army;
        private PersonTitleMaster titleMaster;
        /// <summary>
        /// Cache for IconGraphic; null means not yet looked up, so a null SpriteName causes a fresh
        /// lookup on every read.
        /// </summary>
        private string iconGraphic;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// 引数にあたるデータから自身のインスタンスを初期化して返します。
        /// </summary>
        public SyncBattleResultPerson(SyncBattleResultPersonInfo info, BattleFinishType finishType)
        {
            this.info = info;
            FinishType = finishType;
        }
        #endregion

        #region PROPERTIES

        public BattleFinishType FinishType { get; private set; }

        public int PlayerID
        {
            get
            {
                return info.person.person_id;
            }
        }

        public string Name
        {
            get
            {
                return info.person.name;
            }
        }

        public int Level
        {
            get
            {
                return info.person.level;
            }
        }

        public int CivilizationID
        {
            get
            {
                return info.person.civilization_m_id;
            }
        }

        public int Age
        {
            get
            {
                return info.person.civilization_age;
            }
        }

        public int CivilizationLevel
        {
            get
            {
                return info.person.civilization_level;
            }
        }
        
        public PersonTitleMaster Title
        {
            get
            {
                // The repository is queried once per instance; later reads return the cached
                // master even if the repository changes.
                if (titleMaster == null)
                {
                    titleMaster = G.playerMRepos.GetPersonTitleMaster(info.person.title_m_id);
                }
                return titleMaster;
            }
        }

        public string IconGraphic
        {
            get
            {
                if (iconGraphic == null)
                {
                    // The icon comes from the hero master chosen by icon_hero_m_id, not from any
                    // hero in the deck.
                    HeroMaster heroMaster = G.unitMRepos.GetHeroMaster(info.person.icon_hero_m_id);
                    iconGraphic = heroMaster.SpriteName;
                }
                return iconGraphic;
            }
        }

        /// <summary>
        /// 三階建築物のギルドを所有しているかどうか。
        /// </summary>
        public bool IsGrandMaster
        {
            get { return info.person.is_grand_master; }
        }

        /// <summary>
        /// 自分自身かどうか。
        /// </summary>
        public bool IsMe
        {
            // True only when this participant's person_id equals the logged-in player's ID.
            get { return PlayerID == G.playerService.ID; }
        }

        /// <summary>
        /// 本陣データ。
        /// </summary>
        public ActiveArmy Army
        {
            get
            {
                if (army == null)
                {
                    army = BuildArmy();
                }
                return army;
            }
        }
        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// 本陣データを構築します。
        /// </summary>
        private ActiveArmy BuildArmy()
        {
            // Heroes, soldier types and soldier counts share slot indexes and each ends with
            // exactly DECK_MEMBER_COUNT entries, so they must stay aligned.
            IHero[] heroes = new IHero[Constants.DECK_MEMBER_COUNT];
            var soldierTypeIds = new System.Collections.Generic.List<int>(Constants.DECK_MEMBER_COUNT);
            var soldierCounts = new System.Collections.Generic.List<int>(Constants.DECK_MEMBER_COUNT);
            for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
            {
                // If two details share an order_id, only the first is used, and details whose
                // order_id falls outside the slot range are ignored. For example, details with
                // order_id 0 and 2 fill slots 0 and 2, and slot 1 stays empty.
                var deckDetail = info.deck_details.FirstOrDefault(d => d.order_id == i);
                if (deckDetail == null)
                {
                    // 英雄が存在しない場合
                    heroes[i] = null;
                    // Empty slots still add zero entries so that later slots keep their indexes in
                    // both lists.
                    soldierTypeIds.Add(0);
                    soldierCounts.Add(0);
                }
                else
                {
                    // 英雄が存在する場合
                    heroes[i] = new Hero(
                        deckDetail.hero_m_id
                        , deckDetail.hero_m_id
                        , deckDetail.hero_level
                        , 0, 0
                        , 0
                    );
                    soldierTypeIds.Add(deckDetail.soldier_m_id);
                    soldierCounts.Add(deckDetail.soldier_number);
                }
            }

            // The participant's own ID and civilization data are passed in, while 0L and an empty
            // list fill the remaining arguments.
            ActiveArmy army = new ActiveArmy(
                PlayerID,
                0L,
                CivilizationID,
                Age,
                new System.Collections.Generic.List<int>(),
                heroes,
                soldierTypeIds,
                soldierCounts,
                Name,
                Level,
                IconGraphic
            );
            return army;
        }
        #endregion
    }
}
