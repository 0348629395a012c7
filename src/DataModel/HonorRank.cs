/*
 * Holds one honor-ranking entry: the ranked person, rank, points and data position. The person's
 * tier master, type and title are looked up through G.tireMRepos from the person's tier_class_m_id
 * on every read. Nothing is cached, so ChangePerson also changes what those tier properties
 * return.
 */
using DataModel;
using Sisters;
using DataModelImplements;

namespace DataModel
{
    public class HonorRank
    {
        public HonorRank(OtherPerson person,int rank,int points, int data_position)
        {
            Person = person;
            Rank = rank;
            Points = points;
            DataPosition = data_position;
        }

        public OtherPerson Person { get; private set; }

        public int Rank { get; private set; }

        public int Points { get; private set; }

        public int DataPosition { get; private set; }

        /// <summary>
        /// A fresh repository lookup on each access; TierType and TierTitle each trigger their own
        /// lookup.
        /// </summary>
        public TierClassesMaster TierClassesMaster { get { return G.tireMRepos.GetTireClassesMaster(Person.tier_class_m_id); } }

        public TierType TierType { get { return TierClassesMaster.tier_type; } }

        public string TierTitle { get { return TierClassesMaster.Title; } }

        /// <summary>
        /// Later tier lookups use the new person's tier_class_m_id.
        /// </summary>
        public void ChangePerson(OtherPerson person) { Person = person; }

    }
}
