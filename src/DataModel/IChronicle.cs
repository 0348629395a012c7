using System.Collections.Generic;

namespace DataModel
{
    // ツールなどから設定された期間限定クロニクルイベントの設定値
    public interface IChronicle
    {
        /// <summary>
        /// Settings of one time-limited chronicle event as configured by tools.
        /// </summary>
        int ChronicleId { get; }
        string Title { get; }
        string ButtonGrapchic { get; }
        string BackgroundGraphic { get; }
        /// <summary>
        /// IsEnableScenario takes a scenario index rather than a scenario ID.
        /// </summary>
        IList<IChronicleScenario> Scenarios { get; }
        /// <summary>
        /// Remaining time of the event, in seconds.
        /// </summary>
        long EventRemainingSeconds { get; }
        /// <summary>
        /// イベントバナー期間中か
        /// </summary>
        bool IsDuringAnnounceBanner { get; }
        /// <summary>
        /// イベント開催前か
        /// </summary>
        bool IsBeforeEvent { get; }
        /// <summary>
        /// イベント期間中か
        /// </summary>
        bool IsDuringEvent { get; }
        /// <summary>
        /// イベント開催終了か
        /// </summary>
        bool IsAfterEvent { get; }
        /// <summary>
        /// イベント終了間近か
        /// </summary>
        bool IsNearTheEnd { get; }
        /// <summary>
        /// イベント終了後の結果バナー期間中か
        /// </summary>
        bool IsDuringResultBanner { get; }
        /// <summary>
        /// このクロニクルイベントが非表示になる直前の状態か
        /// </summary>
        bool IsClose { get; }
        /// <summary>
        /// 指定したシナリオIndexのボタンが開いているか
        /// </summary>
        bool IsEnableScenario(int index);
    }
}
