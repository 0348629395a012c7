using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    /// <summary>
    /// プレゼントボックスのサービス
    /// </summary>
    public interface IRewardService
    {
        /// <summary>
        /// Drops cached reward lists so the next request fetches them again.
        /// </summary>
        void ClearRewardListCache();

        /// <summary>
        /// プレゼントボックスに来たもの
        /// </summary>
        void GetNotOpenedList(System.Action<List<IRewardElement>> callback,
            int limit = int.MaxValue, int offset = 0);

        /// <summary>
        /// プレゼントボックスに来たものが何件あるか
        /// </summary>
        int GetCountNotOpenedList();
        /// <summary>
        /// LastFetchTime can be compared with the current time to decide whether to refresh.
        /// </summary>
        long LastFetchTime { get; } // プレゼントボックスの最終更新時間

        /// <summary>
        /// 受け取った報酬
        /// </summary>
        void GetOpenedHistory(System.Action<List<IRewardElement>> callback,
            int limit = int.MaxValue, int offset = 0);

        /// <summary>
        /// 受け取った報酬が何件あるか
        /// </summary>
        int? GetCountOpenedHistory();

        // IRewardElementのリストを引数に渡す
        // 渡されたやつで配れるものを配る
        // 武将進化解除が絡んだ時に返すIRewardElementを作るためにIHeroとかをnewする
        // EntityRewardからGameElementType（石、経天石、装備、PersonItemとかのところ）で
        // ストラテジーパターン切り替えで配る
        // ヒーロー進化解除が絡んだとき、というか全部終わってから、結果のIRewardElementのリストを渡す
        void Retrieve(IList<long> rewardIDs, System.Action<IRewardRetrieveResult> callback);

        /// <summary>
        /// 住居の建設報酬文明IDを探す
        /// </summary>
        int? GetCivilizationIdOfRewardBuilding(int element_m_id);
    }

    // 報酬の受け取り結果
    // 内部で{{マスターの値}, DataModelインターフェースの値}を返す
    public interface IRewardRetrieveResult
    {
        /// <summary>
        /// Outcome of a retrieve. FailedExistence marks rewards that could not be claimed, and
        /// HeroLimitBreakList holds the cap breaks it triggered.
        /// </summary>
        IList<IRewardElement> Retrieved { get; }
        /// <summary>
        /// Whether some rewards could not be claimed.
        /// </summary>
        bool FailedExistence { get; }
        /// <summary>
        /// Hero cap breaks caused by the retrieve.
        /// </summary>
        IList<IHeroLimitBreak> HeroLimitBreakList { get; }
    }

    /// <summary>
    /// One reward in the present box. Expiry is ReceivedTime plus Period unless IsIndefinitePeriod
    /// is true.
    /// </summary>
    public interface IRewardElement
    {
        /// <summary>
        /// できたら、ゲーム内でIDが被る可能性が低くなるものにしたい。
        /// 報酬のレスポンスのModelクラスのparsetModelかで代入。
        /// </summary>
        long ID { get; }

        /// <summary>
        /// どんな報酬か
        /// </summary>
        GameElementType GameElementType { get; }

        /// <summary>
        /// 報酬モジュールの ID
        /// </summary>
        int ElementId { get; }

        /// <summary>
        /// 図鑑情報
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 画像
        /// </summary>
        string Graphic { get; }

        /// <summary>
        /// 図鑑情報
        /// 報酬モジュールの名前
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 個数
        /// </summary>
        int Amount { get; }

        /// <summary>
        /// 有効期限（秒）
        /// </summary>
        long Period { get; }

        /// <summary>
        /// プレゼントボックスに入ってきた時間（秒）
        /// </summary>
        long ReceivedTime { get; }

        /// <summary>
        /// 期限が無限か
        /// </summary>
        bool IsIndefinitePeriod { get; }

        /// <summary>
        /// プレゼントボックスで受け取り可能かどうか
        /// </summary>
        bool IsPossibleToClaime { get; }
    }
}
