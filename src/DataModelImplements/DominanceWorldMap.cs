/*
 * Builds rival pins by pairing the dominance's map position masters with rival entries in order:
 * the first position gets the first rival, and so on.
 */
using DataModel;
using Sisters;
using System.Collections.Generic;

namespace DataModelImplements {
    public class DominanceWorldMap : IDominanceWorldMap {
        private IEnumerable<DominanceWorldMapPositionMaster> dominanceWorldMapPositionMasters;
        private IList<DominanceRival> dominanceRivals;

        public DominanceWorldMap(int dominanceId, IList<DominanceRival> dominanceRivals) {
            this.dominanceWorldMapPositionMasters = G.dominanceMRepos.GetDominanceWorldMapPositionMasterList(dominanceId);
            this.dominanceRivals = dominanceRivals;
        }

        public IList<IDominanceWorldMapRivalPin> RivalPins {
            // Each read consumes rivals. Every paired rival is removed from the list held since
            // construction, which is the caller's own list, so a second read pairs only what is
            // left. For example, 5 positions and 3 rivals give 3 pins and an empty list.
            get {
                var rivalPins = new List<IDominanceWorldMapRivalPin>();
                foreach (var dominanceWorldMapPositionMaster in this.dominanceWorldMapPositionMasters) {
                    if (this.dominanceRivals == null) break;
                    if (this.dominanceRivals.Count == 0) break;
                    var dominanceRival = this.dominanceRivals[0];
                    this.dominanceRivals.RemoveAt(0);
                    rivalPins.Add(new DominanceWorldMapRivalPin(dominanceWorldMapPositionMaster, dominanceRival));
                }
                return rivalPins;
            }
        }
    }
}
