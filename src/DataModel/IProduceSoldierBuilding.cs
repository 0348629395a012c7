/*
 * Barracks view of soldier production. Properties report counts, limits and timing for the
 * selected soldier type. StartTraining, StopTraining, ShortenTime, ResetStartTrainingTime and
 * DecrementNumber change production state. Period and cost are given per unit, either for the
 * selected type or for a soldierTypeId passed in.
 */
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModel
{
    //************************************************************************
    // 兵士生産する建物から参照（バラック）できる情報
    //************************************************************************
    public interface IProduceSoldierBuilding
    {
        // 建物ID
        int BuildingId { get; }

        // 選択中兵種ID
        int SoldierTypeId { get; }

        // 選択中兵種で存在する兵数（0で空）
        int Number { get; }

        // 選択中兵種で生産準備でき切っていない兵数(生産中 + 生産終了後の回収準備ができていない)
        int NumberNotReady { get; }

        // 選択中兵種での建物親和度
        int LimitTraining { get; }

        // 現在のバラックレベルでの上限
        Nullable<int> NextLevelLimitTraining { get; }

        // 兵数存在1つあたりの生産時間
        int GetPeriod();
        /// <summary>
        /// This overload gives the per-unit period for any soldier type, not only the selected one.
        /// </summary>
        int GetPeriod(int soldierTypeId);

        // 兵数存在1つあたりの生産コスト
        ResourceSet GetCost();
        /// <summary>
        /// Likewise gives the per-unit ResourceSet cost for the given soldier type.
        /// </summary>
        ResourceSet GetCost(int soldierTypeId);

        // 選択中兵種が生産ボタンを押してから存在するまでの時間
        long RemainingTimeReady { get; }

        // 選択中兵種数量上げる場合に生産完了までにかかる総時間
        long RemainingTimeTotal { get; }

        // 選択中兵種数量上げる場合に存在した時に進んでいる割合／生産完了までにかかる総時間
        double RemainingRatioReady { get; }

        // 兵種生産開始処理
        void StartTraining(int soldierTypeId, int number);

        // 兵種生産中止処理
        void StopTraining();

        // 現在のバラックで生産できる兵士をClassテーブルのIDで返す
        List<int> GetAvailableSoldierClassIds();

        // やしろでの短縮費用
        int CostShortenTime { get; }

        // 生産時間を短縮する
        void ShortenTime();

        // 生産開始時刻を現在時刻にする。生産開始ボタンを押したタイミングでないと生産されているのに"開始"ボタンが表示される。
        void ResetStartTrainingTime();

        // 建物IDの最大保持兵数
        int MaxNumberTraining { get; }

        // 生産中の数量を1デクリメントする
        void DecrementNumber(long shortenTime = 0);
    }
}
