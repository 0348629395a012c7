/*
 * Holds the client-side state of chronicle battles: the set of cleared scenario ids fed by
 * SelfRefresh, a Chronicle object rebuilt lazily from that set for whichever chronicle's term
 * holds now, and the id and army of the battle in progress. A battle runs in order. BattleStart
 * saves the city, asks the server to start, then sets BattleCondition up with the map, the fog,
 * both armies and the time limit. ReportBattleFinish then sends the result with the sortie
 * soldiers, clears the battle state and refreshes the cleared scenarios from the response.
 * AddSortieHero collects the heroes whose soldiers are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// The chronicle event shown now and the player's cleared scenarios of it (from the world map
    /// and battle responses), and the chronicle battle: its armies, start and finish.
    /// </summary>
    public class ChronicleService : IChronicleService
    {
        private readonly System.Random rnd = new System.Random((int)DateTime.Now.Ticks);
        /// <summary>
        /// Replaced as a whole by SelfRefresh and handed to each new Chronicle.
        /// </summary>
        private HashSet<int> clearedScenarioIds = new HashSet<int>();
        private Chronicle chronicle;
        private ChronicleMaster chronicleMaster;
        private ICampaignScenario unlockingCampaignScenario;
        /// <summary>
        /// Server id of the battle in progress; a value below 1 means none, and ReportBattleFinish
        /// then reports nothing.
        /// </summary>
        private long currentBattleId;
        /// <summary>
        /// Set by SetUpMyArmyData; SortieSoldiers reads its slots, so it stays null until a battle
        /// has been set up.
        /// </summary>
        private ActiveArmy myArmy;
        /// <summary>
        /// AddSortieHero keeps it free of duplicates; SortieSoldiers reports only slots whose hero
        /// id is in it.
        /// </summary>
        private readonly List<int> sortieHeroes = new List<int>();

        public ChronicleService()
        {
        }

        /// <summary>
        /// The chronicle whose display term holds now, or null; rebuilt when the term moves on to
        /// another chronicle or the cleared scenarios change.
        /// </summary>
        public IChronicle Chronicle
        {
            get
            {
                // The repository is asked on every read with the clock's Now, so the result
                // follows the term without any timer.
                var master = G.chronicleMRepos.GetMostRecentTermChronicleMaster(G.Clock.Now);
                if (master == null)
                {
                    return null;
                }
                // chronicleMaster is always assigned together with chronicle, so it is non-null
                // whenever chronicle is and the id comparison cannot fail on a cached object.
                if (chronicle == null || chronicleMaster.chronicle_id != master.chronicle_id)
                {
                    chronicleMaster = master;
                    chronicle = new Chronicle(master, clearedScenarioIds);
                }
                return chronicle;
            }
        }

        /// <summary>
        /// The campaign scenario whose clearing opens the chronicles.
        /// </summary>
        public ICampaignScenario UnlockingCampaignScenario
        {
            get
            {
                // Searched once and cached when found; while the categories are not loaded, or no
                // scenario has that id, null is returned and the search runs again on the next
                // read.
                if (unlockingCampaignScenario == null && G.campaignService.CampaignCategories != null)
                {
                    unlockingCampaignScenario = G.campaignService.CampaignCategories
                        .SelectMany(c => c.CampaignScenarios)
                        .FirstOrDefault(s => s.CampaignScenarioID == G.constant.UNLOCK_CHRONICLE_SCENARIO_NUMBER);
                }
                return unlockingCampaignScenario;
            }
        }

        public void SelfRefresh(IList<ChronicleScenarioStatus> chronicleScenarioStatus)
        {
            // A null status list is taken as no cleared scenarios, and duplicate ids collapse in
            // the set.
            clearedScenarioIds = new HashSet<int>((chronicleScenarioStatus ?? new List<ChronicleScenarioStatus>()).Select(s => s.chronicle_scenario_id));
            // Dropping the cached chronicle makes the next Chronicle read build one with the new
            // set.
            chronicle = null;
        }

        /// <summary>
        /// Open once the unlocking campaign scenario has been cleared.
        /// </summary>
        public bool CanChronicleBattle
        {
            get
            {
                var status = G.campaignService.CampaignStatus;
                // The comparison is >=, so a status row for any scenario id at or above the unlock
                // number opens it, not only the row of the unlock scenario itself.
                return status != null && status.Any(s => s.campaign_scenario_id >= G.constant.UNLOCK_CHRONICLE_SCENARIO_NUMBER);
            }
        }

        public bool IsEventModeNow
        {
            get
            {
                var current = Chronicle;
                return current != null && current.IsDuringEvent;
            }
        }

        /// <summary>
        /// Set by BattleStart before any server call and cleared only by a successful
        /// ReportBattleFinish.
        /// </summary>
        public ChronicleScenario CurrentlyRagingCampaignBattle { get; private set; }

        public void SetUpDeckData(IChronicleScenario chronicleScenario)
        {
            // The cast needs the concrete ChronicleScenario; any other IChronicleScenario throws
            // InvalidCastException.
            var scenario = (ChronicleScenario)chronicleScenario;
            var myArmyGroup = rnd.Next(1);
            // The enemy gets 1 - myArmyGroup, so with groups 0 and 1 the two armies always sit in
            // opposite groups.
            SetUpMyArmyData(myArmyGroup);
            SetUpEnemyArmyData(1 - myArmyGroup, scenario);
            BattleCondition.SetChronicleMode(true);
            BattleCondition.SetTimeLimit(scenario.TimeLimit);
        }

        /// <summary>
        /// Saves the city, then starts the battle on the server and sets the battle up from the
        /// scenario.
        /// </summary>
        public void BattleStart(ChronicleScenario scenario, IList<int> itemMIds, Action<bool> onResponse, Action onBattleEventFinished, Action onSoldierNotEnough, Action onRestrictedBattleError)
        {
            CurrentlyRagingCampaignBattle = scenario;
            // The start request is sent only from the save's completion callback, so a save that
            // never completes never starts a battle.
            G.interiorServiceRemote.Save(() =>
            {
                // A null onBattleEventFinished becomes a no-op handler, while the soldier and
                // restricted-battle handlers are passed as given, null included.
                G.chronicleServiceRemote.CallStart(scenario.ChronicleScenarioId, itemMIds, response =>
                {
                    // Runs only on a successful start; Initialize comes ahead of every other
                    // BattleCondition setter, and the battle id is kept here for
                    // ReportBattleFinish.
                    currentBattleId = response.battle_id;
                    BattleCondition.Initialize();
                    BattleCondition.SetSelectMap(scenario.Map);
                    BattleCondition.SetExistsFog(scenario.FogEnable);
                    SetUpDeckData(scenario);
                    BattleCondition.SetBattleID(response.battle_id);
                    BattleCondition.SetUsingBoostItem(response.used_items);
                    // onResponse is only ever called with true here; error codes go to the
                    // handlers in the dictionary instead.
                    onResponse(true);
                },
                new Dictionary<ErrorCode, Action> {
                    { ErrorCode.BATTLE_EVENT_FINISHED, onBattleEventFinished ?? (() => { }) },
                    { ErrorCode.SOLDIER_NOT_ENOUGH, onSoldierNotEnough },
                    { ErrorCode.RESTRICTED_BATTLE, onRestrictedBattleError } });
            }, false);
        }

        /// <summary>
        /// False when no battle was started, so there is nothing to report.
        /// </summary>
        public bool ReportBattleFinish(BattleFinishReason finishType, Action<BattleResultRewards, List<ChronicleScenarioStatus>> callback, Action onBattleEventFinished)
        {
            // Worked case: after a successful finish currentBattleId is 0, so a second report
            // returns false without calling the server.
            if (currentBattleId < 1) return false;
            // SortieSoldiers is evaluated now, from the army loaded at start and the heroes added
            // since.
            G.chronicleServiceRemote.CallFinish(currentBattleId, finishType, SortieSoldiers, G.objectiveService.PreAchievedIdsForServerCheck, response =>
            {
                // Battle state is reset only on success; the BATTLE_EVENT_FINISHED handler leaves
                // currentBattleId as it was.
                currentBattleId = 0;
                CurrentlyRagingCampaignBattle = null;
                // The cleared set is refreshed before rewards are applied and before callback
                // runs, so the callback already sees the new Chronicle.
                SelfRefresh(response.chronicle_scenario_status);
                foreach (var limitBreak in response.battle_result_rewards.limit_break_results)
                {
                    G.deckService.UpdateMergeHeroAndSocialPoint(limitBreak);
                }
                foreach (var stat in response.battle_result_rewards.objective_statistics)
                {
                    G.objectiveService.UpdateObjectiveCriteriaTotal(stat.ObjectiveGroup, stat.TotalValue);
                }
                if (callback != null)
                {
                    callback(response.battle_result_rewards, response.chronicle_scenario_status);
                }
            },
            new Dictionary<ErrorCode, Action> { { ErrorCode.BATTLE_EVENT_FINISHED, onBattleEventFinished ?? (() => { }) } });
            return true;
        }

        public void AddSortieHero(int heroMId)
        {
            if (!sortieHeroes.Contains(heroMId))
            {
                sortieHeroes.Add(heroMId);
            }
        }

        public IList<SortieSoldier> SortieSoldiers
        {
            get
            {
                var result = new List<SortieSoldier>();
                // Because myArmy is checked in the loop condition, the result is an empty list
                // before any battle has been set up.
                for (int i = 0; myArmy != null && i < myArmy.Length; i++)
                {
                    // Each reported slot gives its hero, soldier type and the soldier count loaded
                    // when the army was set up.
                    if (myArmy[i].isValid && sortieHeroes.Contains(myArmy[i].hero_m_id))
                    {
                        result.Add(new SortieSoldier(myArmy[i].hero_m_id, myArmy[i].s_battle_soldier_m_id, myArmy[i].s_num));
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The active deck, each slot loading at most its hero's soldiers from what the player
        /// holds, in deck order.
        /// </summary>
        private void SetUpMyArmyData(int groupId)
        {
            var civilization = G.playerCivilization.CurrentCivilization;
            var deck = G.deckService.ActiveDeck;
            var heroes = deck.GetHeroes();
            // heroes, soldierTypeIds and counts are all indexed by deck slot, from 0 to
            // DECK_MEMBER_COUNT - 1.
            var soldierTypeIds = deck.GetTroops().Select(t => t.SoldierTypeId).ToArray();
            var counts = new int[Constants.DECK_MEMBER_COUNT];
            // supply is counted down as slots load, so an earlier slot has first claim on a
            // soldier type that several slots share.
            var supply = G.battleSrvc.GetSoldierCounts();
            for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
            {
                int wanted = heroes[i] != null ? heroes[i].NumberOfSoldier : 0;
                int held;
                // Worked example: slots 0 and 1 each want 30 of a type with 50 held, so slot 0
                // loads 30 and slot 1 loads 20; a type missing from supply leaves the slot at 0,
                // as does an empty slot wanting 0.
                if (supply.TryGetValue(soldierTypeIds[i], out held))
                {
                    counts[i] = Math.Min(wanted, held);
                    supply[soldierTypeIds[i]] = held - counts[i];
                }
            }
            myArmy = new ActiveArmy(G.playerService.ID, deck.ID, civilization.CivilizationID, civilization.Age, G.city.TechnologyTree.UnlockedTechnologies,
                heroes, soldierTypeIds, counts, G.playerService.Name, G.playerService.Level, string.Empty);
            myArmy.GroupID = groupId;
            BattleCondition.SetUpMyArmyData(myArmy);
        }

        /// <summary>
        /// The scenario's enemy deck and reinforcements, with its technology pack and AI.
        /// </summary>
        private void SetUpEnemyArmyData(int groupId, ChronicleScenario scenario)
        {
            BattleCondition.SetEnemyPlayerAIData(scenario.EnemyAI, false, scenario.EnemyAISetting);
            BattleCondition.SetEnemyAddBrInfo(scenario.BattleResourceGetBase, scenario.BattleResourceAddInterval, scenario.BattleResourceStartValue);
            var heroes = new IHero[Constants.DECK_MEMBER_COUNT];
            var soldierIds = new int[Constants.DECK_MEMBER_COUNT];
            var quantities = new int[Constants.DECK_MEMBER_COUNT];
            foreach (var slot in G.unitMRepos.GetDeckPackMaster(scenario.EnemyDeckId))
            {
                // Slots whose order_id lies outside 0 to DECK_MEMBER_COUNT - 1 are skipped; slots
                // never filled keep a null hero and 0 soldiers.
                if (slot.order_id < 0 || slot.order_id >= Constants.DECK_MEMBER_COUNT)
                    continue;
                heroes[slot.order_id] = new Hero(new PersonHero(int.MaxValue, 0, 0, slot.hero_level, slot.hero_m_id, 0L), scenario.EnemyCivilizationId, scenario.EnemyAge);
                soldierIds[slot.order_id] = slot.soldier_id;
                quantities[slot.order_id] = slot.soldier_quantity;
                // The AI is registered under the same slot index as the army arrays.
                BattleCondition.AddEnemyAIData(slot.order_id, slot.enemy_ai);
            }
            var reinforceHeroes = new IHero[Constants.DECK_MEMBER_COUNT];
            var reinforceSoldierIds = new int[Constants.DECK_MEMBER_COUNT];
            var reinforceQuantities = new int[Constants.DECK_MEMBER_COUNT];
            var index = 0;
            // Reinforcements fill indices in the order the repository returns them; rows beyond
            // DECK_MEMBER_COUNT are dropped.
            foreach (var reinforce in G.campaignMRepos.GetEnemyReinforcementMaster(scenario.ReinforcementDeckId))
            {
                if (index >= Constants.DECK_MEMBER_COUNT)
                    break;
                reinforceHeroes[index] = new Hero(new PersonHero(int.MaxValue, 0, 0, reinforce.hero_level, reinforce.hero_m_id, 0L), scenario.EnemyCivilizationId, scenario.EnemyAge);
                reinforceSoldierIds[index] = reinforce.soldier_id;
                reinforceQuantities[index] = reinforce.soldier_quantity;
                // The event and AI data carry the same index as the reinforcement army's arrays,
                // which ties each event to its slot.
                BattleCondition.AddReinforcementEvent(new CampaignReinforcementEvent(reinforce.reinforcement_point_id, index, reinforce.reinforcement_type, reinforce.reinforcement_time, reinforce.special_effect));
                BattleCondition.AddReinforcementAIData(index, reinforce.reinforcement_ai);
                index++;
            }
            // One technology list is shared by the main enemy army and its reinforcements.
            var technologyIds = G.technologyMRepos.GetTechnologyPackMaster(scenario.EnemyTechnologyPackId).Select(t => t.technology_m_id).ToList();
            // Both enemy armies take the group passed in by SetUpDeckData, opposite the player's.
            BattleCondition.SetUpEnemyArmyData(new ActiveArmy(int.MaxValue, 0L, scenario.EnemyCivilizationId, scenario.EnemyAge, technologyIds,
                heroes, soldierIds, quantities, string.Empty, 1, string.Empty) { GroupID = groupId });
            BattleCondition.SetUpReinforcementArmyData(new ActiveArmy(int.MaxValue, 0L, scenario.EnemyCivilizationId, scenario.EnemyAge, technologyIds,
                reinforceHeroes, reinforceSoldierIds, reinforceQuantities, string.Empty, 1, string.Empty) { GroupID = groupId });
        }
    }
}
