using System;
using System.Collections.Generic;

namespace DataModel
{
    // キャンペーン攻略用サービス
    public interface ICampaignService : IBattleSortiedSoldiersData
    {
        /// <summary>
        /// キャンペーン章の一覧
        /// </summary>
        IList<ICampaignCategory> CampaignCategories { get; }

        /// <summary>
        /// 最新のキャンペーンカテゴリーを返します。
        /// リストが空の場合はnullが返されます
        /// </summary>
        ICampaignCategory GetNewestCategory();

        /// <summary>
        /// 最新からbefore回前のキャンペーンカテゴリーを返します。
        /// リストが空の場合はnullが返されます
        /// </summary>
        ICampaignCategory GetBeforeCategoryFromNewest(int before = 1);

        /// <summary>
        /// 最新のキャンペーンシナリオを返します。
        /// リストが空の場合はnullが返されます
        /// </summary>
        ICampaignScenario GetNewestScenario(ICampaignCategory category);

        /// <summary>
        /// シナリオIDからシナリオを探して返します。
        /// シナリオが見つからない場合はnullが返されます
        /// </summary>
        ICampaignScenario GetCampaignScenarioByScenarioId(int scenarioId);

        /// <summary>
        /// キャンペーンの戦闘が終わったときに結果を報告する
        /// 成功した場合、結果のデータが取得できます
        /// </summary>
        bool ReportBattleFinish(bool didWin, Action<Sisters.BattleResultRewards, List<Sisters.CampaignStatus>> callback);

        /// <summary>
        /// These describe the campaign as a whole, not a single scenario.
        /// </summary>
        string MapDescription { get; }
        string ScenarioName { get; }
        /// <summary>
        /// Clear state is keyed by scenario ID and difficulty together, so clearing one difficulty
        /// says nothing about the others.
        /// </summary>
        bool HasCleared(int campaignScenarioID, Sisters.CampaignDifficulty difficulty);

        /// <summary>
        /// 現在戦闘中のキャンペーンの情報
        /// </summary>
        ICampaignLevel CurrentlyRagingCampaignBattle { get; set; }

        /// <summary>
        /// ユーザーデータのキャンペーンリストを更新する 
        /// </summary>
        void SelfRefresh(IList<Sisters.CampaignStatus> campaign_status, IList<Sisters.WorldMapRival> worldMapRivals, IList<Sisters.PersonWorldMapTreasure> personWorldMapTreasure);

        /// <summary>
        /// 名誉ポイント
        /// </summary>
        int HonorPoints { get; }

        /// <summary>
        /// 名誉称号
        /// </summary>
        string TireTitle { get; }

        /// <summary>
        /// Returns the world-map pieces for one graphic type. Each entry carries its own position
        /// and asset path.
        /// </summary>
        IList<ICampaignWorldMapInfo> GetCampaignWorldMapInfoForSplice(Sisters.WorldMapGraphicType mapType);

        /// <summary>
        /// 名誉称号昇格ポイント
        /// </summary>
        int? TireClassesPromotionPoint { get; }

        /// <summary>
        /// 名誉称号降格ポイント
        /// </summary>
        int TireClassesDemotionPoint { get; }

        /// <summary>
        /// 一つ下の名誉称号
        /// </summary>
        string TireClassesLowerTitle { get; }

        /// <summary>
        /// 一つ上の名誉称号
        /// </summary>
        string TireClassesHigherTitle { get; }

        /// <summary>
        /// イベント期間中の場合true
        /// </summary>
        [System.Obsolete("FIXME: omit")]
        bool IsEventModeNow { get; }

        /// <summary>
        /// キャンペーン報酬イベント期間中の報酬倍率を返す。イベント期間外の場合は100を返す
        /// 戻り値の例 : 100%
        /// </summary>
        float GetResourceEventRate();

        /// <summary>
        /// キャンペーンイベントの残り時間(秒)
        /// </summary>
        long EventRemainingSeconds { get; }

        /// <summary>
        /// デッキ編成の際に使用するデータを設定する
        /// </summary>
        void SetUpDeckData(ICampaignLevel level);

        /// <summary>
        /// カテゴリー開放演出を再生する必要があるかどうか
        /// </summary>
        bool IsShowOpenEffectCampaignCategory();

        /// <summary>
        /// カテゴリー開放演出の再生を開始する
        /// </summary>
        void OpenEffectCampaignCategory();

        /// <summary>
        /// 攻略リストでフォーカスする位置の情報
        /// </summary>
        IFocusWorldMapInfo FocusWorldMapPosition { get; }

        /// <summary>
        /// 攻略リストで最新シナリオにフォーカスする
        /// </summary>
        void SetFocusNewestCampaignScenario();

        /// <summary>
        /// クリアしたシナリオにフォーカスする
        /// </summary>
        void SetFocusClearedCampaignScenario(ICampaignScenario scenario);

        /// <summary>
        /// 非同期バトルのRivalのシナリオにフォーカスする
        /// </summary>
        void SetFocusAasynBattleRival(IWorldMapRival opponent);

        /// <summary>
        /// 列強のRivalのシナリオにフォーカスする
        /// </summary>
        void SetFocusDominanceRival(IDominanceWorldMapRivalPin opponent);

        /// <summary>
        /// 現在のフォーカス位置を保存する
        /// </summary>
        void SaveLastFocusedWorldMapInfo();
    }
}
