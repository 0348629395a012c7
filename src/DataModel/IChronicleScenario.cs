using System;
using System.Collections.Generic;

namespace DataModel
{
    /// <summary>
    /// One chronicle scenario, carrying what is needed to set up the enemy side and to judge
    /// victory and defeat.
    /// </summary>
    public interface IChronicleScenario
    {
        /// <summary>
        /// クロニクルID
        /// </summary>
        int ChronicleId { get; }

        /// <summary>
        /// クロニクルシナリオID
        /// </summary>
        int ChronicleScenarioId { get; }

        /// <summary>
        /// シナリオ名
        /// </summary>
        string Subject { get; }

        /// <summary>
        /// シナリオの説明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 背景画像
        /// </summary>
        string BackgroundGraphic { get; }

        /// <summary>
        /// シナリオの難易度
        /// </summary>
        Sisters.ChronicleDifficulty Difficulty { get; }

        /// <summary>
        /// シナリオの状態
        /// </summary>
        CampaignLevelStatus Status { get; }

        /// <summary>
        /// シナリオのマップ
        /// </summary>
        Sisters.BattleMapMaster Map { get; }

        /// <summary>
        /// これ以上解放するクロニクルシナリオが無い場合はtrue
        /// </summary>
        bool IsLastChronicleScenario { get; }

        /// <summary>
        /// 勝利条件の概要
        /// </summary>
        string VictoryCondition { get; }

        /// <summary>
        /// 勝利条件の詳細
        /// </summary>
        string VictoryConditionDetail { get; }

        /// <summary>
        /// 敵の時代
        /// </summary>
        int EnemyAge { get; }

        /// <summary>
        /// 敵の文明のID
        /// </summary>
        int EnemyCivilizationId { get; }

        /// <summary>
        /// 敵のテクノロジーパックのID
        /// </summary>
        int EnemyTechnologyPackId { get; }

        /// <summary>
        /// 敵のデッキのID
        /// </summary>
        int EnemyDeckId { get; }

        /// <summary>
        /// 援軍のデッキのID
        /// </summary>
        int ReinforcementDeckId { get; }

        /// <summary>
        /// 敵のメインの英雄
        /// </summary>
        IHero EnemyMainHero { get; }

        /// <summary>
        /// シナリオクリア時の報酬
        /// </summary>
        IList<ICampaignReward> Rewards { get; }

        /// <summary>
        /// 資源を除いた報酬
        /// </summary>
        IList<ICampaignReward> IgnoreResourceRewards { get; }

        /// <summary>
        /// 戦闘を開始する
        /// </summary>
        /// <param name="itemMIds">設定している補助アイテムのID</param>
        void BattleStart(IList<int> itemMIds, Action<bool> callback, Action onBattleEventFinished, Action onSoldierNotEnough, Action onRestrictedBattleError);

        /// <summary>
        /// 勝利条件のリスト
        /// </summary>
        IList<Sisters.CampaignConditionMaster> WinCampaignConditionMasters { get; }

        /// <summary>
        /// Defeat conditions as master rows. The two lists below expose both sides as
        /// ICampaignCondition.
        /// </summary>
        IList<Sisters.CampaignConditionMaster> LoseCampaignConditionMasters { get; }

        IList<ICampaignCondition> WinCampaignConditions { get; }

        IList<ICampaignCondition> LoseCampaignConditions { get; }

        /// <summary>
        /// TimeLimit and FogEnable configure the battle itself.
        /// </summary>
        int TimeLimit { get; }
        bool FogEnable { get; }
    }
}
