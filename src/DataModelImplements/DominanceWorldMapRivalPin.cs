/*
 * Presents one rival as a world-map pin. The coordinates come from a position master, and the
 * identity, icon, age and civilization come from the rival's person record. Each property reads
 * these objects on every access.
 */
using DataModel;
using Sisters;

namespace DataModelImplements {
    public class DominanceWorldMapRivalPin : IWorldMapPin, IDominanceWorldMapRivalPin {
        private DominanceWorldMapPositionMaster dominanceWorldMapPositionMaster;
        private DominanceRival dominanceRival;

        public DominanceWorldMapRivalPin(DominanceWorldMapPositionMaster dominanceWorldMapPositionMaster, DominanceRival dominanceRival) {
            this.dominanceWorldMapPositionMaster = dominanceWorldMapPositionMaster;
            this.dominanceRival = dominanceRival;
        }

        public int PinX { get { return this.dominanceWorldMapPositionMaster.pin_x; } }

        public int PinY { get { return this.dominanceWorldMapPositionMaster.pin_y; } }

        public int PersonId { get { return this.dominanceRival.person.ID; } }

        public string Name { get { return this.dominanceRival.person.Name; } }

        public string IconGraphic { get { return this.dominanceRival.person.IconGraphic; } }

        public int Age { get { return this.dominanceRival.person.Age; } }

        public int CivilizationId { get { return this.dominanceRival.person.Civilization.ID; } }

        public string CivilizationName { get { return this.dominanceRival.person.Civilization.Name; } }

        /// <summary>
        /// Scans the rival's ranks for the first entry with the requested award type and returns
        /// its rank. It returns 0 when no entry matches, so callers cannot tell that case apart
        /// from a stored rank of 0.
        /// </summary>
        public int GetRank(DominanceRankingAwardType award_type) {
            foreach (var rank in this.dominanceRival.ranks) {
                if (rank.award_type == award_type) return rank.rank;
            }

            return 0;
        }
    }
}
