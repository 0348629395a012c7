using System.Collections.Generic;
using System;
using Sisters;

namespace DataModel
{
    /// <summary>
    /// Chronicle counterpart of ICampaignService. UnlockingCampaignScenario exposes an unlocked
    /// chronicle scenario as an ICampaignScenario, so world-map code can treat both alike.
    /// </summary>
    public interface IChronicleService : IBattleSortiedSoldiersData
    {
        /// <summary>
        /// 期間限定クロニクルイベントの設定値
        /// </summary>
        IChronicle Chronicle { get; }

        /// <summary>
        /// 解放したクロニクルシナリオからキャンペーン相当のシナリオを構築して返す
        /// </summary>
        ICampaignScenario UnlockingCampaignScenario { get; }

        /// <summary>
        /// ユーザーデータのクロニクルシナリオリストを更新する 
        /// </summary>
        void SelfRefresh(IList<ChronicleScenarioStatus> chronicleScenarioStatus);

        /// <summary>
        /// クロニクルの戦闘が可能かどうか
        /// </summary>
        bool CanChronicleBattle { get; }

        /// <summary>
        /// デッキ編成の際に使用するデータを取得
        /// </summary>
        void SetUpDeckData(IChronicleScenario chronicleScenario);

        /// <summary>
        /// 戦闘の終わりに結果を報告する
        /// </summary>
        /// <param name="finishType">戦闘の終わり方</param>
        /// <param name="callback">結果を受け取るコールバック</param>
        /// <param name="onBattleEventFinished">戦闘イベント終了時のコールバック</param>
        /// <returns>クロニクルシナリオクリアが   true:成功/false:失敗    を返す</returns>
        bool ReportBattleFinish(BattleFinishReason finishType, Action<BattleResultRewards, List<ChronicleScenarioStatus>> callback, Action onBattleEventFinished);

        /// <summary>
        /// 戦闘中のクロニクルシナリオを返す
        /// </summary>
        DataModelImplements.ChronicleScenario CurrentlyRagingCampaignBattle { get; }

        /// <summary>
        /// イベント期間中の場合true
        /// </summary>
        bool IsEventModeNow { get; }
    }
}
