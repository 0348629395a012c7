/*
 * Holds the start, end and current points of an HP animation with its tier results; CurrentPoint
 * begins at the start point.
 */
namespace BattleResult
{
    /// <summary>
    /// HPアニメーション用データ
    /// </summary>
    public class HPAnimData
    {
        public int StartPoint;
        public int EndPoint;
        public int CurrentPoint;
        public DataModel.TierResults TierResults;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HPAnimData(int startP, int endP, DataModel.TierResults results)
        {
            StartPoint = CurrentPoint = startP;
            EndPoint = endP;
            TierResults = results;
        }
    }
}
