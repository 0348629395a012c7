/*
 * Holds the options for one battle: mode flags, the map and its object placement, the armies with
 * their AI tables, reinforcements, the time limit, fog and the battle resource settings. The
 * constructor runs Initialize, which can also be called later to reset an instance. Initialize
 * reads G.constant, so the constants must be loaded before a BattleSetting is created.
 */
using System.Collections.Generic;
using DataModelImplements;

namespace DataModel
{
    public class BattleSetting
    {
        public BattleSetting()
        {
            Initialize();
        }

        public bool IsTutorial { get; set; }
        public bool IsCampaign { get; set; }
        public bool IsRob { get; set; }
        public bool IsRevenge { get; set; }
        public bool IsChronicle { get; set; }
        public bool IsDominance { get; set; }
        /// <summary>
        /// Derived, with no setter: true when either the arena or the friend sync flag is set.
        /// </summary>
        public bool IsSync { get { return IsSyncArena || IsSyncFriend; } }
        public bool IsSyncArena { get; set; }  //!< ソロプレイ時はfalseに
        public bool IsSyncFriend { get; set; } //!< ソロプレイ時はfalseに

        public Sisters.BattleMapMaster Map { get; set; }
        public Dictionary<int, List<object>> MapObjectPlacement { get; set; }

        public ActiveArmy MyArmy { get; set; }
        public ActiveArmy EnemyArmy { get; set; }

        public ActiveArmy ReinforcementArmy { get; set; }
        public List<CampaignReinforcementEvent> ReinforcementEvents { get; set; }

        public Dictionary<int, int> EnemyAI { get; set; }         //< 戦闘状態数値 : AIマスターID
        public Dictionary<int, int> ReinforcementAI { get; set; } //< 戦闘状態数値 : AIマスターID

        public int TimeLimit { get; set; }

        public bool ExistsFog { get; set; }

        public int InitialBattleResource { get; set; }          //!<  初期値
        public float BattleResourceAddInterval { get; set; }  //!<  増加値を得るインターバル

        public void Initialize()
        {
            IsTutorial = false;
            IsCampaign = false;
            IsRob = false;
            IsRevenge = false;
            IsChronicle = false;
            IsDominance = false;
            IsSyncArena = false;
            IsSyncFriend = false;

            Map = null;
            // Collections are reset to new empty instances rather than null, so callers can add to
            // them without null checks, while the map and armies return to null.
            MapObjectPlacement = new Dictionary<int, List<object>>();

            MyArmy = null;
            EnemyArmy = null;

            ReinforcementArmy = null;
            ReinforcementEvents = new List<CampaignReinforcementEvent>();

            EnemyAI = new Dictionary<int, int>();
            ReinforcementAI = new Dictionary<int, int>();

            TimeLimit = 0;

            ExistsFog = false;

            InitialBattleResource = G.constant.BATTLE_RESOURCE_START_VALUE;
            // The constant goes through Permillion.ToRate and is narrowed to float.
            BattleResourceAddInterval = (float)Permillion.ToRate(G.constant.BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL);
        }
    }
}
