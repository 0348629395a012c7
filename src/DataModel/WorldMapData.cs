/*
 * Holds a world map campaign category id and scenario id together with their master records, which
 * are looked up once in the constructor. Assigning new ids to the public fields later does not
 * reload the masters.
 */
namespace DataModel
{
    using DataModelImplements;
    using Sisters;

    /// <summary>
    /// World Map data class to freeze field value to next time.
    /// </summary>
    public class WorldMapData
    {
        public int campaignCategoryId;
        public int campaignScenarioId;

        public WorldMapCampaignCategoryMaster campaignCategoryMaster;
        public WorldMapCampaignScenarioMaster campaignScenarioMaster;

        public WorldMapData(int campaignCategoryId, int campaignScenarioId)
        {
            this.campaignCategoryId = campaignCategoryId;
            this.campaignScenarioId = campaignScenarioId;

            campaignCategoryMaster = G.campaignMRepos.GetWorldMapCampaignCategoryMaster(campaignCategoryId);
            campaignScenarioMaster = G.campaignMRepos.GetWorldMapScenarioMaster(campaignScenarioId);
        }
    }
}
