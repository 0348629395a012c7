/*
 * Gives the tier-class masters next to a given id by looking up id minus one and id plus one
 * through G.tireMRepos on each access.
 */
using DataModel;
using DataModelRemote;
using Sisters;

namespace DataModelImplements
{
    public class AroundTireClassesMasters : IAroundTireClassesMasters
    {
        int TireClassesMasterId;
        public AroundTireClassesMasters(int TireClassesMasterId)
        {
            this.TireClassesMasterId = TireClassesMasterId;
        }

        /// <summary>
        /// For id 5, lower asks for 4 and higher for 6; neither result is cached.
        /// </summary>
        public TierClassesMaster lower { get { return G.tireMRepos.GetTireClassesMaster(TireClassesMasterId - 1); } }

        public TierClassesMaster higher { get { return G.tireMRepos.GetTireClassesMaster(TireClassesMasterId + 1); } }

    }
}
