using Sisters;
using System.Collections.Generic;

namespace DataModel
{
    /// <summary>
    /// Lists the secret boxes, checks whether one can be used, and draws from them. The use call
    /// reports through a result callback or a no-longer-available callback.
    /// </summary>
    public interface ISecretBoxService
    {
        /// <summary>
        /// 有効な秘宝の館を全て取得(ユーザー所持数0の場合は非表示の秘宝の館も含める)
        /// </summary>
        /// <returns></returns>
        IList<ISecretBox> GetActiveSecretBoxes();

        /// <summary>
        /// 指定した秘宝の館を取得する（条件を満たしていない場合はnull）
        /// </summary>
        /// <param name="secretBoxMId"></param>
        /// <returns></returns>
        ISecretBox GetActiveSecretBox(int secretBoxMId);

        /// <summary>
        /// 指定したアイテムIDを引数としたメインの秘宝の館を取得(ユーザー所持0の場合は非表示の秘宝の館も含める)
        /// </summary>
        /// <param name="itemMId"></param>
        /// <returns></returns>
        ISecretBox GetMainSecretBoxByItem(int itemMId);

        /// <summary>
        /// 期間限定の秘宝の館（特別な秘宝の館）が存在するかFlag
        /// </summary>
        /// <returns></returns>
        bool ExistsSpecialSecretBox();

        /// <summary>
        /// プレイ可能な秘宝の館が存在するか
        /// 有効期限が1秒でも存在する秘宝の館（あと1秒でもプレイできる秘宝の館）が1つでも存在するならTRUE
        /// </summary>
        /// <returns></returns>
        bool ExistsPlayableSecretBox();

        /// <summary>
        /// 秘宝の館が使用ステータス
        /// </summary>
        SecretBoxUseStatus GetSecretBoxUseStatus(int secretBoxMId, int? itemMId);

        /// <summary>
        /// noLongerAvailableCallback runs when the box ended or became unusable before the draw;
        /// otherwise the result callback runs.
        /// </summary>
        void SecretBoxUse(ISecretBox secretBox, System.Action<SecretBoxResult> callback, System.Action noLongerAvailableCallback);
    }

    //************************************************************************
    // 秘宝の館
    //************************************************************************
    public interface ISecretBox
    {
        /// <summary>
        /// 秘宝の館マスターのID
        /// </summary>
        int ID { get; }

        /// <summary>
        /// 秘宝の館の種類
        /// </summary>
        SecretBoxType Type { get; }

        /// <summary>
        /// 名前
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 説明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 支払い方法
        /// </summary>
        SecretBoxPayType PayType { get; }

        /// <summary>
        /// 支払い方法MID
        /// </summary>
        IMyItem PayItem { get; }

        /// <summary>
        /// 支払い方法Value
        /// </summary>
        int PayValue { get; }

        /// <summary>
        /// ポイント支払いの値引き率（％）、それ以外は0
        /// </summary>
        int DiscountRate { get; }

        /// <summary>
        /// 所持数
        /// </summary>
        int OwnValue { get; }

        /// <summary>
        /// 開始時刻（Unixtime）
        /// </summary>
        long TimeStartSeconds { get; }

        /// <summary>
        /// 終了時刻（Unixtime）
        /// </summary>
        long TimeEndSeconds { get; }

        /// <summary>
        /// 残り時間（秒）
        /// </summary>
        long RemainingSeconds { get; }
               
        /// <summary>
        /// 対象の武将一覧(最大でサイズ１０)
        /// </summary>
        ISecretBoxDropHero[] PromotionHeroes { get; }

        /// <summary>
        ///  ボーナス購入するかどうか
        /// </summary>
        bool HasBonus { get; }

        /// <summary>
        /// ボーナスの回数
        /// </summary>
        int BonusQuantity { get; }

        /// <summary>
        /// ボーナスの画像
        /// </summary>
        string BonusGraphic { get; }

        /// <summary>
        /// アセットのグラフィック
        /// </summary>
        string AssetGraphic { get; }

        /// <summary>
        /// ドロー１回の際のポイント消費値
        /// </summary>
        int DefaultCost { get; }

        /// <summary>
        /// ドロー１回の際のポイント消費値より必要な数値を保持しているかどうか
        /// </summary>
        bool EnoughValue { get; }

        /// <summary>
        /// 有効なチケットがあるかどうか(有効性を無視した場合はnullい)
        /// </summary>
        IList<IMyItem> GetUsableSecretBoxTickets();

        /// <summary>
        /// デフォルトの支払方法を返却
        /// </summary>
        void SelectDefaultPayMethod();

        /// <summary>
        /// 指定したアイテムIDの支払い方法に変更
        /// </summary>
        void SelectPayMethod(int? itemMId);

        /// <summary>
        /// 放出確率情報を取得(指定したアイテムId(支払方法)が正しくない場合は、InvalidOperationExceptionをThrow）
        /// </summary>
        IList<ISecretBoxDrop> GetSecretBoxDrops(int? itemMId);
    }

    //************************************************************************
    // 秘宝の館のドロップリスト
    //************************************************************************
    public interface ISecretBoxDrop
    {
        /// <summary>
        /// レア度
        /// </summary>
        int Rarity { get; }

        /// <summary>
        /// 地震のレア度ドロップ確率（％）
        /// </summary>
        double Probability { get; }

        /// <summary>
        /// Rarityに属する武将一覧
        /// </summary>
        ISecretBoxDropHero[] Heroes { get; }
    }

    //************************************************************************
    // 秘宝の館のレア度武将（重み付け）
    //************************************************************************
    public interface ISecretBoxDropHero : IHero
    {
        /// <summary>
        /// 重み付け（ヒーロー単位での件数）
        /// </summary>
        int Weighting { get; }

        /// <summary>
        /// 重み付古(％)
        /// </summary>
        double WeightingRate { get; }

        /// <summary>
        /// 地震のレア度ドロップ確率（％）
        /// </summary>
        double Probability { get; }
    }

    //************************************************************************
    // 秘宝の館終了時のヒーローレベルの報酬
    //************************************************************************
    public interface ISecretBoxHeroLvUpReward
    {
        /// <summary>
        /// 説得力/統率力獲得パラメータ
        /// </summary>
        int Amount { get; }

        /// <summary>
        /// 画像
        /// </summary>
        string SpriteName { get; }
    }
}
