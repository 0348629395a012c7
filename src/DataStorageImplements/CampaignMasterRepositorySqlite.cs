/*
 * Answers campaign and world-map master data queries by building an SQL condition string for each
 * call and passing it, with the stored connection, to the matching LoadAll. Nothing is cached, so
 * every call reads again. Single-row lookups take the first row LoadAll yields and return null
 * when there is none, while list lookups return the LoadAll sequence directly. Enum arguments are
 * cast to int and booleans written as 1 or 0, so the formatted conditions compare plain integers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;

namespace DataStorageImplements
{
    public class CampaignMasterRepositorySqlite
        : DataStorage.ICampaignMasterRepository
    {
        /// <summary>
        /// Kept from construction, and every query below goes through it.
        /// </summary>
        private SqliteConnection conn;

        public CampaignMasterRepositorySqlite(SqliteConnection conn)
        {
            this.conn = conn;
        }

        public IEnumerable<Sisters.WorldMapCampaignCategoryMaster> GetWorldMapCampaignCategoryMasterList()
        {
            // The condition 1 is true for every row, so this clause only supplies the ordering by
            // campaign_category_id.
            return Sisters.WorldMapCampaignCategoryMaster.LoadAll(conn, "1 ORDER BY campaign_category_id");
        }

        public Sisters.WorldMapCampaignCategoryMaster GetWorldMapCampaignCategoryMaster(int campaign_category_id)
        {
            return Sisters.WorldMapCampaignCategoryMaster.LoadAll(
                conn,
                string.Format("campaign_category_id = {0}", campaign_category_id)
            ).FirstOrDefault();
        }

        public Sisters.WorldMapCampaignCategoryPositionMaster GetWorldMapCampaignCategoryPositionMaster(int id)
        {
            return Sisters.WorldMapCampaignCategoryPositionMaster.LoadAll(
                conn,
                string.Format("id = {0}", id)
            ).FirstOrDefault();
        }

        public IEnumerable<Sisters.WorldMapCampaignCategoryPositionMaster> GetWorldMapCampaignCategoryPositionMasterList(int campaign_category_id, Sisters.WorldMapPositionType positionType)
        {
            // positionType is written as its integer value so it can be compared with the type
            // column.
            return Sisters.WorldMapCampaignCategoryPositionMaster.LoadAll(
                conn,
                string.Format("campaign_category_id = {0} AND type = {1}", campaign_category_id, (int)positionType)
            );
        }

        public IEnumerable<Sisters.WorldMapCampaignScenarioMaster> GetWorldMapCampaignScenarioMasterList(int campaign_category_id)
        {
            // Scenarios for one category, in ascending campaign_scenario_id order.
            return Sisters.WorldMapCampaignScenarioMaster.LoadAll(
                conn,
                string.Format("campaign_category_id = {0} ORDER BY campaign_scenario_id", campaign_category_id)
            );
        }

        public Sisters.WorldMapCampaignScenarioMaster GetWorldMapCampaignLastScenarioMaster()
        {
            // Descending order makes the first row the scenario with the highest
            // campaign_scenario_id, and an empty result gives null.
            return Sisters.WorldMapCampaignScenarioMaster.LoadAll(
                conn,
                "1 ORDER BY campaign_scenario_id DESC"
            ).FirstOrDefault();
        }

        public Sisters.WorldMapCampaignScenarioMaster GetWorldMapCampaignScenarioMaster(int campaign_scenario_id)
        {
            return Sisters.WorldMapCampaignScenarioMaster.LoadAll(
                conn,
                string.Format("campaign_scenario_id = {0}", campaign_scenario_id)
            ).FirstOrDefault();
        }

        public Sisters.WorldMapCampaignScenarioMaster GetWorldMapScenarioMaster(int m_id)
        {
            // Runs the same filter as GetWorldMapCampaignScenarioMaster, taking the scenario id
            // under the name m_id.
            return Sisters.WorldMapCampaignScenarioMaster.LoadAll(
                conn,
                string.Format("campaign_scenario_id = {0}", m_id)
            ).FirstOrDefault();
        }

        public Sisters.WorldMapCampaignScenarioMaster GetFirstScenarioMaster()
        {
            // Returns the scenario with the lowest campaign_scenario_id, and LIMIT 1 keeps the
            // query to one row before FirstOrDefault.
            return Sisters.WorldMapCampaignScenarioMaster.LoadAll(
                conn, "1 ORDER BY campaign_scenario_id LIMIT 1"
            ).FirstOrDefault();
        }
        
        public int GetScenarioCount()
        {
            // Counts by loading every scenario row and enumerating it, so the cost grows with the
            // size of the table.
            int count = Sisters.WorldMapCampaignScenarioMaster.LoadAll(conn, "1").Count();
            return count;
        }

        public Sisters.WorldMapCampaignScenarioMaster GetUnclearedIDLeast(IList<Sisters.CampaignStatus> cleared)
        {
            // The HashSet gives constant-time membership tests and absorbs duplicate cleared
            // entries. A null list throws from Select.
            var scenarioIds = new HashSet<int>(cleared.Select(datum => datum.campaign_scenario_id));
            // Filters and sorts all scenarios in memory. With scenarios 1 to 5 and cleared 1, 2
            // and 4, the result is scenario 3, and when every scenario is cleared it is null.
            return Sisters.WorldMapCampaignScenarioMaster.LoadAll(conn, "1").Where(
                scenario => !scenarioIds.Contains(scenario.campaign_scenario_id)
            ).OrderBy(
                scenario => scenario.campaign_scenario_id
            ).FirstOrDefault();
        }

        public Sisters.WorldMapGraphicMaster GetWorldMapGraphicMaster(int id)
        {
            return Sisters.WorldMapGraphicMaster.LoadAll(conn, string.Format("id = {0}", id)).FirstOrDefault();
        }

        public Sisters.WorldMapTreasureMaster GetWorldMapTreasureMaster(Sisters.GameElementType game_element_type)
        {
            // The element type is cast to int for the condition, and the first treasure row or
            // null is returned.
            return Sisters.WorldMapTreasureMaster.LoadAll(
                conn,
                string.Format("game_element_type = {0}", (int)game_element_type)
            ).FirstOrDefault();
        }

        public IEnumerable<Sisters.WorldMapGraphicMaster> GetWorldMapGraphicMasterList(Sisters.WorldMapGraphicType graphic_type)
        {
            return Sisters.WorldMapGraphicMaster.LoadAll(conn, string.Format("type = {0}", (int)graphic_type));
        }

        public Sisters.CampaignLevelMaster GetCampaignLevelMaster(int campaign_scenario_id, Sisters.CampaignDifficulty difficulty)
        {
            // Takes one level row per scenario and difficulty and ignores any further matches.
            foreach (var data in Sisters.CampaignLevelMaster.LoadAll(conn, String.Format("campaign_scenario_id = {0} AND difficulty = {1}", campaign_scenario_id, (int)difficulty)))
            {
                return data;
            }

            return null;
        }

        public IEnumerable<Sisters.CampaignRewardMaster> GetCampaignRewardMasterList(int campaign_scenario_id, Sisters.CampaignDifficulty difficulty, bool is_first)
        {
            // is_first is written as 1 or 0, so true and false select separate sets of reward rows
            // for the same scenario and difficulty.
            return Sisters.CampaignRewardMaster.LoadAll(conn, String.Format("campaign_scenario_id = {0} AND difficulty = {1} AND is_first = {2}", campaign_scenario_id, (int)difficulty, is_first ? 1 : 0));
        }

        public Sisters.CampaignRewardMaster GetRewardMaster(int m_id)
        {
            return Sisters.CampaignRewardMaster.LoadAll(conn, String.Format("id = {0}", m_id)).FirstOrDefault();
        }

        public IEnumerable<Sisters.CampaignRewardMaster> GetTechnologyRewardMasterList()
        {
            // Filters only on a fixed game_element_type, so the result does not depend on scenario
            // or difficulty.
            return Sisters.CampaignRewardMaster.LoadAll(conn, String.Format("game_element_type = {0}",70));
        }

        public IEnumerable<Sisters.CampaignReinforcementMaster> GetEnemyReinforcementMaster(int id)
        {
            // Returns all reinforcement rows that share the deck id, in whatever order LoadAll
            // yields them.
            return Sisters.CampaignReinforcementMaster.LoadAll(conn, String.Format("reinforcement_deck_id = {0}", id));
        }
        public IEnumerable<Sisters.CampaignWinConditionPackMaster> GetCampaignWinConditionPackMaster(int winConditionPackId)
        {
            return Sisters.CampaignWinConditionPackMaster.LoadAll(conn, String.Format("win_condition_pack_id = {0}", winConditionPackId));
        }

        public IEnumerable<Sisters.CampaignLoseConditionPackMaster> GetCampaignLoseConditionPackMaster(int loseConditionPackId)
        {
            return Sisters.CampaignLoseConditionPackMaster.LoadAll(conn, String.Format("lose_condition_pack_id = {0}", loseConditionPackId));
        }

        public Sisters.CampaignConditionMaster GetCampaignConditionMaster(int id)
        {
            // Fetches a single condition by its own id, separate from the win and lose pack lists
            // above.
            return Sisters.CampaignConditionMaster.LoadAll(conn, String.Format("id = {0}", id)).FirstOrDefault();
        }
       
    }
}
