/*
 * Ranking entry that keeps the alliance record alongside the shared rank, point and offset fields.
 */
using Sisters;

public class AllianceRankingData : RankingData
{
    private OtherAlliance alliance;

    public AllianceRankingData(DominanceAllianceRanking rankingData) : base(rankingData)
    {
        alliance = rankingData.alliance;
    }

    public OtherAlliance Alliance { get { return alliance; } }
}
