/*
 * Declares the login-bonus contract. FetchBonus claims today's bonus and signals completion
 * through its callback. GetLoginBonus or fetchedBonus then expose the stored result: an
 * ILoginBonus record holding its ILoginBonusItem boxes.
 */
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    //************************************************************************
    // ログインボーナスサービスのインターフェース
    //************************************************************************
    public interface ILoginBonusService
    {
        /// <summary>
        /// ログインボーナス受け取り
        /// （今取ったボーナスの情報を取るには、このメソッドの後にGetLoginBonusをする）
        /// </summary>
        void FetchBonus(System.Action callback);

        /// <summary>
        /// ログインボーナス受け取り済みの最新情報。FetchBonusと違い、通信しない。
        /// </summary>
        void GetLoginBonus(System.Action<ILoginBonus> callback);

        /// <summary>
        /// 今日のログインボーナスを取得済みかどうか
        /// </summary>
        bool AlreadyFethced { get; }

        /// <summary>
        /// 今日のログインボーナス情報
        /// </summary>
        ILoginBonus fetchedBonus { get; }
    }

    public interface ILoginBonus
    {
        /// <summary>
        /// 今日取ったやつから見て、連続で何日目に相当するか
        /// </summary>
        int ConsecutiveDays { get; }
        int ChanceCount { get; }
        /// <summary>
        /// Each box is an ILoginBonusItem with its own type, sprite and amount.
        /// </summary>
        IList<ILoginBonusItem> Boxes { get; }

        /// <summary>
        /// 受け取った日時 
        /// </summary>
        int FetchedDate { get; }
    }

    public interface ILoginBonusItem
    {
        LoginBonusType Type { get; }
        string SpriteName { get; }
        /// <summary>
        /// Amount is a string, not a number, so callers display it as given rather than calculating
        /// with it.
        /// </summary>
        string Amount { get; }
    }
}
