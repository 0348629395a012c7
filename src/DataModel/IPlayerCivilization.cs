using System.Collections.Generic;

namespace DataModel
{
    /// <summary>
    /// The civilizations the player owns, and switching or evolving between them.
    /// </summary>
    public interface IPlayerCivilization
    {
        /// <summary>
        /// 使用中の文明
        /// </summary>
        ICivilization CurrentCivilization { get; }

        /// <summary>
        /// プレイヤーの所有文明一覧
        /// </summary>
        IList<ICivilization> GetPlayerCivilizationList(CivilizationSortType t = CivilizationSortType.SORT_BY_ID);

        /// <summary>
        /// 進化出来る最大の進化段階(新規なら10)
        /// </summary>
        int MaxAge { get; }

        /// <summary>
        /// 文明変更可能までの残り時間
        /// </summary>
        long RemainingTimeCivilization { get; }

        /// <summary>
        /// 文明変更にかかる統率力
        /// </summary>
        int CostChangeCivilization { get; }

        /// <summary>
        /// 文明変更の状態
        /// </summary>
        ChangeCivilizationStatus GetChangeCivilizationStatus(int civilizationId);

        /// <summary>
        /// 今使っている文明を変更する
        /// </summary>
        /// <param name="civilizationId"></param>
        /// <param name="callback"></param>
        void ChangeCivilization(int civilizationId, System.Action callback = null);

        /// <summary>
        /// 今使っている文明を進化させる
        /// </summary>
        void CivilizationIncreaseAge();

        /// <summary>
        /// 文明変更の残り時間を短縮する
        /// </summary>
        void CivilizationShortenTime();

        /// <summary>
        /// Highest civilization level. The level table documents 33 as the maximum.
        /// </summary>
        int MaxCivLevel { get; }
    } // IPlayerCivilization
}
