using System;
using Sisters;

namespace DataModel
{
    /// <summary>
    /// データ引継ぎを実行するAPI
    /// </summary>
    public interface IDataLinkService
    {
        /// <summary>
        /// データ引継ぎを行う
        /// </summary>
        void Link(PersonDataLink data, bool isForce, System.Action OnLinked, System.Action<LinkedPerson> OnOverwriteRequired);

        /// <summary>
        /// 引継ぎ先のデータで上書きする
        /// Link()がOnOverwriteRequiredを受けて行う上書き処理でもある。
        /// </summary>
        /// <param name="data">引継ぎ用データ。扱いはLink()と同じ</param>
        /// <param name="personId">上書き対象のpersonId</param>
        /// <param name="OnSuccess">上書き成功時に呼ばれる</param>
        void Overwrite(PersonDataLink data, int personId, System.Action OnSuccess);

        /// <summary>
        /// データ連携を解除する
        /// </summary>
        /// <param name="serviceType">連携サービスの種類</param>
        /// <param name="OnSuccess">解除成功時に呼ばれる</param>
        void Unlink(DataLinkServiceType serviceType, System.Action OnSuccess);

        /// <summary>
        /// 指定したサービスとデータ連携しているかどうか
        /// </summary>
        /// <param name="serviceType">連携サービスの種類</param>
        bool IsPersonDataLinked(DataLinkServiceType serviceType);

        /// <summary>
        /// 実績を加算する
        /// </summary>
        void Achieve(AchievementType type, int customValue, int incrementalValue);

        /// <summary>
        /// すべての実績を送信する
        /// </summary>
        void AchieveAll();
    }
}
