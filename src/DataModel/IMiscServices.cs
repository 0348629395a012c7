/*
 * Supplies tips: the next loading hint and post-battle advice.
 */
namespace DataModel
{
    // その他のサービス
    public interface IMiscServices
    {
        TipsInfo GetNextLoadingHint();
        TipsInfo GetBattleResultAdvice();
    }
}
