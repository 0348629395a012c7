/*
 * Ranking entry that carries the player record. It can be built from dominance, arena or
 * alliance-member rankings, and each constructor takes the source's person while the base class
 * fills the shared fields.
 */
using Sisters;

public class PersonRankingData : RankingData
{
    private OtherPerson person;

    public PersonRankingData(DominanceRanking rankingData) : base(rankingData)
    {
        person = rankingData.person;
    }

    public PersonRankingData(ArenaRanking rankingData) : base(rankingData)
    {
        person = rankingData.person;
    }

    /// <summary>
    /// This form takes type and rank from the caller instead of from the source record.
    /// </summary>
    public PersonRankingData(DominanceMemberRanking rankingData, int type, int rank) : base(rankingData, type, rank)
    {
        person = rankingData.person;
    }

    public OtherPerson Person { get { return person; } }
}
