/*
 * Bundles the deployable battle buildings, keyed by int, with the list of int ids that can be
 * built. The caller's collections are stored by reference, and the public fields and read-only
 * properties expose those same objects.
 */
using System.Collections.Generic;

namespace DataModel
{
    public class AvailableBattleBuildingsSet
    {
        public Dictionary<int, BattleBuildingDeployable> availableBattleBuildings;
        public List<int> buildableBuildings;

        public AvailableBattleBuildingsSet(
            Dictionary<int, BattleBuildingDeployable> availableBattleBuildings,
            List<int> buildableBuildings)
        {
            this.availableBattleBuildings = availableBattleBuildings;
            this.buildableBuildings = buildableBuildings;
        }

        public Dictionary<int, BattleBuildingDeployable> AvailableBattleBuildings
        {
            get { return availableBattleBuildings; }
        }

        public List<int> BuildableBuildings
        {
            get { return buildableBuildings; }
        }
    }
}
