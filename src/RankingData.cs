/*
 * Common ranking entry holding id, award type, rank, point and paging offset. It can be built from
 * each server ranking record or from explicit values, and ConvPointTime renders the point as an
 * elapsed time.
 */
using Sisters;


public class RankingData
{
    private long id;
    private int type;
    private int rank;
    private int point;
    private int offset;

    public RankingData(long id, int type, int rank, int point, int offset)
    {
        this.id = id;
        this.type = type;
        this.rank = rank;
        this.point = point;
        this.offset = offset;
    }

    public RankingData(DominanceRanking rankingData)
    {
        id = rankingData.person.id;
        type = (int)rankingData.award_type;
        rank = rankingData.rank;
        point = rankingData.point;
        offset = rankingData.offset;
    }

    /// <summary>
    /// Arena records have no award type, so type keeps its default 0, and the arena score is stored
    /// as point.
    /// </summary>
    public RankingData(ArenaRanking rankingData)
    {
        id = rankingData.person.id;
        rank = rankingData.rank;
        point = rankingData.score;
        offset = rankingData.offset;
    }


    public RankingData(DominanceAllianceRanking rankingData)
    {
        id = rankingData.alliance.id;
        type = (int)rankingData.award_type;
        rank = rankingData.rank;
        point = rankingData.point;
        offset = rankingData.offset;
    }

    /// <summary>
    /// Entry with no id or point; offset is set equal to rank.
    /// </summary>
    public RankingData(int type, int rank)
    {
        this.type = type;
        this.rank = rank;
        this.offset = rank;
    }

    /// <summary>
    /// The caller supplies type and rank, and offset copies the rank, as in the two-argument form.
    /// </summary>
    public RankingData(DominanceMemberRanking rankingData, int type, int rank)
    {
        id = rankingData.person.id;
        this.type = type;
        this.rank = rank;
        point = rankingData.point;
        offset = rank;
    }


    public long ID { get { return id; } }
    public int Type { get { return type; } }
    public int Rank { get { return rank; } }
    public int Point { get { return point; } }
    public int Offset { get { return offset; } }

    public string ConvPointTime()
    {
        // Point is read as a per-million value: ToRate converts it, and that rate times 1000 goes
        // to the battle elapsed-time formatter.
        return TimeFormat.BattleElapsedTime(DataModel.Permillion.ToRate(point) * 1000);
    }
}
