/*
 * Exposes a building item by its master ID and resolves every other property afresh on each read:
 * a new BuildingClassData, the owned count from the item service, and the name and graphic from
 * the class master.
 */
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class MyBuildingItem : IMyItemBase, IMyBuildingItem
    {
        public MyBuildingItem(int building_m_id)
        {
            BuildingMID = building_m_id;
        }

        public int BuildingMID { get; private set; }

        public IBuildingClassData Building { get { return new BuildingClassData(BuildingMID); } }

        public int Amount { get { return G.itemService.CountBuildingItem(BuildingMID); } }

        private BuildingMaster BuildingMaster { get { return G.buildingMRepos.GetBuildingClassMaster(BuildingMID); } }
        private BuildingLevelMaster BuildingLevelMaster { get { return G.buildingMRepos.GetBuildingLevelMaster(BuildingMID, 1); } }

        public string Name { get { return BuildingMaster.Name; } }
        public string Graphic { get { return BuildingMaster.graphic; } }
        /// <summary>
        /// The description comes from the level 1 level master, not the class master; AmountLimit
        /// is a fixed 99.
        /// </summary>
        public string Description { get { return BuildingLevelMaster.Description; } }

        public int AmountLimit { get { return 99; } }
    }
}
