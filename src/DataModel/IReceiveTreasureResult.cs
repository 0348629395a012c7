using Sisters;
using System.Collections.Generic;

namespace DataModel
{
    // 宝箱を開けた結果のインターフェース
    public interface IReceiveTreasureResult
    {
        // 宝箱を開けた相手のプロフィール
        OtherPerson Person { get; }

        // 宝箱を開けられたか(すでに取得済みであった->false)
        bool IsSuccess { get; }

        // 開封者として記録された宝箱の中身
        IList<IRewardElement> NewRewards { get; }
    }
}
