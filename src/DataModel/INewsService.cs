using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    //************************************************************************
    // お知らせサービスのインターフェース
    //************************************************************************
    public interface INewsService
    {
        /// <summary>
        /// ログイン時に表示するお知らせ
        /// </summary>
        List<SpecialNews> LoginNewses { get; }

        /// <summary>
        /// お知らせ情報
        /// </summary>
        InformationDataSet InformationData { get; }

        /// <summary>
        /// お知らせ情報のキャッシュを破棄する
        /// </summary>
        void ClearInformationDataCache();

        /// <summary>
        /// 未読のお知らせ件数
        /// </summary>
        int UnreadInformationCount { get; }

        /// <summary>
        /// 指定したお知らせを既読にする
        /// </summary>
        void MarkInformationRead(InformationCategory category, long id);

        /// <summary>
        /// 指定したカテゴリのお知らせを既読にする
        /// </summary>
        void ReadInformation(InformationCategory category, System.Action callback);

        /// <summary>
        /// メンテナンスのお知らせを既読にする
        /// </summary>
        void InfomationMaintenanceNewsRead(long operation_news_id, OperationMaintenanceNewsType news_type, System.Action callback);

        /// <summary>
        /// お知らせを取得する
        /// </summary>
        void FetchInformations(System.Action callback = null);

        /// <summary>
        /// 指定したカテゴリのお知らせの次のページを取得する
        /// </summary>
        void FetchNextPageInformation(InformationCategory category, System.Action callback = null);

        /// <summary>
        /// お知らせの最終取得時間
        /// </summary>
        long LastFetchInformationTime { get; }
    }
}
